/*
 * Builds a playable level for the controller type it is given. Make first lays the shared field
 * and camera and creates the controller object. It then builds the GUI under the canvas, handing
 * every text, button and tower prefab to GUIController so it can drive them. The selector, the
 * build buttons and the GUI all hold the same controller, GUI and selector objects. Last, it fills
 * the controller's money, lives, creep prefabs, death effects and loot popups, and adds the
 * tutorial panels only when the controller is a TutorialLevelGameController.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// A level (or the tutorial): the field, the level's own controller, the GUI with every object it
/// names, the five towers, the four creeps, loot popups and death effects. Values here are the
/// scene's data: level 1 is won with a few towers along the path.
/// </summary>
static class LevelScene
{
    /// <summary>
    /// controllerType must be a BaseGameController component type, because the result of
    /// AddComponent is cast to it; Scenes.Register supplies it by name.
    /// </summary>
    public static void Make(Type controllerType)
    {
        Scenes.Field field = Scenes.MakeField();
        // Passing the game field makes the camera scrollable and zoomable, as Scenes.Common sets
        // them from a non-null field.
        Camera camera = Scenes.Common(field.GameField, out CanvasScaler canvas);
        camera.gameObject.Add<DebugPainter>(d => d.mat = new Material("DebugOverlay"));

        GameObject controllerObject = Build.Object("GameController");
        var game = (BaseGameController)controllerObject.AddComponent(controllerType);
        // The controller object has to exist before this line, because the finish point is given a
        // reference to it.
        field.FinishPoint.Add<FinishPointController>(f => f.GameController = controllerObject);
        // Every build button's drag-and-drop handler receives this object as ParentReference.
        GameObject towers = Build.Object("Towers");
        GameObject selector = Build.Object("TowerSelector");
        selector.Add<SpriteRenderer>(r => r.enabled = false);

        GameObject guiObject = Build.Object("GUI", canvas.transform);
        Transform gui = guiObject.transform;
        var ui = guiObject.Add<GUIController>();
        var uiController = guiObject.Add<UIController>();
        // 1 << 8 is 256, a mask that selects only layer 8, where Scenes.Tower puts each tower base
        // by default.
        selector.Add<TowerSelectorCotroller>(s => { s.GUIReference = guiObject; s.layerMask = 1 << Scenes.TowerLayer; });

        Transform hud = Build.Object("HUD", gui).transform;
        ui.WaveCountText = Build.Text("WaveCountText", hud);
        ui.MoneyText = Build.Text("MoneyText", hud);
        ui.LifeText = Build.Text("LifeText", hud);
        ui.ScoreText = Build.Text("ScoreText", hud);
        // The sign is kept as a GameObject and starts hidden.
        ui.HeroicModeSign = Build.Text("HeroicModeSign", hud, "HEROIC MODE").gameObject.Inactive();

        Transform powerUps = Build.Object("PowerUps", gui).transform;
        // A null label name gives the spawn button no label text, though it still gets its
        // cooldown text and radial image.
        ui.SpawnButton = CooldownButton("SpawnButton", powerUps, null, ui.SpawnWave);
        ui.FrenzyButton = CooldownButton("FrenzyButton", powerUps, "FrenzyButtonText", ui.UseFrenzy);
        ui.BombButton = CooldownButton("BombButton", powerUps, "BombButtonText", ui.UseBomb);
        ui.FreezeButton = CooldownButton("FreezeButton", powerUps, "FreezeButtonText", ui.UseFreeze);
        ui.OneWaveButton = CooldownButton("OneWaveButton", powerUps, "OneWaveButtonText", ui.UseSpawnWave);
        ui.TwoWavesButton = CooldownButton("TwoWavesButton", powerUps, "TwoWavesButtonText", ui.UseSpawnTwoWaves);
        ui.ThreeWavesButton = CooldownButton("ThreeWavesButton", powerUps, "ThreeWavesButtonText", ui.UseSpawnThreeWaves);

        Transform towerPanel = Build.Object("TowerPanel", gui).transform;
        ui.TowerLevelText = Build.Text("TowerLevelText", towerPanel);
        ui.TowerDamageText = Build.Text("TowerDamageText", towerPanel);
        ui.TowerRangeText = Build.Text("TowerRangeText", towerPanel);
        ui.TowerFireRateText = Build.Text("TowerFireRateText", towerPanel);
        ui.TowerDPSText = Build.Text("TowerDPSText", towerPanel);
        // The price text is a child of the button it belongs to; Build.Button returns the button,
        // so its transform is the parent.
        ui.UpgradePriceText = Build.Text("UpgradePriceText", Build.Button("UpgradeButton", towerPanel, ui.UpgradeSelectedTower).transform);
        ui.SellPriceText = Build.Text("SellPriceText", Build.Button("SellButton", towerPanel, ui.SellSelectedTower).transform);

        GameObject pauseMenu = Build.Object("PauseMenu", gui).Inactive();
        // PauseGame toggles, so the menu shows while the game is paused.
        UnityAction followPause = () => pauseMenu.SetActive(Time.timeScale == 0);
        // PauseGame is added before followPause, so followPause reads Time.timeScale after the
        // toggle; in the other order the menu would show the old state.
        Build.Button("PauseButton", gui, uiController.PauseGame, followPause);
        // The resume button inside the menu uses the same pair, so pressing it unpauses and hides
        // the menu.
        Build.Button("ResumeButton", pauseMenu.transform, uiController.PauseGame, followPause);
        Build.Button("MuteButton", gui, uiController.Mute);

        // The game-over menu starts hidden and GUIController holds it.
        GameObject gameOver = Build.Object("GameOverMenu", gui).Inactive();
        ui.GameOverMenu = gameOver;
        ui.FinalScoreText = Build.Text("FinalScoreText", gameOver.transform);
        ui.OGCAwardedText = Build.Text("OGCAwardedText", gameOver.transform);
        ui.FunnyGameOverText = Build.Text("FunnyGameOverText", gameOver.transform);
        Build.Button("RestartButton", gameOver.transform, ui.RestartLevel);
        Build.Button("MainMenuButton", gameOver.transform, ui.LoadMainMenu);
        // Both signs start hidden, and their text children have no initial string.
        ui.NextLevelAvailableSign = Build.Object("NextLevelAvailableSign", gui).Inactive();
        Build.Text("NextLevelText", ui.NextLevelAvailableSign.transform);
        ui.HeroicLevelAvailableSign = Build.Object("HeroicLevelAvailableSign", gui).Inactive();
        Build.Text("HeroicLevelText", ui.HeroicLevelAvailableSign.transform);

        // Towers, with their projectiles.
        GameObject explosion = Scenes.Effect("Explosion");
        explosion.Add<AudioSource>();
        // This explosion is given only to the missile projectile; it lasts 0.5 s and reaches 1.5
        // units.
        explosion.Add<ExplosionController>(e => { e.DestroyAfter = 0.5f; e.ExplosionRadius = 1.5f; });
        // Tower takes the price and range: 50 and 3 give an upgrade price of 40 and a sell price
        // of 25.
        ui.BasicTowerPrefab = Scenes.Tower<BasicTowerController>("BasicTower", 50, 3, Scenes.Projectile("BasicProjectile"));
        ui.BasicTowerPrefab.Add<ColliderRenderer>();
        // The slow tower gets no projectile; its effect is the particle emitter added under it
        // below.
        ui.SlowTowerPrefab = Scenes.Tower<SlowTowerController>("SlowTower", 60, 2.5f, null);
        ui.SlowTowerPrefab.Add<ColliderRenderer>();
        // Find depends on the child named "Turret" that Scenes.Tower creates; renaming it there
        // makes Find return null.
        ui.SlowTowerPrefab.transform.Find("Turret").gameObject.Add<SlowTowerTurretController>(t => t.TurretRotationSpeed = 90);
        GameObject slowEmitter = Build.Object("SlowEmitter", ui.SlowTowerPrefab.transform);
        // The particle renderer and the slow controller share one material instance.
        var slowMaterial = new Material("SlowParticles");
        slowEmitter.Add<ParticleSystem>();
        slowEmitter.Add<ParticleSystemRenderer>(r => r.material = slowMaterial);
        slowEmitter.Add<SlowProjectileController>(s => s.ProjectileMaterial = slowMaterial);
        // Price 100 gives an upgrade price of 80 and a sell price of 50.
        ui.MissileTowerPrefab = Scenes.Tower<MissileTowerController>("MissileTower", 100, 3.5f, Scenes.Projectile("Missile", explosion));
        ui.MissileTowerPrefab.Add<ColliderRenderer>();
        // Price 120 gives 96 and 60; this tower gets SniperTowerRadiusRenderer where the others
        // get ColliderRenderer.
        ui.SniperTowerPrefab = Scenes.Tower<SniperTowerController>("SniperTower", 120, 6, Scenes.Projectile("SniperProjectile"));
        ui.SniperTowerPrefab.Add<SniperTowerRadiusRenderer>();
        // Price 150 gives 120 and 75.
        ui.LaserTowerPrefab = Scenes.Tower<LaserTowerController>("LaserTower", 150, 3, LaserBeam());
        ui.LaserTowerPrefab.Add<ColliderRenderer>();
        // The target sits 3 units to the right of the tower root, the same distance as the tower's
        // range and the beam collider's centre offset.
        GameObject laserTarget = Build.Object("LaserTarget", ui.LaserTowerPrefab.transform, 3, 0);
        laserTarget.Sprite();
        laserTarget.Circle(0.5f, true);
        laserTarget.Add<LaserTargetController>();
        ui.LaserTowerPrefab.GetComponent<LaserTowerController>().LaserTowerTarget = laserTarget;
        ui.PowerUpEffectPrefab = Build.Prefab("PowerUpEffect");
        ui.PowerUpEffectPrefab.Add<Animator>();

        Transform buildMenu = Build.Object("BuildMenu", gui).transform;
        // BuildButton reads these materials by index: 0 standard, 1 invalid placement, 2 valid
        // placement.
        var materials = new[] { new Material("Standard"), new Material("InvalidPlacement"), new Material("ValidPlacement") };
        ui.BuildBasicTowerButton = BuildButton("BuildBasicTowerButton", buildMenu, ui.BasicTowerPrefab);
        ui.BuildSlowTowerButton = BuildButton("BuildSlowTowerButton", buildMenu, ui.SlowTowerPrefab);
        ui.BuildMissileTowerButton = BuildButton("BuildMissileTowerButton", buildMenu, ui.MissileTowerPrefab);
        ui.BuildSniperTowerButton = BuildButton("BuildSniperTowerButton", buildMenu, ui.SniperTowerPrefab);
        ui.BuildLaserTowerButton = BuildButton("BuildLaserTowerButton", buildMenu, ui.LaserTowerPrefab);

        // This local function is called above its declaration, which C# allows because every
        // variable it captures is assigned before the first call.
        Button BuildButton(string name, Transform parent, GameObject tower)
        {
            // No click listeners are added here; the build button gets a PriceText child and the
            // drag-and-drop handler.
            Button button = Build.Button(name, parent);
            Build.Text("PriceText", button.transform);
            button.gameObject.Add<TowerDragAndDropHandler>(d =>
            {
                d.TowerReference = tower;
                d.ParentReference = towers;
                d.StandardMaterial = materials[0];
                d.InvalidPlacementMaterial = materials[1];
                d.ValidPlacementMaterial = materials[2];
                d.GameControllerReference = controllerObject;
                d.TowerSelectorReference = selector;
            });
            return button;
        }

        // The overlay starts hidden, and the help controller is given the build menu as the object
        // it hides.
        GameObject helpOverlay = Build.Object("HelpOverlay", gui).Inactive();
        Build.Text("HelpText", helpOverlay.transform, "DRAG TOWERS ONTO THE FIELD. CREEPS WALK AROUND THEM TO THE FINISH.");
        Build.Button("HelpButton", gui).gameObject.Add<HelpButtonController>(h =>
        {
            h.HelpOffSprite = Build.Blank();
            h.HelpOnSprite = Build.Blank();
            h.HelpOverlay = helpOverlay;
            h.ToHide = buildMenu.gameObject;
            // The toggle is wired inside the callback because Build.Button got no actions and the
            // controller exists only from this point.
            h.GetComponent<Button>().onClick.AddListener(h.ToggleHelp);
        });

        ui.Selector = selector;
        ui.GameControllerReference = controllerObject;

        // The level's data: money, lives, creeps, loot.
        GameObject healthBar = Scenes.HealthBar();
        // IGC is 200 and StartHealth is 20 lives.
        game.IGC = 200;
        game.StartHealth = 20;
        game.SpawnPoint = field.SpawnPoint;
        game.FinishPoint = field.FinishPoint;
        game.GameField = field.GameField;
        game.GUIReference = guiObject;
        // The arguments are speed, HP, money and score: the basic creep is 1.2, 2, 2 and 10; the
        // light one is faster with 1 HP; the heavy one is slower with 4 HP; the boss is 0.6, 15,
        // 20 and 100.
        game.BasicCreepReference = Scenes.Creep("BasicCreep", 1.2f, 2, 2, 10, healthBar);
        game.LightCreepReference = Scenes.Creep("LightCreep", 2f, 1, 2, 10, healthBar);
        game.HeavyCreepReference = Scenes.Creep("HeavyCreep", 0.8f, 4, 4, 25, healthBar);
        game.BossCreepReference = Scenes.Creep("BossCreep", 0.6f, 15, 20, 100, healthBar);
        game.SmallCreepDeathEffectReference = Scenes.Effect("SmallCreepDeathEffect");
        game.BigCreepDeathEffectReference = Scenes.Effect("BigCreepDeathEffect");
        game.DeathEffectDestroyDelay = 1;
        game.FrenzyLootPopupReference = LootPopup("FrenzyLootPopup", "+1 FRENZY");
        game.FreezeLootPopupReference = LootPopup("FreezeLootPopup", "+1 FREEZE");
        game.BombLootPopupReference = LootPopup("BombLootPopup", "+1 BOMB");
        game.OneWaveLootPopupReference = LootPopup("OneWaveLootPopup", "+1 ONE WAVE");
        game.TwoWavesLootPopupReference = LootPopup("TwoWavesLootPopup", "+1 TWO WAVES");
        game.ThreeWavesLootPopupReference = LootPopup("ThreeWavesLootPopup", "+1 THREE WAVES");

        // The tutorial panels are built only when the controller type is the tutorial's.
        if (game is TutorialLevelGameController tutorial)
        {
            TutorialSteps(tutorial, canvas.transform, powerUps.gameObject, uiController);
        }
    }

    /// <summary>
    /// Makes a power-up button: the label text is added only when labelName is not null, and the
    /// cooldown text and radial image are always added, with names taken from Constants.
    /// </summary>
    static Button CooldownButton(string name, Transform parent, string labelName, UnityAction onClick)
    {
        Button button = Build.Button(name, parent, onClick);
        if (labelName != null)
        {
            Build.Text(labelName, button.transform);
        }
        button.gameObject.Add<CooldownButtonController>(c =>
        {
            // Both children are made inside the callback, after CooldownButtonController is added,
            // and go straight into its fields.
            c.CooldownText = Build.Text(Constants.CooldownTextName, button.transform);
            c.RadialCooldownImage = Build.Object(Constants.RadialCoolDownImageName, button.transform).Add<Image>();
        });
        return button;
    }

    static GameObject LaserBeam()
    {
        GameObject beam = Build.Prefab("LaserBeam");
        beam.Add<Rigidbody2D>();
        // A trigger box 6 long with an x offset of 3 spans local x from 0 to 6, starting at the
        // tower and reaching away from it.
        beam.Add<BoxCollider2D>(b => { b.size = new Vector2(6, 0.3f); b.offset = new Vector2(3, 0); b.isTrigger = true; });
        beam.Add<LineRenderer>();
        beam.Add<LaserProjectileController>(l => l.Duration = 0.3f);
        return beam;
    }

    static GameObject LootPopup(string name, string text)
    {
        GameObject popup = Build.Prefab(name);
        // The popup text sits on the prefab root itself.
        popup.Add<Text>(t => t.text = text);
        return popup;
    }

    /// <summary>
    /// The tutorial's step panels, one shown at a time: a wave walks at once, then a free time to
    /// build that calls the next wave and shows the power-ups, then the completion with its
    /// first-time rewards.
    /// </summary>
    static void TutorialSteps(TutorialLevelGameController tutorial, Transform canvas, GameObject powerUps, UIController ui)
    {
        // The power-up bar starts hidden; the free-time step lists it in ObjectsToShow.
        powerUps.SetActive(false);
        Build.Object("CreepTrack").Add<TutorialCreepTrackController>(c => c.GameController = tutorial);
        // There are four texts, so four panels; index 2 is the free-time step.
        string[] texts =
        {
            "WELCOME! CREEPS WALK FROM THE LEFT TO THE FINISH ON THE RIGHT. EVERY CREEP THAT GETS THROUGH COSTS A LIFE.",
            "DRAG A TOWER FROM THE BUILD MENU ONTO THE FIELD. CREEPS FIND THEIR WAY AROUND TOWERS, BUT YOU CAN NEVER CLOSE THE PATH.",
            "FREE TIME! BUILD WHAT YOU CAN, THE NEXT WAVE IS COMING.",
            "CALL WAVES EARLY FOR MORE SCORE, AND USE POWER-UPS WHEN IT GETS HOT."
        };
        tutorial.StepPanels = new GameObject[texts.Length];
        for (int i = 0; i < texts.Length; i++)
        {
            // The panels are named TutorialStep1 to TutorialStep4, under the canvas.
            GameObject step = Build.Object("TutorialStep" + (i + 1), canvas);
            Build.Text("TutorialText", step.transform, texts[i]);
            // The third step gets no Next button; it has a TutorialFreeTimeController with a
            // Duration of 20 that spawns a wave at its start.
            if (i == 2)
            {
                step.Add<TutorialFreeTimeController>(f =>
                {
                    f.Duration = 20;
                    f.GameController = tutorial;
                    f.SpawnWaveAtStart = true;
                    f.ObjectsToShow = new[] { powerUps };
                });
            }
            else
            {
                // The other steps move on through ProcessToNextStep.
                Build.Button("NextButton", step.transform, tutorial.ProcessToNextStep);
            }
            // Only the first panel starts visible.
            step.SetActive(i == 0);
            tutorial.StepPanels[i] = step;
        }
        // The final panel starts hidden, and its button leads back to the main menu.
        tutorial.FirstTimeFinalPanel = Build.Object("FirstTimeFinalPanel", canvas).Inactive();
        Build.Text("RewardText", tutorial.FirstTimeFinalPanel.transform, "TUTORIAL COMPLETE! $1 000 AND 5 OF EACH POWER-UP ARE YOURS.");
        Build.Button("BackToMenuButton", tutorial.FirstTimeFinalPanel.transform, ui.LoadMainMenu);
    }
}
