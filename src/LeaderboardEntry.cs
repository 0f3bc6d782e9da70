/*
 * Holds one leaderboard row and tells whether its UserObjectId matches the signed-in Parse user's
 * ObjectId.
 */
using System;
using Parse;

public class LeaderboardEntry
{
	public long Position;
	public string DisplayPlayerName;
	public string UserObjectId;
	public int Score;

	public bool Self()
	{
		if (ParseUser.CurrentUser != null) {
			return ParseUser.CurrentUser.ObjectId.Equals (UserObjectId);
		} else {
			return false;
		}
	}
}
