// Stand-in for the Parse .NET SDK's ParseCloud (namespace Parse) together with the game's cloud code:
// the four server functions the game calls (getLevelLeaderboards, getGlobalLeaderboards,
// updateGameData, findByFacebookId), run in process over the stored objects.
// Not the real SDK nor the game's real cloud code; written from the game's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Parse.Utilities;

namespace Parse
{
    public static class ParseCloud
    {
        const string GameDataClass = "GameData";
        const string PlayerDataClass = "PlayerData";

        /// <summary>Runs the named server function as the current user; the result is converted to T as Conversion.As does.</summary>
        public static Task<T> CallFunctionAsync<T>(string name, IDictionary<string, object> parameters)
        {
            string sessionToken = ParseUser.CurrentSessionToken;
            // The parameters are only copied, so their values reach the functions with their C#
            // types unchanged. The SDK instead passes them through its JSON encoding.
            Dictionary<string, object> arguments = parameters == null
                ? new Dictionary<string, object>() : new Dictionary<string, object>(parameters);
            return ParseServer.Call(() =>
            {
                object result = ParseServer.Run(name == "updateGameData", data =>
                {
                    UserRecord caller = ParseServer.Authenticate(data, sessionToken);
                    try
                    {
                        switch (name)
                        {
                            case "getLevelLeaderboards":
                                string level = Argument(arguments, "level") as string;
                                return Leaderboards(data, GameDataClass, "score",
                                    o => Text(o, "level") == level, arguments);
                            case "getGlobalLeaderboards":
                                return Leaderboards(data, PlayerDataClass, "GlobalScore", o => true, arguments);
                            case "updateGameData":
                                return UpdateGameData(data, caller, arguments);
                            case "findByFacebookId":
                                return FindByFacebookId(data, caller, arguments);
                            default:
                                throw new ParseException(ParseException.ErrorCode.ScriptFailed, "Invalid function: \"" + name + "\"");
                        }
                    }
                    catch (Exception e) when (!(e is ParseException))
                    {
                        throw new ParseException(ParseException.ErrorCode.ScriptFailed, name + ": " + e.Message, e);
                    }
                });
                return Conversion.As<T>(result);
            });
        }

        /// <summary>
        /// Two results, all players then the players among facebookIds: the best row per user,
        /// best first, at most ten, and the position of "score" among that set's players.
        /// </summary>
        static object Leaderboards(ServerData data, string className, string scoreKey,
                                   Func<ObjectRecord, bool> filter, Dictionary<string, object> arguments)
        {
            long score = Number(Argument(arguments, "score"));
            HashSet<string> facebookIds = new HashSet<string>(Strings(Argument(arguments, "facebookIds")));
            // OrderByDescending is stable: among equal scores the earlier saved row comes first.
            List<ObjectRecord> best = data.Objects
                .Where(o => o.ClassName == className && filter(o))
                .GroupBy(o => ParseServer.PointerId(o, "user") ?? "object:" + o.ObjectId)
                .Select(rows => rows.OrderByDescending(o => Number(Value(o, scoreKey))).First())
                .OrderByDescending(o => Number(Value(o, scoreKey)))
                .ToList();
            List<ObjectRecord> friends = best.Where(o => Text(o, "FacebookId") is string id && facebookIds.Contains(id)).ToList();
            return new List<object>
            {
                LeaderboardResult(data, best, scoreKey, score),
                LeaderboardResult(data, friends, scoreKey, score),
            };
        }

        static IDictionary<string, object> LeaderboardResult(ServerData data, List<ObjectRecord> players, string scoreKey, long score)
        {
            return new Dictionary<string, object>
            {
                ["position"] = (long)(1 + players.Count(o => Number(Value(o, scoreKey)) > score)),
                ["leaderboard"] = players.Take(10).Select(o => (object)ParseServer.Materialize(o, data)).ToList(),
            };
        }

        /// <summary>Sets DisplayPlayerName (newName) and FacebookId (facebookId), when given, on the caller's GameData rows.</summary>
        static object UpdateGameData(ServerData data, UserRecord caller, Dictionary<string, object> arguments)
        {
            if (caller == null)
                throw new ParseException(ParseException.ErrorCode.ScriptFailed, "updateGameData: no user logged in");
            string newName = Argument(arguments, "newName") as string;
            string facebookId = Argument(arguments, "facebookId") as string;
            List<ObjectRecord> rows = data.Objects
                .Where(o => o.ClassName == GameDataClass && ParseServer.PointerId(o, "user") == caller.ObjectId).ToList();
            foreach (ObjectRecord row in rows)
            {
                if (newName != null)
                    row.Fields["DisplayPlayerName"] = newName;
                if (facebookId != null)
                    row.Fields["FacebookId"] = facebookId;
            }
            return "Updated " + rows.Count + " GameData rows";
        }

        /// <summary>The PlayerData records of users other than the caller that carry the Facebook id.</summary>
        static object FindByFacebookId(ServerData data, UserRecord caller, Dictionary<string, object> arguments)
        {
            string facebookId = Argument(arguments, "facebookId") as string;
            if (string.IsNullOrEmpty(facebookId))
                return new List<object>();
            return data.Objects
                .Where(o => o.ClassName == PlayerDataClass && Text(o, "FacebookId") == facebookId
                            && (caller == null || ParseServer.PointerId(o, "user") != caller.ObjectId))
                .Select(o => (object)ParseServer.Materialize(o, data))
                .ToList();
        }

        static object Argument(Dictionary<string, object> arguments, string key)
        {
            return arguments.TryGetValue(key, out object value) ? value : null;
        }

        static object Value(ObjectRecord record, string key)
        {
            return (record.Fields[key] as JValue)?.Value;
        }

        static string Text(ObjectRecord record, string key)
        {
            return Value(record, key) as string;
        }

        static long Number(object value)
        {
            return value is IConvertible ? Convert.ToInt64(value, CultureInfo.InvariantCulture) : 0;
        }

        static IEnumerable<string> Strings(object value)
        {
            if (value is string single)
                return new[] { single };
            if (value is IEnumerable items)
                return items.Cast<object>().Where(item => item != null).Select(item => item.ToString());
            return Enumerable.Empty<string>();
        }
    }
}
