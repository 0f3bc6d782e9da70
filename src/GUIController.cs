/*
 * Drives the in-game HUD of a tower-defense level. Each frame, Update copies the wave, life, score
 * and balance strings from the shared BaseGameController and sets which build, upgrade, sell and
 * spawn buttons can be pressed. Power-up buttons spend counts stored through StorageController.
 * PowerUpCheck then relabels the button and starts CooldownCoroutine, and ButtonsOnCooldown stops
 * the init checks from re-enabling a button mid-cooldown. Tower selection lives in a static field
 * that SetSelectedTower, selling, upgrading and the stat panel all read. Start must run before
 * Update, because it resolves the game controller and caches the tower prefab prices that the
 * build checks compare against.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GUIController : MonoBehaviour
{
    #region Properties

    public Button SpawnButton;
    public Button FrenzyButton;
    public Button BombButton;
    public Button FreezeButton;
    public Button OneWaveButton;
    public Button TwoWavesButton;
    public Button ThreeWavesButton;
    public Button BuildBasicTowerButton;
    public Button BuildSlowTowerButton;
    public Button BuildMissileTowerButton;
    public Button BuildSniperTowerButton;
    public Button BuildLaserTowerButton;

    public Text WaveCountText;
    public Text MoneyText;
    public Text LifeText;
    public Text ScoreText;

    public GameObject Selector;
    public GameObject GameControllerReference;

    public Text TowerLevelText;
    public Text TowerDamageText;
    public Text TowerRangeText;
    public Text TowerFireRateText;
    public Text TowerDPSText;
    public Text UpgradePriceText;
    public Text SellPriceText;

    public Text FinalScoreText;
    public Text FunnyGameOverText;
    public Text OGCAwardedText;

    public GameObject GameOverMenu;

    /// <summary>
    /// Buttons whose CooldownCoroutine is still waiting, with one entry added per running
    /// coroutine. PowerUpCheck's init branch leaves listed buttons alone, so the coroutine decides
    /// when they become interactable again.
    /// </summary>
    public List<Button> ButtonsOnCooldown;

    public GameObject NextLevelAvailableSign;
    public GameObject HeroicLevelAvailableSign;
    public GameObject HeroicModeSign;

    public GameObject BasicTowerPrefab;
    public GameObject SlowTowerPrefab;
    public GameObject MissileTowerPrefab;
    public GameObject SniperTowerPrefab;
    public GameObject LaserTowerPrefab;
    public GameObject PowerUpEffectPrefab;

    /// <summary>
    /// Static, so the selection is shared by every GUIController instance. Null means no tower is
    /// selected, and the per-frame panels then show '-' or '0'.
    /// </summary>
    private static TowerController selectedTowerController;
    /// <summary>
    /// Set in Start from GameControllerReference. Every power-up, tower and HUD method reads it, so
    /// none of them may run before Start.
    /// </summary>
    private static BaseGameController gameController;

    /// <summary>
    /// Guards ShowGameOver so the results screen and the score count-up are set up only once per
    /// level.
    /// </summary>
    private bool gameScoreSaved;

    /// <summary>
    /// Prefab components read only for their Price, which is used for the build button labels and
    /// for the per-frame affordability checks.
    /// </summary>
    private BasicTowerController basicTowerPrefabController;
    private SlowTowerController slowTowerPrefabController;
    private MissileTowerController missileTowerPrefabController;
    private SniperTowerController sniperTowerPrefabController;
    private LaserTowerController laserTowerPrefabController;

    /// <summary>
    /// Animator of an effects object instantiated in Start; each Use method fires its own trigger
    /// on it when it is present.
    /// </summary>
    private Animator powerUpEffectsAnimator;

    #endregion Properties

    #region MainMenu

    // Used to queue up messages for thread safety
    Queue<string> _appendQueue = new Queue<string>();
    // Used for locking threads
    System.Object _asyncLock = new System.Object();
    void OnEnable()
    {
        // Listen for login or failure events
        EventManager.StartListening(Constants.LEADERBOARDS_READY, OnLoaderboardsMessage);
        EventManager.StartListening(Constants.LEADERBOARDS_FAILED, OnLoaderboardsMessage);
    }
    void OnDisable()
    {
        // Stop listening to the same events
        EventManager.StopListening(Constants.LEADERBOARDS_READY, OnLoaderboardsMessage);
        EventManager.StopListening(Constants.LEADERBOARDS_FAILED, OnLoaderboardsMessage);
    }

    /// <summary>
    /// Runs for both subscribed events and queues the same constant for each; the lock guards the
    /// queue against concurrent access.
    /// </summary>
    void OnLoaderboardsMessage()
    {
        lock (_asyncLock)
        {
            _appendQueue.Enqueue(Constants.LEADERBOARDS_READY);
        }
    }

    /// <summary>
    /// Shows an ad before leaving only when the player does not own the ad remover and an ad is
    /// ready. The scene load starts right after Show, without waiting for the ad to end.
    /// </summary>
    public void LoadMainMenu()
    {
        var playerData = StorageController.LoadPlayerData();
        if (!playerData.AdsRemoverProductOwned)
        {
            if (Advertisement.IsReady())
            {
                Advertisement.Show();
            }
        }

        SceneManager.LoadSceneAsync(Constants.MainMenuSceneName);

    }

    public void PauseGame()
    {
        // A time scale of zero halts scaled time, so WaitForSeconds cooldowns freeze while paused.
        // The score count-up waits in real time, so it keeps running.
        Time.timeScale = 0;
    }

    public void UnPauseGame()
    {
        Time.timeScale = 1;
    }

    #endregion MainMenu

    #region Cooldowns and power ups

    // Use this for initialization
    private void Start()
    {
        // Resolved before the init checks below, because the spawn power-up cases read wave state
        // from it.
        gameController = GameControllerReference.GetComponent<BaseGameController>();
        
        // Init checks label each enabled power-up with its stored count and make it interactable
        // or not, without starting a cooldown.
        PowerUpCheck(true, Constants.PowerUpType.frenzy);
        PowerUpCheck(true, Constants.PowerUpType.bomb);
        PowerUpCheck(true, Constants.PowerUpType.freeze);
        PowerUpCheck(true, Constants.PowerUpType.spawnWave);
        PowerUpCheck(true, Constants.PowerUpType.spawnTwoWaves);
        PowerUpCheck(true, Constants.PowerUpType.spawnThreeWaves);
        
        gameScoreSaved = false;

        ButtonsOnCooldown = new List<Button>();

        // Check if is Heroic
        HeroicModeSign.SetActive(SceneParameters.IsHeroic);

        // Caches the prefab prices and writes them onto the build buttons.
        GetTowerPrefabControllers();
        powerUpEfectsAnimatorInit();
    }

    private void powerUpEfectsAnimatorInit()
    {
        var powerUpEffectsGameObject = Instantiate(PowerUpEffectPrefab);
        powerUpEffectsAnimator = powerUpEffectsGameObject.GetComponent<Animator>();
    }

    private void GetTowerPrefabControllers()
    {
        basicTowerPrefabController = BasicTowerPrefab.GetComponent<BasicTowerController>();
        slowTowerPrefabController = SlowTowerPrefab.GetComponent<SlowTowerController>();
        missileTowerPrefabController = MissileTowerPrefab.GetComponent<MissileTowerController>();
        sniperTowerPrefabController = SniperTowerPrefab.GetComponent<SniperTowerController>();
        laserTowerPrefabController = LaserTowerPrefab.GetComponent<LaserTowerController>();

        BuildBasicTowerButton.GetComponentInChildren<Text>().text = basicTowerPrefabController.Price.ToString();
        BuildSlowTowerButton.GetComponentInChildren<Text>().text = slowTowerPrefabController.Price.ToString();
        BuildMissileTowerButton.GetComponentInChildren<Text>().text = missileTowerPrefabController.Price.ToString();
        BuildSniperTowerButton.GetComponentInChildren<Text>().text = sniperTowerPrefabController.Price.ToString();
        BuildLaserTowerButton.GetComponentInChildren<Text>().text = laserTowerPrefabController.Price.ToString();
    }

    public void SpawnWave()
    {
        // Re-running the init checks after a spawn greys out the wave power-ups once the game
        // controller reports the last wave spawning or all waves spawned, without starting their
        // cooldowns.
        gameController.SpawnAnotherWave();
        
        PowerUpCheck(true, Constants.PowerUpType.spawnWave);
        PowerUpCheck(true, Constants.PowerUpType.spawnTwoWaves);
        PowerUpCheck(true, Constants.PowerUpType.spawnThreeWaves);
    }

    /// <summary>
    /// Spends one stored frenzy charge if any remain and saves. The non-init check then starts a 30
    /// s cooldown while charges are left, or disables the button at zero. Example: a count of 1
    /// becomes 0, the label reads '0x' and the button stays non-interactable. A count of 3 becomes
    /// 2 and the cooldown starts.
    /// </summary>
    public void UseFrenzy()
    {
        var playerData = StorageController.LoadPlayerData();
        if (playerData.FrenzyPowerUpsCount > 0)
        {
            playerData.FrenzyPowerUpsCount -= 1;
            gameController.UseFrenzyPowerUp();
            if (powerUpEffectsAnimator != null)
            {
                powerUpEffectsAnimator.SetTrigger("frenzy-effect");
            }           
        }

        // Saved even when no charge was spent, so the stored data is rewritten with unchanged
        // counts in that case.
        StorageController.Save(playerData, false, true);
        PowerUpCheck(Constants.PowerUpType.frenzy);
    }

    /// <summary>
    /// Same flow as UseFrenzy, with a 45 s cooldown. It also fires a camera trigger when the main
    /// camera carries an Animator.
    /// </summary>
    public void UseBomb()
    {
        var playerData = StorageController.LoadPlayerData();
        if (playerData.BombPowerUpsCount > 0)
        {
            playerData.BombPowerUpsCount -= 1;
            gameController.UseBombPowerUp();
            var animator = Camera.main.GetComponent<Animator>();
            if (animator != null)
            {
                animator.SetTrigger("BombPowerUpUsed");
            }
            if (powerUpEffectsAnimator != null)
            {
                powerUpEffectsAnimator.SetTrigger("bomb-effect");
            }
        }

        StorageController.Save(playerData, false, true);
        PowerUpCheck(Constants.PowerUpType.bomb);
    }

    /// <summary>
    /// Same flow as UseFrenzy: one charge, a freeze trigger, then a 30 s cooldown or a disabled
    /// button at zero.
    /// </summary>
    public void UseFreeze()
    {
        var playerData = StorageController.LoadPlayerData();
        if (playerData.FreezePowerUpsCount > 0)
        {
            playerData.FreezePowerUpsCount -= 1;
            gameController.UseFreezePowerUp();
            if (powerUpEffectsAnimator != null)
            {
                powerUpEffectsAnimator.SetTrigger("freeze-effect");
            }            
        }

        StorageController.Save(playerData, false, true);
        PowerUpCheck(Constants.PowerUpType.freeze);
    }

    public void UseSpawnWave()
    {
        var playerData = StorageController.LoadPlayerData();
        if (playerData.SpawnWavePowerUpsCount > 0)
        {
            playerData.SpawnWavePowerUpsCount -= 1;
            // Passing startCooldown false leaves the spawn button's cooldown alone; once the plan
            // is exhausted the extra spawn finds no wave.
            gameController.SpawnAnotherWave(startCooldown: false);
            if (powerUpEffectsAnimator != null)
            {
                powerUpEffectsAnimator.SetTrigger("onewave-effect");
            }           
        }

        StorageController.Save(playerData, false, true);
        PowerUpCheck(Constants.PowerUpType.spawnWave);
    }

    /// <summary>
    /// One charge spawns two waves back to back, each without starting a spawn cooldown, followed
    /// by the 60 s power-up cooldown.
    /// </summary>
    public void UseSpawnTwoWaves()
    {
        var playerData = StorageController.LoadPlayerData();
        if (playerData.SpawnTwoWavesPowerUpsCount > 0)
        {
            playerData.SpawnTwoWavesPowerUpsCount -= 1;
            gameController.SpawnAnotherWave(startCooldown: false);
            gameController.SpawnAnotherWave(startCooldown: false);
            if (powerUpEffectsAnimator != null)
            {
                powerUpEffectsAnimator.SetTrigger("twowaves-effect");
            }            
        }

        StorageController.Save(playerData, false, true);
        PowerUpCheck(Constants.PowerUpType.spawnTwoWaves);
    }

    /// <summary>
    /// One charge spawns three waves back to back, each without starting a spawn cooldown, followed
    /// by the 60 s power-up cooldown.
    /// </summary>
    public void UseSpawnThreeWaves()
    {
        var playerData = StorageController.LoadPlayerData();
        if (playerData.SpawnThreeWavesPowerUpsCount > 0)
        {
            playerData.SpawnThreeWavesPowerUpsCount -= 1;
            gameController.SpawnAnotherWave(startCooldown: false);
            gameController.SpawnAnotherWave(startCooldown: false);
            gameController.SpawnAnotherWave(startCooldown: false);
            if (powerUpEffectsAnimator != null)
            {
                powerUpEffectsAnimator.SetTrigger("threewaves-effect");
            }
        }

        StorageController.Save(playerData, false, true);
        PowerUpCheck(Constants.PowerUpType.spawnThreeWaves);
    }

    /// <summary>
    /// Runs the cooldown on the main spawn button with activateAfterLastWave false. If the last
    /// wave began during the wait, the button stays non-interactable.
    /// </summary>
    public void SetSpawnOnCooldown(float time)
    {
        StartCoroutine(CooldownCoroutine(SpawnButton, time, false));
    }

    public void PowerUpCheck(Constants.PowerUpType type)
    {
        PowerUpCheck(false, type);
    }

    /// <summary>
    /// Only activates the button's GameObject. Its label and interactable state come from a later
    /// PowerUpCheck, which ignores inactive buttons, so activation has to come first.
    /// </summary>
    public void ActivatePowerUpButton(Constants.PowerUpType type)
    {
        switch (type)
        {
            case Constants.PowerUpType.frenzy:
                FrenzyButton.gameObject.SetActive(true);
                break;

            case Constants.PowerUpType.freeze:
                FreezeButton.gameObject.SetActive(true);
                break;

            case Constants.PowerUpType.bomb:
                BombButton.gameObject.SetActive(true);
                break;

            case Constants.PowerUpType.spawnWave:
                OneWaveButton.gameObject.SetActive(true);
                break;

            case Constants.PowerUpType.spawnTwoWaves:
                TwoWavesButton.gameObject.SetActive(true);
                break;

            case Constants.PowerUpType.spawnThreeWaves:
                ThreeWavesButton.gameObject.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Each case acts only when its button is active. A type missing from PowerUpsConfiguration
    /// hides the button. Otherwise the 'Nx' label is refreshed, and the button is disabled at zero
    /// charges, put on cooldown after use (init false), or re-enabled on init unless a cooldown is
    /// still running. Cooldowns are 30 s for frenzy and freeze, 45 s for bomb and 60 s for the
    /// spawn types.
    /// </summary>
    public void PowerUpCheck(bool init, Constants.PowerUpType type)
    {
        PlayerData playerData = StorageController.LoadPlayerData();

        switch (type)
        {
            case Constants.PowerUpType.frenzy:
                if (FrenzyButton.IsActive())
                {
                    if (playerData.PowerUpsConfiguration.Contains(Constants.PowerUpType.frenzy))
                    {
                        // GameObject.Find only returns active objects, so the label must be active
                        // in the scene for this lookup to succeed.
                        var frenzyText = GameObject.Find("FrenzyButtonText").GetComponent<Text>();

                        frenzyText.text = playerData.FrenzyPowerUpsCount.ToString() + "x";

                        if (playerData.FrenzyPowerUpsCount <= 0)
                        {
                            SetButtonActive("FrenzyButton", false);
                        }
                        else if (!init)
                        {
                            StartCoroutine(CooldownCoroutine(FrenzyButton, 30f, true));
                        }
                        else if (init && !ButtonsOnCooldown.Contains(FrenzyButton))
                        {
                            SetButtonActive("FrenzyButton", true);
                        }
                    }
                    else
                    {
                        FrenzyButton.gameObject.SetActive(false);
                    }
                }

                break;

            case Constants.PowerUpType.bomb:
                if (BombButton.IsActive())
                {
                    if (playerData.PowerUpsConfiguration.Contains(Constants.PowerUpType.bomb))
                    {
                        var bombText = GameObject.Find("BombButtonText").GetComponent<Text>();
                        bombText.text = playerData.BombPowerUpsCount.ToString() + "x";

                        if (playerData.BombPowerUpsCount <= 0)
                        {
                            SetButtonActive("BombButton", false);
                        }
                        else if (!init)
                        {
                            StartCoroutine(CooldownCoroutine(BombButton, 45f, true));
                        }
                        else if (init && !ButtonsOnCooldown.Contains(BombButton))
                        {
                            SetButtonActive("BombButton", true);
                        }
                    }
                    else
                    {
                        BombButton.gameObject.SetActive(false);
                    }
                }
                break;

            case Constants.PowerUpType.freeze:
                if (FreezeButton.IsActive())
                {
                    if (playerData.PowerUpsConfiguration.Contains(Constants.PowerUpType.freeze))
                    {
                        var freezeText = GameObject.Find("FreezeButtonText").GetComponent<Text>();
                        freezeText.text = playerData.FreezePowerUpsCount.ToString() + "x";

                        if (playerData.FreezePowerUpsCount <= 0)
                        {
                            SetButtonActive("FreezeButton", false);
                        }
                        else if (!init)
                        {
                            StartCoroutine(CooldownCoroutine(FreezeButton, 30f, true));
                        }
                        else if (init && !ButtonsOnCooldown.Contains(FreezeButton))
                        {
                            SetButtonActive("FreezeButton", true);
                        }
                    }
                    else
                    {
                        FreezeButton.gameObject.SetActive(false);
                    }
                }
                break;

            case Constants.PowerUpType.spawnWave:
                if (OneWaveButton.IsActive())
                {
                    if (playerData.PowerUpsConfiguration.Contains(Constants.PowerUpType.spawnWave))
                    {
                        var oneWaveText = GameObject.Find("OneWaveButtonText").GetComponent<Text>();
                        oneWaveText.text = playerData.SpawnWavePowerUpsCount.ToString() + "x";

                        // Wave power-ups are also disabled while the last wave is spawning or once
                        // all waves are out, whatever the charge count.
                        if (playerData.SpawnWavePowerUpsCount <= 0 ||
                            gameController.LastWaveSpawning || gameController.AllWavesSpawned)
                        {
                            SetButtonActive("OneWaveButton", false);
                        }
                        else if (!init)
                        {
                            if (gameController.LastWaveSpawning || gameController.AllWavesSpawned)
                            {
                                StartCoroutine(CooldownCoroutine(OneWaveButton, 60f, true));
                            }
                            else
                            {
                                // With activateAfterLastWave false, a cooldown that ends after the
                                // last wave started leaves the button disabled.
                                StartCoroutine(CooldownCoroutine(OneWaveButton, 60f, false));
                            }
                        }
                        else if (init && !ButtonsOnCooldown.Contains(OneWaveButton))
                        {
                            SetButtonActive("OneWaveButton", true);
                        }
                    }
                    else
                    {
                        OneWaveButton.gameObject.SetActive(false);
                    }
                }
                break;

            case Constants.PowerUpType.spawnTwoWaves:
                if (TwoWavesButton.IsActive())
                {
                    if (playerData.PowerUpsConfiguration.Contains(Constants.PowerUpType.spawnTwoWaves))
                    {
                        var twoWavesText = GameObject.Find("TwoWavesButtonText").GetComponent<Text>();
                        twoWavesText.text = playerData.SpawnTwoWavesPowerUpsCount.ToString() + "x";

                        if (playerData.SpawnTwoWavesPowerUpsCount <= 0 ||
                            gameController.LastWaveSpawning || gameController.AllWavesSpawned)
                        {
                            SetButtonActive("TwoWavesButton", false);
                        }
                        else if (!init)
                        {
                            if (gameController.LastWaveSpawning || gameController.AllWavesSpawned)
                            {
                                StartCoroutine(CooldownCoroutine(TwoWavesButton, 60f, true));
                            }
                            else
                            {
                                StartCoroutine(CooldownCoroutine(TwoWavesButton, 60f, false));
                            }
                        }
                        else if (init && !ButtonsOnCooldown.Contains(TwoWavesButton))
                        {
                            SetButtonActive("TwoWavesButton", true);
                        }
                    }
                    else
                    {
                        TwoWavesButton.gameObject.SetActive(false);
                    }
                }
                break;

            case Constants.PowerUpType.spawnThreeWaves:
                if (ThreeWavesButton.IsActive())
                {
                    if (playerData.PowerUpsConfiguration.Contains(Constants.PowerUpType.spawnThreeWaves))
                    {
                        var threeWavesText = GameObject.Find("ThreeWavesButtonText").GetComponent<Text>();
                        threeWavesText.text = playerData.SpawnThreeWavesPowerUpsCount.ToString() + "x";

                        if (playerData.SpawnThreeWavesPowerUpsCount <= 0 ||
                            gameController.LastWaveSpawning || gameController.AllWavesSpawned)
                        {
                            SetButtonActive("ThreeWavesButton", false);
                        }
                        else if (!init)
                        {
                            if (gameController.LastWaveSpawning || gameController.AllWavesSpawned)
                            {
                                StartCoroutine(CooldownCoroutine(ThreeWavesButton, 60f, true));
                            }
                            else
                            {
                                StartCoroutine(CooldownCoroutine(ThreeWavesButton, 60f, false));
                            }
                        }
                        else if (init && !ButtonsOnCooldown.Contains(ThreeWavesButton))
                        {
                            SetButtonActive("ThreeWavesButton", true);
                        }
                    }
                    else
                    {
                        ThreeWavesButton.gameObject.SetActive(false);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Sets interactable, not active, on a button looked up by name. A missing or inactive object
    /// is skipped without error.
    /// </summary>
    private void SetButtonActive(string buttonName, bool value)
    {
        var buttonGameObject = GameObject.Find(buttonName);

        if(buttonGameObject != null && buttonGameObject.activeInHierarchy)
        {
            var button = buttonGameObject.GetComponent<Button>();
            if (button != null)
            {
                button.interactable = value;
            }
        }
        
    }

    /// <summary>
    /// Keeps the button non-interactable for the given time in scaled seconds, then re-enables it.
    /// While the last wave is spawning, it is re-enabled only when activateAfterLastWave is true.
    /// </summary>
    private IEnumerator CooldownCoroutine(Button button, float time, bool activateAfterLastWave)
    {
        // The Remove at the end drops a single entry, so overlapping cooldowns on one button keep
        // it listed until the last of them ends.
        ButtonsOnCooldown.Add(button);
        button.interactable = false;

        // The visual countdown is optional; without the component, only the interactable flag
        // changes.
        var cooldown = button.GetComponent<CooldownButtonController>();
        if (cooldown != null)
        {
            cooldown.StartCooldown(time);
        }

        yield return new WaitForSeconds(time);

        if (gameController.LastWaveSpawning)
        {
            if (activateAfterLastWave)
            {
                button.interactable = true;
            }
            else
            {
                button.interactable = false;
            }
        }
        else
        {
            button.interactable = true;
        }

        ButtonsOnCooldown.Remove(button);
    }

    #endregion Cooldowns and power ups

    #region Towers

    /// <summary>
    /// Clears the flag on the previous tower before marking the new one, so at most one tower
    /// reports IsSelected at a time.
    /// </summary>
    public void SetSelectedTower(TowerController towerController)
    {
        if (selectedTowerController != null)
        {
            selectedTowerController.IsSelected = false;
        }

        selectedTowerController = towerController;
        selectedTowerController.IsSelected = true;
    }

    /// <summary>
    /// Expects a current selection, and also hides the selector overlay.
    /// </summary>
    public void ClearSelectedTower()
    {
        selectedTowerController.IsSelected = false;
        selectedTowerController = null;
        Selector.GetComponent<TowerSelectorCotroller>().HideSelection();
    }

    /// <summary>
    /// Refunds the tower's sell price, removes the tower and clears the selection, then rebuilds
    /// the node grid so that pathing sees the freed tile.
    /// </summary>
    public void SellSelectedTower()
    {
        if (selectedTowerController != null)
        {
            gameController.AwardIGC(selectedTowerController.SellPrice);
            // Destroy takes effect at end of frame, but the reference is cleared at once so Update
            // stops reading the dead tower. Deactivated first, so the grid refresh below no
            // longer finds its base.
            selectedTowerController.gameObject.SetActive(false);
            Destroy(selectedTowerController.gameObject);

            ClearSelectedTower();
            // Destroying towers means blocking tiles. I need to refresh the grid
            gameController.GameField.GetComponent<Grid.Grid2D>().GetNodeGridService().RefreshGrid();
        }
    }

    /// <summary>
    /// Charges the upgrade by awarding a negative amount. Affordability and the max-level limit are
    /// enforced only through the Upgrade button, which CheckUpgradeAvailability keeps interactable
    /// just when both hold.
    /// </summary>
    public void UpgradeSelectedTower()
    {
        if (selectedTowerController != null)
        {
            gameController.AwardIGC(-selectedTowerController.UpgradePrice);
            selectedTowerController.UpgradeTower();
        }
    }

    #endregion Towers

    #region Updates

    // Update is called once per frame
    void Update()
    {
        // HUD strings are updated first, then button states and the tower panel. CheckButtons runs
        // last and, once all waves are spawned, forces the spawn buttons off every frame, undoing
        // any cooldown that re-enabled them.
        WaveCountText.text = gameController.GetWaveCount();
        LifeText.text = gameController.GetLife();
        ScoreText.text = gameController.GetScore();
        MoneyText.text = gameController.GetBalance();

        CheckBuildAvailability();
        CheckUpgradeAvailability();
        CheckSellAvailability();

        DisplayTowerStats();
        CheckButtons();
    }

    /// <summary>
    /// Display post-game scores and rewards
    /// </summary>
    void ShowGameOverData()
    {
        // Writes the final score and OGC at once, without the count-up that ShowGameOver uses,
        // then deactivates this HUD object, which stops its Update calls.
        PauseGame();

        var playerData = StorageController.LoadPlayerData();
        FinalScoreText.text = gameController.ScorePoints.ToString(Constants.DefaultWholeNumberFormat);
        OGCAwardedText.text = "$ " + gameController.OGCAwarded.ToString(Constants.DefaultWholeNumberFormat) + " AWARDED";

        this.gameObject.SetActive(false);
    }

    private void CheckButtons()
    {
        if (gameController.AllWavesSpawned)
        {
            SpawnButton.interactable = false;
            OneWaveButton.interactable = false;
            TwoWavesButton.interactable = false;
            ThreeWavesButton.interactable = false;
        }
    }

    /// <summary>
    /// Sell is offered whenever a tower is selected; with no selection, the price label falls back
    /// to '0'.
    /// </summary>
    private void CheckSellAvailability()
    {
        bool isTowerSelected = selectedTowerController != null;
        SetButtonActive("SellButton", isTowerSelected);

        if (isTowerSelected)
        {
            SellPriceText.text = selectedTowerController.SellPrice.ToString();
        }
        else
        {
            SellPriceText.text = "0";
        }
    }
        
    private void DisplayTowerStats()
    {
        if (selectedTowerController != null)
        {
            TowerLevelText.text = selectedTowerController.TowerLevel.ToString();
            TowerDamageText.text = selectedTowerController.ProjectileDamage.ToString(Constants.DefaultDecimalNumberFormat);
            TowerRangeText.text = selectedTowerController.FireRange.ToString(Constants.DefaultDecimalNumberFormat);
            TowerFireRateText.text = selectedTowerController.FireRate.ToString(Constants.DefaultDecimalNumberFormat);
            // DPS divides damage by FireRate, so FireRate is treated as seconds between shots:
            // damage 10 with FireRate 0.5 shows 20.
            TowerDPSText.text = (selectedTowerController.ProjectileDamage / selectedTowerController.FireRate).ToString(Constants.DefaultDecimalNumberFormat);
        }
        else
        {
            TowerLevelText.text = "-";
            TowerDamageText.text = "-";
            TowerRangeText.text = "-";
            TowerFireRateText.text = "-";
            TowerDPSText.text = "-";
        }
    }

    /// <summary>
    /// A tower is buildable when the balance is at least its price, so an equal balance and price
    /// enables the button.
    /// </summary>
    private void CheckBuildAvailability()
    {
        if (gameController.IGC >= basicTowerPrefabController.Price)
        {
            BuildBasicTowerButton.interactable = true;
        }
        else
        {
            BuildBasicTowerButton.interactable = false;
        }

        if (gameController.IGC >= slowTowerPrefabController.Price)
        {
            BuildSlowTowerButton.interactable = true;
        }
        else
        {
            BuildSlowTowerButton.interactable = false;
        }

        if (gameController.IGC >= missileTowerPrefabController.Price)
        {
            BuildMissileTowerButton.interactable = true;
        }
        else
        {
            BuildMissileTowerButton.interactable = false;
        }

        if (gameController.IGC >= sniperTowerPrefabController.Price)
        {
            BuildSniperTowerButton.interactable = true;
        }
        else
        {
            BuildSniperTowerButton.interactable = false;
        }

        if (gameController.IGC >= laserTowerPrefabController.Price)
        {
            BuildLaserTowerButton.interactable = true;
        }
        else
        {
            BuildLaserTowerButton.interactable = false;
        }
    }

    /// <summary>
    /// Upgrade needs a selection, a price within the balance and a level below max. The label shows
    /// 'max' at the top level and '0' with nothing selected.
    /// </summary>
    private void CheckUpgradeAvailability()
    {
        bool isAvailable = (selectedTowerController != null &&
                selectedTowerController.UpgradePrice <= gameController.IGC &&
                !selectedTowerController.IsMaxLevel());

        SetButtonActive("UpgradeButton", isAvailable);

        if (selectedTowerController != null)
        {
            if (!selectedTowerController.IsMaxLevel())
            {
                UpgradePriceText.text = selectedTowerController.UpgradePrice.ToString();
            }
            else
            {
                UpgradePriceText.text = "max";
            }
        }
        else
        {
            UpgradePriceText.text = "0";
        }
    }

    #endregion Updates

    #region GameOver and restart

    public void ShowGameOver(GameOverResult gameOverResult)
    {
        //This is to avoid double reporting to be done
        if (gameScoreSaved == false)
        {
            gameScoreSaved = true;

            // Pauses the game, starts the count-up and shows the menu. With a null result, the OGC
            // target is 0 and neither unlock sign nor message is set.
            PauseGame();

            StartCoroutine(ShowScoreAndOgc(gameController.ScorePoints, FinalScoreText, gameOverResult != null ? gameOverResult.OGCAwarded : 0, OGCAwardedText));

            if (gameOverResult != null)
            {
                if (gameOverResult.HeroicUnlocked)
                {
                    HeroicLevelAvailableSign.SetActive(true);
                    var levelText = HeroicLevelAvailableSign.GetComponentInChildren<Text>();
                    if (levelText != null)
                    {
                        // The heroic sign names the level just played, while the next-level sign
                        // below names LevelNumber + 1, so finishing level 3 reads 'LEVEL 4
                        // UNLOCKED'.
                        levelText.text = "HERO LEVEL " + gameOverResult.LevelNumber + " UNLOCKED";
                    }                    
                }
                

                if (gameOverResult.NextLevelUnlocked)
                {
                    NextLevelAvailableSign.SetActive(true);
                    var levelText = NextLevelAvailableSign.GetComponentInChildren<Text>();
                    if (levelText != null)
                    {
                        levelText.text = "LEVEL " + (gameOverResult.LevelNumber + 1) + " UNLOCKED";
                    }
                }

                // Message priority: highest score, then heroic unlock, next-level unlock, lives
                // left, and otherwise the no-lives message.
                if (gameOverResult.IsHighestScore)
                {
                    FunnyGameOverText.text = Messages.GetRandomHighestScoreGameOverMessage();
                }
                else if (gameOverResult.HeroicUnlocked)
                {
                    FunnyGameOverText.text = Messages.GetRandomHeroicUnlockedGameOverMessage();
                }
                else if (gameOverResult.NextLevelUnlocked)
                {
                    FunnyGameOverText.text = Messages.GetRandomNextLevelUnlockedGameOverMessage();
                }
                else if (gameOverResult.AnyLivesLeft)
                {
                    FunnyGameOverText.text = Messages.GetRandomLivesLeftGameOverMessage();
                }
                else
                {
                    FunnyGameOverText.text = Messages.GetRandomNoLivesLeftGameOverMessage();
                }
            }
            GameOverMenu.SetActive(true);
        }
    }

    /// <summary>
    /// Counts both labels up from zero every 0.1 real seconds, adding 1152 to the score and 12 to
    /// the OGC per tick, each clamped at its target, until both are reached. Example: a score of
    /// 5000 takes five ticks (1152, 2304, 3456, 4608, 5000) and an award of 30 takes three (12, 24,
    /// 30), so the loop ends after five ticks. Realtime waits keep it running while timeScale is
    /// zero.
    /// </summary>
    private IEnumerator ShowScoreAndOgc(int score, Text scoreTextField, int ogcReward, Text ogcTextField)
    {
        int currentScore = 0;
        int scoreIncreaseRate = 1152;
        int currentOgc = 0;
        int ogcIncreaseRate = 12;
        float refreshRate = 0.1f;
        ogcTextField.text = "$ 0  AWARDED";

        // With both targets at zero the body never runs, so the score label keeps its previous
        // text.
        while (currentScore < score || currentOgc < ogcReward)
        {
            currentScore += scoreIncreaseRate;
            if(currentScore > score)
            {
                currentScore = score;
            }

            scoreTextField.text = currentScore.ToString(Constants.DefaultWholeNumberFormat);

            currentOgc += ogcIncreaseRate;
            if (currentOgc > ogcReward)
            {
                currentOgc = ogcReward;
            }

            ogcTextField.text = "$" + currentOgc.ToString(Constants.DefaultWholeNumberFormat) + "  AWARDED";
            yield return new WaitForSecondsRealtime(refreshRate);
        }

    }

    /// <summary>
    /// Resets the game field and start a new game.
    /// </summary>
    public void RestartLevel()
    {
        // Time.timeScale is global and is not reset by loading a scene, so without this the
        // restarted level would start frozen.
        UnPauseGame();

        // Reload the active scene to restart the level
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    #endregion GameOver and restart
}
