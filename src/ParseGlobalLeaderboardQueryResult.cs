/*
 * Turns a raw list of result dictionaries into typed results. It reads each entry's "position" as
 * a 64-bit number and converts its "leaderboard" to a list of MyParse.PlayerData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MyParse;
using Parse.Utilities;

public class ParseGlobalLeaderboardQueryResult
{
	public long Position;
	public IList<MyParse.PlayerData> Leaderboard;

	public static List<ParseGlobalLeaderboardQueryResult> Convert(IList<object> parseList)
	{
		// Any entry that isn't a string-keyed dictionary, or lacks either key, makes this throw.
		return parseList.Select(result => new ParseGlobalLeaderboardQueryResult
			{
				Position = (Int64)((IDictionary<string, object>)result)["position"],
				Leaderboard = Conversion.As<IList<MyParse.PlayerData>>(((IDictionary<string, object>)result)["leaderboard"])
			}).ToList();
	}
}
