/// <summary>
/// Builds the two laser tower upgrade tables, a damage track and a fire rate track, each with a
/// name, a description and eleven entries added in order for levels 0 through 10. Each entry's
/// second value is the stat at that level. Its third value is 0 at level 0 and grows by a fixed
/// step per level. GameUpgradesManager reads these tables through its LaserTower definitions when
/// buying, reading and merging laser upgrades.
/// </summary>
public class LaserTowerUpgradesDefinition
{
	public TowerUpgradeLevelsDefinition ProjectileDamage;
	public TowerUpgradeLevelsDefinition FireRate;

	public LaserTowerUpgradesDefinition()
	{
		ProjectileDamage = new TowerUpgradeLevelsDefinition();
		ProjectileDamage.Name = "LASER DAMAGE";
		ProjectileDamage.Description = "Increase size of laser tower capacitors and make it fire even more powerful death ray. More power means more fun and creeps will definitely feel it. Base damage is 0.5 and every upgrade adds another 0.2.";
		// Damage rises by 0.2 per level, from 0.5 at level 0 to 2.5 at level 10, and the third
		// value rises by 300 per level, reaching 3000.
		ProjectileDamage.Levels.Add(new UpgradeLevelDefinition(0, 0.5f, 0));
		ProjectileDamage.Levels.Add(new UpgradeLevelDefinition(1, 0.7f, 300));
		ProjectileDamage.Levels.Add(new UpgradeLevelDefinition(2, 0.9f, 600));
		ProjectileDamage.Levels.Add(new UpgradeLevelDefinition(3, 1.1f, 900));
		ProjectileDamage.Levels.Add(new UpgradeLevelDefinition(4, 1.3f, 1200));
		ProjectileDamage.Levels.Add(new UpgradeLevelDefinition(5, 1.5f, 1500));
		ProjectileDamage.Levels.Add(new UpgradeLevelDefinition(6, 1.7f, 1800));
		ProjectileDamage.Levels.Add(new UpgradeLevelDefinition(7, 1.9f, 2100));
		ProjectileDamage.Levels.Add(new UpgradeLevelDefinition(8, 2.1f, 2400));
		ProjectileDamage.Levels.Add(new UpgradeLevelDefinition(9, 2.3f, 2700));
		ProjectileDamage.Levels.Add(new UpgradeLevelDefinition(10, 2.5f, 3000));

		FireRate = new TowerUpgradeLevelsDefinition();
		FireRate.Name = "LASER FIRE RATE";
		FireRate.Description = "Deploy superconductors and increase power input. Energy will fill up capacitors faster and laser tower will fire more frequently. Basic fire rate is once every 3 seconds and every upgrades lowers this time by 5% of previous level.";
		// Going by the description, the second value is the time between shots, so it falls as the
		// level rises, from 3 at level 0 to 1.11 at level 10. The third value rises by 250 per
		// level, reaching 2500.
		FireRate.Levels.Add(new UpgradeLevelDefinition(0, 3f, 0));
		FireRate.Levels.Add(new UpgradeLevelDefinition(1, 2.85f, 250));
		FireRate.Levels.Add(new UpgradeLevelDefinition(2, 2.69f, 500));
		FireRate.Levels.Add(new UpgradeLevelDefinition(3, 2.53f, 750));
		FireRate.Levels.Add(new UpgradeLevelDefinition(4, 2.35f, 1000));
		FireRate.Levels.Add(new UpgradeLevelDefinition(5, 2.17f, 1250));
		FireRate.Levels.Add(new UpgradeLevelDefinition(6, 1.98f, 1500));
		FireRate.Levels.Add(new UpgradeLevelDefinition(7, 1.78f, 1750));
		FireRate.Levels.Add(new UpgradeLevelDefinition(8, 1.57f, 2000));
		FireRate.Levels.Add(new UpgradeLevelDefinition(9, 1.35f, 2250));
		FireRate.Levels.Add(new UpgradeLevelDefinition(10, 1.11f, 2500));
	}
}
