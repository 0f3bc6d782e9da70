/// <summary>
/// The sniper tower's five tracks, listed like the laser's: levels 0 to 10 in order, level 0 free
/// and holding the base value. Min and max fire range are separate tracks.
/// </summary>
public class SniperTowerUpgradesDefinition
{
	public TowerUpgradeLevelsDefinition ProjectileDamage;
	public TowerUpgradeLevelsDefinition ProjectileSpeed;
	public TowerUpgradeLevelsDefinition MaxFireRange;
	public TowerUpgradeLevelsDefinition MinFireRange;
	public TowerUpgradeLevelsDefinition FireRate;

	public SniperTowerUpgradesDefinition()
	{
		ProjectileDamage = new TowerUpgradeLevelsDefinition();
		ProjectileDamage.Name = "SNIPER DAMAGE";
		ProjectileDamage.Description = "Switch to armour piercing rounds and creeps will feel every single shot. Base damage is 5 and every upgrade adds another 1.";
		// The arguments are level, stat value and price. Damage is 5 plus 1 for each level, and the
		// price is 300 times the level. Level 10 therefore gives 15 for 3000.
		ProjectileDamage.Levels.Add(new UpgradeLevelDefinition(0, 5f, 0));
		ProjectileDamage.Levels.Add(new UpgradeLevelDefinition(1, 6f, 300));
		ProjectileDamage.Levels.Add(new UpgradeLevelDefinition(2, 7f, 600));
		ProjectileDamage.Levels.Add(new UpgradeLevelDefinition(3, 8f, 900));
		ProjectileDamage.Levels.Add(new UpgradeLevelDefinition(4, 9f, 1200));
		ProjectileDamage.Levels.Add(new UpgradeLevelDefinition(5, 10f, 1500));
		ProjectileDamage.Levels.Add(new UpgradeLevelDefinition(6, 11f, 1800));
		ProjectileDamage.Levels.Add(new UpgradeLevelDefinition(7, 12f, 2100));
		ProjectileDamage.Levels.Add(new UpgradeLevelDefinition(8, 13f, 2400));
		ProjectileDamage.Levels.Add(new UpgradeLevelDefinition(9, 14f, 2700));
		ProjectileDamage.Levels.Add(new UpgradeLevelDefinition(10, 15f, 3000));

		ProjectileSpeed = new TowerUpgradeLevelsDefinition();
		ProjectileSpeed.Name = "SNIPER PROJECTILE SPEED";
		ProjectileSpeed.Description = "A longer barrel gives every bullet more speed, so it reaches the creep before it can take another step. Base projectile speed is 15 and every upgrade adds another 1.";
		// Speed is in world units per second: 15 plus 1 for each level, so level 10 gives 25. The
		// price is 200 times the level.
		ProjectileSpeed.Levels.Add(new UpgradeLevelDefinition(0, 15f, 0));
		ProjectileSpeed.Levels.Add(new UpgradeLevelDefinition(1, 16f, 200));
		ProjectileSpeed.Levels.Add(new UpgradeLevelDefinition(2, 17f, 400));
		ProjectileSpeed.Levels.Add(new UpgradeLevelDefinition(3, 18f, 600));
		ProjectileSpeed.Levels.Add(new UpgradeLevelDefinition(4, 19f, 800));
		ProjectileSpeed.Levels.Add(new UpgradeLevelDefinition(5, 20f, 1000));
		ProjectileSpeed.Levels.Add(new UpgradeLevelDefinition(6, 21f, 1200));
		ProjectileSpeed.Levels.Add(new UpgradeLevelDefinition(7, 22f, 1400));
		ProjectileSpeed.Levels.Add(new UpgradeLevelDefinition(8, 23f, 1600));
		ProjectileSpeed.Levels.Add(new UpgradeLevelDefinition(9, 24f, 1800));
		ProjectileSpeed.Levels.Add(new UpgradeLevelDefinition(10, 25f, 2000));

		MaxFireRange = new TowerUpgradeLevelsDefinition();
		MaxFireRange.Name = "SNIPER MAX FIRE RANGE";
		MaxFireRange.Description = "Fit a stronger scope and the sniper will pick off creeps from the other side of the field. Base maximum range is 6 and every upgrade adds another 0.3.";
		// Range is in world units: 6 plus 0.3 for each level, so level 10 reaches 9. The price is
		// 250 times the level.
		MaxFireRange.Levels.Add(new UpgradeLevelDefinition(0, 6f, 0));
		MaxFireRange.Levels.Add(new UpgradeLevelDefinition(1, 6.3f, 250));
		MaxFireRange.Levels.Add(new UpgradeLevelDefinition(2, 6.6f, 500));
		MaxFireRange.Levels.Add(new UpgradeLevelDefinition(3, 6.9f, 750));
		MaxFireRange.Levels.Add(new UpgradeLevelDefinition(4, 7.2f, 1000));
		MaxFireRange.Levels.Add(new UpgradeLevelDefinition(5, 7.5f, 1250));
		MaxFireRange.Levels.Add(new UpgradeLevelDefinition(6, 7.8f, 1500));
		MaxFireRange.Levels.Add(new UpgradeLevelDefinition(7, 8.1f, 1750));
		MaxFireRange.Levels.Add(new UpgradeLevelDefinition(8, 8.4f, 2000));
		MaxFireRange.Levels.Add(new UpgradeLevelDefinition(9, 8.7f, 2250));
		MaxFireRange.Levels.Add(new UpgradeLevelDefinition(10, 9f, 2500));

		MinFireRange = new TowerUpgradeLevelsDefinition();
		MinFireRange.Name = "SNIPER MIN FIRE RANGE";
		MinFireRange.Description = "Train the sniper to snap shots at close targets and fewer creeps will sneak past under its nose. Base minimum range is 1.5 and every upgrade takes away 0.1.";
		// The sniper does not fire at creeps closer than this, so a lower value means a smaller dead
		// zone: 1.5 at level 0, minus 0.1 for each level, down to 0.5 at level 10. The price is 200
		// times the level.
		MinFireRange.Levels.Add(new UpgradeLevelDefinition(0, 1.5f, 0));
		MinFireRange.Levels.Add(new UpgradeLevelDefinition(1, 1.4f, 200));
		MinFireRange.Levels.Add(new UpgradeLevelDefinition(2, 1.3f, 400));
		MinFireRange.Levels.Add(new UpgradeLevelDefinition(3, 1.2f, 600));
		MinFireRange.Levels.Add(new UpgradeLevelDefinition(4, 1.1f, 800));
		MinFireRange.Levels.Add(new UpgradeLevelDefinition(5, 1f, 1000));
		MinFireRange.Levels.Add(new UpgradeLevelDefinition(6, 0.9f, 1200));
		MinFireRange.Levels.Add(new UpgradeLevelDefinition(7, 0.8f, 1400));
		MinFireRange.Levels.Add(new UpgradeLevelDefinition(8, 0.7f, 1600));
		MinFireRange.Levels.Add(new UpgradeLevelDefinition(9, 0.6f, 1800));
		MinFireRange.Levels.Add(new UpgradeLevelDefinition(10, 0.5f, 2000));

		FireRate = new TowerUpgradeLevelsDefinition();
		FireRate.Name = "SNIPER FIRE RATE";
		FireRate.Description = "A smoother bolt action lets the sniper take the next shot sooner. Basic fire rate is once every 3 seconds and every upgrade lowers this time by 5% of previous level.";
		// The value is the number of seconds between shots, so a lower value means faster fire.
		// Each level is 95% of the one before, rounded to two decimals: 3 seconds at level 0 down to
		// 1.8 at level 10. The price is 250 times the level.
		FireRate.Levels.Add(new UpgradeLevelDefinition(0, 3f, 0));
		FireRate.Levels.Add(new UpgradeLevelDefinition(1, 2.85f, 250));
		FireRate.Levels.Add(new UpgradeLevelDefinition(2, 2.71f, 500));
		FireRate.Levels.Add(new UpgradeLevelDefinition(3, 2.57f, 750));
		FireRate.Levels.Add(new UpgradeLevelDefinition(4, 2.44f, 1000));
		FireRate.Levels.Add(new UpgradeLevelDefinition(5, 2.32f, 1250));
		FireRate.Levels.Add(new UpgradeLevelDefinition(6, 2.21f, 1500));
		FireRate.Levels.Add(new UpgradeLevelDefinition(7, 2.1f, 1750));
		FireRate.Levels.Add(new UpgradeLevelDefinition(8, 1.99f, 2000));
		FireRate.Levels.Add(new UpgradeLevelDefinition(9, 1.89f, 2250));
		FireRate.Levels.Add(new UpgradeLevelDefinition(10, 1.8f, 2500));
	}
}
