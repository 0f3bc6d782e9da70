/*
 * Turns raw result dictionaries into typed level results, pairing each "position" with a
 * "leaderboard" list converted to GameData records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MyParse;
using Parse.Utilities;

public class ParseLevelLeaderboardQueryResult
{
	public long Position;
	public IList<GameData> Leaderboard;

	public static List<ParseLevelLeaderboardQueryResult> Convert(IList<object> parseList)
	{
		// The (Int64) cast unboxes, so a position boxed as an int rather than a long throws
		// InvalidCastException.
		return parseList.Select(result => new ParseLevelLeaderboardQueryResult
			{
				Position = (Int64)((IDictionary<string, object>)result)["position"],
				Leaderboard = Conversion.As<IList<GameData>>(((IDictionary<string, object>)result)["leaderboard"])
			}).ToList();
	}
}
