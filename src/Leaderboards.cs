/*
 * Calls Parse cloud functions for leaderboard reads and score writes, and caches leaderboard
 * results as JSON under the persistent data path. MyAwake fills the four path templates and must
 * run before any save or load, because both build file paths from them. Query results pass through
 * SaveLevelLeaderboardEntries or SaveGlobalLeaderboardEntries, which number the rows and may swap
 * in the local player's own row. The Load methods then read the same files back. Level paths carry
 * a {0} slot filled with the level string, so save and load must use the same string to reach the
 * same file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Parse;
using MyParse;
using System.IO;
using UnityEngine;

public class Leaderboards
{
    /// <summary>
    /// Level templates hold a {0} slot for the level, so level "3" gives
    /// .../LevelLeaderboard3.json. All four fields stay null until MyAwake runs.
    /// </summary>
    public static string LevelLeaderboardPathJson;
    public static string LevelFriendsLeaderboardPathJson;
    public static string GlobalLeaderboardPathJson;
    public static string GlobalFriendsLeaderboardPathJson;

    // from unity awake
    public static void MyAwake()
    {
        // when serializing file with leaderboard we save serialized json object
        LevelLeaderboardPathJson = StorageController.PersistentDataPath + "/LevelLeaderboard{0}.json";
        LevelFriendsLeaderboardPathJson = StorageController.PersistentDataPath + "/LevelFriendsLeaderboard{0}.json";
        GlobalLeaderboardPathJson = StorageController.PersistentDataPath + "/GlobalLeaderboard.json";
        GlobalFriendsLeaderboardPathJson = StorageController.PersistentDataPath + "/GlobalFriendsLeaderboard.json";
    }

    /// <summary>
    /// Builds the id array sent to the server: friend ids in list order, then the player's own id
    /// when it is neither null nor empty. Example: friends a and b with own id c give [a, b, c];
    /// with no own id the result is [a, b].
    /// </summary>
    private static String[] joinFacebookIds(List<StorageController.FacebookFriend> facebookFriendsList,
                                            string myFacebookId)
    {
        var fbIds = facebookFriendsList.Select(friend => friend.id);
        if (!String.IsNullOrEmpty(myFacebookId)) {
            fbIds = fbIds.Concat(new String[] { myFacebookId });
        }
        return fbIds.ToArray();
    }

    /// <summary>
    /// Sends only the arguments that are not null. A null leaves that key out of the request, while
    /// an empty string is still sent. The task yields the string the cloud function returns.
    /// </summary>
    public static Task<string> UpdateGameData(string newName, string facebookId)
    {
        var parameters = new Dictionary<string, object>();
        if (newName != null) {
            parameters.Add("newName", newName);
        }
        if (facebookId != null) {
            parameters.Add("facebookId", facebookId);
        }
        return ParseCloud.CallFunctionAsync<string>("updateGameData", parameters);
    }

    /// <summary>
    /// Sends the level, the id list from joinFacebookIds and the player's score. The cloud
    /// function's reply comes back as an untyped object list.
    /// </summary>
    public static Task<IList<object>> GetLevelLeaderboards(
            string level,
            List<StorageController.FacebookFriend> facebookFriendsList,
            string myFacebookId,
            int score)
    {
        var parameters = new Dictionary<string, object> {
            { "level", level },
            { "facebookIds", joinFacebookIds(facebookFriendsList, myFacebookId) },
            { "score", score }
        };
        return ParseCloud.CallFunctionAsync<IList<object>>("getLevelLeaderboards", parameters);
    }

    /// <summary>
    /// Makes the same request as the level query, without a level argument.
    /// </summary>
    public static Task<IList<object>> GetGlobalLeaderboards(
            List<StorageController.FacebookFriend> facebookFriendsList,
            string myFacebookId,
            int score)
    {
        var parameters = new Dictionary<string, object> {
            { "facebookIds", joinFacebookIds(facebookFriendsList, myFacebookId) },
            { "score", score }
        };
        return ParseCloud.CallFunctionAsync<IList<object>>("getGlobalLeaderboards", parameters);
    }

    /// <summary>
    /// Creates a GameData row that points at the current user. An ACL built from one user grants
    /// read and write to that user alone, with no public access. Nothing is stored locally, and the
    /// returned task completes when the server save ends.
    /// </summary>
    public static Task SaveGameResult(string level, int score, string displayPlayerName, string facebookId)
    {
        GameData gameData = ParseObject.Create<GameData>();
        gameData.user = ParseUser.CurrentUser;
        gameData.level = level;
        gameData.score = score;
        gameData.DisplayPlayerName = displayPlayerName;
        gameData.FacebookId = facebookId;
        gameData.ACL = new ParseACL(ParseUser.CurrentUser);
        return gameData.SaveAsync();
    }

    #region Serialize / Deserialize
    // saves leaderboard entries from the query result into json and saves this entire result to a file
    private static void SaveLevelLeaderboardEntries(ParseLevelLeaderboardQueryResult data, String path, string level)
    {
        try
        {
            // The Select lambda captures this counter and increments it as ToList enumerates, so
            // rows are numbered 1, 2, 3 in the order the server sent them.
            int position = 1;
            // generate leaderboard entries without my results
            List<LeaderboardEntry> leaderboardEntries = data.Leaderboard
                .Select(gameData => new LeaderboardEntry()
                {
                    Position = position++,
                    DisplayPlayerName = gameData.DisplayPlayerName,
                    Score = gameData.score,
                    UserObjectId = (gameData.user == null) ? null : gameData.user.ObjectId
                })
                .ToList();

            // insert my result in the last position
            if (data.Position > 10)
            {
                // replace last item in order to have only 10 items
                leaderboardEntries.RemoveAt(9);

                // Name and score come from local player data, not the server result: the best
                // score on this level, the one the position was asked for.
                PlayerData playerData = StorageController.LoadPlayerData(null);
                // A position above ten means the player is outside the top ten. The tenth server
                // row is dropped and the player's row is appended with its real rank. Example:
                // Position 37 leaves rows 1 to 9, followed by a row ranked 37, so a full server
                // list still yields ten entries. At ten or below, no row is added.
                leaderboardEntries.Add(new LeaderboardEntry { Position =  data.Position,
                                                              DisplayPlayerName = playerData.DisplayPlayerName,
                                                              Score = playerData.GetLevelHighScore(level),
                                                              UserObjectId = ((ParseUser.CurrentUser == null) ? null : ParseUser.CurrentUser.ObjectId ) });
            }

            // The whole list is serialized and written in one call, replacing any previous cache
            // contents at that path.
            string jsonResult = JSON.ConvertToJson( leaderboardEntries );
            File.WriteAllText(path, jsonResult);
        }
        catch (Exception ex)
        {
            // Errors are logged, not rethrown, so callers get no sign that the cache was not
            // updated.
            Debug.LogException(ex);
        }
    }

    /// <summary>
    /// Both level boards share one writer; only the path template differs, with the level filling
    /// its {0} slot.
    /// </summary>
    public static void SaveLevelLeaderboard(ParseLevelLeaderboardQueryResult data, string level)
    {
        SaveLevelLeaderboardEntries(data, String.Format(LevelLeaderboardPathJson, level), level);
    }

    public static void SaveLevelFriendsLeaderboard(ParseLevelLeaderboardQueryResult data, string level)
    {
        SaveLevelLeaderboardEntries(data, String.Format(LevelFriendsLeaderboardPathJson, level), level);
    }

    // saves leaderboard entries from the query result into json and saves this entire result to a file
    private static void SaveGlobalLeaderboardEntries(ParseGlobalLeaderboardQueryResult data, String path)
    {
        try
        {
            // Uses the same numbering and top-ten replacement as the level writer. Here each row
            // takes the player's GlobalScore, and the appended row takes the local GlobalScore,
            // which is the sum of per-level best scores.
            int position = 1;
            // generate leaderboard entries without my results
            List<LeaderboardEntry> leaderboardEntries = data.Leaderboard
                .Select(playerData => new LeaderboardEntry()
                {
                    Position = position++,
                    DisplayPlayerName = playerData.DisplayPlayerName,
                    Score = playerData.GlobalScore,
                    UserObjectId = (playerData.user == null) ? null : playerData.user.ObjectId
                })
                .ToList();

            // insert my result in the last position
            if (data.Position > 10)
            {
                // replace last item in order to have only 10 items
                leaderboardEntries.RemoveAt(9);

                PlayerData playerData = StorageController.LoadPlayerData(null);
                leaderboardEntries.Add(new LeaderboardEntry { Position = data.Position,
                                                              DisplayPlayerName = playerData.DisplayPlayerName,
                                                              Score = playerData.GlobalScore,
                                                              UserObjectId = ((ParseUser.CurrentUser == null) ? null : ParseUser.CurrentUser.ObjectId ) });
            }

            string jsonResult = JSON.ConvertToJson( leaderboardEntries );
            File.WriteAllText(path, jsonResult);
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
        }
    }

    /// <summary>
    /// Each global board has a single file, with no level in the path.
    /// </summary>
    public static void SaveGlobalLeaderboard(ParseGlobalLeaderboardQueryResult data)
    {
        SaveGlobalLeaderboardEntries(data, GlobalLeaderboardPathJson);
    }

    public static void SaveGlobalFriendsLeaderboard(ParseGlobalLeaderboardQueryResult data)
    {
        SaveGlobalLeaderboardEntries(data, GlobalFriendsLeaderboardPathJson);
    }

    /// <summary>
    /// Reads the cached file chosen by friends and level. A missing file and any read or parse
    /// error both return an empty list, so an empty result does not tell the caller which case
    /// occurred.
    /// </summary>
    public static List<LeaderboardEntry> LoadLevelLeaderboard(string level, bool friends)
    {
        try
        {
            string path = String.Format(friends ? LevelFriendsLeaderboardPathJson : LevelLeaderboardPathJson, level);
            if (File.Exists(path))
            {
                string jsonResult = File.ReadAllText(path);
                return JSON.ConvertFromJson<List<LeaderboardEntry>>( jsonResult );
            }
            else
            {
                return new List<LeaderboardEntry>();
            }
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
            return new List<LeaderboardEntry>();
        }
    }

    public static List<LeaderboardEntry> LoadGlobalLeaderboard(bool friends)
    {
        try
        {
            // The global templates have no {0} slot, so Format returns them unchanged.
            string path = String.Format(friends ? GlobalFriendsLeaderboardPathJson : GlobalLeaderboardPathJson);
            if (File.Exists(path))
            {
                string jsonResult = File.ReadAllText(path);
                return JSON.ConvertFromJson<List<LeaderboardEntry>>( jsonResult );
            }
            else
            {
                return new List<LeaderboardEntry>();
            }
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
            return new List<LeaderboardEntry>();
        }
    }
    #endregion
}
