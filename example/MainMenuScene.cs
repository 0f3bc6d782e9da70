/*
 * Builds the main menu scene. Scenes.Common runs with no play field, so the camera neither scrolls
 * nor zooms. The scene then gets a soundtrack and a click sound, and the MainMenu object with its
 * controller, the player texts and two buttons per level. Each of the five panels is built hidden
 * under the canvas and then passed to Build.Opens, which adds an open button on the menu and a
 * close button inside the panel. Panels get the menu object or controller they call back to, and
 * several build a template object (an upgrade row, a shop item, a standings row) that their
 * controller is given.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.UI;

/// <summary>
/// The main menu: the menu's texts and level buttons, and the panels for power-ups, upgrades,
/// shop, standings and player name, each opened and closed by a button.
/// </summary>
static class MainMenuScene
{
    public static void Make()
    {
        Scenes.Common(null, out CanvasScaler canvasScaler);
        // The only track is a placeholder clip of one sample on one channel at 44100 Hz; the
        // AudioSource goes on the same object as the controller.
        Build.Object("SoundTrack").Add<SoundTrackController>(s => s.soundTracks = new[] { AudioClip.Create("theme", 1, 1, 44100, false) })
            .gameObject.Add<AudioSource>();
        // This AudioSource is also handed to the upgrades panel as its click sound.
        var clickSound = Build.Object("UIClickSound").Add<AudioSource>();
        clickSound.gameObject.Add<UIClickSoundController>();
        Transform canvas = canvasScaler.transform;

        GameObject menuObject = Build.Object("MainMenu", canvas);
        Transform menu = menuObject.transform;
        // The texts are created inside the callback, as children of the menu, and stored on the
        // controller as soon as it is added.
        var controller = menuObject.Add<MainMenuController>(m =>
        {
            m.PlayerNameText = Build.Text("PlayerNameText", menu);
            m.BalanceText = Build.Text("BalanceText", menu);
            m.FrenzyCountText = Build.Text("FrenzyCountText", menu);
            m.FreezeCountText = Build.Text("FreezeCountText", menu);
            m.BombCountText = Build.Text("BombCountText", menu);
            m.OneWaveCountText = Build.Text("OneWaveCountText", menu);
            m.TwoWavesCountText = Build.Text("TwoWavesCountText", menu);
            m.ThreeWavesCountText = Build.Text("ThreeWavesCountText", menu);
            m.ProfilePictureImage = Build.Object("ProfilePicture", menu).Add<Image>();
        });
        Build.Button("TutorialButton", menu, controller.StartTutorial);
        // Both arrays are sized by Constants.SceneNames, and level n goes to index n - 1.
        controller.LevelButtons = new Button[Constants.SceneNames.Length];
        controller.HeroicLevelButtons = new Button[Constants.SceneNames.Length];
        for (int level = 1; level <= Constants.SceneNames.Length; level++)
        {
            // The loop variable is shared by all iterations, so each lambda needs its own copy;
            // capturing level directly would make every button pass SceneNames.Length + 1.
            int chosen = level;
            // The "00" format pads the number, so level 3 gives "Level03Button".
            controller.LevelButtons[level - 1] = Build.Button("Level" + level.ToString("00") + "Button", menu, () => controller.StartLevel(chosen));
            controller.HeroicLevelButtons[level - 1] = Build.Button("Level" + level.ToString("00") + "HeroicButton", menu, () => controller.StartHeroicLevel(chosen));
        }
        Build.Button("FacebookLoginButton", menu, controller.FacebookLogin);

        // Each panel is built before Opens is called, because the close button's name comes from
        // the panel, e.g. "ClosePowerUpsPanelButton".
        Build.Opens("PowerUpsButton", PowerUpsPanel(canvas), menu);
        Build.Opens("UpgradesButton", UpgradesPanel(canvas, menuObject, clickSound), menu);
        Build.Opens("ShopButton", ShopPanel(canvas, menuObject), menu);
        Build.Opens("StandingsButton", StandingsPanel(canvas), menu);
        Build.Opens("PlayerNameButton", PlayerNamePanel(canvas, controller), menu);
    }

    static GameObject PowerUpsPanel(Transform canvas)
    {
        GameObject panel = Build.Object("PowerUpsPanel", canvas).Inactive();
        Transform p = panel.transform;
        var powerUps = panel.Add<PowerUpsMenuController>();
        // The selected panel must exist before any Deselect call, because Deselect parents its
        // buttons under it.
        powerUps.SelectedPowerUpsPanel = Build.Object("SelectedPowerUpsPanel", p);
        // All twelve select and deselect buttons call the same ButtonClick.
        Button Select(string name) => Build.Button("Select" + name + "Button", p, powerUps.ButtonClick);
        Button Deselect(string name)
        {
            Button button = Build.Button("Deselect" + name + "Button", powerUps.SelectedPowerUpsPanel.transform, powerUps.ButtonClick);
            // Deselect buttons start hidden.
            button.gameObject.SetActive(false);
            return button;
        }
        powerUps.SelectFrenzyPowerUpButton = Select("Frenzy");
        powerUps.SelectFreezePowerUpButton = Select("Freeze");
        powerUps.SelectBombPowerUpButton = Select("Bomb");
        powerUps.SelectOneWavePowerUpButton = Select("OneWave");
        powerUps.SelectTwoWavePowerUpButton = Select("TwoWaves");
        powerUps.SelectThreeWavePowerUpButton = Select("ThreeWaves");
        powerUps.DeselectFrenzyPowerUpButton = Deselect("Frenzy");
        powerUps.DeselectFreezePowerUpButton = Deselect("Freeze");
        powerUps.DeselectBombPowerUpButton = Deselect("Bomb");
        powerUps.DeselectOneWavePowerUpButton = Deselect("OneWave");
        powerUps.DeselectTwoWavePowerUpButton = Deselect("TwoWaves");
        powerUps.DeselectThreeWavePowerUpButton = Deselect("ThreeWaves");
        return panel;
    }

    static GameObject UpgradesPanel(Transform canvas, GameObject menu, AudioSource clickSound)
    {
        GameObject panel = Build.Object("UpgradesPanel", canvas).Inactive();

        // This upgrade row is a template handed to the controller, not a row that is shown.
        GameObject upgradePanel = Build.Prefab("UpgradePanel");
        Transform u = upgradePanel.transform;
        Build.Text("UpgradeNameText", u);
        Build.Text("UpgradeDescriptionText", u);
        Build.Text("CurrentLevelValueText", u);
        // The upgrade button is given no listener here.
        Button upgrade = Build.Button("UpgradeButton", u);
        Build.Text("UpgradeButtonText", upgrade.transform);
        Image progress = Build.Object("ProgressImage", u).Add<Image>();
        upgradePanel.Add<TowerUpgradeMenuItemController>(m =>
        {
            // Ten blank sprites fill the progress list.
            m.ProgressSprites = new System.Collections.Generic.List<Sprite>(Build.Blanks(10));
            m.ProgressImage = progress;
        });

        GameObject heading = Build.Prefab("TowerHeading");
        heading.Add<Text>();
        GameObject spacer = Build.Prefab("Spacer");
        // The spacer template gets only a RectTransform.
        spacer.AddComponent<RectTransform>();

        panel.Add<UpgradesMenuController>(m =>
        {
            m.MenuController = menu;
            m.UpgradePanelPrefab = upgradePanel;
            // The list parent is created inside the panel and handed to the controller.
            m.UpgradesPanelParent = Build.Object("UpgradesList", panel.transform);
            m.TowerHeadingPrefab = heading;
            m.SpacerPrefab = spacer;
            m.ClickSoundAudioSource = clickSound;
        });
        return panel;
    }

    static GameObject ShopPanel(Transform canvas, GameObject menu)
    {
        GameObject panel = Build.Object("ShopPanel", canvas).Inactive();
        Transform p = panel.transform;

        // The shop item is a template: an icon, name and description texts, two buy buttons and a
        // hidden OwnedSign.
        GameObject item = Build.Prefab("ShopItem");
        Transform i = item.transform;
        Build.Object("Icon", i).Add<Image>();
        Build.Text("Name", i);
        Build.Text("Description", i);
        Build.Text("PriceText", Build.Button("BuyOGCButton", i).transform);
        // IAPButton comes from Unity Purchasing; this one keeps its default button type.
        Build.Button("BuyRealMoneyButton", i).gameObject.Add<IAPButton>();
        Build.Text("OwnedText", Build.Object("OwnedSign", i).Inactive().transform, "OWNED");

        GameObject message = Build.Object("PurchaseMessagePanel", p).Inactive();
        Text messageText = Build.Text("PurchaseMessageText", message.transform);
        // This close button hides the message panel directly, without Build.Opens.
        Build.Button("ClosePurchaseMessageButton", message.transform, () => message.SetActive(false));
        // Unlike the other parts of the shop, the initialization panel starts visible.
        GameObject initialization = Build.Object("InitializationPanel", p);
        Build.Text("InitializationText", initialization.transform, "CONNECTING TO THE STORE");

        Button restore = Build.Button("RestoreButton", p);
        // The restore button is an IAPButton set to the Restore type.
        restore.gameObject.Add<IAPButton>(b => b.buttonType = IAPButton.ButtonType.Restore);
        restore.gameObject.Add<IAPRestoreController>();

        // The shop takes 16 icon slots, filled from indices 0 to 15: small and big pairs for the
        // six power-ups and for the mixed item, then the conversion ratio and the ad remover.
        // Adding a slot needs a larger count.
        Sprite[] icons = Build.Blanks(16);
        panel.Add<ShopController>(s =>
        {
            s.ShopPanelReference = Build.Object("ShopItems", p);
            s.ShopItemPrefabReference = item;
            s.MainMenuControllerReference = menu;
            s.OGCPurchaseMessagePanel = message;
            s.OGCPurchaseMessageText = messageText;
            s.InitializationPanel = initialization;
            s.SmallFrenzyIconSprite = icons[0];
            s.BigFrenzyIconSprite = icons[1];
            s.SmallFreezeIconSprite = icons[2];
            s.BigFreezeIconSprite = icons[3];
            s.SmallBombIconSprite = icons[4];
            s.BigBombIconSprite = icons[5];
            s.SmallOneWaveIconSprite = icons[6];
            s.BigOneWaveIconSprite = icons[7];
            s.SmallTwoWavesIconSprite = icons[8];
            s.BigTwoWavesIconSprite = icons[9];
            s.SmallThreeWavesIconSprite = icons[10];
            s.BigThreeWavesIconSprite = icons[11];
            s.SmallMixedIconSprite = icons[12];
            s.BigMixedIconSprite = icons[13];
            s.ConversionRatioIconSprite = icons[14];
            s.AdsRemoverIconSprite = icons[15];
        });
        return panel;
    }

    static GameObject StandingsPanel(Transform canvas)
    {
        GameObject panel = Build.Object("StandingsPanel", canvas).Inactive();
        Transform p = panel.transform;

        GameObject row = Build.Prefab("StandingsRow");
        Build.Text("StandingsNumberText", row.transform);
        Build.Text("PlayerNameText", row.transform);
        Build.Text("ScoreText", row.transform);
        // The three rank labels start hidden.
        Build.Text("GameMaster", row.transform, "GAME MASTER").gameObject.SetActive(false);
        Build.Text("SecondInStandings", row.transform, "SECOND").gameObject.SetActive(false);
        Build.Text("ThirdInStandings", row.transform, "THIRD").gameObject.SetActive(false);

        GameObject level = Build.Prefab("LevelStandings");
        // The level standings template gets one text for each of the five names.
        foreach (string name in new[] { "HighestScoreValue", "HighestScorePlayerName", "YourBestValue", "FriendsBesValue", "FriendsBestPlayerName" })
        {
            Build.Text(name, level.transform);
        }
        Build.Object("LevelThumb", level.transform).Add<Image>();

        // The refresh panel starts hidden, and its progress text is a child of it.
        GameObject refresh = Build.Object("RefreshPanel", p).Inactive();
        var standings = panel.Add<StandingsMenuController>(s =>
        {
            // Creation order sets the child order, so each heading sits right before the container
            // it names.
            Build.Text("GlobalHeading", p, "OVERALL");
            s.OverAllStandingsAllPanel = Build.Object("GlobalAll", p);
            Build.Text("GlobalFriendsHeading", p, "OVERALL, FRIENDS");
            s.OverAllStandingsFriendsPanel = Build.Object("GlobalFriends", p);
            Build.Text("LevelsHeading", p, "LEVELS");
            s.LevelStandingsPanel = Build.Object("Levels", p);
            s.RowPrefabReference = row;
            s.LevelStandingsPrefabreference = level;
            // One thumbnail per scene name.
            s.LevelThumbs = Build.Blanks(Constants.SceneNames.Length);
            s.RefreshPanelReference = refresh;
            s.RefreshProgressText = Build.Text("RefreshProgressText", refresh.transform);
        });
        // The refresh button is made after the controller, because it needs
        // standings.RefreshStandings.
        Build.Button("RefreshStandingsButton", p, standings.RefreshStandings);
        return panel;
    }

    static GameObject PlayerNamePanel(Transform canvas, MainMenuController menu)
    {
        GameObject panel = Build.Object("PlayerNamePanel", canvas).Inactive();
        var input = Build.Object("PlayerNameInput", panel.transform).Add<InputField>();
        var names = panel.Add<ChangePlayernameController>(c => c.PlayerNameInput = input);
        // The save button runs SavePlayerName first and then RefreshPlayerData on the menu, in
        // that order.
        names.SaveButton = Build.Button("SavePlayerNameButton", panel.transform, names.SavePlayerName, menu.RefreshPlayerData);
        return panel;
    }
}
