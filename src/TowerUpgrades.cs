/*
 * Holds the level of every upgrade track of every tower as plain serializable integers, with one
 * class per tower grouped under TowerUpgrades. Each level is passed to GetLevel on the matching
 * track of GameUpgradesManager.TowerUpgradesDefinitions. Merging runs top down:
 * TowerUpgrades.Merge calls each tower's Merge, which calls
 * GameUpgradesManager.GetHigherAndSellLower once per track. The same creditOGC is passed by
 * reference all the way down, so every refund lands in one total. Each Merge builds a new object
 * and leaves both inputs unmodified.
 */
using System;

/// <summary>
/// The tower upgrade levels bought with the balance, one set per tower. It is saved inside the
/// player data and, as JSON, online. The constructor gives every tower a fresh set at level 0, so a
/// save that lacks a tower keeps that tower without upgrades.
/// </summary>
[Serializable]
public class TowerUpgrades
{
    public BasicTowerUpgrades BasicTower;
    public SlowTowerUpgrades SlowTower;
    public MissileTowerUpgrades MissileTower;
    public SniperTowerUpgrades SniperTower;
    public LaserTowerUpgrades LaserTower;

    public TowerUpgrades()
    {
        BasicTower = new BasicTowerUpgrades();
        SlowTower = new SlowTowerUpgrades();
        MissileTower = new MissileTowerUpgrades();
        SniperTower = new SniperTowerUpgrades();
        LaserTower = new LaserTowerUpgrades();
    }

    /// <summary>
    /// Combines two saved upgrade sets, for example the local one and the online one. Every track
    /// keeps the higher level, and creditOGC returns the price of the lower side's levels, which
    /// the caller adds to the balance. The credit starts at 0 here and each tower's Merge adds its
    /// tracks to it.
    /// </summary>
    public static TowerUpgrades Merge(TowerUpgrades upgrades1, TowerUpgrades upgrades2, out int creditOGC)
    {
        creditOGC = 0;

        // Every tower field of both arguments is read here. Both arguments and their five tower
        // objects must therefore be non-null, or a NullReferenceException ends the call and no
        // merged object is returned. The fresh tower objects made by the constructor are replaced
        // at once by the merged ones.
        return new TowerUpgrades
        {
            BasicTower = BasicTowerUpgrades.Merge(upgrades1.BasicTower, upgrades2.BasicTower, ref creditOGC),
            SlowTower = SlowTowerUpgrades.Merge(upgrades1.SlowTower, upgrades2.SlowTower, ref creditOGC),
            MissileTower = MissileTowerUpgrades.Merge(upgrades1.MissileTower, upgrades2.MissileTower, ref creditOGC),
            SniperTower = SniperTowerUpgrades.Merge(upgrades1.SniperTower, upgrades2.SniperTower, ref creditOGC),
            LaserTower = LaserTowerUpgrades.Merge(upgrades1.LaserTower, upgrades2.LaserTower, ref creditOGC)
        };
    }
}

/// <summary>
/// Current levels of the four basic tower tracks. A value of 0 means no upgrade has been bought for
/// that track, and each value is looked up in the matching BasicTower table of the shared
/// definitions.
/// </summary>
[Serializable]
public class BasicTowerUpgrades
{
    public int ProjectileDamageUpgradeLevel;
    public int FireRangeUpgradeLevel;
    public int FireRateUpgradeLevel;
    public int ProjectileSpeedUpgradeLevel;

    public BasicTowerUpgrades()
    {
        ProjectileDamageUpgradeLevel = 0;
        FireRangeUpgradeLevel = 0;
        FireRateUpgradeLevel = 0;
        ProjectileSpeedUpgradeLevel = 0;
    }

    /// <summary>
    /// Combines four tracks, each with its own price table, adding the refunds into creditOGC.
    /// </summary>
    public static BasicTowerUpgrades Merge(BasicTowerUpgrades upgrades1, BasicTowerUpgrades upgrades2, ref int creditOGC)
    {
        // Refunds use the prices in the shared definitions at the time of the merge, not whatever
        // was paid when each level was bought.
        BasicTowerUpgradesDefinition upgradesDefinition = GameUpgradesManager.TowerUpgradesDefinitions.BasicTower;

        // Each track goes through Min and Max, so swapping upgrades1 and upgrades2 gives the same
        // levels and the same credit. Example: damage levels 2 and 4 and fire rate levels 3 and 1
        // keep 4 and 3. The credit is the prices of damage levels 2 and 1 plus fire rate level 1.
        return new BasicTowerUpgrades
        {
            ProjectileDamageUpgradeLevel = GameUpgradesManager.GetHigherAndSellLower(upgrades1.ProjectileDamageUpgradeLevel, upgrades2.ProjectileDamageUpgradeLevel, upgradesDefinition.ProjectileDamage, ref creditOGC),
            FireRangeUpgradeLevel = GameUpgradesManager.GetHigherAndSellLower(upgrades1.FireRangeUpgradeLevel, upgrades2.FireRangeUpgradeLevel, upgradesDefinition.FireRange, ref creditOGC),
            FireRateUpgradeLevel = GameUpgradesManager.GetHigherAndSellLower(upgrades1.FireRateUpgradeLevel, upgrades2.FireRateUpgradeLevel, upgradesDefinition.FireRate, ref creditOGC),
            ProjectileSpeedUpgradeLevel = GameUpgradesManager.GetHigherAndSellLower(upgrades1.ProjectileSpeedUpgradeLevel, upgrades2.ProjectileSpeedUpgradeLevel, upgradesDefinition.ProjectileSpeed, ref creditOGC)
        };
    }
}

/// <summary>
/// Current levels of the two slow tower tracks, looked up in the SlowEfficiency and SlowRange
/// tables of the shared definitions.
/// </summary>
[Serializable]
public class SlowTowerUpgrades
{
    public int SlowEfficiencyUpgradeLevel;
    public int SlowRangeUpgradeLevel;

    public SlowTowerUpgrades()
    {
        SlowEfficiencyUpgradeLevel = 0;
        SlowRangeUpgradeLevel = 0;
    }

    /// <summary>
    /// Combines the two slow tower tracks, adding the refunds into creditOGC.
    /// </summary>
    public static SlowTowerUpgrades Merge(SlowTowerUpgrades upgrades1, SlowTowerUpgrades upgrades2, ref int creditOGC)
    {
        SlowTowerUpgradesDefinition upgradesDefinition = GameUpgradesManager.TowerUpgradesDefinitions.SlowTower;

        // When both inputs hold the same level on a track, that level is kept and its prices are
        // still credited once, as GetHigherAndSellLower does for equal inputs.
        return new SlowTowerUpgrades
        {
            SlowEfficiencyUpgradeLevel = GameUpgradesManager.GetHigherAndSellLower(upgrades1.SlowEfficiencyUpgradeLevel, upgrades2.SlowEfficiencyUpgradeLevel, upgradesDefinition.SlowEfficiency, ref creditOGC),
            SlowRangeUpgradeLevel = GameUpgradesManager.GetHigherAndSellLower(upgrades1.SlowRangeUpgradeLevel, upgrades2.SlowRangeUpgradeLevel, upgradesDefinition.SlowRange, ref creditOGC)
        };
    }
}

/// <summary>
/// Current levels of the laser damage and fire rate tracks. The LaserTowerUpgradesDefinition
/// constructor adds levels 0 through 10 to each of these tracks.
/// </summary>
[Serializable]
public class LaserTowerUpgrades
{
    public int ProjectileDamageUpgradeLevel;
    public int FireRateUpgradeLevel;

    public LaserTowerUpgrades()
    {
        ProjectileDamageUpgradeLevel = 0;
        FireRateUpgradeLevel = 0;
    }

    /// <summary>
    /// Merges the two laser tracks, adding the refunds into creditOGC. When both inputs are at
    /// level 0 on both tracks, nothing is added and both merged levels stay 0.
    /// </summary>
    public static LaserTowerUpgrades Merge(LaserTowerUpgrades upgrades1, LaserTowerUpgrades upgrades2, ref int creditOGC)
    {
        LaserTowerUpgradesDefinition upgradesDefinition = GameUpgradesManager.TowerUpgradesDefinitions.LaserTower;
        
        return new LaserTowerUpgrades
        {
            ProjectileDamageUpgradeLevel = GameUpgradesManager.GetHigherAndSellLower(upgrades1.ProjectileDamageUpgradeLevel, upgrades2.ProjectileDamageUpgradeLevel, upgradesDefinition.ProjectileDamage, ref creditOGC),
            FireRateUpgradeLevel = GameUpgradesManager.GetHigherAndSellLower(upgrades1.FireRateUpgradeLevel, upgrades2.FireRateUpgradeLevel, upgradesDefinition.FireRate, ref creditOGC)
        };
    }

}

/// <summary>
/// Current levels of the five missile tower tracks, each looked up in its own table of the shared
/// definitions.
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

    public static MissileTowerUpgrades Merge(MissileTowerUpgrades upgrades1, MissileTowerUpgrades upgrades2, ref int creditOGC)
    {
        MissileTowerUpgradesDefinition upgradesDefinition = GameUpgradesManager.TowerUpgradesDefinitions.MissileTower;

        // The five tracks are merged independently, so the result can mix levels from both inputs,
        // for example damage from upgrades1 and fire rate from upgrades2.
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

/// <summary>
/// Current levels of the five sniper tower tracks; minimum and maximum fire range are stored as two
/// separate integers.
/// </summary>
[Serializable]
public class SniperTowerUpgrades
{
    public int ProjectileDamageUpgradeLevel;
    public int ProjectileSpeedUpgradeLevel;
    public int MaxFireRangeUpgradeLevel;
    public int MinFireRangeUpgradeLevel;
    public int FireRateUpgradeLevel;

    public SniperTowerUpgrades()
    {
        ProjectileDamageUpgradeLevel = 0;
        ProjectileSpeedUpgradeLevel = 0;
        MaxFireRangeUpgradeLevel = 0;
        MinFireRangeUpgradeLevel = 0;
        FireRateUpgradeLevel = 0;
    }

    /// <summary>
    /// Combines five tracks. Min and max fire range are separate levels and are merged
    /// independently, like the others.
    /// </summary>
    public static SniperTowerUpgrades Merge(SniperTowerUpgrades upgrades1, SniperTowerUpgrades upgrades2, ref int creditOGC)
    {
        SniperTowerUpgradesDefinition upgradesDefinition = GameUpgradesManager.TowerUpgradesDefinitions.SniperTower;

        // Refunds from all five tracks are added to the creditOGC passed in. When this is called
        // from TowerUpgrades.Merge, that value already holds the refunds of the basic, slow and
        // missile towers merged before it.
        return new SniperTowerUpgrades
        {
            ProjectileDamageUpgradeLevel = GameUpgradesManager.GetHigherAndSellLower(upgrades1.ProjectileDamageUpgradeLevel, upgrades2.ProjectileDamageUpgradeLevel, upgradesDefinition.ProjectileDamage, ref creditOGC),
            ProjectileSpeedUpgradeLevel = GameUpgradesManager.GetHigherAndSellLower(upgrades1.ProjectileSpeedUpgradeLevel, upgrades2.ProjectileSpeedUpgradeLevel, upgradesDefinition.ProjectileSpeed, ref creditOGC),
            MaxFireRangeUpgradeLevel = GameUpgradesManager.GetHigherAndSellLower(upgrades1.MaxFireRangeUpgradeLevel, upgrades2.MaxFireRangeUpgradeLevel, upgradesDefinition.MaxFireRange, ref creditOGC),
            MinFireRangeUpgradeLevel = GameUpgradesManager.GetHigherAndSellLower(upgrades1.MinFireRangeUpgradeLevel, upgrades2.MinFireRangeUpgradeLevel, upgradesDefinition.MinFireRange, ref creditOGC),
            FireRateUpgradeLevel = GameUpgradesManager.GetHigherAndSellLower(upgrades1.FireRateUpgradeLevel, upgrades2.FireRateUpgradeLevel, upgradesDefinition.FireRate, ref creditOGC)
        };
    }
}
