/// <summary>
/// Runs level 5 with the plan from Default15WavePlan. At game over it reloads the player data and,
/// once per run, unlocks level 6 after a run where every wave spawned and the player survived.
/// Level 5 heroic is also unlocked when the score check passes and health never dropped.
/// </summary>
public class Level05GameController : BaseGameController
{
	public Level05GameController()
    {
        SpawnPlan plan = SpawnPlan.Default15WavePlan(4, SceneParameters.IsHeroic);
        LevelSpawnPlan = plan;
        WaveTotalCount = plan.Waves.Count;
    }

	public override GameOverResult OnGameOver()
	{
		if (!levelsAvailabilityChecked)
		{
			GameOverResult result = new GameOverResult { LevelNumber = 5 };

			PlayerData data = StorageController.LoadPlayerData();
			
			if (LevelSpawnPlan.AllWavesSpawned() && CurrentHealth > 0)
			{
				if (!data.LevelProgress.Level06Available)
				{
					data.LevelProgress.Level06Available = true;
					result.NextLevelUnlocked = true;
				}
				if (LevelSpawnPlan.IsHeroicLevelUnlocked(ScorePoints) && StartHealth == CurrentHealth && !data.LevelProgress.Level05HeroicAvailable)
				{
					data.LevelProgress.Level05HeroicAvailable = true;
					result.HeroicUnlocked = true;
				}
			}

			// The data is saved before the guard flag is set, and the flag then makes every later
			// call return null.
			StorageController.Save(data, false, true);
			levelsAvailabilityChecked = true;
			return result;
		}

		return null;
	}


}
