/// <summary>
/// The slow tower's two tracks, listed like the laser's: levels 0 to 10 in order, level 0 free and
/// holding the base value.
/// </summary>
public class SlowTowerUpgradesDefinition
{
	public TowerUpgradeLevelsDefinition SlowEfficiency;
	public TowerUpgradeLevelsDefinition SlowRange;

	public SlowTowerUpgradesDefinition()
	{
		SlowEfficiency = new TowerUpgradeLevelsDefinition();
		SlowEfficiency.Name = "SLOW EFFICIENCY";
		SlowEfficiency.Description = "Tune the slow field to a nastier frequency and creeps inside it will crawl even slower. Creeps keep 60% of their speed at base and every upgrade takes away another 3%.";
		// The value is the factor of its speed that a slowed creep keeps, so a lower value slows
		// more: 0.6 at level 0, minus 0.03 for each level, down to 0.3 at level 10. The price is
		// 300 times the level.
		SlowEfficiency.Levels.Add(new UpgradeLevelDefinition(0, 0.6f, 0));
		SlowEfficiency.Levels.Add(new UpgradeLevelDefinition(1, 0.57f, 300));
		SlowEfficiency.Levels.Add(new UpgradeLevelDefinition(2, 0.54f, 600));
		SlowEfficiency.Levels.Add(new UpgradeLevelDefinition(3, 0.51f, 900));
		SlowEfficiency.Levels.Add(new UpgradeLevelDefinition(4, 0.48f, 1200));
		SlowEfficiency.Levels.Add(new UpgradeLevelDefinition(5, 0.45f, 1500));
		SlowEfficiency.Levels.Add(new UpgradeLevelDefinition(6, 0.42f, 1800));
		SlowEfficiency.Levels.Add(new UpgradeLevelDefinition(7, 0.39f, 2100));
		SlowEfficiency.Levels.Add(new UpgradeLevelDefinition(8, 0.36f, 2400));
		SlowEfficiency.Levels.Add(new UpgradeLevelDefinition(9, 0.33f, 2700));
		SlowEfficiency.Levels.Add(new UpgradeLevelDefinition(10, 0.3f, 3000));

		SlowRange = new TowerUpgradeLevelsDefinition();
		SlowRange.Name = "SLOW RANGE";
		SlowRange.Description = "Boost the field emitters and the slow field will reach creeps further from the tower. Base range is 2.5 and every upgrade adds another 0.15.";
		// Range is in world units: 2.5 plus 0.15 for each level, so level 10 reaches 4. The price is
		// 250 times the level.
		SlowRange.Levels.Add(new UpgradeLevelDefinition(0, 2.5f, 0));
		SlowRange.Levels.Add(new UpgradeLevelDefinition(1, 2.65f, 250));
		SlowRange.Levels.Add(new UpgradeLevelDefinition(2, 2.8f, 500));
		SlowRange.Levels.Add(new UpgradeLevelDefinition(3, 2.95f, 750));
		SlowRange.Levels.Add(new UpgradeLevelDefinition(4, 3.1f, 1000));
		SlowRange.Levels.Add(new UpgradeLevelDefinition(5, 3.25f, 1250));
		SlowRange.Levels.Add(new UpgradeLevelDefinition(6, 3.4f, 1500));
		SlowRange.Levels.Add(new UpgradeLevelDefinition(7, 3.55f, 1750));
		SlowRange.Levels.Add(new UpgradeLevelDefinition(8, 3.7f, 2000));
		SlowRange.Levels.Add(new UpgradeLevelDefinition(9, 3.85f, 2250));
		SlowRange.Levels.Add(new UpgradeLevelDefinition(10, 4f, 2500));
	}
}
