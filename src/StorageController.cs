/*
 * Stores player data, score files, a friends list and a profile picture under the application's
 * persistent data folder, and reconciles player data with a Parse backend. MyAwake builds the
 * static paths, which every other member reads, so it must run before any of them touch disk.
 * Player data is written as JSON next to a SHA-256 hash file, and loading discards and recreates
 * the data unless a stored hash matches. SyncPlayerData and MergePlayerData fetch an online row,
 * choose or combine fields by PlayerDataVersion, then save locally, online or both; SaveOnline
 * logs in or signs up first if no Parse user is present. A successful upload flushes pending score
 * files, and once every file is handled RefreshAllLeaderboards fetches the global and per-scene
 * leaderboards and raises LEADERBOARDS_READY after the last one finishes.
 */
using System.Collections.Generic;
using System.IO;
using MyParse;
using Newtonsoft.Json;
using Parse;
using UnityEngine;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;
using System.Text;
using System;

public class StorageController : MonoBehaviour
{
    /// <summary>
    /// Root folder for every file this class writes; the other path fields are built from it in
    /// MyAwake and stay null until that runs.
    /// </summary>
    public static string PersistentDataPath;
    public static string PlayerDataPathJson;
    public static string PlayerDataHashPathJson;
    public static string FacebookFriendsPathJson;
    /// <summary>
    /// File name pattern with a {0} slot: SaveGameScore fills the slot with a timestamp, and
    /// SendLocallyStoredGameScores turns it into a * wildcard to find pending files.
    /// </summary>
    static string GameScoreFileNameMask;
    /// <summary>
    /// Full path that still holds the {0} slot, so it is only usable through string.Format.
    /// </summary>
    public static string GameScorePath;

    public StorageController()
    {
    }

    void Awake()
    {
        // Delegating to the static MyAwake lets the paths be set up from code even when no
        // StorageController component is in the scene.
        MyAwake();
    }

    /// <summary>
    /// Must run before any other member that reads or writes files, since every path field is null
    /// until this sets it.
    /// </summary>
    public static void MyAwake() {
        Debug.Log("PersistentDataPath set!");
        PersistentDataPath = Application.persistentDataPath;
        PlayerDataPathJson = PersistentDataPath + "/PlayerData.json";
        PlayerDataHashPathJson = PersistentDataPath + "/PlayerDataHash.json";
        FacebookFriendsPathJson = PersistentDataPath + "/FacebookFriends.json";
        GameScoreFileNameMask = "GameScore{0}.json";
        GameScorePath = PersistentDataPath + "/" + GameScoreFileNameMask;
        // Called last, once every path field here has been set.
        Leaderboards.MyAwake();
    }

    /// <summary>
    /// Returns the stored player data only when its hash file matches; in every other case deletes
    /// both files and returns new data that has already been saved once. Synchronized with
    /// SavePlayerDataAsJson, so a read never falls between the writes of the two files.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static PlayerData LoadPlayerData(string facebookName = null)
    {
        // Every outcome except a hash match ends in DeletePlayerData then InitPlayerData, so
        // edited, corrupt or half-written data is replaced by fresh data instead of being
        // returned.
        try
        {
            if (File.Exists(PlayerDataPathJson)) {
                string playerDataJson = File.ReadAllText(PlayerDataPathJson);
                // Parsed before the hash check; if parsing throws, the catch below resets the
                // data.
                PlayerData loadedPlayerData = JSON.ConvertFromJson<PlayerData>(playerDataJson);
                if (File.Exists(PlayerDataHashPathJson))
                {
                    string playerDataHashJson = File.ReadAllText(PlayerDataHashPathJson);
                    PlayerDataHash loadedPlayerDataHash = JSON.ConvertFromJson<PlayerDataHash>(playerDataHashJson);
                    SHA256 sha256 = SHA256.Create();
                    // The digest covers the exact file text plus Constants.PlayerDataNonce, UTF-8
                    // encoded, the same input SavePlayerDataAsJson hashes; any change to the text,
                    // even whitespace, changes the digest.
                    byte[] hash = sha256.ComputeHash(Encoding.UTF8.GetBytes(playerDataJson + Constants.PlayerDataNonce));
                    // SequenceEqual compares the arrays byte by byte; a null stored hash throws
                    // ArgumentNullException, which lands in the catch and resets the data.
                    if (loadedPlayerDataHash.hash.SequenceEqual<byte>(hash))
                    {
                        Debug.Log("PlayerData Hash MATCH!!!");
                        return loadedPlayerData;
                    }
                    else
                    {
                        // let's test for possible old style hashing
                        hash = sha256.ComputeHash(Encoding.UTF8.GetBytes(playerDataJson));
                        // The fallback accepts a digest of the text alone, without the nonce. Data
                        // accepted this way is returned unchanged, and its hash file is rewritten
                        // in the nonce form the next time Save runs.
                        if (loadedPlayerDataHash.hash.SequenceEqual<byte>(hash))
                        {
                            Debug.Log("PlayerData OLD_STYLE Hash MATCH!!!");
                            return loadedPlayerData;
                        }
                        else
                        {
                            Debug.Log("PlayerData OLD_STYLE Hash MISMATCH!!!");
                            DeletePlayerData();
                            // facebookName is passed on so the replacement data starts with that
                            // display name.
                            return InitPlayerData(facebookName);
                        }
                    }
                }
                else
                {
                    Debug.Log("PlayerDataHashPathJson DOES NOT EXIST!!!");
                    DeletePlayerData();
                    return InitPlayerData(facebookName);
                }
            } else {
                // Also removes a hash file left behind without its data file; InitPlayerData then
                // writes both files fresh.
                DeletePlayerData();
                return InitPlayerData(facebookName);
            }
        }
        catch (Exception e)
        {
            // Any exception, such as a read error or a failed parse, is logged and handled like a
            // hash mismatch.
            Debug.LogException(e);
            DeletePlayerData();
            return InitPlayerData(facebookName);
        }
    }

    /// <summary>
    /// Saves the new data straight away, so the next LoadPlayerData finds a matching pair of files;
    /// Save raises PlayerDataVersion by one first. The nested call into SavePlayerDataAsJson
    /// happens on the thread that already holds LoadPlayerData's lock, and monitors are reentrant,
    /// so it does not block.
    /// </summary>
    private static PlayerData InitPlayerData(string facebookName = null)
    {
        PlayerData playerData = new PlayerData();
        if (facebookName != null) {
            playerData.DisplayPlayerName = facebookName;
        }
        Save(playerData);
        return playerData;
    }

    /// <summary>
    /// Each delete has its own try, so a failure on the data file still lets the hash file be
    /// removed; File.Delete does not throw for a missing file, so calling this when nothing exists
    /// does nothing.
    /// </summary>
    public static void DeletePlayerData()
    {
        try
        {
            File.Delete(PlayerDataPathJson);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
        try
        {
            File.Delete(PlayerDataHashPathJson);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    /// <summary>
    /// The version is raised before writing, so the stored and uploaded copies carry the new number
    /// (for example, 5 becomes 6). Pass incrementVersion false to keep a version copied from the
    /// server. PLAYER_DATA_SAVED fires even if the write failed, because SavePlayerDataAsJson
    /// swallows its errors.
    /// </summary>
    public static void Save(PlayerData playerData, bool online = false, bool incrementVersion = true) {
        if (incrementVersion)
        {
            playerData.PlayerDataVersion++;
        }
        SavePlayerDataAsJson(playerData);
        EventManager.TriggerEvent(Constants.PLAYER_DATA_SAVED);
        if (online) {
            SaveOnline(playerData);
        }
    }

    /// <summary>
    /// Calls the Parse cloud function findByFacebookId, which runs the lookup on the server and
    /// returns a list of player rows.
    /// </summary>
    static Task<IList<MyParse.PlayerData>> FindByFacebookId(string FacebookId) {
        var parameters = new Dictionary<string, object> {
            { "facebookId", FacebookId },
        };
        return ParseCloud.CallFunctionAsync<IList<MyParse.PlayerData>>("findByFacebookId", parameters);
    }
    
    /// <summary>
    /// Combines local data with an online row found by FacebookId. Counts and balance are summed,
    /// flags and display name come from online, and the result is saved both locally and online
    /// under a new version.
    /// </summary>
    public static void MergePlayerData(string FacebookName, string FacebookId) {
        // try to load the online data of another device that carries the same FacebookId
        FindByFacebookId(FacebookId).ContinueWith(t => {
            // Failures are only logged, and local data is left untouched.
            if (t.IsFaulted || t.IsCanceled)
            {
                Debug.LogError("FindByFacebookId failed.");
                Debug.LogError(t.Exception);
            } else {
                // Only the first row is used; an empty list gives null and takes the
                // no-online-data branch.
                MyParse.PlayerData onlinePlayerData = t.Result.FirstOrDefault();
                // Loaded without a name, so if the local save is reset here, the new data keeps
                // the PlayerData default display name.
                PlayerData localPlayerData = LoadPlayerData();
                localPlayerData.FacebookName = FacebookName;
                localPlayerData.FacebookId = FacebookId;
                // there is no player data with the same FacebookId, save it locally and online
                if (onlinePlayerData == null) {
                    Debug.Log("No online player data, saving both locally and online...");
                    // Passing true as the second argument uploads the data after the version has
                    // been raised once.
                    Save(localPlayerData, true);
                    Leaderboards.UpdateGameData(null, FacebookId);
                } else {
                    Debug.Log("Found player data with same FacebookId, merging...");
                    try {
                        // PowerUpsConfiguration is replaced only when the online version is
                        // strictly higher; with an equal or lower online version, the local
                        // configuration is kept.
                        if (onlinePlayerData.PlayerDataVersion > localPlayerData.PlayerDataVersion)
                        {
                            localPlayerData.PowerUpsConfiguration = JSON.ConvertFromJson<PowerUpsConfiguration>(onlinePlayerData.PowerUpsConfiguration);
                        }
                        // The version is set to the online one and Save then adds one, so the
                        // merged data outranks the online row; for example, local 3 and online 7
                        // become 7, then 8 when saved.
                        localPlayerData.PlayerDataVersion = onlinePlayerData.PlayerDataVersion;
                        localPlayerData.DisplayPlayerName = onlinePlayerData.DisplayPlayerName;
                        // Power-up counts are added rather than chosen, so stock from both sides
                        // survives; for example, 2 local bombs and 3 online bombs give 5.
                        localPlayerData.FrenzyPowerUpsCount += onlinePlayerData.FrenzyPowerUpsCount;
                        localPlayerData.BombPowerUpsCount += onlinePlayerData.BombPowerUpsCount;
                        localPlayerData.FreezePowerUpsCount += onlinePlayerData.FreezePowerUpsCount;
                        localPlayerData.SpawnWavePowerUpsCount += onlinePlayerData.SpawnWavePowerUpsCount;
                        localPlayerData.SpawnTwoWavesPowerUpsCount += onlinePlayerData.SpawnTwoWavesPowerUpsCount;
                        localPlayerData.SpawnThreeWavesPowerUpsCount += onlinePlayerData.SpawnThreeWavesPowerUpsCount;
                        
                        // The balance is summed here and then adjusted again by the difference
                        // TowerUpgrades.Merge reports.
                        localPlayerData.OGCBalance += onlinePlayerData.OGCBalance;
                        // Ownership and tutorial flags are copied from online and overwrite the
                        // local values, whichever side had them set.
                        localPlayerData.AdsRemoverProductOwned = onlinePlayerData.AdsRemoverProductOwned;
                        localPlayerData.ConversionRatioProductOwned = onlinePlayerData.ConversionRatioProductOwned;
                        localPlayerData.TutorialCompleted = onlinePlayerData.TutorialCompleted;
                        // Level progress is combined by LevelProgress.Merge rather than copied
                        // from either side.
                        localPlayerData.LevelProgress = LevelProgress.Merge(
                            localPlayerData.LevelProgress, JSON.ConvertFromJson<LevelProgress>(onlinePlayerData.LevelProgress)
                        );
                        
                        int thisOGCBalanceDifference;
                        localPlayerData.TowerUpgrades = TowerUpgrades.Merge(
                            localPlayerData.TowerUpgrades,
                            JSON.ConvertFromJson<TowerUpgrades>(onlinePlayerData.TowerUpgrades),
                            out thisOGCBalanceDifference
                        );
                        // The difference from TowerUpgrades.Merge is added on top of the already
                        // summed balance; its sign and size are decided by that method.
                        localPlayerData.OGCBalance += thisOGCBalanceDifference;

                        Dictionary<string, List<GameScore>> onlineHighScores = JSON.ConvertFromJson<Dictionary<string, List<GameScore>>>(onlinePlayerData.HighScores);
                        // Every online score of every level is passed to AddGameScore, which
                        // decides how it joins the local lists.
                        foreach (KeyValuePair<string, List<GameScore>> kv in onlineHighScores)
                        {
                            foreach (GameScore gameScore in kv.Value)
                            {
                                localPlayerData.AddGameScore(kv.Key, gameScore);
                            }
                        }
                        // save memory locally and online
                        Save(localPlayerData, true);
                        // Called with a null name; only the branches that adopt FacebookName as
                        // the display name pass a name here.
                        Leaderboards.UpdateGameData(null, FacebookId);
                    }
                    catch (Exception e) {
                        // An exception anywhere in the merge stops it before Save, so nothing is
                        // stored locally or online, and only the message is logged.
                        Debug.LogError(e.Message);
                    }
                }

            }
        });
    }
    
    /// <summary>
    /// Reconciles local data with the current Parse user's row by comparing PlayerDataVersion. The
    /// higher side wins, and on a tie only a changed FacebookName or FacebookId causes an upload.
    /// Unlike MergePlayerData, nothing is summed.
    /// </summary>
    public static void SyncPlayerData(string FacebookName, string FacebookId)
    {
        // try to load the online data
        ParseQuery<MyParse.PlayerData> query = new ParseQuery<MyParse.PlayerData>().WhereEqualTo("user", ParseUser.CurrentUser);
        // The whole reconciliation runs in this continuation once the query completes; a failed or
        // cancelled query is only logged.
        query.FirstOrDefaultAsync().ContinueWith(t => {
            if (t.IsFaulted || t.IsCanceled)
            {
                Debug.LogError("SyncPlayerData failed.");
                Debug.LogError(t.Exception);
            } else {
                MyParse.PlayerData onlinePlayerData = t.Result;
                // FacebookName is passed in case the local save has to be recreated, so the new
                // data starts with that display name.
                PlayerData localPlayerData = LoadPlayerData(FacebookName);
                localPlayerData.FacebookName = FacebookName;
                localPlayerData.FacebookId = FacebookId;
                // there is no player data with the same FacebookId, save it online
                if (onlinePlayerData == null) {
                    // The name rule used in every branch: adopt FacebookName as the display name
                    // only when it differs and the player has not set their own. Adopting it
                    // counts as a change, so Save raises the version and uploads.
                    if (localPlayerData.DisplayPlayerName != FacebookName && !localPlayerData.PlayerSetOwnDisplayName) {
                        Debug.Log("No online player data but Facebook name updated, saving both locally and online...");
                        localPlayerData.DisplayPlayerName = FacebookName;
                        Save(localPlayerData, true);
                        Leaderboards.UpdateGameData(FacebookName, FacebookId);
                    } else {
                        Debug.Log("No online player data, sending local data online...");
                        // Uploads without touching the local file or its version.
                        SaveOnline(localPlayerData);
                        Leaderboards.UpdateGameData(null, FacebookId);
                    }
                } else {
                    try {
                        // Online is newer, so every field is overwritten with the online value,
                        // counts and balance included; local changes made since the online save
                        // are dropped.
                        if (onlinePlayerData.PlayerDataVersion > localPlayerData.PlayerDataVersion){
                            Debug.Log("Online data higher, replacing local data with online data...");
                            localPlayerData.PlayerDataVersion = onlinePlayerData.PlayerDataVersion;
                            localPlayerData.DisplayPlayerName = onlinePlayerData.DisplayPlayerName;
                            localPlayerData.FrenzyPowerUpsCount = onlinePlayerData.FrenzyPowerUpsCount;
                            localPlayerData.BombPowerUpsCount = onlinePlayerData.BombPowerUpsCount;
                            localPlayerData.FreezePowerUpsCount = onlinePlayerData.FreezePowerUpsCount;
                            localPlayerData.SpawnWavePowerUpsCount = onlinePlayerData.SpawnWavePowerUpsCount;
                            localPlayerData.SpawnTwoWavesPowerUpsCount = onlinePlayerData.SpawnTwoWavesPowerUpsCount;
                            localPlayerData.SpawnThreeWavesPowerUpsCount = onlinePlayerData.SpawnThreeWavesPowerUpsCount;
                            
                            localPlayerData.OGCBalance = onlinePlayerData.OGCBalance;
                            localPlayerData.AdsRemoverProductOwned = onlinePlayerData.AdsRemoverProductOwned;
                            localPlayerData.ConversionRatioProductOwned = onlinePlayerData.ConversionRatioProductOwned;
                            localPlayerData.TutorialCompleted = onlinePlayerData.TutorialCompleted;
                            // Nested objects are stored online as JSON strings and parsed back
                            // here; a parse failure jumps to the catch and nothing is saved.
                            localPlayerData.PowerUpsConfiguration = JSON.ConvertFromJson<PowerUpsConfiguration>(onlinePlayerData.PowerUpsConfiguration);
                            localPlayerData.LevelProgress = JSON.ConvertFromJson<LevelProgress>(onlinePlayerData.LevelProgress);
                            localPlayerData.TowerUpgrades = JSON.ConvertFromJson<TowerUpgrades>(onlinePlayerData.TowerUpgrades);
                            localPlayerData.HighScores = JSON.ConvertFromJson<Dictionary<string, List<GameScore>>>(onlinePlayerData.HighScores);
                            localPlayerData.GlobalScore = onlinePlayerData.GlobalScore;
                            // player name probably changed at Facebook, send the changes to online storage
                            if (localPlayerData.DisplayPlayerName != FacebookName && !localPlayerData.PlayerSetOwnDisplayName) {
                                Debug.Log("Facebook name updated, saving both locally and online...");
                                localPlayerData.DisplayPlayerName = FacebookName;
                                Save(localPlayerData, true);
                                Leaderboards.UpdateGameData(FacebookName, FacebookId);
                            } else { // an updated memory was downloaded from PlayerData, store it locally
                                Debug.Log("Saving only locally, with the version from online player data...");
                                // Passing false for incrementVersion keeps the local version equal
                                // to the online one (for example, both 10), so the next sync takes
                                // the equal-version branch instead of uploading again.
                                Save(localPlayerData, false, false);
                                Leaderboards.UpdateGameData(null, FacebookId);
                            }
                        } else if (localPlayerData.PlayerDataVersion > onlinePlayerData.PlayerDataVersion) {
                            if (localPlayerData.DisplayPlayerName != FacebookName && !localPlayerData.PlayerSetOwnDisplayName) {
                                Debug.Log("Local data higher and Facebook name updated, saving both locally and online...");
                                localPlayerData.DisplayPlayerName = FacebookName;
                                Save(localPlayerData, true);
                                Leaderboards.UpdateGameData(FacebookName, FacebookId);
                            } else {
                                // local data higher
                                Debug.Log("Local data higher, sending local data online...");
                                SaveOnline(localPlayerData);
                                Leaderboards.UpdateGameData(null, FacebookId);
                            }
                        } else {
                            // same version local and online
                            if (localPlayerData.DisplayPlayerName != FacebookName && !localPlayerData.PlayerSetOwnDisplayName) {
                                Debug.Log("Local data same but Facebook name updated, saving both locally and online...");
                                localPlayerData.DisplayPlayerName = FacebookName;
                                Save(localPlayerData, true);
                                Leaderboards.UpdateGameData(FacebookName, FacebookId);
                            } else if (onlinePlayerData.FacebookId != FacebookId) {
                                Debug.Log("Local data same but Facebook id updated, saving both locally and online...");
                                SaveOnline(localPlayerData);
                                Leaderboards.UpdateGameData(null, FacebookId);
                            } else {
                                Debug.Log("Local and online data same version, doing nothing.");
                            }
                        }
                    }
                    catch (Exception e) {
                        // Only the message is logged; fields already copied into localPlayerData
                        // are not saved.
                        Debug.LogError(e.Message);
                    }
                }

            }
        });
    }
    
    /// <summary>
    /// The hash is computed over the same string that was written, and LoadPlayerData cannot run
    /// between the two writes (both are synchronized), so both files stay consistent; a failure
    /// after the first write leaves a data file whose hash no longer matches and is reset on next
    /// load.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    private static void SavePlayerDataAsJson(PlayerData playerData) {
        // Errors are logged and swallowed, so callers such as Save cannot tell whether either
        // write happened.
        try
        {
            // The same string is written and hashed; File.WriteAllText and File.ReadAllText both
            // default to UTF-8, so the text read back yields the same digest.
            string playerDataJson = JSON.ConvertToJson(playerData);
            Debug.Log("Saving player data to " + PlayerDataPathJson);
            File.WriteAllText(PlayerDataPathJson, playerDataJson);
            // Uses the same nonce and encoding as LoadPlayerData; changing either here without
            // changing it there makes every existing save fail its check and be reset.
            SHA256 sha256 = SHA256.Create();
            byte[] hash = sha256.ComputeHash(Encoding.UTF8.GetBytes(playerDataJson + Constants.PlayerDataNonce));
            PlayerDataHash playerDataHash = new PlayerDataHash
            {
                hash = hash
            };
            // The variable is reused for the hash file's JSON; the data file has already been
            // written at this point.
            playerDataJson = JSON.ConvertToJson(playerDataHash);
            Debug.Log("Saving player data hash to " + PlayerDataHashPathJson + ": " + playerDataJson);
            File.WriteAllText(PlayerDataHashPathJson, playerDataJson);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    /// <summary>
    /// Each call writes a new file rather than appending, so pending scores survive restarts until
    /// SendLocallyStoredGameScores uploads and deletes them.
    /// </summary>
    public static void SaveGameScore(GameScore gameScore)
    {
        try
        {
            var jsonSerializerSettings = new JsonSerializerSettings
            {
                Formatting = Formatting.Indented,
                DateTimeZoneHandling = DateTimeZoneHandling.Utc,
            };
            string gameScoreJson = JsonConvert.SerializeObject(gameScore, jsonSerializerSettings);
            // The slot gets the UTC time down to ten-thousandths of a second as 18 digits, giving
            // GameScore, then those digits, then .json.
            string masked_path = string.Format(GameScorePath, DateTime.UtcNow.ToString("yyyyMMddHHmmssffff"));
            Debug.Log("Saving game score to " + masked_path + ": " + gameScoreJson);
            File.WriteAllText(masked_path, gameScoreJson);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    /// <summary>
    /// Returns null both for a missing file and for any read or parse error, so callers cannot tell
    /// the two apart.
    /// </summary>
    public static GameScore LoadGameScore(string path)
    {
        try
        {
            if (File.Exists(path))
            {
                string gameScoreJson = File.ReadAllText(path);
                var gameScore = JSON.ConvertFromJson<GameScore>(gameScoreJson);
                return gameScore;
            }
            return null;
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            return null;
        }
    }

    /// <summary>
    /// Uploads through SendOnlineData once a Parse user exists. If there is none, it first tries to
    /// log in with the credentials stored in PlayerData, and if that fails, it signs up with the
    /// same ones. level is only passed along.
    /// </summary>
    public static void SaveOnline(PlayerData playerData, string level = null) {
        ParseUser user = ParseUser.CurrentUser;
        if (user == null) {
            // might be that the ParseUser cache has not loaded yet, wait if we have a quick internet connection
            // but try to login manually + create user if no parse user exists
            Debug.Log("NO USER, TRYING TO LOGIN");
            ParseUser.LogInAsync(playerData.ParsePlayerName, playerData.ParsePlayerPassword).ContinueWith(t =>
            {
                // Any login failure or cancellation, not only an unknown user name, leads to a
                // sign-up attempt.
                if (t.IsFaulted || t.IsCanceled) {
                    // if the user failed to log in, it means the player name does not exist yet, create it
                    user = new ParseUser() {
                        Username = playerData.ParsePlayerName,
                        Password = playerData.ParsePlayerPassword
                    };
                    user.SignUpAsync().ContinueWith(t2 => {
                        if (t2.IsFaulted || t2.IsCanceled)
                        {
                            // A failed sign-up is only logged: no upload happens and no
                            // PLAYER_DATA_ONLINE_FAILED event is raised.
                            Debug.Log("PARSE SIGNUP FAILED: " + t2.Exception);
                        } else {
                            Debug.Log("PARSE SIGNUP SUCESS");
                            // SendOnlineData reads ParseUser.CurrentUser, so it is called only
                            // after the sign-up or login has completed.
                            SendOnlineData(playerData, level);
                        }
                    });
                } else {
                    // otherwise, we can send our data safely
                    SendOnlineData(playerData, level);
                }
            });
        } else {
            Debug.Log("USAR IS LOGGED IN");
            SendOnlineData(playerData, level);
        }
        
    }

    /// <summary>
    /// Finds the current user's row or creates one, overwrites every field from playerData and
    /// saves it. A successful save raises PLAYER_DATA_ONLINE_SCUCCESS and then flushes pending
    /// score files.
    /// </summary>
    private static void SendOnlineData(PlayerData playerData, string level = null)
    {
        ParseQuery<MyParse.PlayerData> query = new ParseQuery<MyParse.PlayerData>().WhereEqualTo("user", ParseUser.CurrentUser);
        query.FirstOrDefaultAsync().ContinueWith(t => {
            if (t.IsFaulted || t.IsCanceled)
            {
                Debug.LogError("PlayerData query failed " + t.Exception);
                // Each inner exception is checked; an invalid session token logs the user out and
                // quits the application, while other errors are only logged.
                foreach (var e in t.Exception.Flatten().InnerExceptions)
                {
                    Debug.LogError("PlayerData query failed inner: " + e);
                    // invalid session token, some helpers
                    if (e is ParseException pex)
                    {
                        if (pex.Code == ParseException.ErrorCode.InvalidSessionToken)
                        {
                            Debug.Log("Invalid session token, forcing log out.");
                            ParseUser.LogOut();
                            Application.Quit();
                        }
                    }
                }
                // Raised after the checks, so listeners see it for every failed query.
                EventManager.TriggerEvent(Constants.PLAYER_DATA_ONLINE_FAILED);
            }
            else
            {
                Debug.Log("Online data found");
                MyParse.PlayerData dataToSend = t.Result;
                // The user has no row yet, so a new one is created and linked to the current user.
                if (dataToSend == null)
                {
                    dataToSend = new MyParse.PlayerData();
                    dataToSend["user"] = ParseUser.CurrentUser;
                }
                // Every field is written on every save, so the row mirrors playerData in full
                // rather than being patched.
                dataToSend["PlayerDataVersion"] = playerData.PlayerDataVersion;
                dataToSend["DisplayPlayerName"] = playerData.DisplayPlayerName;
                dataToSend["FacebookName"] = playerData.FacebookName;
                dataToSend["FacebookId"] = playerData.FacebookId;
                

                dataToSend["FrenzyPowerUpsCount"] = playerData.FrenzyPowerUpsCount;
                dataToSend["BombPowerUpsCount"] = playerData.BombPowerUpsCount;
                dataToSend["FreezePowerUpsCount"] = playerData.FreezePowerUpsCount;
                dataToSend["SpawnWavePowerUpsCount"] = playerData.SpawnWavePowerUpsCount;
                dataToSend["SpawnTwoWavesPowerUpsCount"] = playerData.SpawnTwoWavesPowerUpsCount;
                dataToSend["SpawnThreeWavesPowerUpsCount"] = playerData.SpawnThreeWavesPowerUpsCount;
                dataToSend["OGCBalance"] = playerData.OGCBalance;
                dataToSend["AdsRemoverProductOwned"] = playerData.AdsRemoverProductOwned;
                dataToSend["ConversionRatioProductOwned"] = playerData.ConversionRatioProductOwned;
                dataToSend["TutorialCompleted"] = playerData.TutorialCompleted;
                // Nested objects are stored as JSON strings, the form SyncPlayerData and
                // MergePlayerData parse back.
                dataToSend.PowerUpsConfiguration = JSON.ConvertToJson(playerData.PowerUpsConfiguration);
                dataToSend.LevelProgress = JSON.ConvertToJson(playerData.LevelProgress);
                dataToSend.TowerUpgrades = JSON.ConvertToJson(playerData.TowerUpgrades);
                dataToSend.HighScores = JSON.ConvertToJson(playerData.HighScores);
                dataToSend.GlobalScore = playerData.GlobalScore;
                // The ACL is built from the current user, tying the row to that account.
                dataToSend.ACL = new ParseACL(ParseUser.CurrentUser);
                dataToSend.SaveAsync().ContinueWith(t2 =>
                {
                    if (t2.IsFaulted || t2.IsCanceled)
                    {
                        Debug.LogError("UPLOAD FAILED HARD " + t2.Exception);
                        EventManager.TriggerEvent(Constants.PLAYER_DATA_ONLINE_FAILED);
                    }
                    else
                    {
                        Debug.Log("USER DATA UPLOADED");
                        EventManager.TriggerEvent(Constants.PLAYER_DATA_ONLINE_SCUCCESS);
                        // Score files are sent only after the player row has saved; a failed save
                        // leaves them on disk for a later upload.
                        SendLocallyStoredGameScores(level, playerData.DisplayPlayerName, playerData.FacebookId);
                    }
                });
            }
        });
    }

    /// <summary>
    /// Uploads each pending score file, deletes those that upload, and calls RefreshAllLeaderboards
    /// exactly once: when the last file is done, or straight away if there are none. The level
    /// parameter is only logged, because each score carries its own level.
    /// </summary>
    public static void SendLocallyStoredGameScores(string level, string displayPlayerName, string facebookId)
    {
        // Replacing the {0} slot with * makes the search match GameScore*.json files in the data
        // folder.
        string[] gameScoreFiles =
            Directory.GetFiles(PersistentDataPath, GameScoreFileNameMask.Replace("{0}", "*"));
        // fileCount also counts the files still pending; the lambdas below capture this local, and
        // Interlocked keeps concurrent decrements from being lost.
        int fileCount = gameScoreFiles.Length;
        Debug.Log($"Found gamescore files, count={fileCount}");
        if (fileCount > 0)
        {
            foreach (string fileName in gameScoreFiles)
            {
                Debug.Log($"Found gamescore file {fileName}, processing...");
                // A file that cannot be read gives null; it is counted as done but not deleted, so
                // it is tried again on the next call.
                GameScore loadedGameScore = StorageController.LoadGameScore(fileName);
                if (loadedGameScore != null) {
                Leaderboards.SaveGameResult(
                        loadedGameScore.level,
                        loadedGameScore.Score,
                        displayPlayerName,
                        facebookId
                        ).ContinueWith(t => {
                    // A failed upload keeps its file for a later call but still counts as done.
                    if (t.IsFaulted || t.IsCanceled)
                        {
                            Debug.LogError("GameScore upload FAILED HARD " + t.Exception);
                        }
                        else
                        {
                            Debug.Log("GameScore UPLOADED, deleting " + fileName);
                            File.Delete(fileName);
                        }
                        // With 2 files the counter goes 2, then 1, then 0, and whichever
                        // continuation reaches 0 refreshes the leaderboards, whatever order the
                        // uploads finish in.
                        int remaining = Interlocked.Decrement(ref fileCount);
                        Debug.Log($"fileCount = {remaining}, level = {level}");
                        if (remaining == 0)
                        {
                            RefreshAllLeaderboards();
                        }
                });
                }
                else
                {
                    // Skipped files decrement the same counter, so a null load cannot hold back
                    // the refresh.
                    if (Interlocked.Decrement(ref fileCount) == 0)
                    {
                        RefreshAllLeaderboards();
                    }
                }
            }
        }
        else
        {
            // With no pending files, the refresh runs immediately.
            RefreshAllLeaderboards();
        }
    }

    /// <summary>
    /// Overwrites the whole friends file; errors are logged and then rethrown so the caller sees
    /// them, unlike the other save methods here.
    /// </summary>
    public static void SaveFacebookFriends(List<object> friendsList)
    {
        try
        {
            File.WriteAllText(FacebookFriendsPathJson, JSON.ConvertToJson(friendsList));
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            throw e;
        }
    }
    
    /// <summary>
    /// A missing or unreadable file yields an empty list, so leaderboard requests still go ahead,
    /// just with no friends.
    /// </summary>
    public static List<FacebookFriend> LoadFacebookFriends()
    {
        try
        {
            if (File.Exists(FacebookFriendsPathJson))
            {
                string facebookFriendsJson = File.ReadAllText(FacebookFriendsPathJson);
                return JSON.ConvertFromJson<List<FacebookFriend>>(facebookFriendsJson);
            }
            return new List<FacebookFriend>();
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            return new List<FacebookFriend>();
        }
    }

    /// <summary>
    /// Starts the global request and one request per scene together, and raises LEADERBOARDS_READY
    /// once every one has been handled, whether it succeeded or failed.
    /// </summary>
    public static void RefreshAllLeaderboards()
    {
        Debug.Log("Starting RefreshAllLeaderboards");

        // global high score
        List<FacebookFriend> facebookFriends = LoadFacebookFriends();
        // LoadPlayerData may reset the save if its hash check fails, in which case the requests
        // use the fresh data.
        PlayerData playerData = StorageController.LoadPlayerData();
        string FacebookId = playerData.FacebookId;
        // Counts the pending requests; for example, 3 scenes give 4. Each continuation decrements
        // it, and only the one that reaches 0 raises the event.
        int leaderboardsRemainingCount = 1 + Constants.SceneNames.Length; // global scores + scenes
        var globalTask = Leaderboards.GetGlobalLeaderboards(facebookFriends, FacebookId, playerData.GlobalScore);
        globalTask.ContinueWith(t =>
        {
            // The handler catches its own parse and save errors, so a bad response still reaches
            // the decrement.
            HandleGlobalLeaderboards(t);
            if (Interlocked.Decrement(ref leaderboardsRemainingCount) == 0)
            {
                // signify that the leaders can be used
                EventManager.TriggerEvent(Constants.LEADERBOARDS_READY);
            }
        });

        // the levels
        foreach (string sceneName in Constants.SceneNames)
        {
            // Each scene's request carries the player's own high score for that scene along with
            // the friends list.
            var levelTask = Leaderboards.GetLevelLeaderboards(sceneName, facebookFriends, FacebookId,  playerData.GetLevelHighScore(sceneName));
            // foreach gives each iteration its own sceneName, so every continuation handles the
            // scene it was started for.
            levelTask.ContinueWith(t =>
            {
                HandleLevelLeaderboards(t, sceneName);
                if (Interlocked.Decrement(ref leaderboardsRemainingCount) == 0)
                {
                    // signify that the leaders can be used
                    EventManager.TriggerEvent(Constants.LEADERBOARDS_READY);
                }
            });
        }
        
    }

    /// <summary>
    /// Result index 0 is the level's overall leaderboard and index 1 its friends leaderboard; each
    /// is logged, then saved through Leaderboards.
    /// </summary>
    private static void HandleLevelLeaderboards(Task<IList<object>> levelLeaderboardsTask, string level)
    {
        if (levelLeaderboardsTask.IsFaulted || levelLeaderboardsTask.IsCanceled)
        {
            Debug.LogError("HandleLevelLeaderboards " + levelLeaderboardsTask.Exception);
        }
        else
        {
            Debug.Log($"LevelLeaderboard for {level}:");

            try
            {
                IList<ParseLevelLeaderboardQueryResult> parseLevelLeaderboardsQueryResults =
                    ParseLevelLeaderboardQueryResult.Convert(levelLeaderboardsTask.Result);
                // Entries without a user are only left out of the log; the full list is still
                // saved.
                foreach (GameData gameData in parseLevelLeaderboardsQueryResults[0].Leaderboard)
                {
                    if (gameData.user != null)
                    {
                        Debug.Log("User: " + gameData.user.Username + ", Score: " + gameData.score);
                    }
                }

                // Saved before index 1 is read, so an error in the friends part still leaves the
                // overall leaderboard saved.
                Leaderboards.SaveLevelLeaderboard(parseLevelLeaderboardsQueryResults[0], level);

                Debug.Log("LevelFriendsLeaderboard:");
                foreach (GameData gameData in parseLevelLeaderboardsQueryResults[1].Leaderboard)
                {
                    if (gameData.DisplayPlayerName != null)
                    {
                        Debug.Log("DisplayPlayerName: " + gameData.DisplayPlayerName + ", Score: " + gameData.score);
                    }
                }

                Leaderboards.SaveLevelFriendsLeaderboard(parseLevelLeaderboardsQueryResults[1], level);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    /// <summary>
    /// Same layout as the level handler: index 0 is the global leaderboard and index 1 the friends
    /// one, with entries logged by GlobalScore.
    /// </summary>
    private static void HandleGlobalLeaderboards(Task<IList<object>> globalLeaderboardsTask)
    {
        if (globalLeaderboardsTask.IsFaulted || globalLeaderboardsTask.IsCanceled)
        {
            Debug.LogError("globalLeaderboardsTask " + globalLeaderboardsTask.Exception);
        }
        else
        {
            Debug.Log("GlobalLeaderboard:");
            
            try
            {
                IList<ParseGlobalLeaderboardQueryResult> parseGlobalLeaderboardQueryResults =
                    ParseGlobalLeaderboardQueryResult.Convert(globalLeaderboardsTask.Result);
                foreach (MyParse.PlayerData playerData in parseGlobalLeaderboardQueryResults[0].Leaderboard)
                {
                    if (playerData.DisplayPlayerName != null)
                    {
                        Debug.Log("DisplayPlayerName: " + playerData.DisplayPlayerName + ", Score: " +
                                  playerData.GlobalScore);
                    }
                }

                // Saved before index 1 is read, so a later failure keeps this save.
                Leaderboards.SaveGlobalLeaderboard(parseGlobalLeaderboardQueryResults[0]);

                Debug.Log("GlobalFriendsLeaderboard:");
                foreach (MyParse.PlayerData playerData in parseGlobalLeaderboardQueryResults[1].Leaderboard)
                {
                    if (playerData.DisplayPlayerName != null)
                    {
                        Debug.Log("DisplayPlayerName: " + playerData.DisplayPlayerName + ", Score: " +
                                  playerData.GlobalScore);
                    }
                }

                Leaderboards.SaveGlobalFriendsLeaderboard(parseGlobalLeaderboardQueryResults[1]);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    /// <summary>
    /// Writes the texture as PNG, and FileMode.Create replaces any earlier picture;
    /// Constants.ProfilePicturePath is appended with no separator added.
    /// </summary>
    public static void SaveProfilePicture(Texture2D profilePicture)
    {
        string path = Application.persistentDataPath + Constants.ProfilePicturePath;
        byte[] bytes = profilePicture.EncodeToPNG();
        using (FileStream stream = File.Open(path, FileMode.Create))
        {
            stream.Write(bytes, 0, bytes.Length);
        }
    }

    public static Texture2D LoadProfilePicture()
    {
        string path = Application.persistentDataPath + Constants.ProfilePicturePath;
        
        // The file is read in a single call into a buffer sized to the stream length.
        using (FileStream stream = File.Open(path, FileMode.OpenOrCreate, FileAccess.Read))
        {
            byte[] bytes = new byte[stream.Length];
            stream.Read(bytes, 0, (int)stream.Length);
            // 148 by 148 is only a starting size; LoadImage resizes the texture to the decoded
            // image when the bytes hold a valid image.
            Texture2D tex = new Texture2D(148, 148);
            tex.LoadImage(bytes);
            return tex;
        }
    }

    /// <summary>
    /// Shape of each entry read back by LoadFacebookFriends and passed into the leaderboard
    /// requests.
    /// </summary>
    public class FacebookFriend
    {
        public string name;
        public string id;
    }
}
