/*
 * Typed Parse object for one stored game record, carrying score, level, owning user, display name
 * and Facebook id. Each property reads or writes the named field of the underlying ParseObject
 * through GetProperty and SetProperty. The ParseFieldName attribute and the string key passed in
 * each accessor must stay identical.
 */
using Parse;

[ParseClassName("GameData")]
public class GameData : ParseObject
{
	public GameData()
	{
	}

	[ParseFieldName("score")]
	public int score
	{
		get { return GetProperty<int>("score"); }
		set { SetProperty<int>(value, "score"); }
	}

	[ParseFieldName("level")]
	public string level
	{
		get { return GetProperty<string>("level"); }
		set { SetProperty<string>(value, "level"); }
	}

	[ParseFieldName("user")]
	public ParseUser user
	{
		get { return GetProperty<ParseUser>("user"); }
		set { SetProperty<ParseUser>(value, "user"); }
	}

	[ParseFieldName("DisplayPlayerName")]
	public string DisplayPlayerName
	{
		get { return GetProperty<string>("DisplayPlayerName"); }
		set { SetProperty<string>(value, "DisplayPlayerName"); }
	}

	[ParseFieldName("FacebookId")]
	public string FacebookId
	{
		get { return GetProperty<string>("FacebookId"); }
		set { SetProperty<string>(value, "FacebookId"); }
	}
}
