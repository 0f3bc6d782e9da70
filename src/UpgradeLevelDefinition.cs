/// <summary>
/// One level of a track: its number, the value the tower gets at that level and the price of
/// buying it. Level 0 has a price of 0 and holds the tower's base value.
/// </summary>
public class UpgradeLevelDefinition
{
	public int UpgradeLevel;
	public float BaseValue;
	public int Price;

	public UpgradeLevelDefinition(int upgradeLevel, float baseValue, int price)
	{
		UpgradeLevel = upgradeLevel;
		BaseValue = baseValue;
		Price = price;
	}
}
