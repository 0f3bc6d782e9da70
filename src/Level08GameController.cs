/// <summary>
/// Runs level 8 with the plan from Default25WavesPlan. The first call to OnGameOver loads the
/// player data, unlocks level 9 if every wave spawned and health is above zero, and unlocks level 8
/// heroic if the score check also passes at full starting health. It then saves the data.
/// </summary>
public class Level08GameController : BaseGameController
{
	public Level08GameController()
    {
        SpawnPlan plan = SpawnPlan.Default25WavesPlan(7, SceneParameters.IsHeroic);
        LevelSpawnPlan = plan;
        WaveTotalCount = plan.Waves.Count;
    }


    public override GameOverResult OnGameOver()
	{
		if (!levelsAvailabilityChecked)
		{
			GameOverResult result = new GameOverResult { LevelNumber = 8 };

			PlayerData data = StorageController.LoadPlayerData();
			
			if (LevelSpawnPlan.AllWavesSpawned() && CurrentHealth > 0)
			{
				if (!data.LevelProgress.Level09Available)
				{
					data.LevelProgress.Level09Available = true;
					result.NextLevelUnlocked = true;
				}
				// The heroic check sits inside the survival check, so a run that dies never
				// unlocks heroic, whatever its score.
				if (LevelSpawnPlan.IsHeroicLevelUnlocked(ScorePoints) && StartHealth == CurrentHealth && !data.LevelProgress.Level08HeroicAvailable)
				{
					data.LevelProgress.Level08HeroicAvailable = true;
					result.HeroicUnlocked = true;
				}
			}

			StorageController.Save(data, false, true);
			levelsAvailabilityChecked = true;
			return result;
		}

		return null;
	}


}
