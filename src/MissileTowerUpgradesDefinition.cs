/// <summary>
/// The missile tower's five tracks, listed like the laser's: levels 0 to 10 in order, level 0
/// free and holding the base value.
/// </summary>
public class MissileTowerUpgradesDefinition
{
	public TowerUpgradeLevelsDefinition ProjectileDamage;
	public TowerUpgradeLevelsDefinition ProjectileSpeed;
	public TowerUpgradeLevelsDefinition FireRange;
	public TowerUpgradeLevelsDefinition FireRate;
	public TowerUpgradeLevelsDefinition ExplosionDamageMultiplier;

	public MissileTowerUpgradesDefinition()
	{
		ProjectileDamage = new TowerUpgradeLevelsDefinition();
		ProjectileDamage.Name = "MISSILE DAMAGE";
		ProjectileDamage.Description = "Pack more explosives into every warhead and the creep that takes the hit will regret it. Base damage is 2 and every upgrade adds another 0.4.";
		// The arguments are level, stat value and price. Damage is 2 plus 0.4 for each level, and the
		// price is 300 times the level. Level 10 therefore gives 6 for 3000.
		ProjectileDamage.Levels.Add(new UpgradeLevelDefinition(0, 2f, 0));
		ProjectileDamage.Levels.Add(new UpgradeLevelDefinition(1, 2.4f, 300));
		ProjectileDamage.Levels.Add(new UpgradeLevelDefinition(2, 2.8f, 600));
		ProjectileDamage.Levels.Add(new UpgradeLevelDefinition(3, 3.2f, 900));
		ProjectileDamage.Levels.Add(new UpgradeLevelDefinition(4, 3.6f, 1200));
		ProjectileDamage.Levels.Add(new UpgradeLevelDefinition(5, 4f, 1500));
		ProjectileDamage.Levels.Add(new UpgradeLevelDefinition(6, 4.4f, 1800));
		ProjectileDamage.Levels.Add(new UpgradeLevelDefinition(7, 4.8f, 2100));
		ProjectileDamage.Levels.Add(new UpgradeLevelDefinition(8, 5.2f, 2400));
		ProjectileDamage.Levels.Add(new UpgradeLevelDefinition(9, 5.6f, 2700));
		ProjectileDamage.Levels.Add(new UpgradeLevelDefinition(10, 6f, 3000));

		ProjectileSpeed = new TowerUpgradeLevelsDefinition();
		ProjectileSpeed.Name = "MISSILE SPEED";
		ProjectileSpeed.Description = "Bigger rocket engines push missiles to their targets faster, so creeps have less time to run. Base missile speed is 5 and every upgrade adds another 0.4.";
		// Speed is in world units per second: 5 plus 0.4 for each level, so level 10 gives 9. The
		// price is 200 times the level.
		ProjectileSpeed.Levels.Add(new UpgradeLevelDefinition(0, 5f, 0));
		ProjectileSpeed.Levels.Add(new UpgradeLevelDefinition(1, 5.4f, 200));
		ProjectileSpeed.Levels.Add(new UpgradeLevelDefinition(2, 5.8f, 400));
		ProjectileSpeed.Levels.Add(new UpgradeLevelDefinition(3, 6.2f, 600));
		ProjectileSpeed.Levels.Add(new UpgradeLevelDefinition(4, 6.6f, 800));
		ProjectileSpeed.Levels.Add(new UpgradeLevelDefinition(5, 7f, 1000));
		ProjectileSpeed.Levels.Add(new UpgradeLevelDefinition(6, 7.4f, 1200));
		ProjectileSpeed.Levels.Add(new UpgradeLevelDefinition(7, 7.8f, 1400));
		ProjectileSpeed.Levels.Add(new UpgradeLevelDefinition(8, 8.2f, 1600));
		ProjectileSpeed.Levels.Add(new UpgradeLevelDefinition(9, 8.6f, 1800));
		ProjectileSpeed.Levels.Add(new UpgradeLevelDefinition(10, 9f, 2000));

		FireRange = new TowerUpgradeLevelsDefinition();
		FireRange.Name = "MISSILE FIRE RANGE";
		FireRange.Description = "Improve the guidance system and the missile tower will lock onto creeps from further away. Base range is 3.5 and every upgrade adds another 0.2.";
		// Range is in world units: 3.5 plus 0.2 for each level, so level 10 reaches 5.5. The price is
		// 250 times the level.
		FireRange.Levels.Add(new UpgradeLevelDefinition(0, 3.5f, 0));
		FireRange.Levels.Add(new UpgradeLevelDefinition(1, 3.7f, 250));
		FireRange.Levels.Add(new UpgradeLevelDefinition(2, 3.9f, 500));
		FireRange.Levels.Add(new UpgradeLevelDefinition(3, 4.1f, 750));
		FireRange.Levels.Add(new UpgradeLevelDefinition(4, 4.3f, 1000));
		FireRange.Levels.Add(new UpgradeLevelDefinition(5, 4.5f, 1250));
		FireRange.Levels.Add(new UpgradeLevelDefinition(6, 4.7f, 1500));
		FireRange.Levels.Add(new UpgradeLevelDefinition(7, 4.9f, 1750));
		FireRange.Levels.Add(new UpgradeLevelDefinition(8, 5.1f, 2000));
		FireRange.Levels.Add(new UpgradeLevelDefinition(9, 5.3f, 2250));
		FireRange.Levels.Add(new UpgradeLevelDefinition(10, 5.5f, 2500));

		FireRate = new TowerUpgradeLevelsDefinition();
		FireRate.Name = "MISSILE FIRE RATE";
		FireRate.Description = "Automate the loading bay and the missile tower will launch more often. Basic fire rate is once every 2 seconds and every upgrade lowers this time by 5% of previous level.";
		// The value is the number of seconds between launches, so a lower value means faster fire.
		// Each level is 95% of the one before, rounded to two decimals: 2 seconds at level 0 down to
		// 1.2 at level 10. The price is 250 times the level.
		FireRate.Levels.Add(new UpgradeLevelDefinition(0, 2f, 0));
		FireRate.Levels.Add(new UpgradeLevelDefinition(1, 1.9f, 250));
		FireRate.Levels.Add(new UpgradeLevelDefinition(2, 1.81f, 500));
		FireRate.Levels.Add(new UpgradeLevelDefinition(3, 1.71f, 750));
		FireRate.Levels.Add(new UpgradeLevelDefinition(4, 1.63f, 1000));
		FireRate.Levels.Add(new UpgradeLevelDefinition(5, 1.55f, 1250));
		FireRate.Levels.Add(new UpgradeLevelDefinition(6, 1.47f, 1500));
		FireRate.Levels.Add(new UpgradeLevelDefinition(7, 1.4f, 1750));
		FireRate.Levels.Add(new UpgradeLevelDefinition(8, 1.33f, 2000));
		FireRate.Levels.Add(new UpgradeLevelDefinition(9, 1.26f, 2250));
		FireRate.Levels.Add(new UpgradeLevelDefinition(10, 1.2f, 2500));

		ExplosionDamageMultiplier = new TowerUpgradeLevelsDefinition();
		ExplosionDamageMultiplier.Name = "MISSILE EXPLOSION DAMAGE";
		ExplosionDamageMultiplier.Description = "Add shrapnel to the warheads and the blast will hurt every creep standing nearby. The explosion deals half of the missile damage at base and every upgrade adds another 10%.";
		// The value multiplies the missile's damage to give the damage of its explosion: 0.5 plus 0.1
		// for each level, so at level 10 the blast deals 1.5 times the missile damage. The price is
		// 300 times the level.
		ExplosionDamageMultiplier.Levels.Add(new UpgradeLevelDefinition(0, 0.5f, 0));
		ExplosionDamageMultiplier.Levels.Add(new UpgradeLevelDefinition(1, 0.6f, 300));
		ExplosionDamageMultiplier.Levels.Add(new UpgradeLevelDefinition(2, 0.7f, 600));
		ExplosionDamageMultiplier.Levels.Add(new UpgradeLevelDefinition(3, 0.8f, 900));
		ExplosionDamageMultiplier.Levels.Add(new UpgradeLevelDefinition(4, 0.9f, 1200));
		ExplosionDamageMultiplier.Levels.Add(new UpgradeLevelDefinition(5, 1f, 1500));
		ExplosionDamageMultiplier.Levels.Add(new UpgradeLevelDefinition(6, 1.1f, 1800));
		ExplosionDamageMultiplier.Levels.Add(new UpgradeLevelDefinition(7, 1.2f, 2100));
		ExplosionDamageMultiplier.Levels.Add(new UpgradeLevelDefinition(8, 1.3f, 2400));
		ExplosionDamageMultiplier.Levels.Add(new UpgradeLevelDefinition(9, 1.4f, 2700));
		ExplosionDamageMultiplier.Levels.Add(new UpgradeLevelDefinition(10, 1.5f, 3000));
	}
}
