using UnityEngine;

public class BasicTowerController : TowerController
{
    public BasicTowerController() {
    }

    /// <summary>
    /// Stats are set after base.Start, so these upgrade base values override anything the base
    /// class sets there; the trigger is then sized again to the upgraded FireRange.
    /// </summary>
    public override void Start()
    {
        base.Start();
        ProjectileDamage = GameUpgradesManager.GetBasicTowerProjectileDamage().BaseValue;
        FireRange = GameUpgradesManager.GetBasicTowerFireRange().BaseValue;
        FireRateBase = GameUpgradesManager.GetBasicTowerFireRate().BaseValue;
        ProjectileSpeed = GameUpgradesManager.GetBasicTowerProjectileSpeed().BaseValue;
        GetComponent<CircleCollider2D>().radius = FireRange;
    }
}
