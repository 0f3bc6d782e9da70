/// <summary>
/// Describes how a level ended and, through Level01GameController, records that outcome once per
/// run. OnGameOver loads the saved player data. If every wave in the plan has spawned and health is
/// above zero, it marks level 2 as available and may also mark level 1 heroic as available. It then
/// saves the data and returns a GameOverResult whose flags are true only for unlocks that were new
/// this time.
/// </summary>
public class GameOverResult
{
    public int LevelNumber;
    public bool NextLevelUnlocked;
    public bool HeroicUnlocked;
    public bool IsHighestScore;
    public int Score;
    public bool AnyLivesLeft;
    public int OGCAwarded;

    public GameOverResult()
    {
        LevelNumber = 0;
        NextLevelUnlocked = false;
        HeroicUnlocked = false;
        IsHighestScore = false;
        Score = 0;
        AnyLivesLeft = false;
        OGCAwarded = 0;
    }
}

public class Level01GameController : BaseGameController
{
	public Level01GameController()
    {
        // WaveTotalCount is taken from the plan that was built, so it always matches the number of
        // waves that LevelSpawnPlan will run.
        SpawnPlan plan = SpawnPlan.Default15WavePlan(1, SceneParameters.IsHeroic);
        LevelSpawnPlan = plan;
        WaveTotalCount = plan.Waves.Count;
    }

	public override GameOverResult OnGameOver()
	{
		// Once this flag is set, later calls return null and do not load or save again. Callers
		// must therefore keep the first result.
		if (!levelsAvailabilityChecked)
		{
			GameOverResult result = new GameOverResult { LevelNumber = 1 };

			PlayerData data = StorageController.LoadPlayerData();

			if (LevelSpawnPlan.AllWavesSpawned() && CurrentHealth > 0)
			{
				if (!data.LevelProgress.Level02Available)
				{
					data.LevelProgress.Level02Available = true;
					result.NextLevelUnlocked = true;
				}
				// Heroic mode needs three things: the plan's score check on ScorePoints, no health
				// lost (StartHealth == CurrentHealth), and heroic mode not already unlocked.
				if (LevelSpawnPlan.IsHeroicLevelUnlocked(ScorePoints) && StartHealth == CurrentHealth && !data.LevelProgress.Level01HeroicAvailable)
				{
					data.LevelProgress.Level01HeroicAvailable = true;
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
