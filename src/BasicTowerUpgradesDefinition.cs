/// <summary>
/// The basic tower's four tracks. As in the laser definition, each track lists levels 0 to 10 in
/// order, level 0 is the tower's base value at no cost, and level n costs n times the track's step.
/// </summary>
public class BasicTowerUpgradesDefinition
{
	public TowerUpgradeLevelsDefinition ProjectileDamage;
	public TowerUpgradeLevelsDefinition FireRate;
	public TowerUpgradeLevelsDefinition FireRange;
	public TowerUpgradeLevelsDefinition ProjectileSpeed;

	public BasicTowerUpgradesDefinition()
	{
		ProjectileDamage = new TowerUpgradeLevelsDefinition();
		ProjectileDamage.Name = "BASIC DAMAGE";
		ProjectileDamage.Description = "Load the basic tower with heavier rounds and every hit will bite a little deeper into the creeps. Base damage is 1 and every upgrade adds another 0.2.";
		// The arguments are level, stat value and price. Damage is 1 plus 0.2 for each level, and the
		// price is 250 times the level. Level 10 therefore gives 3 for 2500.
		ProjectileDamage.Levels.Add(new UpgradeLevelDefinition(0, 1f, 0));
		ProjectileDamage.Levels.Add(new UpgradeLevelDefinition(1, 1.2f, 250));
		ProjectileDamage.Levels.Add(new UpgradeLevelDefinition(2, 1.4f, 500));
		ProjectileDamage.Levels.Add(new UpgradeLevelDefinition(3, 1.6f, 750));
		ProjectileDamage.Levels.Add(new UpgradeLevelDefinition(4, 1.8f, 1000));
		ProjectileDamage.Levels.Add(new UpgradeLevelDefinition(5, 2f, 1250));
		ProjectileDamage.Levels.Add(new UpgradeLevelDefinition(6, 2.2f, 1500));
		ProjectileDamage.Levels.Add(new UpgradeLevelDefinition(7, 2.4f, 1750));
		ProjectileDamage.Levels.Add(new UpgradeLevelDefinition(8, 2.6f, 2000));
		ProjectileDamage.Levels.Add(new UpgradeLevelDefinition(9, 2.8f, 2250));
		ProjectileDamage.Levels.Add(new UpgradeLevelDefinition(10, 3f, 2500));

		FireRate = new TowerUpgradeLevelsDefinition();
		FireRate.Name = "BASIC FIRE RATE";
		FireRate.Description = "Oil the gears and speed up the loader so the basic tower spits out bullets faster. Basic fire rate is once every second and every upgrade lowers this time by 5% of previous level.";
		// The value is the number of seconds between shots, so a lower value means faster fire.
		// Each level is 95% of the one before, rounded to two decimals: 1 second at level 0 down to
		// 0.6 at level 10. The price is 250 times the level.
		FireRate.Levels.Add(new UpgradeLevelDefinition(0, 1f, 0));
		FireRate.Levels.Add(new UpgradeLevelDefinition(1, 0.95f, 250));
		FireRate.Levels.Add(new UpgradeLevelDefinition(2, 0.9f, 500));
		FireRate.Levels.Add(new UpgradeLevelDefinition(3, 0.86f, 750));
		FireRate.Levels.Add(new UpgradeLevelDefinition(4, 0.81f, 1000));
		FireRate.Levels.Add(new UpgradeLevelDefinition(5, 0.77f, 1250));
		FireRate.Levels.Add(new UpgradeLevelDefinition(6, 0.74f, 1500));
		FireRate.Levels.Add(new UpgradeLevelDefinition(7, 0.7f, 1750));
		FireRate.Levels.Add(new UpgradeLevelDefinition(8, 0.66f, 2000));
		FireRate.Levels.Add(new UpgradeLevelDefinition(9, 0.63f, 2250));
		FireRate.Levels.Add(new UpgradeLevelDefinition(10, 0.6f, 2500));

		FireRange = new TowerUpgradeLevelsDefinition();
		FireRange.Name = "BASIC FIRE RANGE";
		FireRange.Description = "Mount a better scope on the basic tower and it will pick up creeps from further away. Base range is 3 and every upgrade adds another 0.2.";
		// Range is in world units: 3 plus 0.2 for each level, so level 10 reaches 5. The price is
		// 200 times the level.
		FireRange.Levels.Add(new UpgradeLevelDefinition(0, 3f, 0));
		FireRange.Levels.Add(new UpgradeLevelDefinition(1, 3.2f, 200));
		FireRange.Levels.Add(new UpgradeLevelDefinition(2, 3.4f, 400));
		FireRange.Levels.Add(new UpgradeLevelDefinition(3, 3.6f, 600));
		FireRange.Levels.Add(new UpgradeLevelDefinition(4, 3.8f, 800));
		FireRange.Levels.Add(new UpgradeLevelDefinition(5, 4f, 1000));
		FireRange.Levels.Add(new UpgradeLevelDefinition(6, 4.2f, 1200));
		FireRange.Levels.Add(new UpgradeLevelDefinition(7, 4.4f, 1400));
		FireRange.Levels.Add(new UpgradeLevelDefinition(8, 4.6f, 1600));
		FireRange.Levels.Add(new UpgradeLevelDefinition(9, 4.8f, 1800));
		FireRange.Levels.Add(new UpgradeLevelDefinition(10, 5f, 2000));

		ProjectileSpeed = new TowerUpgradeLevelsDefinition();
		ProjectileSpeed.Name = "BASIC PROJECTILE SPEED";
		ProjectileSpeed.Description = "A stronger charge behind every bullet means fewer shots wasted on creeps that have already moved on. Base projectile speed is 8 and every upgrade adds another 0.5.";
		// Speed is in world units per second: 8 plus 0.5 for each level, so level 10 gives 13. The
		// price is 200 times the level.
		ProjectileSpeed.Levels.Add(new UpgradeLevelDefinition(0, 8f, 0));
		ProjectileSpeed.Levels.Add(new UpgradeLevelDefinition(1, 8.5f, 200));
		ProjectileSpeed.Levels.Add(new UpgradeLevelDefinition(2, 9f, 400));
		ProjectileSpeed.Levels.Add(new UpgradeLevelDefinition(3, 9.5f, 600));
		ProjectileSpeed.Levels.Add(new UpgradeLevelDefinition(4, 10f, 800));
		ProjectileSpeed.Levels.Add(new UpgradeLevelDefinition(5, 10.5f, 1000));
		ProjectileSpeed.Levels.Add(new UpgradeLevelDefinition(6, 11f, 1200));
		ProjectileSpeed.Levels.Add(new UpgradeLevelDefinition(7, 11.5f, 1400));
		ProjectileSpeed.Levels.Add(new UpgradeLevelDefinition(8, 12f, 1600));
		ProjectileSpeed.Levels.Add(new UpgradeLevelDefinition(9, 12.5f, 1800));
		ProjectileSpeed.Levels.Add(new UpgradeLevelDefinition(10, 13f, 2000));
	}
}
