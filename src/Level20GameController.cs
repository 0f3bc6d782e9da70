/// <summary>
/// Runs level 20 with the plan from Default25WavesPlan. On game over it records only the level 20
/// heroic unlock and marks no further level. This heroic check depends only on the score check and
/// unchanged health, not on whether all waves spawned.
/// </summary>
public class Level20GameController : BaseGameController
{
	public Level20GameController()
    {
        SpawnPlan plan = SpawnPlan.Default25WavesPlan(19, SceneParameters.IsHeroic);
        LevelSpawnPlan = plan;
        WaveTotalCount = plan.Waves.Count;
    }

	public override GameOverResult OnGameOver()
	{
		if (!levelsAvailabilityChecked)
		{
			GameOverResult result = new GameOverResult { LevelNumber = 20 };

			PlayerData data = StorageController.LoadPlayerData();
			
			if (LevelSpawnPlan.IsHeroicLevelUnlocked(ScorePoints) && StartHealth == CurrentHealth && !data.LevelProgress.Level20HeroicAvailable)
			{
				data.LevelProgress.Level20HeroicAvailable = true;
				result.HeroicUnlocked = true;
			}
			
			// The data is saved even when no flag changed. After this first call, OnGameOver
			// returns null.
			StorageController.Save(data, false, true);
			levelsAvailabilityChecked = true;
			return result;
		}

		return null;
	}

}
