/*
 * A tower that fires only at creeps in a ring between MinimalFireRange and FireRange. It finds
 * them by a tag scan each frame instead of through its range triggers, which are left empty. While
 * it has no target, it picks the ring creep with the highest HP and starts FireAtTarget. That
 * routine fires until the creep leaves the ring or goes away, then clears hasTarget so the next
 * Update picks again. showRange drives the ring drawn by SniperTowerRadiusRenderer.
 */
using System.Collections;
using UnityEngine;

public class SniperTowerController : TowerController
{
    public float MinimalFireRange;

    override public IEnumerator FireAtTarget(GameObject target)
    {
        if(IsPlaced)
        {
            // Both bounds are strict, so a creep exactly at either radius is out of reach.
            while (target != null && Vector3.Distance(transform.position, target.transform.position) < FireRange && Vector3.Distance(transform.position, target.transform.position) > MinimalFireRange && target.activeInHierarchy)
            {
                animator.SetTrigger("Fire");
                GameObject projectile = Instantiate(ProjectileReference, transform.position, transform.rotation);
                ProjectileController controller = projectile.GetComponent<ProjectileController>();
                controller.Speed = ProjectileSpeed;
                controller.Damage = ProjectileDamage;
                controller.Target = target;
                audioSource.Play();
                yield return new WaitForSeconds(FireRate);
            }
            hasTarget = false;
            towerBaseAnimator.SetTrigger("TargetDestroyed");
        }   
    }

    public override void OnTriggerEnter2D(Collider2D target) { }
    public override void OnTriggerStay2D(Collider2D target) { }

    public override void Update()
    {
        base.Update();

        if (!hasTarget && IsPlaced)
        {
            GameObject currentTarget = null;
            GameObject[] creeps = GameObject.FindGameObjectsWithTag("Creep");
            foreach (GameObject creep in creeps)
            {
                if (Vector3.Distance(transform.position, creep.transform.position) < FireRange && Vector3.Distance(transform.position, creep.transform.position) > MinimalFireRange && creep.activeInHierarchy)
                {
                    if (currentTarget == null)
                    {
                        currentTarget = creep;
                    }

                    // Only a strictly higher HP replaces the pick, so with HP 50, 80, 80 in scan
                    // order the first 80 is kept.
                    if (creep.GetComponent<CreepController>().HP > currentTarget.GetComponent<CreepController>().HP)
                    {
                        currentTarget = creep;
                    }
                }
            }

            if (currentTarget != null)
            {
                SetTarget(currentTarget);
                StartCoroutine(FireAtTarget(currentTarget));
            }
        }
    }

    public override void showRange()
    {
        SniperTowerRadiusRenderer sniperTowerRadius = GetComponent<SniperTowerRadiusRenderer>();
        if (sniperTowerRadius != null)
        {
            // A placed tower shows the ring only while selected; an unplaced tower's setting is
            // left as it is.
            if (IsPlaced && !IsSelected)
            {
                sniperTowerRadius.isVisible = false;
            }
        }

        if (sniperTowerRadius != null)
        {
            if (IsPlaced && IsSelected)
            {
                sniperTowerRadius.isVisible = true;
            }
        }
    }

    public override void UpgradeExtension()
    {
        // Each upgrade widens the inner dead zone by 0.25; for example, 1.0 becomes 1.25, so close
        // creeps drop out sooner.
        MinimalFireRange = MinimalFireRange + 0.25f;
    }

    public override void Start()
    {
        base.Start();
        // These are read after base.Start, so they overwrite any values it set.
        ProjectileDamage = GameUpgradesManager.GetSniperTowerProjectileDamage().BaseValue;
        FireRateBase = GameUpgradesManager.GetSniperTowerFireRate().BaseValue;
        FireRange = GameUpgradesManager.GetSniperTowerMaxFireRange().BaseValue;
        MinimalFireRange = GameUpgradesManager.GetSniperTowerMinFireRange().BaseValue;
        ProjectileSpeed = GameUpgradesManager.GetSniperTowerProjectileSpeed().BaseValue;
    }
}
