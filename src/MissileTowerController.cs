/*
 * Sets up a missile tower from upgrade values in Start and sizes its CircleCollider2D trigger to
 * the fire range. FireAtTarget launches one unparented missile each FireRate seconds while the
 * target is alive, active and nearer than FireRange. When the loop ends, it clears hasTarget and
 * signals the base animator that the target is gone.
 */
using System.Collections;
using Newtonsoft.Json;
using UnityEngine;

public class MissileTowerController : TowerController
{
    /// <summary>
    /// Each upgrade adds another 0.5 world units to the fire range, on top of the base class's
    /// 0.5, and sizes the trigger to match.
    /// </summary>
    public override void UpgradeExtension()
    {
        FireRange += 0.5f;
        GetComponent<CircleCollider2D>().radius = FireRange;
    }

    public override void Start()
    {
        base.Start();
        ProjectileDamage = GameUpgradesManager.GetMissileTowerProjectileDamage().BaseValue;
        ProjectileSpeed = GameUpgradesManager.GetMissileTowerProjectileSpeed().BaseValue;
        FireRange = GameUpgradesManager.GetMissileTowerFireRange().BaseValue;
        FireRateBase = GameUpgradesManager.GetMissileTowerFireRate().BaseValue;
        GetComponent<CircleCollider2D>().radius = FireRange;
    }

    public override IEnumerator FireAtTarget(GameObject target)
    {
        if(IsPlaced)
        {
            // The range test is strict, so a target exactly at FireRange stops the volley.
            while (target != null && Vector3.Distance(transform.position, target.transform.position) < FireRange && target.activeInHierarchy)
            {
                GameObject projectile = Instantiate(ProjectileReference, transform.position, transform.rotation);
                MissileProjectileController controller = projectile.GetComponent<MissileProjectileController>();
                controller.Speed = ProjectileSpeed;
                controller.Damage = ProjectileDamage;
                // The multiplier is read again for each missile, so an upgrade applies to the next
                // shot.
                controller.ExplosionDamageMultiplier = GameUpgradesManager.GetMissileTowerExplosionDamage().BaseValue;
                controller.Target = target;
                audioSource.Play();

                yield return new WaitForSeconds(FireRate);
            }
            hasTarget = false;
            towerBaseAnimator.SetTrigger("TargetDestroyed");
        }
    }
}
