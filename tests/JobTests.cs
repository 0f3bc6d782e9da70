/*
 * Plays the game's features end to end through the example's typed commands, one test each: the
 * menu and the save, level play, towers, power-ups, pausing and ads, permanent upgrades, the shop,
 * the boards and a Facebook login merge. Every test starts from GameTest's fresh device on the
 * main menu and sends commands with Play. It then reads the printed screen with Text, Texts,
 * Number and Off, the save with Save, the server boards through Leaderboards, or live objects
 * found by type. Change edits the save file directly between commands. StartDevice swaps the data
 * folder while the server stays, so one test can log two devices into the same account.
 */
using System;
using System.IO;
using System.Linq;
using Grid;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Audio;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>One short test a job of the design, played with the example's commands.</summary>
public class JobTests : GameTest
{
    /// <summary>Four basic towers, missiles as the money comes, and the fifteen waves called.</summary>
    static string[] WinLevel1()
    {
        // Builds the script for a full win of level 1: the menu click, four basic towers on fixed
        // cells, then one block per wave. Each block is a spawn, 15 s of play, the missile drops
        // due for that wave, and 15.1 s more. Fifteen blocks take 451.5 s, and 60 s after them let
        // the last creeps finish.
        var commands = new System.Collections.Generic.List<string> { "click Level01Button",
            "drag BuildBasicTowerButton -5 -4", "drag BuildBasicTowerButton -2 -4", "drag BuildBasicTowerButton 2 4", "drag BuildBasicTowerButton 5 4" };
        // Missile spots for the waves listed below, in that order. The six groups hold 1, 1, 1, 2,
        // 2 and 3 spots, ten missile towers in all, placed as the balance grows.
        string[][] later = { new[] { "0 0" }, new[] { "0 -4" }, new[] { "6 0" }, new[] { "-6 -1", "2 -1" }, new[] { "-1 3", "7 3" }, new[] { "-7 2", "1 -5", "8 -2" } };
        for (int wave = 1; wave <= 15; wave++)
        {
            commands.Add("click SpawnButton");
            commands.Add("wait 15");
            // IndexOf maps a wave to its group or gives -1. Wave 9 is at index 3, so drags to -6
            // -1 and 2 -1 are added; wave 3 gives -1 and adds none.
            int build = new[] { 2, 4, 8, 9, 10, 11 }.ToList().IndexOf(wave);
            if (build >= 0)
            {
                commands.AddRange(later[build].Select(p => "drag BuildMissileTowerButton " + p));
            }
            commands.Add("wait 15.1");
        }
        commands.Add("wait 60");
        return commands.ToArray();
    }

    [Fact]
    public void StartShowsANewPlayerWithOnlyTheFirstLevelOpen()
    {
        string screen = Screen();
        Assert.StartsWith("scene " + Constants.MainMenuSceneName, screen);
        Assert.Matches("PlayerNameText: Player[0-9]{6}", screen);
        Assert.Equal("0", Text(screen, "BalanceText"));
        Assert.Equal("0", Text(screen, "FrenzyCountText"));
        // Off looks for the "[name] off" marker, so locked levels are buttons that are switched
        // off, not missing ones.
        Assert.False(Off(screen, "Level01Button"));
        Assert.True(Off(screen, "Level02Button"));
        Assert.True(Off(screen, "Level01HeroicButton"));
    }

    [Fact]
    public void WinningLevel1UnlocksLevel2AndUploadsTheScore()
    {
        // Runs the whole WinLevel1 script, 511.5 s of play.
        Play(WinLevel1());
        string screen = Screen();
        Assert.Equal("15 / 15", Text(screen, "WaveCountText"));
        Assert.Equal("LEVEL 2 UNLOCKED", Text(screen, "NextLevelText"));
        int score = Number("FinalScoreText");
        Assert.True(score > 10000);
        Assert.True(Save.LevelProgress.Level02Available);
        Assert.Equal(score, Save.GetLevelHighScore(Constants.Level01SceneName));
        // No GameScore*.json file is left in the data folder, so the finished game's score was
        // sent rather than kept queued, and the server board holds just that score.
        Assert.Empty(Directory.GetFiles(DataDir, "GameScore*.json"));
        Assert.Equal(score, Leaderboards.LoadLevelLeaderboard(Constants.Level01SceneName, false).Single().Score);

        // The wait gives the scene change time to take effect before the screen is read.
        Play("click MainMenuButton", "wait 0.1");
        Assert.False(Off(Screen(), "Level02Button"));
    }

    [Fact]
    public void AHeroicLevelStartsWithTheHeroicSignAndHarderWaves()
    {
        Assert.True(Off(Screen(), "Level01HeroicButton"));
        Change(data => data.LevelProgress.Level01HeroicAvailable = true);
        Play("wait 0.1", "click Level01HeroicButton");
        Assert.Equal("HEROIC MODE", Text(Screen(), "HeroicModeSign"));
        // Heroic mode is checked on the live controller too: the level's spawn plan starts at
        // difficulty 11.
        Assert.Equal(11, UnityEngine.Object.FindObjectOfType<BaseGameController>().LevelSpawnPlan.Startingdifficulty);

        // A restart on the same data folder, followed by the plain level 1 button, shows that
        // heroic mode is not carried into a normal game.
        StartDevice("device1");
        StartLevel1();
        Assert.Null(Text(Screen(), "HeroicModeSign"));
    }

    [Fact]
    public void TheTutorialRewardsItsFirstCompletionOnly()
    {
        Play("click TutorialButton", "click NextButton", "click NextButton", "wait 21", "click NextButton");
        Assert.NotNull(Text(Screen(), "RewardText"));
        Play("click BackToMenuButton", "wait 0.1");
        string menu = Screen();
        // Balances print with a space between thousands, so the 1000 from the first completion
        // shows as "1 000", alongside five three-wave power-ups.
        Assert.Equal("1 000", Text(menu, "BalanceText"));
        Assert.Equal("5", Text(menu, "ThreeWavesCountText"));

        // A second full run with the same clicks leaves the balance at 1 000: only the first
        // completion pays.
        Play("click TutorialButton", "click NextButton", "click NextButton", "wait 21", "click NextButton", "wait 0.1");
        Assert.Equal("1 000", Text(Screen(), "BalanceText"));
    }

    [Fact]
    public void TheTutorialShowsTheGameOverMenuWhenItsLivesRunOut()
    {
        Play("click TutorialButton", "click NextButton", "click NextButton");
        // With health lowered to 1 on the live controller, the first creep that gets through ends
        // the tutorial within the 21 s wait, which brings up the game-over menu with its final
        // score.
        UnityEngine.Object.FindObjectOfType<BaseGameController>().CurrentHealth = 1;
        Play("wait 21");
        Assert.Equal("0", Text(Screen(), "LifeText"));
        Assert.NotNull(Text(Screen(), "FinalScoreText"));
        Play("click MainMenuButton", "wait 0.1");
        Assert.StartsWith("scene " + Constants.MainMenuSceneName, Screen());
    }

    [Fact]
    public void TowersAreBuiltForTheirPriceWhereTheyLeaveThePathOpen()
    {
        StartLevel1();
        Play("drag BuildBasicTowerButton -4 -5");
        // The first drop costs 50 of the starting 200. The next two drops are refused: the money
        // stays at 150 and only one basic tower exists.
        Assert.Equal(150, Number("MoneyText"));
        Play("drag BuildBasicTowerButton -4 -3");
        Assert.Equal(150, Number("MoneyText"));
        Play("drag BuildBasicTowerButton -3 2");
        Assert.Equal(150, Number("MoneyText"));
        Assert.Single(UnityEngine.Object.FindObjectsOfType<BasicTowerController>());
        // A refused drop leaves the camera scrollable.
        Play("swipe -300 0");
        Assert.True(Camera.main.transform.position.x > 0);
    }

    [Fact]
    public void ASelectedTowerIsUpgradedAndSold()
    {
        StartLevel1();
        // Tapping the tower's own cell selects it, and its panel shows level 1 with an upgrade
        // price of 40.
        Play("drag BuildBasicTowerButton 0 0", "tap 0 0");
        string screen = Screen();
        Assert.Equal("1", Text(screen, "TowerLevelText"));
        Assert.Equal("40", Text(screen, "UpgradePriceText"));
        Play("click UpgradeButton");
        Assert.Equal("2", Text(Screen(), "TowerLevelText"));
        // Money traced: 200 − 50 for the tower − 40 for the upgrade = 110; selling at 49 then
        // gives 159.
        Assert.Equal(110, Number("MoneyText"));
        Assert.Equal(49, Number("SellPriceText"));
        // The tower at world 0 0 stands on grid node [10, 6]. The node is an obstacle while the
        // tower stands and is free again once it is sold.
        Node[,] nodes = UnityEngine.Object.FindObjectOfType<Grid2D>().GetNodeGridService().GetGrid().nodes;
        Assert.True(nodes[10, 6].isObstacle);
        Play("click SellButton");
        Assert.False(UnityEngine.Object.FindObjectOfType<Grid2D>().GetNodeGridService().GetGrid().nodes[10, 6].isObstacle);
        Assert.Equal(159, Number("MoneyText"));
        Assert.Equal("-", Text(Screen(), "TowerLevelText"));
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<TowerController>());
    }

    [Theory]
    [InlineData("BuildBasicTowerButton")]
    [InlineData("BuildSlowTowerButton")]
    [InlineData("BuildMissileTowerButton")]
    [InlineData("BuildSniperTowerButton")]
    [InlineData("BuildLaserTowerButton")]
    public void EachTowerFightsTheCreepsOnThePath(string build)
    {
        StartLevel1();
        // Every case also drags LaserTarget to -6 -4, so the cases differ only in the tower built
        // at -6 2.
        Play("drag " + build + " -6 2", "drag LaserTarget -6 -4", "click SpawnButton");
        bool hurt = false, slowed = false, exploded = false;
        // Samples every 0.25 s for 25 s of play; the |= keeps each flag once it is seen, so one
        // sighting in any step is enough.
        for (int step = 0; step < 100; step++)
        {
            Play("wait 0.25");
            var creeps = UnityEngine.Object.FindObjectsOfType<CreepController>();
            hurt |= Number("ScoreText") > 0 || creeps.Any(c => c.HealthPool < c.OriginalHealthPool);
            // A SpeedBase under 1.2 marks a slowed creep. The asserts expect slowing from the slow
            // tower alone, and no damage from it.
            slowed |= creeps.Any(c => c.SpeedBase < 1.2f);
            exploded |= GameObject.Find("Explosion(Clone)") != null;
        }
        Assert.Equal(build != "BuildSlowTowerButton", hurt);
        Assert.Equal(build == "BuildSlowTowerButton", slowed);
        Assert.Equal(build == "BuildMissileTowerButton", exploded);
    }

    [Fact]
    public void PowerUpsAreUsedWithACooldownAndLootIsKept()
    {
        Change(data =>
        {
            data.PowerUpsConfiguration.SlotOne = Constants.PowerUpType.frenzy;
            data.FrenzyPowerUpsCount = 2;
        });
        StartLevel1();
        // With frenzy in slot one and two in stock, the button reads 2x; the empty bomb slot gives
        // no button text at all.
        Assert.Equal("2x", Text(Screen(), "FrenzyButtonText"));
        Assert.Null(Text(Screen(), "BombButtonText"));
        Play("click FrenzyButton");
        Assert.Equal("1x", Text(Screen(), "FrenzyButtonText"));
        // One use lowers the saved count to 1 at once and switches the button off. It is on again
        // after 30.1 s, so the cooldown is no longer than that.
        Assert.True(Off(Screen(), "FrenzyButton"));
        Assert.Equal(1, Save.FrenzyPowerUpsCount);
        Assert.Equal("frenzy-effect", GameObject.Find("PowerUpEffect(Clone)").GetComponent<Animator>().lastTrigger);
        Play("wait 30.1");
        Assert.False(Off(Screen(), "FrenzyButton"));

        // Every creep of this level drops loot.
        UnityEngine.Object.FindObjectOfType<BaseGameController>().BasicCreepReference.GetComponent<CreepController>().LootChance = 1;
        // Polls in 0.25 s steps, for up to 20 s, until a "+1" loot popup appears; the screen
        // command makes Play return the printed screen.
        Play("drag BuildBasicTowerButton -5 -2", "click SpawnButton");
        bool popup = false;
        for (int step = 0; step < 80 && !popup; step++)
        {
            popup = Play("wait 0.25", "screen").Contains("LootPopup(Clone): +1");
        }
        Assert.True(popup);
        Play("wait 20");
        PlayerData data = Save;
        // Frenzy was down to 1 before the wave, so a sum above 1 means the looted power-up was
        // saved. The second slot, empty before, now holds a power-up.
        Assert.True(data.FrenzyPowerUpsCount + data.BombPowerUpsCount + data.FreezePowerUpsCount + data.SpawnWavePowerUpsCount
            + data.SpawnTwoWavesPowerUpsCount + data.SpawnThreeWavesPowerUpsCount > 1);
        Assert.NotEqual(Constants.PowerUpType.none, data.PowerUpsConfiguration.SlotTwo);
    }

    [Fact]
    public void PauseMuteHelpRestartAndBackToTheMenuWithAnAd()
    {
        StartLevel1();
        Play("click SpawnButton", "click PauseButton");
        // The cooldown read while paused stays the same over 5 s of waiting, then falls by exactly
        // 5 after 5 s of resumed play; int.Parse needs it to be a whole number.
        string cooldown = Text(Screen(), "CooldownText");
        Play("wait 5");
        Assert.Equal(cooldown, Text(Screen(), "CooldownText"));
        Play("click ResumeButton", "wait 5");
        Assert.Equal(int.Parse(cooldown) - 5, int.Parse(Text(Screen(), "CooldownText")));
        float volume = AudioListener.volume;
        Play("click MuteButton");
        Assert.NotEqual(volume, AudioListener.volume);
        Play("click HelpButton");
        Assert.NotNull(Text(Screen(), "HelpText"));
        // While help is open the build buttons are hidden, and the second Help click closes it.
        Assert.DoesNotContain("[BuildBasicTowerButton]", Screen());
        // With no towers built, 30 s, another spawn and 40 s run the lives down to 0, so Restart
        // is offered.
        Play("click HelpButton", "wait 30", "click SpawnButton", "wait 40");
        Assert.Equal("0", Text(Screen(), "LifeText"));
        Play("click RestartButton");
        // Restart gives back the starting 200 and normal speed.
        Assert.Equal("200", Text(Screen(), "MoneyText"));
        Assert.Equal(1f, Time.timeScale);

        int ads = Advertisement.ShownCount;
        // Two pause clicks followed by resume must still leave the game at normal speed.
        Play("click PauseButton", "click PauseButton", "click ResumeButton");
        Assert.Equal(1f, Time.timeScale);
        // Losing the level again and going back to the menu shows exactly one ad; once the ads
        // remover is owned, the same path shows none.
        Play("click PauseButton", "click ResumeButton", "click SpawnButton", "wait 30", "click SpawnButton", "wait 40", "click MainMenuButton", "wait 0.1");
        Assert.StartsWith("scene " + Constants.MainMenuSceneName, Screen());
        Assert.Equal(ads + 1, Advertisement.ShownCount);

        Change(data => data.AdsRemoverProductOwned = true);
        Play("click Level01Button", "click SpawnButton", "wait 30", "click SpawnButton", "wait 40", "click MainMenuButton", "wait 0.1");
        Assert.Equal(ads + 1, Advertisement.ShownCount);
    }

    [Fact]
    public void ThePowerUpsMenuFillsThreeSlots()
    {
        // Three picks fill the three slots. The fourth pick, one-wave, finds no slot free and
        // changes nothing: bomb stays selected, and the final slots still hold freeze.
        Play("click PowerUpsButton", "click SelectFrenzyButton", "click SelectBombButton", "click SelectFreezeButton", "click SelectOneWaveButton");
        string screen = Screen();
        Assert.True(Off(screen, "SelectBombButton"));
        Assert.False(Off(screen, "SelectOneWaveButton"));
        Assert.Contains("[DeselectBombButton]", screen);
        // Deselecting bomb frees slot two, and the one-wave pick lands there, giving frenzy,
        // spawnWave, freeze.
        Play("click DeselectBombButton", "click SelectOneWaveButton");
        PowerUpsConfiguration slots = Save.PowerUpsConfiguration;
        Assert.Equal(new[] { Constants.PowerUpType.frenzy, Constants.PowerUpType.spawnWave, Constants.PowerUpType.freeze },
            new[] { slots.SlotOne, slots.SlotTwo, slots.SlotThree });
    }

    [Fact]
    public void PermanentUpgradesAreBoughtWithTheBalance()
    {
        // Laser fire rate at level 10 shows MAX, while basic damage offers level 1 at its defined
        // price; both texts are checked on the same screen.
        Change(data => { data.OGCBalance = 1000; data.TowerUpgrades.LaserTower.FireRateUpgradeLevel = 10; });
        Play("wait 0.1", "click UpgradesButton");
        int price = GameUpgradesManager.TowerUpgradesDefinitions.BasicTower.ProjectileDamage.GetLevel(1).Price;
        string screen = Screen();
        Assert.Contains("UpgradeButtonText: UPGRADE $ " + price, screen);
        Assert.Contains("UpgradeButtonText: MAX", screen);
        Play("click BasicTowerDamageUpgradePanel/UpgradeButton");
        Assert.Equal("1 / 10", Text(Screen(), "CurrentLevelValueText"));
        Assert.Equal(1000 - price, Save.OGCBalance);
        // The menu balance uses the game's whole-number format, trimmed, applied to 1000 − price.
        Assert.Equal((1000 - price).ToString(Constants.DefaultWholeNumberFormat).Trim(), Text(Screen(), "BalanceText"));

        Play("click CloseUpgradesPanelButton", "click Level01Button", "drag BuildBasicTowerButton 0 0");
        // A basic tower built after the purchase deals the damage defined for upgrade level 1, so
        // bought levels apply to new towers.
        Assert.Equal(GameUpgradesManager.TowerUpgradesDefinitions.BasicTower.ProjectileDamage.GetLevel(1).BaseValue,
            UnityEngine.Object.FindObjectOfType<BasicTowerController>().ProjectileDamage);
    }

    [Fact]
    public void TheShopSellsPacksForTheBalanceAndRealMoneyIsUnpaid()
    {
        Change(data => { data.OGCBalance = 1000; data.AdsRemoverProductOwned = true; });
        Play("wait 0.1", "click ShopButton");
        // Each product on the shop screen prints a Name line, and sixteen are expected.
        Assert.Equal(16, Screen().Split('\n').Count(l => l.StartsWith("Name: ")));
        Assert.Equal("OWNED", Text(Screen(), "OwnedText"));
        Play("click BuyOGCButton");
        // The balance pack costs 800: the balance falls from 1000 to 200 and frenzy rises to 10.
        // The second buy is refused with only 200 left.
        Assert.Equal("PURCHASE SUCCESSFUL", Text(Screen(), "PurchaseMessageText"));
        Assert.Equal("10", Text(Screen(), "FrenzyCountText"));
        Assert.Equal("200", Text(Screen(), "BalanceText"));
        Play("click BuyOGCButton");
        Assert.Equal("PURCHASE FAILED, YOU DON'T HAVE ENOUGH MONEY", Text(Screen(), "PurchaseMessageText"));
        Play("click BuyRealMoneyButton", "click RestoreButton");
        Assert.Equal(10, Save.FrenzyPowerUpsCount);
        Assert.False(Save.ConversionRatioProductOwned);

        // Only the test hook completes a purchase; through onPurchaseComplete, it marks the
        // conversion product owned in the save.
        var doubleMoney = UnityEngine.Object.FindObjectsOfType<IAPButton>().Single(b => b.productId == Constants.ConversionRatioProductId);
        doubleMoney.CompletePurchaseForTest();
        Assert.True(Save.ConversionRatioProductOwned);
    }

    [Fact]
    public void RefreshingTheStandingsUploadsQueuedScoresAndShowsTheBoards()
    {
        // A queued score file for level 2; the board shows NO DATA until a refresh uploads it.
        StorageController.SaveGameScore(new GameScore { level = Constants.Level02SceneName, Score = 4321, FinishedDateTime = DateTime.Now });
        Play("click StandingsButton");
        Assert.Equal("NO DATA", Text(Screen(), "HighestScoreValue"));
        Play("click RefreshStandingsButton", "wait 0.1");
        Assert.Empty(Directory.GetFiles(DataDir, "GameScore*.json"));
        string screen = Screen();
        // Texts gives every HighestScoreValue in screen order. The second holds the uploaded 4321,
        // printed as "4 321", beside the player's saved display name.
        Assert.Equal("4 321", Texts(screen, "HighestScoreValue")[1]);
        Assert.Equal(Save.DisplayPlayerName, Texts(screen, "HighestScorePlayerName")[1]);
        // The refresh progress text is gone once the refresh has finished.
        Assert.Null(Text(screen, "RefreshProgressText"));
    }

    [Fact]
    public void ThePlayerNameIsChangedOnTheMenuAndTheBoards()
    {
        Play("click PlayerNameButton", "type PlayerNameInput First Name", "click SavePlayerNameButton", "click ClosePlayerNamePanelButton");
        // A queued level 1 score, uploaded by the refresh, puts the first name on the server
        // board.
        StorageController.SaveGameScore(new GameScore { level = Constants.Level01SceneName, Score = 100 });
        Play("click StandingsButton", "click RefreshStandingsButton", "click CloseStandingsPanelButton");
        Assert.Equal("First Name", Leaderboards.LoadLevelLeaderboard(Constants.Level01SceneName, false).Single().DisplayPlayerName);
        Play("click PlayerNameButton", "type PlayerNameInput Tower Ace", "click SavePlayerNameButton", "wait 0.1");
        Assert.Equal("Tower Ace", Text(Screen(), "PlayerNameText"));
        Assert.True(Save.PlayerSetOwnDisplayName);
        // A later rename also renames the entry already uploaded, and the save records that the
        // player chose the name.
        Assert.Equal("Tower Ace", Leaderboards.LoadLevelLeaderboard(Constants.Level01SceneName, false).Single().DisplayPlayerName);
    }

    [Fact]
    public void AFacebookLoginMergesTheOtherDeviceAndShowsFriends()
    {
        Play("click FacebookLoginButton");
        Assert.Null(Save.FacebookId);

        Environment.SetEnvironmentVariable("FACEBOOK_STANDIN_USER", "100:Ann Example");
        Environment.SetEnvironmentVariable("FACEBOOK_STANDIN_FRIENDS", "200:Bob Friend");
        Change(data => { data.FrenzyPowerUpsCount = 7; data.LevelProgress.Level05Available = true; });
        StorageController.SaveGameScore(new GameScore { level = Constants.Level02SceneName, Score = 70 });
        // Device one now has 7 frenzy, level 5 open and a queued level 2 score of 70, and its save
        // is sent to the server before it logs in as user 100.
        StorageController.SaveOnline(Save);
        Play("click FacebookLoginButton", "wait 0.1");
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<MainMenuController>().ProfilePictureImage.sprite);
        Assert.Equal("100", Save.FacebookId);

        // A third device logs in as a different user, 300, so the boards hold another player.
        StartDevice("device3");
        Environment.SetEnvironmentVariable("FACEBOOK_STANDIN_USER", "300:Cy Stranger");
        Play("click FacebookLoginButton");

        Environment.SetEnvironmentVariable("FACEBOOK_STANDIN_USER", "100:Ann Example");
        StartDevice("device2");
        // Device two starts with 1 frenzy and a level 1 score of 50. Logging in as user 100 merges
        // it with device one's record: 7 + 1 = 8 frenzy, and level 5 open.
        Change(data => data.FrenzyPowerUpsCount = 1);
        StorageController.SaveGameScore(new GameScore { level = Constants.Level01SceneName, Score = 50 });
        Play("click FacebookLoginButton", "wait 0.1");
        Assert.Equal("8", Text(Screen(), "FrenzyCountText"));
        Assert.True(Save.LevelProgress.Level05Available);
        Assert.Equal("100", Save.FacebookId);
        Play("click StandingsButton", "click RefreshStandingsButton");
        Assert.Equal(2, Leaderboards.LoadGlobalLeaderboard(true).Count);
        Assert.Equal(3, Leaderboards.LoadGlobalLeaderboard(false).Count);
        // The first device's score from before its login is on the friends' board.
        Assert.Equal(70, Leaderboards.LoadLevelLeaderboard(Constants.Level02SceneName, true).Single().Score);

        // The first device keeps its id, so it syncs with its own record instead of merging again.
        StartDevice("device1");
        // Device one shows 7, its count from before device two's merge, not the merged 8.
        Play("click FacebookLoginButton", "wait 0.1");
        Assert.Equal("7", Text(Screen(), "FrenzyCountText"));
    }

    [Fact]
    public void ATamperedSaveIsReset()
    {
        Change(data => data.OGCBalance = 500);
        string path = Path.Combine(DataDir, "PlayerData.json");
        // The edit depends on the save file holding the exact text "OGCBalance": 500. After the
        // restart the balance is 0, not 99999 or 500.
        File.WriteAllText(path, File.ReadAllText(path).Replace("\"OGCBalance\": 500", "\"OGCBalance\": 99999"));
        StartDevice("device1");
        Assert.Equal("0", Text(Screen(), "BalanceText"));
    }

    [Fact]
    public void TheCameraFitsTheAspectScrollsZoomsAndSetsTheSound()
    {
        // The mute pref and a 1024 by 768 screen are set before the level starts.
        PlayerPrefs.SetInt(Constants.PlayerPrefAllSoundsMute, 1);
        UnityEngine.Screen.width = 1024;
        UnityEngine.Screen.height = 768;
        try
        {
            StartLevel1();
            // At this 4:3 aspect the camera's orthographic size is 10.4, and the mute pref puts
            // the mixer's MusicVolume at -80 dB.
            Assert.Equal(10.4f, Camera.main.orthographicSize);
            var camera = Camera.main.GetComponent<CommonCameraController>();
            Assert.True(camera.GlobalAudioMixer.GetFloat("MusicVolume", out float music) && music == -80f);
            Play("swipe -300 0");
            Assert.True(Camera.main.transform.position.x > 1);
            Play("swipe -200 -200", "swipe -200 -200");
            Assert.Equal(new Vector3(6, 4, -10), Camera.main.transform.position);
            Play("pinch 200");
            Assert.True(Camera.main.orthographicSize < 10.4f);
        }
        finally
        {
            // Puts the screen back to 1920 by 1080, even when an assert fails, because the size is
            // static and the following tests share it.
            UnityEngine.Screen.width = 1920;
            UnityEngine.Screen.height = 1080;
        }
    }

    [Fact]
    public void TheDebugOverlayIsDrawnWhenTheDebugModePrefIsOne()
    {
        StartLevel1();
        // Without the debug pref, 0.1 s of play leaves the drawn vertex count unchanged.
        long drawn = GL.vertexCount;
        Play("wait 0.1");
        Assert.Equal(drawn, GL.vertexCount);
        PlayerPrefs.SetInt(Constants.PlayerPrefDebugModeKeyName, 1);
        // After the pref is set, the game restarts straight into the level 1 scene, which then
        // draws more vertices.
        StartDevice("device1", Constants.Level01SceneName);
        Play("wait 0.1");
        Assert.True(GL.vertexCount > drawn);
    }

    [Fact]
    public void ThePrototypeSpawnsCountsKillsPlacesAndUpgrades()
    {
        StartDevice("device1", Scenes.PrototypeSceneName);
        // Of the three taps, only the one at 0 0 leaves a tower, at level 1.
        Play("tap 0 0", "tap -3.5 3", "tap 9.5 0", "click SpawnButton", "wait 12");
        TowerController tower = Assert.Single(UnityEngine.Object.FindObjectsOfType<TowerController>());
        Assert.Equal(1, tower.TowerLevel);
        // Ten creeps spawned: the tower kills some, the others get through.
        Assert.InRange(Number("KilledCreepsCountText"), 1, 9);
        // Tapping the tower's cell again upgrades it in place to level 2 instead of adding a
        // second tower.
        Play("tap 0 0");
        Assert.Single(UnityEngine.Object.FindObjectsOfType<TowerController>());
        Assert.Equal(2, tower.TowerLevel);
    }
}
