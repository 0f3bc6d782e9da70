/// <summary>
/// Buys, reads and reconciles tower upgrade levels against one shared set of upgrade definitions.
/// Each Buy method loads the player data from StorageController, looks up the requested level in
/// the matching track, stores that level, subtracts its price from OGCBalance and saves. Each Get
/// pair reads the stored level of one track, adds an offset (0 in the parameterless overload) and
/// returns that level's definition. GetHigherAndSellLower is what the per-tower Merge methods call
/// for each track, keeping the higher of two levels and adding the lower one's prices to a running
/// credit. Every call reloads the player data.
/// </summary>
public class GameUpgradesManager
{
	/// <summary>
	/// Created once by the static initializer and shared by every method here and by the Merge
	/// methods of the per-tower upgrade classes, so levels, values and prices all come from this
	/// one instance. Because the field is public and writable, assigning a new object changes the
	/// tables that all later lookups use.
	/// </summary>
	public static TowerUpgradesDefinition TowerUpgradesDefinitions = new TowerUpgradesDefinition();

	/// <summary>
	/// Takes two levels of the same track and returns the higher one. It adds to creditOGC the
	/// summed prices of levels 1 through the lower level of the given definition. creditOGC is
	/// added to and never reset, so one variable can collect refunds across many tracks. Example:
	/// levels 3 and 5 add the prices of levels 3, 2 and 1, and the method returns 5.
	/// </summary>
	public static int GetHigherAndSellLower(int level1, int level2, TowerUpgradeLevelsDefinition definition, ref int creditOGC)
	{
		// Argument order does not matter, and equal levels are not treated specially: levels 2 and
		// 2 add the prices of levels 2 and 1 and return 2. If the lower level is 0 or negative,
		// the loop body never runs and nothing is credited.
		int lowerLevel = System.Math.Min(level1, level2);

		// Level 0 is never refunded: the loop stops before i reaches 0, and level 0 costs nothing
		// in the definitions.
		for (int i = lowerLevel; i > 0; i--)
		{
			// GetLevel is called for every level from the lower one down to 1, so every index from 1 to
			// lowerLevel must exist in the definition.
			creditOGC += definition.GetLevel(i).Price;
		}

		// Min and Max choose between the same two arguments, so the kept level is always one of
		// the inputs.
		return System.Math.Max(level1, level2);
	}

	//basic
	public static void BuyBasicTowerProjectileDamageUpgrade(int upgradeLevel)
	{
		// Each Buy method runs the same steps in this order: load, look up the level, write the
		// level, charge its price, then save. Loading first means the change starts from whatever
		// StorageController returns at the moment of the call.
		PlayerData playerData = StorageController.LoadPlayerData();
		// The lookup happens before anything is changed. If GetLevel throws for an unknown level,
		// Save is never reached and the stored data stays as it was.
		UpgradeLevelDefinition upgrade = TowerUpgradesDefinitions.BasicTower.ProjectileDamage.GetLevel(upgradeLevel);
		// The stored value is the UpgradeLevel read back from the definition entry, not the
		// upgradeLevel argument itself.
		playerData.TowerUpgrades.BasicTower.ProjectileDamageUpgradeLevel = upgrade.UpgradeLevel;
		// Only the price of the requested level is subtracted; levels between the stored one and
		// the requested one are not charged here. OGCBalance is reduced without a check, so
		// callers must make sure it covers the price first.
		playerData.OGCBalance-=upgrade.Price;
		// Until this Save runs, neither the new level nor the reduced balance is persisted; both
		// changes exist only on the loaded object.
		StorageController.Save(playerData);
	}

	public static void BuyBasicTowerFireRangeUpgrade(int upgradeLevel)
	{
		PlayerData playerData = StorageController.LoadPlayerData();
		UpgradeLevelDefinition upgrade = TowerUpgradesDefinitions.BasicTower.FireRange.GetLevel(upgradeLevel);
		playerData.TowerUpgrades.BasicTower.FireRangeUpgradeLevel = upgrade.UpgradeLevel;
		playerData.OGCBalance-=upgrade.Price;
		StorageController.Save(playerData);
	}

	public static void BuyBasicTowerFireRateUpgrade(int upgradeLevel)
	{
		PlayerData playerData = StorageController.LoadPlayerData();
		UpgradeLevelDefinition upgrade = TowerUpgradesDefinitions.BasicTower.FireRate.GetLevel(upgradeLevel);
		playerData.TowerUpgrades.BasicTower.FireRateUpgradeLevel = upgrade.UpgradeLevel;
		playerData.OGCBalance-=upgrade.Price;
		StorageController.Save(playerData);
	}

	public static void BuyBasicTowerProjectileSpeedUpgrade(int upgradeLevel)
	{
		PlayerData playerData = StorageController.LoadPlayerData();
		UpgradeLevelDefinition upgrade = TowerUpgradesDefinitions.BasicTower.ProjectileSpeed.GetLevel(upgradeLevel);
		playerData.TowerUpgrades.BasicTower.ProjectileSpeedUpgradeLevel = upgrade.UpgradeLevel;
		playerData.OGCBalance-=upgrade.Price;
		StorageController.Save(playerData);
	}

	/// <summary>
	/// Offset 0 returns the definition of the level currently stored for this track.
	/// </summary>
	public static UpgradeLevelDefinition GetBasicTowerProjectileDamage()
	{
		return GetBasicTowerProjectileDamage(0);
	}

	public static UpgradeLevelDefinition GetBasicTowerProjectileDamage(int levelOffset)
	{
		// Player data is loaded from storage on every call, so the result reflects the last Save,
		// including one just made by a Buy method.
		PlayerData playerData = StorageController.LoadPlayerData();
		// The level looked up is the stored level plus levelOffset. With level 4 stored, offset 1
		// returns level 5 and offset -1 returns level 3. The sum must be a level that the track
		// defines.
		UpgradeLevelDefinition basicTowerUpgrade = TowerUpgradesDefinitions.BasicTower.ProjectileDamage.GetLevel(playerData.TowerUpgrades.BasicTower.ProjectileDamageUpgradeLevel + levelOffset);
		return basicTowerUpgrade;
	}

	public static UpgradeLevelDefinition GetBasicTowerFireRange()
	{
		return GetBasicTowerFireRange(0);
	}

	public static UpgradeLevelDefinition GetBasicTowerFireRange(int levelOffset)
	{
		PlayerData playerData = StorageController.LoadPlayerData();
		UpgradeLevelDefinition basicTowerUpgrade = TowerUpgradesDefinitions.BasicTower.FireRange.GetLevel(playerData.TowerUpgrades.BasicTower.FireRangeUpgradeLevel + levelOffset);
		return basicTowerUpgrade;
	}

	public static UpgradeLevelDefinition GetBasicTowerFireRate()
	{
		return GetBasicTowerFireRate(0);
	}

	public static UpgradeLevelDefinition GetBasicTowerFireRate(int levelOffset)
	{
		PlayerData playerData = StorageController.LoadPlayerData();
		UpgradeLevelDefinition basicTowerUpgrade = TowerUpgradesDefinitions.BasicTower.FireRate.GetLevel(playerData.TowerUpgrades.BasicTower.FireRateUpgradeLevel + levelOffset);
		return basicTowerUpgrade;
	}

	public static UpgradeLevelDefinition GetBasicTowerProjectileSpeed()
	{
		return GetBasicTowerProjectileSpeed(0);
	}

	public static UpgradeLevelDefinition GetBasicTowerProjectileSpeed(int levelOffset)
	{
		PlayerData playerData = StorageController.LoadPlayerData();
		UpgradeLevelDefinition basicTowerUpgrade = TowerUpgradesDefinitions.BasicTower.ProjectileSpeed.GetLevel(playerData.TowerUpgrades.BasicTower.ProjectileSpeedUpgradeLevel + levelOffset);
		return basicTowerUpgrade;
	}

	//slow
	public static void BuySlowTowerSlowEfficiency(int upgradeLevel)
	{
		// Slow tower purchases follow the same load, look up, store, charge and save steps as the
		// basic tower ones, using the SlowEfficiency and SlowRange tracks.
		PlayerData playerData = StorageController.LoadPlayerData();
		UpgradeLevelDefinition upgrade = TowerUpgradesDefinitions.SlowTower.SlowEfficiency.GetLevel(upgradeLevel);
		playerData.TowerUpgrades.SlowTower.SlowEfficiencyUpgradeLevel = upgrade.UpgradeLevel;
		playerData.OGCBalance-=upgrade.Price;
		StorageController.Save(playerData);
	}

	public static void BuySlowTowerSlowRange(int upgradeLevel)
	{
		PlayerData playerData = StorageController.LoadPlayerData();
		UpgradeLevelDefinition upgrade = TowerUpgradesDefinitions.SlowTower.SlowRange.GetLevel(upgradeLevel);
		playerData.TowerUpgrades.SlowTower.SlowRangeUpgradeLevel = upgrade.UpgradeLevel;
		playerData.OGCBalance-=upgrade.Price;
		StorageController.Save(playerData);
	}

	public static UpgradeLevelDefinition GetSlowTowerSlowEfficiency()
	{
		return GetSlowTowerSlowEfficiency(0);
	}

	public static UpgradeLevelDefinition GetSlowTowerSlowEfficiency(int levelOffset)
	{
		PlayerData playerData = StorageController.LoadPlayerData();
		// This uses the same SlowEfficiency table as SlowTowerUpgrades.Merge, so the level read
		// here and the price refunded there come from one source.
		UpgradeLevelDefinition slowTowerUpgrade = TowerUpgradesDefinitions.SlowTower.SlowEfficiency.GetLevel(playerData.TowerUpgrades.SlowTower.SlowEfficiencyUpgradeLevel + levelOffset);
		return slowTowerUpgrade;
	}

	public static UpgradeLevelDefinition GetSlowTowerSlowRange()
	{
		return GetSlowTowerSlowRange(0);
	}

	public static UpgradeLevelDefinition GetSlowTowerSlowRange(int levelOffset)
	{
		PlayerData playerData = StorageController.LoadPlayerData();
		UpgradeLevelDefinition slowTowerUpgrades = TowerUpgradesDefinitions.SlowTower.SlowRange.GetLevel(playerData.TowerUpgrades.SlowTower.SlowRangeUpgradeLevel + levelOffset);
		return slowTowerUpgrades;
	}

	//missile
	public static void BuyMissileTowerProjectileDamageUpgrade(int upgradeLevel)
	{
		// Each of the five missile tower tracks has its own Buy method and its own stored field;
		// buying one leaves the other four unchanged.
		PlayerData playerData = StorageController.LoadPlayerData();
		UpgradeLevelDefinition upgrade = TowerUpgradesDefinitions.MissileTower.ProjectileDamage.GetLevel(upgradeLevel);
		playerData.TowerUpgrades.MissileTower.ProjectileDamageUpgradeLevel = upgrade.UpgradeLevel;
		playerData.OGCBalance-=upgrade.Price;
		StorageController.Save(playerData);
	}

	public static void BuyMissileTowerProjectileSpeedUpgrade(int upgradeLevel)
	{
		PlayerData playerData = StorageController.LoadPlayerData();
		UpgradeLevelDefinition upgrade = TowerUpgradesDefinitions.MissileTower.ProjectileSpeed.GetLevel(upgradeLevel);
		playerData.TowerUpgrades.MissileTower.ProjectileSpeedUpgradeLevel = upgrade.UpgradeLevel;
		playerData.OGCBalance-=upgrade.Price;
		StorageController.Save(playerData);
	}

	public static void BuyMissileTowerFireRangeUpgrade(int upgradeLevel)
	{
		PlayerData playerData = StorageController.LoadPlayerData();
		UpgradeLevelDefinition upgrade = TowerUpgradesDefinitions.MissileTower.FireRange.GetLevel(upgradeLevel);
		playerData.TowerUpgrades.MissileTower.FireRangeUpgradeLevel = upgrade.UpgradeLevel;
		playerData.OGCBalance-=upgrade.Price;
		StorageController.Save(playerData);
	}

	public static void BuyMissileTowerFireRateUpgrade(int upgradeLevel)
	{
		PlayerData playerData = StorageController.LoadPlayerData();
		UpgradeLevelDefinition upgrade = TowerUpgradesDefinitions.MissileTower.FireRate.GetLevel(upgradeLevel);
		playerData.TowerUpgrades.MissileTower.FireRateUpgradeLevel = upgrade.UpgradeLevel;
		playerData.OGCBalance-=upgrade.Price;
		StorageController.Save(playerData);
	}

	public static void BuyMissileTowerExplosionDamageUpgrade(int upgradeLevel)
	{
		PlayerData playerData = StorageController.LoadPlayerData();
		// The method name drops "Multiplier", but the definition track and the stored field it
		// uses are both ExplosionDamageMultiplier, and the matching Get pair below reads the same
		// two.
		UpgradeLevelDefinition upgrade = TowerUpgradesDefinitions.MissileTower.ExplosionDamageMultiplier.GetLevel(upgradeLevel);
		playerData.TowerUpgrades.MissileTower.ExplosionDamageMultiplierUpgradeLevel = upgrade.UpgradeLevel;
		playerData.OGCBalance-=upgrade.Price;
		StorageController.Save(playerData);
	}

	public static UpgradeLevelDefinition GetMissileTowerProjectileDamage()
	{
		return GetMissileTowerProjectileDamage(0);
	}

	public static UpgradeLevelDefinition GetMissileTowerProjectileDamage(int levelOffset)
	{
		PlayerData playerData = StorageController.LoadPlayerData();
		UpgradeLevelDefinition missileTowerUpgrade = TowerUpgradesDefinitions.MissileTower.ProjectileDamage.GetLevel(playerData.TowerUpgrades.MissileTower.ProjectileDamageUpgradeLevel + levelOffset);
		return missileTowerUpgrade;
	}

	public static UpgradeLevelDefinition GetMissileTowerProjectileSpeed()
	{
		return GetMissileTowerProjectileSpeed(0);
	}

	public static UpgradeLevelDefinition GetMissileTowerProjectileSpeed(int levelOffset)
	{
		PlayerData playerData = StorageController.LoadPlayerData();
		UpgradeLevelDefinition missileTowerUpgrade = TowerUpgradesDefinitions.MissileTower.ProjectileSpeed.GetLevel(playerData.TowerUpgrades.MissileTower.ProjectileSpeedUpgradeLevel + levelOffset);
		return missileTowerUpgrade;
	}

	public static UpgradeLevelDefinition GetMissileTowerFireRange()
	{
		return GetMissileTowerFireRange(0);
	}

	public static UpgradeLevelDefinition GetMissileTowerFireRange(int levelOffset)
	{
		PlayerData playerData = StorageController.LoadPlayerData();
		UpgradeLevelDefinition missileTowerUpgrade = TowerUpgradesDefinitions.MissileTower.FireRange.GetLevel(playerData.TowerUpgrades.MissileTower.FireRangeUpgradeLevel + levelOffset);
		return missileTowerUpgrade;
	}

	public static UpgradeLevelDefinition GetMissileTowerFireRate()
	{
		return GetMissileTowerFireRate(0);
	}

	public static UpgradeLevelDefinition GetMissileTowerFireRate(int levelOffset)
	{
		PlayerData playerData = StorageController.LoadPlayerData();
		UpgradeLevelDefinition missileTowerUpgrade = TowerUpgradesDefinitions.MissileTower.FireRate.GetLevel(playerData.TowerUpgrades.MissileTower.FireRateUpgradeLevel + levelOffset);
		return missileTowerUpgrade;
	}

	public static UpgradeLevelDefinition GetMissileTowerExplosionDamage()
	{
		return GetMissileTowerExplosionDamage(0);
	}

	public static UpgradeLevelDefinition GetMissileTowerExplosionDamage(int levelOffset)
	{
		PlayerData playerData = StorageController.LoadPlayerData();
		// The stored ExplosionDamageMultiplierUpgradeLevel plus the offset selects the entry, just
		// as for the other tracks.
		UpgradeLevelDefinition missileTowerUpgrade = TowerUpgradesDefinitions.MissileTower.ExplosionDamageMultiplier.GetLevel(playerData.TowerUpgrades.MissileTower.ExplosionDamageMultiplierUpgradeLevel + levelOffset);
		return missileTowerUpgrade;
	}

	//SNIPER

	public static void BuySniperTowerProjectileDamageUpgrade(int upgradeLevel)
	{
		PlayerData playerData = StorageController.LoadPlayerData();
		UpgradeLevelDefinition upgrade = TowerUpgradesDefinitions.SniperTower.ProjectileDamage.GetLevel(upgradeLevel);
		// The sniper tower stores five independent levels; each Buy method here writes exactly one
		// of them.
		playerData.TowerUpgrades.SniperTower.ProjectileDamageUpgradeLevel = upgrade.UpgradeLevel;
		playerData.OGCBalance-=upgrade.Price;
		StorageController.Save(playerData);
	}

	public static void BuySniperTowerProjectileSpeedUpgrade(int upgradeLevel)
	{
		PlayerData playerData = StorageController.LoadPlayerData();
		UpgradeLevelDefinition upgrade = TowerUpgradesDefinitions.SniperTower.ProjectileSpeed.GetLevel(upgradeLevel);
		playerData.TowerUpgrades.SniperTower.ProjectileSpeedUpgradeLevel = upgrade.UpgradeLevel;
		playerData.OGCBalance-=upgrade.Price;
		StorageController.Save(playerData);
	}

	public static void BuySniperTowerMaxFireRangeUpgrade(int upgradeLevel)
	{
		PlayerData playerData = StorageController.LoadPlayerData();
		UpgradeLevelDefinition upgrade = TowerUpgradesDefinitions.SniperTower.MaxFireRange.GetLevel(upgradeLevel);
		playerData.TowerUpgrades.SniperTower.MaxFireRangeUpgradeLevel = upgrade.UpgradeLevel;
		playerData.OGCBalance-=upgrade.Price;
		StorageController.Save(playerData);
	}
	/// <summary>
	/// Min and max fire range are bought and stored as independent levels. Nothing here
	/// relates one to the other.
	/// </summary>
	public static void BuySniperTowerMinFireRangeUpgrade(int upgradeLevel)
	{
		PlayerData playerData = StorageController.LoadPlayerData();
		UpgradeLevelDefinition upgrade = TowerUpgradesDefinitions.SniperTower.MinFireRange.GetLevel(upgradeLevel);
		playerData.TowerUpgrades.SniperTower.MinFireRangeUpgradeLevel = upgrade.UpgradeLevel;
		playerData.OGCBalance-=upgrade.Price;
		StorageController.Save(playerData);
	}

	public static void BuySniperTowerFireRateUpgrade(int upgradeLevel)
	{
		PlayerData playerData = StorageController.LoadPlayerData();
		UpgradeLevelDefinition upgrade = TowerUpgradesDefinitions.SniperTower.FireRate.GetLevel(upgradeLevel);
		playerData.TowerUpgrades.SniperTower.FireRateUpgradeLevel = upgrade.UpgradeLevel;
		playerData.OGCBalance-=upgrade.Price;
		StorageController.Save(playerData);
	}

	public static UpgradeLevelDefinition GetSniperTowerProjectileDamage()
	{
		return GetSniperTowerProjectileDamage(0);
	}

	public static UpgradeLevelDefinition GetSniperTowerProjectileDamage(int levelOffset)
	{
		PlayerData playerData = StorageController.LoadPlayerData();
		UpgradeLevelDefinition sniperTowerUpgrade = TowerUpgradesDefinitions.SniperTower.ProjectileDamage.GetLevel(playerData.TowerUpgrades.SniperTower.ProjectileDamageUpgradeLevel + levelOffset);
		return sniperTowerUpgrade;
	}

	public static UpgradeLevelDefinition GetSniperTowerProjectileSpeed()
	{
		return GetSniperTowerProjectileSpeed(0);
	}

	public static UpgradeLevelDefinition GetSniperTowerProjectileSpeed(int levelOffset)
	{
		PlayerData playerData = StorageController.LoadPlayerData();
		UpgradeLevelDefinition sniperTowerUpgrade = TowerUpgradesDefinitions.SniperTower.ProjectileSpeed.GetLevel(playerData.TowerUpgrades.SniperTower.ProjectileSpeedUpgradeLevel + levelOffset);
		return sniperTowerUpgrade;
	}

	public static UpgradeLevelDefinition GetSniperTowerMaxFireRange()
	{
		return GetSniperTowerMaxFireRange(0);
	}

	public static UpgradeLevelDefinition GetSniperTowerMaxFireRange(int levelOffset)
	{
		PlayerData playerData = StorageController.LoadPlayerData();
		UpgradeLevelDefinition sniperTowerUpgrade = TowerUpgradesDefinitions.SniperTower.MaxFireRange.GetLevel(playerData.TowerUpgrades.SniperTower.MaxFireRangeUpgradeLevel + levelOffset);
		return sniperTowerUpgrade;
	}

	public static UpgradeLevelDefinition GetSniperTowerMinFireRange()
	{
		return GetSniperTowerMinFireRange(0);
	}

	public static UpgradeLevelDefinition GetSniperTowerMinFireRange(int levelOffset)
	{
		PlayerData playerData = StorageController.LoadPlayerData();
		// Minimum and maximum fire range are looked up in their own tables, so each getter's
		// result depends only on its own stored level.
		UpgradeLevelDefinition sniperTowerUpgrade = TowerUpgradesDefinitions.SniperTower.MinFireRange.GetLevel(playerData.TowerUpgrades.SniperTower.MinFireRangeUpgradeLevel + levelOffset);
		return sniperTowerUpgrade;
	}

	public static UpgradeLevelDefinition GetSniperTowerFireRate()
	{
		return GetSniperTowerFireRate(0);
	}

	public static UpgradeLevelDefinition GetSniperTowerFireRate(int levelOffset)
	{
		PlayerData playerData = StorageController.LoadPlayerData();
		UpgradeLevelDefinition sniperTowerUpgrade = TowerUpgradesDefinitions.SniperTower.FireRate.GetLevel(playerData.TowerUpgrades.SniperTower.FireRateUpgradeLevel + levelOffset);
		return sniperTowerUpgrade;
	}

	//laser
	
	public static void BuyLaserTowerProjectileDamageUpgrade(int upgradeLevel)
	{
		PlayerData playerData = StorageController.LoadPlayerData();
		UpgradeLevelDefinition upgrade = TowerUpgradesDefinitions.LaserTower.ProjectileDamage.GetLevel(upgradeLevel);
		// LaserTower is a LaserTowerUpgradesDefinition, whose constructor adds entries for levels
		// 0 through 10 to both of its tracks.
		playerData.TowerUpgrades.LaserTower.ProjectileDamageUpgradeLevel = upgrade.UpgradeLevel;
		playerData.OGCBalance-=upgrade.Price;
		StorageController.Save(playerData);
	}

	public static void BuyLaserTowerFireRateUpgrade(int upgradeLevel)
	{
		PlayerData playerData = StorageController.LoadPlayerData();
		UpgradeLevelDefinition upgrade = TowerUpgradesDefinitions.LaserTower.FireRate.GetLevel(upgradeLevel);
		playerData.TowerUpgrades.LaserTower.FireRateUpgradeLevel = upgrade.UpgradeLevel;
		playerData.OGCBalance-=upgrade.Price;
		StorageController.Save(playerData);
	}

	public static UpgradeLevelDefinition GetLaserTowerProjectileDamage()
	{
		return GetLaserTowerProjectileDamage(0);
	}

	public static UpgradeLevelDefinition GetLaserTowerProjectileDamage(int levelOffset)
	{
		PlayerData playerData = StorageController.LoadPlayerData();
		UpgradeLevelDefinition laserTowerUpgrade = TowerUpgradesDefinitions.LaserTower.ProjectileDamage.GetLevel(playerData.TowerUpgrades.LaserTower.ProjectileDamageUpgradeLevel + levelOffset);
		return laserTowerUpgrade;
	}

	public static UpgradeLevelDefinition GetLaserTowerFireRate()
	{
		return GetLaserTowerFireRate(0);
	}

	public static UpgradeLevelDefinition GetLaserTowerFireRate(int levelOffset)
	{
		PlayerData playerData = StorageController.LoadPlayerData();
		// The laser fire rate table stops at level 10. With level 10 stored, offset 1 asks for
		// level 11, which that table does not contain.
		UpgradeLevelDefinition laserTowerUpgrade = TowerUpgradesDefinitions.LaserTower.FireRate.GetLevel(playerData.TowerUpgrades.LaserTower.FireRateUpgradeLevel + levelOffset);
		return laserTowerUpgrade;
	}
}
