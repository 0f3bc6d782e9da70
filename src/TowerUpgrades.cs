using System;

/// <summary>
/// The fields are public ints, so they are stored as part of the saved player data. Renaming a
/// field would stop an existing save from filling it.
/// </summary>
[Serializable]
public class LaserTowerUpgrades
{
    public int ProjectileDamageUpgradeLevel;
    public int FireRateUpgradeLevel;

    /// <summary>
    /// Level 0 means no upgrade has been bought, and it has a price of 0 in the definitions.
    /// </summary>
    public LaserTowerUpgrades()
    {
        ProjectileDamageUpgradeLevel = 0;
        FireRateUpgradeLevel = 0;
    }

    /// <summary>
    /// Combines two saved laser upgrade sets. Each field goes through GetHigherAndSellLower with
    /// its own price table, and the refunds from both fields are added into creditOGC. Both
    /// arguments must be non-null because their fields are read directly.
    /// </summary>
    public static LaserTowerUpgrades Merge(LaserTowerUpgrades upgrades1, LaserTowerUpgrades upgrades2, ref int creditOGC)
    {
        // The merge prices come from the current shared definitions, not from whatever was paid at
        // the time of purchase.
        LaserTowerUpgradesDefinition upgradesDefinition = GameUpgradesManager.TowerUpgradesDefinitions.LaserTower;
        
        return new LaserTowerUpgrades
        {
            ProjectileDamageUpgradeLevel = GameUpgradesManager.GetHigherAndSellLower(upgrades1.ProjectileDamageUpgradeLevel, upgrades2.ProjectileDamageUpgradeLevel, upgradesDefinition.ProjectileDamage, ref creditOGC),
            FireRateUpgradeLevel = GameUpgradesManager.GetHigherAndSellLower(upgrades1.FireRateUpgradeLevel, upgrades2.FireRateUpgradeLevel, upgradesDefinition.FireRate, ref creditOGC)
        };
    }

}

/// <summary>
/// A save written before a field existed leaves that field at its default of 0, meaning no upgrade.
/// </summary>
[Serializable]
public class MissileTowerUpgrades
{
    public int ProjectileDamageUpgradeLevel;
    public int ProjectileSpeedUpgradeLevel;
    public int FireRangeUpgradeLevel;
    public int FireRateUpgradeLevel;
    public int ExplosionDamageMultiplierUpgradeLevel;

    public MissileTowerUpgrades()
    {
        ProjectileDamageUpgradeLevel = 0;
        ProjectileSpeedUpgradeLevel = 0;
        FireRangeUpgradeLevel = 0;
        FireRateUpgradeLevel = 0;
        ExplosionDamageMultiplierUpgradeLevel = 0;
    }

    /// <summary>
    /// Combines five tracks. creditOGC ends up holding the refund for the lower side of every
    /// track, added to whatever value it held on entry.
    /// </summary>
    public static MissileTowerUpgrades Merge(MissileTowerUpgrades upgrades1, MissileTowerUpgrades upgrades2, ref int creditOGC)
    {
        MissileTowerUpgradesDefinition upgradesDefinition = GameUpgradesManager.TowerUpgradesDefinitions.MissileTower;

        return new MissileTowerUpgrades
        {
            ProjectileDamageUpgradeLevel = GameUpgradesManager.GetHigherAndSellLower(upgrades1.ProjectileDamageUpgradeLevel, upgrades2.ProjectileDamageUpgradeLevel, upgradesDefinition.ProjectileDamage, ref creditOGC),
            ProjectileSpeedUpgradeLevel = GameUpgradesManager.GetHigherAndSellLower(upgrades1.ProjectileSpeedUpgradeLevel, upgrades2.ProjectileSpeedUpgradeLevel, upgradesDefinition.ProjectileSpeed, ref creditOGC),
            FireRangeUpgradeLevel = GameUpgradesManager.GetHigherAndSellLower(upgrades1.FireRangeUpgradeLevel, upgrades2.FireRangeUpgradeLevel, upgradesDefinition.FireRange, ref creditOGC),
            FireRateUpgradeLevel = GameUpgradesManager.GetHigherAndSellLower(upgrades1.FireRateUpgradeLevel, upgrades2.FireRateUpgradeLevel, upgradesDefinition.FireRate, ref creditOGC),
            ExplosionDamageMultiplierUpgradeLevel = GameUpgradesManager.GetHigherAndSellLower(upgrades1.ExplosionDamageMultiplierUpgradeLevel, upgrades2.ExplosionDamageMultiplierUpgradeLevel, upgradesDefinition.ExplosionDamageMultiplier, ref creditOGC)
        };
    }
}
