using System.Collections.Generic;

/// <summary>
/// One upgrade track: the name and description shown in the upgrades menu and its levels. Levels
/// starts empty and the tower definitions add level 0 first, then each following level in order.
/// </summary>
public class TowerUpgradeLevelsDefinition
{
	public string Name;
	public string Description;
	public List<UpgradeLevelDefinition> Levels;

	public TowerUpgradeLevelsDefinition()
	{
		Levels = new List<UpgradeLevelDefinition>();
	}

	/// <summary>
	/// Returns the entry at that position in Levels, which is the level of that number as long as
	/// the levels were added in order. A level past the last one throws.
	/// </summary>
	public UpgradeLevelDefinition GetLevel(int level)
	{
		return Levels[level];
	}
}
