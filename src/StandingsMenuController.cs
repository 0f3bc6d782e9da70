/*
 * Fills the standings menu with global and per-level leaderboards, once on Start and again
 * whenever a LEADERBOARDS_READY event arrives. The event handler only enqueues a message under a
 * lock. Update drains that queue, clears every panel and rebuilds it from Leaderboards and the
 * stored player data. RefreshStandings shows a progress panel and resends stored scores, and that
 * panel is hidden again only after Update has rebuilt the lists. Rows are cloned from prefabs
 * whose children are found by name, so the prefabs must keep those child names.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StandingsMenuController : MonoBehaviour
{
    public GameObject OverAllStandingsAllPanel;
    public GameObject OverAllStandingsFriendsPanel;
    public GameObject RowPrefabReference;

    public GameObject LevelStandingsPanel;
    public GameObject LevelStandingsPrefabreference;
    public Sprite[]  LevelThumbs;

    public GameObject RefreshPanelReference;

    public Text RefreshProgressText;

    private PlayerData playerData;

    /// <summary>
    /// Shown in both the value and the name field of a level item whose leaderboard is empty.
    /// </summary>
    private string noData = "NO DATA";

    /// <summary>
    /// Holds messages from the LEADERBOARDS_READY handler until Update reads and clears them; every
    /// access to it inside a method body happens under _asyncLock.
    /// </summary>
    private Queue<string>   _appendQueue   = new Queue<string>();
    private System.Object _asyncLock     = new object();

    /////////////// ASYNC UPDATE LISTENERS....
    void OnEnable(){
        Debug.Log("StandingsMenuController starting listening for the LEADERBOARDS_READY event...");
        // Paired with StopListening in OnDisable, so the handler is registered only while the
        // component is enabled.
        EventManager.StartListening(Constants.LEADERBOARDS_READY, OnLeaderboardsReady);
    }

    void OnDisable(){
        Debug.Log("StandingsMenuController stopping listening for the LEADERBOARDS_READY event...");
        EventManager.StopListening(Constants.LEADERBOARDS_READY, OnLeaderboardsReady);
    }

    /// <summary>
    /// Only records the event under the lock; all UI building is left to Update.
    /// </summary>
    private void OnLeaderboardsReady() {
        lock (_asyncLock) {
            Debug.Log("StandingsMenuController got the LEADERBOARDS_READY event, enqueueing...");
            _appendQueue.Enqueue(Constants.LEADERBOARDS_READY);
        }
    }

    // Start is called before the first frame update
    void Start()
    {   

        // Loaded only here, so later rebuilds from Update reuse this copy and YourBestValue keeps
        // showing the scores as they stood at Start.
        playerData = StorageController.LoadPlayerData(null);
        
        IntializeGlobalLeaderboardsUI();

        IntitalizePerLevelLeaderboardsUI();
    
    }

    private void IntitalizePerLevelLeaderboardsUI() {
        // Index into LevelThumbs in the order of Constants.SceneNames: the first scene gets thumb
        // 0, the second thumb 1, and so on.
        var levelNumber = 0 ;        
        foreach (string levelName in Constants.SceneNames) {
            IntitializeLevelItem(levelName, levelNumber ++);
        }
    }

    private void IntitializeLevelItem(string levelKey, int levelNumber) {
            GameObject levelStandingsObject = Instantiate(LevelStandingsPrefabreference, this.LevelStandingsPanel.transform);
            // The false call feeds the overall-best fields and the true call feeds the
            // friends-best fields; each uses only its list's first entry.
            List<LeaderboardEntry> perLevelLeaderboard = Leaderboards.LoadLevelLeaderboard(levelKey, false);
            List<LeaderboardEntry> perLevelFriendsLeaderboard = Leaderboards.LoadLevelLeaderboard(levelKey, true);
            // Stays 0 when the player has no stored score for this level, so YourBestValue then
            // shows 0 rather than noData.
            int playerLevelHighScore = 0 ;

            if (playerData.HighScores.ContainsKey(levelKey)) {
                // Takes the first stored entry for this level as the player's best.
                playerLevelHighScore = playerData.HighScores[levelKey][0].Score;
            }

            // A renamed child in the prefab makes Find return null, and the chained GetComponent
            // then throws.
            Text LevelHighestScoreValue = levelStandingsObject.transform.Find("HighestScoreValue").GetComponent<Text>();
            Text LevelHighestScorePlayerName = levelStandingsObject.transform.Find("HighestScorePlayerName").GetComponent<Text>();
            Text YourBestValue = levelStandingsObject.transform.Find("YourBestValue").GetComponent<Text>();
            Text FriendsBestValue = levelStandingsObject.transform.Find("FriendsBesValue").GetComponent<Text>();
            Text FriendsBestPlayerName = levelStandingsObject.transform.Find("FriendsBestPlayerName").GetComponent<Text>();
            Image LevelThumb  = levelStandingsObject.transform.Find("LevelThumb").GetComponent<Image>();

            if (perLevelLeaderboard.Count > 0) {
                LevelHighestScoreValue.text = perLevelLeaderboard[0].Score.ToString(Constants.DefaultWholeNumberFormat);
                LevelHighestScorePlayerName.text = perLevelLeaderboard[0].DisplayPlayerName;
            }
            else {
                LevelHighestScoreValue.text = noData;
                LevelHighestScorePlayerName.text = noData;
            }
            YourBestValue.text = playerLevelHighScore.ToString(Constants.DefaultWholeNumberFormat);
        
            if (perLevelFriendsLeaderboard.Count >0) {
                FriendsBestValue.text = perLevelFriendsLeaderboard[0].Score.ToString(Constants.DefaultWholeNumberFormat);
                FriendsBestPlayerName.text = perLevelFriendsLeaderboard[0].DisplayPlayerName;
            }
            else {
                FriendsBestValue.text = noData;
                FriendsBestPlayerName.text = noData;
            }

            // With fewer sprites than scenes, the later levels keep the prefab's own thumb; for
            // example, 3 thumbs and 5 scenes leave the fourth and fifth levels unchanged.
            if (this.LevelThumbs.Length > levelNumber) {
                LevelThumb.sprite = this.LevelThumbs[levelNumber];
            }
    }

    private void IntializeGlobalLeaderboardsUI() {
        List<LeaderboardEntry> leaderboard = Leaderboards.LoadGlobalLeaderboard(false);
        setGlobalLeaderboardUI(leaderboard, OverAllStandingsAllPanel);

        List<LeaderboardEntry> leaderBoardFriends = Leaderboards.LoadGlobalLeaderboard(true);
        setGlobalLeaderboardUI(leaderBoardFriends, OverAllStandingsFriendsPanel);
    }

    /// <summary>
    /// Adds one row per entry under parent, in list order; an empty list adds none.
    /// </summary>
    private void setGlobalLeaderboardUI(List<LeaderboardEntry> leaderboard, GameObject parent) {
        foreach (LeaderboardEntry leaderboardEntry in leaderboard) {
            GameObject row = Instantiate(RowPrefabReference, parent.transform);

            Text StandingsNumberText = row.transform.Find("StandingsNumberText").GetComponent<Text>();
            Text PlayerNameText = row.transform.Find("PlayerNameText").GetComponent<Text>();
            Text ScoreText = row.transform.Find("ScoreText").GetComponent<Text>();

            // The rank text gets a trailing period, and setSymbols may then hide it for the top
            // three.
            StandingsNumberText.text = leaderboardEntry.Position.ToString(Constants.DefaultWholeNumberFormat) + ".";
            setSymbols(leaderboardEntry.Position, row, StandingsNumberText.gameObject);
            PlayerNameText.text = leaderboardEntry.DisplayPlayerName;
            ScoreText.text = leaderboardEntry.Score.ToString(Constants.DefaultWholeNumberFormat);
        }
    }

    /// <summary>
    /// Positions 1, 2 and 3 switch on the GameMaster, SecondInStandings or ThirdInStandings child
    /// and hide the rank number, so the icon takes its place; higher positions leave the row as
    /// instantiated.
    /// </summary>
    private void setSymbols(long standing, GameObject row, GameObject standingNumberObject) {

            if (standing == 1) {
                GameObject gameMasterIcon = row.transform.Find("GameMaster").gameObject;
                gameMasterIcon.SetActive(true);
            }

            if (standing == 2) {
                GameObject secondInStanding = row.transform.Find("SecondInStandings").gameObject;
                secondInStanding.SetActive(true);
            }

            if (standing == 3) {
                GameObject thirdInStanding = row.transform.Find("ThirdInStandings").gameObject;
                thirdInStanding.SetActive(true);
            }

            if (standing <=3) {
                standingNumberObject.SetActive(false);
            }

    }

    /// <summary>
    /// Destroy takes effect only after the current frame's update, so children stay in place during
    /// each loop and indexing by i up to childCount stays valid.
    /// </summary>
    public void ClearStandings() {

        for (int i = 0; i < OverAllStandingsAllPanel.transform.childCount; i++)
        {
            Destroy(OverAllStandingsAllPanel.transform.GetChild(i).gameObject);
        }

        for (int i = 0; i < OverAllStandingsFriendsPanel.transform.childCount; i++)
        {
            Destroy(OverAllStandingsFriendsPanel.transform.GetChild(i).gameObject);
        }

        for (int i = 0; i < LevelStandingsPanel.transform.childCount; i++)
        {
            Destroy(LevelStandingsPanel.transform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// The panel is hidden again in Update once a LEADERBOARDS_READY message is handled.
    /// </summary>
    public void RefreshStandings() {
        this.RefreshPanelReference.SetActive(true);
        this.RefreshProgressText.text = "DOWNLOADING NEW LEADERBOARDS";

        this.RefreshData();
    }

    void Update() {

        // Frames with nothing queued return here without taking the lock.
        if (_appendQueue.Count == 0) {
            return;
        }

        lock (_asyncLock) {
            
            foreach (string message in _appendQueue) {
                if (message == Constants.LEADERBOARDS_READY) {
                    
                    // Clearing first keeps the rebuild from adding a second set of rows beside
                    // those created in Start.
                    ClearStandings();

                    this.RefreshProgressText.text = "INITIALIZING GLOBAL LEADERBOARDS";
                    IntializeGlobalLeaderboardsUI();

                    this.RefreshProgressText.text = "INITIALIZING LEVEL LEADERBOARDS";
                    IntitalizePerLevelLeaderboardsUI();

                    this.RefreshProgressText.text = "DONE";

                    this.RefreshPanelReference.SetActive(false);
                   
                }

            }
            // Emptied after the loop because a Queue cannot change during foreach; duplicate
            // messages each trigger a full rebuild before this point.
            _appendQueue.Clear();
        }
    }

    private void RefreshData() {
        // Reads the stored data again for the display name and Facebook id, unlike playerData,
        // which is kept from Start.
        PlayerData storedPlayerData = StorageController.LoadPlayerData(null);
        
        StorageController.SendLocallyStoredGameScores(
            null ,
            storedPlayerData.DisplayPlayerName,
            storedPlayerData.FacebookId);
    }

}
