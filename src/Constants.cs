/*
 * Shared static settings read across the game: scene names, PlayerPrefs keys, store product ids
 * and pack prices, power-up and tower enums, UI object names, number formats and status strings.
 * The fields are public static but neither const nor readonly, so any code can reassign them at
 * run time. SceneNames copies the level-name values when the class initializes, so later changes
 * to a LevelNN field do not reach the array.
 */
using UnityEngine;

public static class Constants
{

    // Scene names
    public static string MainMenuSceneName = "B&D-main-menu";
    public static string TutorialSceneName = "B&D-tutorial-level";
    public static string Level01SceneName = "B&D-level-01";
    public static string Level02SceneName = "B&D-level-02";
    public static string Level03SceneName = "B&D-level-03";
    public static string Level04SceneName = "B&D-level-04";
    public static string Level05SceneName = "B&D-level-05";
    public static string Level06SceneName = "B&D-level-06";
    public static string Level07SceneName = "B&D-level-07";
    public static string Level08SceneName = "B&D-level-08";
    public static string Level09SceneName = "B&D-level-09";
    public static string Level10SceneName = "B&D-level-10";
    public static string Level11SceneName = "B&D-level-11";
    public static string Level12SceneName = "B&D-level-12";
    public static string Level13SceneName = "B&D-level-13";
    public static string Level14SceneName = "B&D-level-14";
    public static string Level15SceneName = "B&D-level-15";
    public static string Level16SceneName = "B&D-level-16";
    public static string Level17SceneName = "B&D-level-17";
    public static string Level18SceneName = "B&D-level-18";
    public static string Level19SceneName = "B&D-level-19";
    public static string Level20SceneName = "B&D-level-20";
    /// <summary>
    /// Twenty entries in level order, where index 0 is level 01; the main menu and the tutorial are
    /// not in it.
    /// </summary>
    public static string[] SceneNames = { Level01SceneName, Level02SceneName, Level03SceneName, Level04SceneName, Level05SceneName, Level06SceneName, Level07SceneName, Level08SceneName, Level09SceneName, Level10SceneName, Level11SceneName, Level12SceneName, Level13SceneName, Level14SceneName, Level15SceneName, Level16SceneName, Level17SceneName, Level18SceneName, Level19SceneName, Level20SceneName };

    // Player login
    public static string PlayerDataNonce = "H8k2";

    // Player Prefs
    public static string PlayerPrefDebugModeKeyName = "Debug Mode";
    /// <summary>
    /// CommonCameraController reads these keys: the mute key as an int, where non-zero means muted,
    /// and the two volumes as floats for the audio mixer. DebugPainter reads the debug key as 0 or
    /// 1.
    /// </summary>
    public static string PlayerPrefSoundVolumeKeyName = "Global Sound Volume";
    public static string PlayerPrefMusicVolumeKeyName = "Global Music Volume";
    public static string PlayerPrefAllSoundsMute = "Sound Mute";

    // Anamlytics
    public static string AnalyticsLaunchingLevelOne = "Player is launching level One";
    /// <summary>
    /// Text strings used as analytics event names, one for each of the first three levels.
    /// </summary>
    public static string AnalyticsLaunchingLevelTwo = "Player is launching level Two";
    public static string AnalyticsLaunchingLevelThree = "Player is launching level Three";

    // Social
    public static string FacebookLink = "https://social.example/studio-page";

    // Store
    [System.Serializable]
    public enum PowerUpType
    {
        /// <summary>
        /// none is the no-loot result of LootController.RollForLoot. Unity serializes enums by
        /// their integer value, so inserting or reordering members changes what stored data means.
        /// </summary>
        none,
        frenzy,
        bomb,
        freeze,
        spawnWave,
        spawnTwoWaves,
        spawnThreeWaves
    }
    /// <summary>
    /// Store product identifiers; each must match the id registered for the product in the store,
    /// or purchases will not resolve to it.
    /// </summary>
    public static string FrenzyPowerupProductId = "frenzypowerup";
    public static string BombPowerupProductId = "bombpowerup";
    public static string FreezePowerupProductId = "freezepowerup";

    public static string SmallFrenzyPackProductId = "smallfrenzypack";
    public static string BigFrenzyPackProductId = "bigfrenzypack";

    public static string SmallFreezePackProductId = "smallfreezepack";
    public static string BigFreezePackProductId = "bigfreezepack";

    public static string SmallBombPackProductId = "smallbombpack";
    public static string BigBombPackProductId = "bigbombpack";

    public static string SmallSpawnWavePackProductId = "smallspawnwavepack";
    public static string BigSpawnWavePackProductId = "bigspawnwavepack";

    public static string SmallSpawnTwoWavesProductId = "smallspawntwowavespack";
    public static string BigSpawnTwoWavesProductId = "bigspawntwowavespack";

    public static string SmallSpawnThreeWavesProductId = "smallspawnthreewavespack";
    public static string BigThreeWavesProductId = "bigspawnthreewavespack";

    public static string SmallMixedProductId = "smallmixedpack";
    public static string BigMixedProductId = "bigmixedpack";

    public static string ConversionRatioProductId = "conversionratio";
    public static string AdsRemoverProductId = "adsremover";

    /// <summary>
    /// A small pack gives 10 items for 800 and a big pack 30 for 1600, which is 80 per item against
    /// about 53.3.
    /// </summary>
    public static int SmallPackOGCPrice = 800;
    public static int SmallPackSize = 10;
    public static int BigPackOGCPrice = 1600;
    public static int BigPackSize = 30;

    // towers
    public enum TowerSize
    {
        /// <summary>
        /// Footprint sizes for towers, in grid cells per side.
        /// </summary>
        TwoByTwo,
        ThreeByThree
    }

    public static string TutorialState = "TutotialState";

    // UI
    public static string CooldownTextName = "CooldownText";
    public static string RadialCoolDownImageName = "RadialCooldown";

    // misc content
    public static string ProfilePicturePath = "/profile-picture.png";

    ///Misc Values
    // Spawn wave
    public static float SpawnCooldown = 30; // datetime in seconds
    /// <summary>
    /// Base rewards for spawning a wave; SpawnCooldown above is in seconds.
    /// </summary>
    public static int BaseSpawnWaveSPReward = 1000;
    public static int BaseSpawnWaveIGCReward = 10;

    // Text settings
    public static string DefaultWholeNumberFormat = "### ### ### ##0";
    /// <summary>
    /// Custom .NET numeric formats where '#' is an optional digit, the spaces are literals and the
    /// final '0' ensures zero prints as "0". The date format is day.month.year with a 24-hour hour
    /// that has no leading zero.
    /// </summary>
    public static string DefaultDecimalNumberFormat = "### ### ### ##0.0";
    public static string DefaultDateTimeNumber = "dd.MM.yyyy H:mm:ss";


    // parse
    public static string PLAYER_DATA_SAVED = "PLAYER_DATA_SAVED";
    /// <summary>
    /// Identifiers that mark the outcome of saving and loading player data and leaderboards.
    /// </summary>
    public static string PLAYER_DATA_ONLINE_SCUCCESS = "PLAYER_DATA_ONLINE_SCUCCESS";
    public static string PLAYER_DATA_ONLINE_FAILED = "PLAYER_DATA_ONLINE_FAILED";
    public static string LEADERBOARDS_FAILED = "LEADERBOARDS_FAILED";
    public static string LEADERBOARDS_READY = "LEADERBOARDS_READY";


}
