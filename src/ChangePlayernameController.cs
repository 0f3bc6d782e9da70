/*
 * Loads the stored display name into the input field at start. On save it trims and checks the new
 * name, stores it marked as chosen by the player, sends it to the leaderboards, and refreshes them
 * once that call finishes.
 */
using Parse;
using UnityEngine;
using UnityEngine.UI;

public class ChangePlayernameController : MonoBehaviour {

    public Button SaveButton;
    public InputField PlayerNameInput;

    // Use this for initialization
    void Start () {
        PlayerData playerData = StorageController.LoadPlayerData();
        PlayerNameInput.text = playerData.DisplayPlayerName;
    }
	
    public void SavePlayerName()
    {
        string playerName = PlayerNameInput.text.Trim();

        // A name that trims to nothing or is longer than 50 characters is dropped without saving
        // or sending anything.
        if (playerName.Length < 1 || playerName.Length > 50)
            return;

        PlayerData playerData = StorageController.LoadPlayerData();
        playerData.DisplayPlayerName = playerName;
        playerData.PlayerSetOwnDisplayName = true;
        StorageController.Save(playerData, online: true);

        Leaderboards.UpdateGameData(playerName, null).ContinueWith(_ =>
        {
            StorageController.RefreshAllLeaderboards();
        });
    }
}
