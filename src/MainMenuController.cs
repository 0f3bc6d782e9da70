using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The main menu: shows the player's name, balance and power-up counts, opens the levels the
/// player has unlocked, starts them in normal or heroic mode, and links the save to Facebook.
/// </summary>
public class MainMenuController : MonoBehaviour
{
    public Text PlayerNameText;
    public Text BalanceText;
    public Text FrenzyCountText;
    public Text FreezeCountText;
    public Text BombCountText;
    public Text OneWaveCountText;
    public Text TwoWavesCountText;
    public Text ThreeWavesCountText;

    /// <summary>
    /// Level n sits at index n-1, as in Constants.SceneNames.
    /// </summary>
    public Button[] LevelButtons;
    public Button[] HeroicLevelButtons;

    public Image ProfilePictureImage;

    // Saves may happen on task threads (cloud sync); the flag hands the refresh to Update.
    private volatile bool playerDataSaved;

    void OnEnable()
    {
        EventManager.StartListening(Constants.PLAYER_DATA_SAVED, OnPlayerDataSaved);
    }

    void OnDisable()
    {
        EventManager.StopListening(Constants.PLAYER_DATA_SAVED, OnPlayerDataSaved);
    }

    void Start()
    {
        // A level left from its game-over screen is still paused.
        Time.timeScale = 1;
        RefreshPlayerData();

        PlayerData playerData = StorageController.LoadPlayerData();
        if (!string.IsNullOrEmpty(playerData.FacebookId))
        {
            ShowProfilePicture(StorageController.LoadProfilePicture());
        }
    }

    void Update()
    {
        if (playerDataSaved)
        {
            playerDataSaved = false;
            RefreshPlayerData();
        }
    }

    private void OnPlayerDataSaved()
    {
        playerDataSaved = true;
    }

    public void RefreshPlayerData()
    {
        PlayerData playerData = StorageController.LoadPlayerData();

        PlayerNameText.text = playerData.DisplayPlayerName;
        BalanceText.text = playerData.OGCBalance.ToString(Constants.DefaultWholeNumberFormat);
        FrenzyCountText.text = playerData.FrenzyPowerUpsCount.ToString();
        FreezeCountText.text = playerData.FreezePowerUpsCount.ToString();
        BombCountText.text = playerData.BombPowerUpsCount.ToString();
        OneWaveCountText.text = playerData.SpawnWavePowerUpsCount.ToString();
        TwoWavesCountText.text = playerData.SpawnTwoWavesPowerUpsCount.ToString();
        ThreeWavesCountText.text = playerData.SpawnThreeWavesPowerUpsCount.ToString();

        for (int level = 1; level <= LevelButtons.Length; level++)
        {
            LevelButtons[level - 1].interactable = IsAvailable(playerData.LevelProgress, level, false);
        }
        for (int level = 1; level <= HeroicLevelButtons.Length; level++)
        {
            HeroicLevelButtons[level - 1].interactable = IsAvailable(playerData.LevelProgress, level, true);
        }
    }

    /// <summary>
    /// LevelProgress names its flags Level01Available, Level01HeroicAvailable and so on.
    /// </summary>
    private static bool IsAvailable(LevelProgress progress, int level, bool heroic)
    {
        string fieldName = "Level" + level.ToString("00") + (heroic ? "HeroicAvailable" : "Available");
        return (bool)typeof(LevelProgress).GetField(fieldName).GetValue(progress);
    }

    public void StartLevel(int level)
    {
        LoadLevel(level, false);
    }

    public void StartHeroicLevel(int level)
    {
        LoadLevel(level, true);
    }

    private void LoadLevel(int level, bool heroic)
    {
        PlayerData playerData = StorageController.LoadPlayerData();
        if (IsAvailable(playerData.LevelProgress, level, heroic))
        {
            // The level controllers read it in their constructors, when the scene loads.
            SceneParameters.IsHeroic = heroic;
            SceneManager.LoadScene(Constants.SceneNames[level - 1]);
        }
    }

    public void StartTutorial()
    {
        SceneParameters.IsHeroic = false;
        SceneManager.LoadScene(Constants.TutorialSceneName);
    }

    #region Facebook

    public void FacebookLogin()
    {
        if (FB.IsInitialized)
        {
            OnFacebookInitialized();
        }
        else
        {
            FB.Init(OnFacebookInitialized);
        }
    }

    private void OnFacebookInitialized()
    {
        FB.LogInWithReadPermissions(new List<string> { "public_profile", "user_friends" }, OnFacebookLogin);
    }

    private void OnFacebookLogin(ILoginResult result)
    {
        // A cancelled or failed login changes nothing.
        if (!FB.IsLoggedIn)
        {
            Debug.Log("Facebook login cancelled: " + result.Error);
            return;
        }
        FB.API("/me?fields=id,name,friends", HttpMethod.GET, OnFacebookProfile);
    }

    private void OnFacebookProfile(IGraphResult result)
    {
        if (result.Error != null)
        {
            Debug.LogError("Facebook profile failed: " + result.Error);
            return;
        }
        string facebookId = (string)result.ResultDictionary["id"];
        string facebookName = (string)result.ResultDictionary["name"];
        var friends = (IDictionary<string, object>)result.ResultDictionary["friends"];
        StorageController.SaveFacebookFriends((List<object>)friends["data"]);

        // The first link of this device merges with the record another device made under the same
        // Facebook id; later logins sync by version.
        PlayerData playerData = StorageController.LoadPlayerData();
        if (string.IsNullOrEmpty(playerData.FacebookId))
        {
            StorageController.MergePlayerData(facebookName, facebookId);
        }
        else
        {
            StorageController.SyncPlayerData(facebookName, facebookId);
        }

        FB.API("/me/picture?type=square&width=148&height=148", HttpMethod.GET, OnFacebookPicture);
    }

    private void OnFacebookPicture(IGraphResult result)
    {
        if (result.Texture != null)
        {
            StorageController.SaveProfilePicture(result.Texture);
            ShowProfilePicture(StorageController.LoadProfilePicture());
        }
        StorageController.RefreshAllLeaderboards();
    }

    private void ShowProfilePicture(Texture2D picture)
    {
        ProfilePictureImage.sprite = Sprite.Create(picture, new Rect(0, 0, picture.width, picture.height), new Vector2(0.5f, 0.5f));
    }

    #endregion
}
