/*
 * Runs one level's match. Each frame it settles dead creeps by paying out currency, score and
 * loot, then checks whether the level has ended, either by lost lives or by every planned wave
 * being spawned with no creep left. Waves come from LevelSpawnPlan through SpawnAnotherWave, which
 * starts coroutines that create each creep type at SpawnPoint on its own timer. Every score award
 * passes through AwardSP, which applies the life-loss penalty kept by FinishReached and the plan's
 * difficulty multiplier. At the end, subclasses supply a result through OnGameOver, and
 * HandleGameOver writes the score and converted currency into stored player data a single time.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.SceneManagement;
using Grid;

public abstract class BaseGameController : MonoBehaviour
{

    /// <summary>
    /// In-level currency balance, raised by AwardIGC for each spawned wave and each kill;
    /// GetBalance formats it for display.
    /// </summary>
    public int IGC;
    /// <summary>
    /// Overwritten by each CalculateOGC call with the currency converted from the current
    /// ScorePoints.
    /// </summary>
    public int OGCAwarded;
    /// <summary>
    /// Copied into CurrentHealth in Start, and also sets how steeply FinishReached lowers
    /// scorePenalty per lost life.
    /// </summary>
    public int StartHealth;
    public int CurrentHealth;
    public int ScorePoints;
    public GameObject SpawnPoint;
    public GameObject FinishPoint;
    public GameObject BasicCreepReference;
    public GameObject LightCreepReference;
    public GameObject HeavyCreepReference;
    public GameObject BossCreepReference;
    public GameObject GameField;
    public GameObject GUIReference;
    public GameObject SmallCreepDeathEffectReference;
    public GameObject BigCreepDeathEffectReference;
    public float DeathEffectDestroyDelay;
    /// <summary>
    /// Hands out waves in order through NextWave; its AllWavesSpawned and GetLastWave decide when
    /// the level can end.
    /// </summary>
    public SpawnPlan LevelSpawnPlan;
    public GameObject FrenzyLootPopupReference;
    public GameObject FreezeLootPopupReference;
    public GameObject BombLootPopupReference;
    public GameObject OneWaveLootPopupReference;
    public GameObject TwoWavesLootPopupReference;
    public GameObject ThreeWavesLootPopupReference;

    protected bool levelsAvailabilityChecked;
    /// <summary>
    /// Set by HandleGameOver. CheckGameOver tests it too, so the game-over screen and save happen
    /// once rather than every frame after the end.
    /// </summary>
    protected bool onGameOverHandled;
    /// <summary>
    /// MinValue marks that no wave has started yet, so the first wave earns no timing score bonus.
    /// </summary>
    protected DateTime LastWaveTime = DateTime.MinValue;
    protected AudioSource spawnAudioSource;
    /// <summary>
    /// Multiplier on every score award. It starts at 1 and drops with each creep that reaches the
    /// finish.
    /// </summary>
    protected float scorePenalty = 1;
    protected GUIController gui;

    /// <summary>
    /// Compared with CurrentWaveNumber, which SpawnAnotherWave raises, to tell when the last
    /// planned wave has been started; GetWaveCount shows both.
    /// </summary>
    protected int WaveTotalCount = 0;
    protected int CurrentWaveNumber = 0;

    /// <summary>
    /// Becomes true only after the counter reaches the total and every creep of the plan's last
    /// wave has been instantiated; before the counter gets there it returns false without asking
    /// the plan.
    /// </summary>
    public bool AllWavesSpawned
    {
        get
        {
            return CurrentWaveNumber >= WaveTotalCount ? LevelSpawnPlan.GetLastWave().IsSpawned : false;
        }
    }

    /// <summary>
    /// True as soon as the counter reaches the total, even while that wave's creeps are still
    /// coming out.
    /// </summary>
    public bool LastWaveSpawning
    {
        get
        {
            return CurrentWaveNumber >= WaveTotalCount ? true : false;
        }
    }


    /// <summary>
    /// GUI and spawn audio are optional lookups. Subclasses hook in through StartExtension, which
    /// runs after health has been set.
    /// </summary>
    void Start()
    {
        if (GUIReference != null)
        {
            gui = GUIReference.GetComponent<GUIController>();
        }
        CurrentHealth = StartHealth;
        if (SpawnPoint != null)
        {
            spawnAudioSource = SpawnPoint.GetComponent<AudioSource>();
        }
        StartExtension();
    }

    protected virtual void StartExtension()
    {
    }

    /// <summary>
    /// Dead creeps are settled first. Deactivating them removes them from the tag search in
    /// CheckGameOver, so the level can end in the same frame as the last kill, with that kill's
    /// award already counted.
    /// </summary>
    void Update()
    {
        CheckCreepDeath();
        CheckGameOver();
    }

    /// <summary>
    /// Health at zero is checked first, and the return keeps the wave-based ending from also firing
    /// in that frame. The scene name is read here and used as the key under which the score is
    /// stored.
    /// </summary>
    private void CheckGameOver()
    {
        if (CurrentHealth <= 0 && onGameOverHandled == false)
        {
            String level = SceneManager.GetActiveScene().name;
            GameOverResult gameOverResult = OnGameOver();
            gui.ShowGameOver(FillGameOverResult(gameOverResult));
            HandleGameOver(level);
            return;
        }

        if (LevelSpawnPlan.AllWavesSpawned() && GameObject.FindGameObjectsWithTag("Creep").Length == 0 && onGameOverHandled == false)
        {
            String level = SceneManager.GetActiveScene().name;
            GameOverResult gameOverResult = OnGameOver();
		    gui.ShowGameOver(FillGameOverResult(gameOverResult));
		    HandleGameOver(level);
        }

    }

    /// <summary>
    /// A null result from OnGameOver passes through as null. The high-score flag needs a strictly
    /// greater score than the stored best, so a tie does not count. It is filled before
    /// HandleGameOver saves the new score, so the comparison is against the previous best.
    /// AnyLivesLeft marks an ending with health above zero.
    /// </summary>
    private GameOverResult FillGameOverResult(GameOverResult gameOverResult)
    {
        if (gameOverResult != null)
        {
            PlayerData playerData = StorageController.LoadPlayerData(null);

            gameOverResult.Score = ScorePoints;
            if (playerData.GetLevelHighScore(SceneManager.GetActiveScene().name) < gameOverResult.Score) {
                gameOverResult.IsHighestScore = true;
            }
            if (CurrentHealth > 0)
            {
                gameOverResult.AnyLivesLeft = true;
            }
            gameOverResult.OGCAwarded = CalculateOGC();
            return gameOverResult;
        }
        return null;
    }

    /// <summary>
    /// Subclass hook that builds the result shown on the game-over screen; the base version returns
    /// null.
    /// </summary>
    public virtual GameOverResult OnGameOver()
    {
        return null;
    }

    /// <summary>
    /// Public but guarded by onGameOverHandled, so calls from elsewhere still save only once. The
    /// converted currency is added to the stored balance, and the score is appended and written
    /// locally and online.
    /// </summary>
    public void HandleGameOver(String level)
    {
        if (onGameOverHandled == false)
        {
            onGameOverHandled = true;
            GameScore gameScore = new GameScore();
            gameScore.FinishedDateTime = DateTime.Now;
            gameScore.level = level;
            gameScore.Score = ScorePoints;
            PlayerData playerData = StorageController.LoadPlayerData(null);
            playerData.OGCBalance += CalculateOGC();
            playerData.AddGameScore(level, gameScore);
            StorageController.SaveGameScore(gameScore);
            StorageController.Save(playerData, false, true);
            StorageController.SaveOnline(playerData, level);
        }
    }

    /// <summary>
    /// A manual spawn always starts the GUI cooldown.
    /// </summary>
    public void SpawnAnotherWave()
    {
        SpawnAnotherWave(true);
    }

    /// <summary>
    /// Each call advances the plan. Currency is awarded only when the plan still has a wave.
    /// </summary>
    public void SpawnAnotherWave(bool startCooldown)
    {
        CreepWave wave = LevelSpawnPlan.NextWave();
        if (startCooldown)
        {
		    // The cooldown starts even when the plan has no wave left to return.
		    gui.SetSpawnOnCooldown(Constants.SpawnCooldown);
        }
        if (wave != null)
        {
            CurrentWaveNumber++;
            StartCoroutine(SpawnWave(wave));
            // The bonus shrinks linearly with the wait and reaches zero at 60 seconds, because
            // 1.6667 per second hits the clamp at 100. Example: 30 seconds gives 50, so factor 0.5
            // and half of BaseSpawnWaveSPReward. The seconds are truncated to a whole number
            // first.
            if (LastWaveTime != DateTime.MinValue)
            {
                int secondsSinceLastWave = (int)((DateTime.Now - LastWaveTime).TotalSeconds);
                float factor = (100 - Mathf.Clamp((secondsSinceLastWave * 1.66666666f), 0, 100)) / 100;
                AwardSP((int)(Constants.BaseSpawnWaveSPReward * factor));
            }
            LastWaveTime = DateTime.Now;
            AwardIGC(Constants.BaseSpawnWaveIGCReward);
        }
    }

    /// <summary>
    /// Waits the plan's Wavewait, then runs one independent coroutine per creep type, so the types
    /// interleave on their own timers. IsSpawning is cleared by CreepWave.IsSpawned once all four
    /// types are done.
    /// </summary>
    IEnumerator SpawnWave(CreepWave wave)
    {
        wave.IsSpawning = true;
        yield return new WaitForSeconds(LevelSpawnPlan.Wavewait);
        StartCoroutine(SpawnCreeps(wave, wave.BasicCreeps, BasicCreepReference));
        StartCoroutine(SpawnCreeps(wave, wave.LightCreeps, LightCreepReference));
        StartCoroutine(SpawnCreeps(wave, wave.HeavyCreeps, HeavyCreepReference));
        StartCoroutine(SpawnCreeps(wave, wave.BossCreeps, BossCreepReference));
    }

    /// <summary>
    /// After the setting's start delay, each creep is followed by the per-creep wait. A zero-count
    /// setting creates nothing. CreepsSpawnedCount is what lets CreepWaveSetting.IsSpawned tell
    /// when this type is finished.
    /// </summary>
    IEnumerator SpawnCreeps(CreepWave wave, CreepWaveSetting setting, GameObject creepReference)
    {
        yield return new WaitForSeconds(setting.GetStartWait());
        for (int i = 0; i < setting.GetCount(); i++)
        {
            GameObject creep = Instantiate(creepReference, SpawnPoint.transform.position, new Quaternion());
            CreepController creepController = creep.GetComponent<CreepController>();
            creepController.FinishReference = FinishPoint;
            creepController.GameField = GameField;
            creepController.SetWave(wave.WaveNumber);
            setting.CreepsSpawnedCount++;
            if (spawnAudioSource != null)
            {
                spawnAudioSource.Play();
            }
            yield return new WaitForSeconds(setting.GetCreepWait());
        }
    }

    public void CheckCreepDeath()
    {
        foreach (GameObject creep in GameObject.FindGameObjectsWithTag("Creep"))
        {
            CreepController creepController = creep.GetComponent<CreepController>();
            if (creepController.IsAlive() == false && creep.activeInHierarchy) // needed to prevent killed creep from being killed again
            {
                // Deactivating right away hides the creep from later tag searches; the object
                // itself is destroyed one second later.
                creep.gameObject.SetActive(false);
                Destroy(creep.gameObject, 1);
                AwardIGC(creepController.MoneyAward);
                // A money award above 1 selects the big death effect.
                StartCoroutine(ShowCreepDeathEffect(creep.transform, creepController.MoneyAward > 1));
                AwardSP(creepController.SPAward);
                Constants.PowerUpType lootedItem;
                // Heroic mode rolls against the creep's separate heroic loot chance.
                if (SceneParameters.IsHeroic) {
                    lootedItem = LootController.RollForLoot(creepController.HeroicLootChance);
                } else {
                    lootedItem = LootController.RollForLoot(creepController.LootChance);
                }
                // A roll of none shows no popup and changes no stored data.
                StartCoroutine(DisplayLoot(lootedItem, creep.transform));
                AwardLoot(lootedItem);
            }
        }
    }

    /// <summary>
    /// The popup appears at the creep's last position and is removed after DeathEffectDestroyDelay.
    /// A type with no matching case leaves popup null, so nothing is shown or destroyed.
    /// </summary>
    IEnumerator DisplayLoot(Constants.PowerUpType lootedItem, Transform transform)
    {
        if (lootedItem != Constants.PowerUpType.none) {
            GameObject popup = null;
            switch (lootedItem)
            {
                case Constants.PowerUpType.none:
                    break;
                case Constants.PowerUpType.frenzy:
                    popup = Instantiate(FrenzyLootPopupReference, transform.position, Quaternion.identity);
                    break;
                case Constants.PowerUpType.bomb:
                    popup = Instantiate(BombLootPopupReference, transform.position, Quaternion.identity);
                    break;
                case Constants.PowerUpType.freeze:
                    popup = Instantiate(FreezeLootPopupReference, transform.position, Quaternion.identity);
                    break;
                case Constants.PowerUpType.spawnWave:
                    popup = Instantiate(OneWaveLootPopupReference, transform.position, Quaternion.identity);
                    break;
                case Constants.PowerUpType.spawnTwoWaves:
                    popup = Instantiate(TwoWavesLootPopupReference, transform.position, Quaternion.identity);
                    break;
                case Constants.PowerUpType.spawnThreeWaves:
                    popup = Instantiate(ThreeWavesLootPopupReference, transform.position, Quaternion.identity);
                    break;
            }
            if (popup != null)
            {
                yield return new WaitForSeconds(DeathEffectDestroyDelay);
                Destroy(popup.gameObject);
            }
        }
    }

    /// <summary>
    /// Each looted item is added to the stored inventory and saved immediately, not at the end of
    /// the level. Its button is activated only when PopulateFreeSlots reports success.
    /// </summary>
    private void AwardLoot(Constants.PowerUpType lootedItem)
    {
        if (lootedItem != Constants.PowerUpType.none){
            PlayerData playerData = StorageController.LoadPlayerData(null);
            if (playerData.PowerUpsConfiguration.PopulateFreeSlots(lootedItem)) {
                // show button
                gui.ActivatePowerUpButton(lootedItem);
            }
            switch (lootedItem)
            {
                case Constants.PowerUpType.frenzy:
                    playerData.FrenzyPowerUpsCount++;
                    break;
                case Constants.PowerUpType.bomb:
                    playerData.BombPowerUpsCount++;
                    break;
                case Constants.PowerUpType.freeze:
                    playerData.FreezePowerUpsCount++;
                    break;
                case Constants.PowerUpType.spawnWave:
                    playerData.SpawnWavePowerUpsCount++;
                    break;
                case Constants.PowerUpType.spawnTwoWaves:
                    playerData.SpawnTwoWavesPowerUpsCount++;
                    break;
                case Constants.PowerUpType.spawnThreeWaves:
                    playerData.SpawnThreeWavesPowerUpsCount++;
                    break;
            }
            // sync back with store
            StorageController.Save(playerData, false, true);
            gui.PowerUpCheck(true, lootedItem);
        }
    }

    public void AwardIGC(int amount)
    {
        IGC += amount;
    }

    /// <summary>
    /// The coroutine runs up to its first yield inside StartCoroutine, so the effect is placed
    /// while the creep's transform is still readable.
    /// </summary>
    IEnumerator ShowCreepDeathEffect(Transform creepTransform, bool bigCreep)
    {
        GameObject deathEffect;
        if (bigCreep)
        {
            deathEffect = Instantiate(BigCreepDeathEffectReference, creepTransform.position, creepTransform.rotation);
        }
        else
        {
            deathEffect = Instantiate(SmallCreepDeathEffectReference, creepTransform.position, creepTransform.rotation);
        }
        yield return new WaitForSeconds(DeathEffectDestroyDelay);
        Destroy(deathEffect);
    }

    /// <summary>
    /// The value is truncated twice. Example: amount 10 with penalty 0.8125 gives 8; with a
    /// difficulty multiplier of 1.5 that adds 12.
    /// </summary>
    public void AwardSP(int amount)
    {
        int score = (int)(amount * scorePenalty);
        ScorePoints += (int)(score * SpawnPlan.ComputeDifficultyMultiplier(LevelSpawnPlan));
    }

    /// <summary>
    /// Integer division drops remainders: 250 points give 2, or 4 if the conversion product is
    /// owned. Each call also overwrites the OGCAwarded field.
    /// </summary>
    public int CalculateOGC()
    {
        OGCAwarded = ScorePoints / 100;
        PlayerData playerData = StorageController.LoadPlayerData(null);
        if (playerData.ConversionRatioProductOwned) {
            OGCAwarded *= 2;
        }
        return OGCAwarded;
    }

    /// <summary>
    /// Called once per creep that reaches the finish. Health can fall below zero, and CheckGameOver
    /// treats that the same as zero.
    /// </summary>
    public void FinishReached ()
    {
        CurrentHealth--;
        // Spreads a 75% penalty across all lives but the last. Example: StartHealth 5 lowers the
        // factor by 0.1875 per life, to 0.25 after 4 losses. StartHealth 1 takes it all at once.
        scorePenalty -= 0.75f / Math.Max(StartHealth - 1, 1);
    }

	/// <summary>
	/// Shown as started waves over total, for example "3 / 10".
	/// </summary>
	public string GetWaveCount ()
	{
		return CurrentWaveNumber.ToString () + " / " + WaveTotalCount.ToString ();
	}

	public string GetBalance ()
	{
        return IGC.ToString(Constants.DefaultWholeNumberFormat);
	}

    public string GetScore()
    {
        return ScorePoints.ToString(Constants.DefaultWholeNumberFormat);
    }

	public string GetLife ()
	{
        return CurrentHealth.ToString(Constants.DefaultWholeNumberFormat);
	}

    /// <summary>
    /// Deals 10 hits' worth to every creep present at the moment of the call.
    /// </summary>
    public void UseBombPowerUp()
    {
        foreach (GameObject creep in GameObject.FindGameObjectsWithTag("Creep")) 
        {
            CreepController creepController = creep.GetComponent<CreepController>();
            creepController.RegisterHit(10);
        }
    }

    /// <summary>
    /// Only towers that exist now get the 0.5 value; RemoveFrenzy sets 1 on the towers present five
    /// seconds later.
    /// </summary>
    public void UseFrenzyPowerUp()
    {
        foreach (GameObject tower in GameObject.FindGameObjectsWithTag("Tower")) 
        {
            TowerController towerController = tower.GetComponent<TowerController>();
            towerController.FireRateAddition = 0.5f;
        }
        StartCoroutine(RemoveFrenzy(5f));
    }

    IEnumerator RemoveFrenzy(float duration) {
        yield return new WaitForSeconds(duration);
        foreach (GameObject tower in GameObject.FindGameObjectsWithTag("Tower")) 
        {
            TowerController towerController = tower.GetComponent<TowerController>();
            towerController.FireRateAddition = 1f;
        }
    }

    /// <summary>
    /// Creeps spawned during the three seconds are not frozen, and RemoveFreeze acts on whatever
    /// creeps exist when it runs.
    /// </summary>
    public void UseFreezePowerUp()
    {
        foreach (GameObject creep in GameObject.FindGameObjectsWithTag("Creep")) 
        {
            CreepController creepController = creep.GetComponent<CreepController>();
            creepController.ApplyFreezeEffect(0.1f);
        }
        StartCoroutine(RemoveFreeze(3f));
    }

    IEnumerator RemoveFreeze(float duration) {
        yield return new WaitForSeconds(duration);
        foreach (GameObject creep in GameObject.FindGameObjectsWithTag("Creep")) 
        {
            CreepController creepController = creep.GetComponent<CreepController>();
            creepController.RemoveFreezeEffect();
        }
    }
}
