/// <summary>
/// Runs level 9 with the Default25WavesPlan plan and records its result once on game over. A
/// surviving run in which all waves spawned unlocks level 10. The same run unlocks level 9 heroic
/// as well when ScorePoints passes the plan's check and health is unchanged.
/// </summary>
public class Level09GameController : BaseGameController
{
	public Level09GameController()
    {
        SpawnPlan plan = SpawnPlan.Default25WavesPlan(8, SceneParameters.IsHeroic);
        LevelSpawnPlan = plan;
        WaveTotalCount = plan.Waves.Count;
    }


    public override GameOverResult OnGameOver()
	{
		if (!levelsAvailabilityChecked)
		{
			GameOverResult result = new GameOverResult { LevelNumber = 9 };

			PlayerData data = StorageController.LoadPlayerData();
			
			if (LevelSpawnPlan.AllWavesSpawned() && CurrentHealth > 0)
			{
				if (!data.LevelProgress.Level10Available)
				{
					data.LevelProgress.Level10Available = true;
					result.NextLevelUnlocked = true;
				}
				// The two unlocks are checked independently, so heroic can be newly unlocked even
				// when level 10 was already available.
				if (LevelSpawnPlan.IsHeroicLevelUnlocked(ScorePoints) && StartHealth == CurrentHealth && !data.LevelProgress.Level09HeroicAvailable)
				{
					data.LevelProgress.Level09HeroicAvailable = true;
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
