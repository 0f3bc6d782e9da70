/*
 * A tower that fires nothing: once placed, it slows every Creep inside its trigger on entry and on
 * each frame the creep stays, and it clears the slow when the creep leaves. Start sets the slow
 * strength and range from upgrade values and sizes the CircleCollider2D to that range. While the
 * tower has no target, Update counts creeps within FireRange by tag each frame only to switch the
 * base animator between its targeted and idle triggers.
 */
using UnityEngine;
using Newtonsoft.Json;
using System.Collections;

public class SlowTowerController : TowerController
{
    public float SlowEfficiency;

    public override void OnTriggerEnter2D(Collider2D target)
    {
        
        if (IsPlaced)
        {
            ApplySlow(target);
        }
        
    }

    public override void OnTriggerStay2D(Collider2D target)
    {
        if (IsPlaced)
        {
            ApplySlow(target);
        }
    }

    void OnTriggerExit2D(Collider2D target)
    {
        if (IsPlaced && target != null && target.gameObject.activeInHierarchy && target.CompareTag("Creep"))
        {
            CreepController controller = target.gameObject.GetComponent<CreepController>();
            controller.ClearSlow();
        }
    }

    public override IEnumerator FireAtTarget(GameObject target)
    {
        // Slowing happens through trigger callbacks, so no firing routine is given.
        return null;
    }

    public override void UpgradeExtension()
    {
        // Each upgrade lowers the value passed to CreepController.ApplySlow by 0.1; for example,
        // 0.7 becomes 0.6.
        SlowEfficiency -= 0.1f;
        ParticleSystem ps = transform.GetComponentInChildren<ParticleSystem>();

        ParticleSystem.SizeOverLifetimeModule sizeOverLifetime = ps.sizeOverLifetime;
        // Module structs write through to the particle system, so changing this copy widens the
        // effect without reassigning it.
        sizeOverLifetime.xMultiplier += 1;
    }

    public override void Update()
    {
        base.Update();

        if (!hasTarget && IsPlaced)
        {
            int targets = 0;
            GameObject[] creeps = GameObject.FindGameObjectsWithTag("Creep");
            foreach (GameObject creep in creeps)
            {
                if (Vector3.Distance(transform.position, creep.transform.position) < FireRange && creep.activeInHierarchy)
                {
                    targets++;
                }
            }

            if(targets > 0)
            {
                towerBaseAnimator.SetTrigger("TargetSet");
            } else
            {
                towerBaseAnimator.SetTrigger("TargetDestroyed");
            }
        }
    }

    private void ApplySlow(Collider2D target)
    {
        if (IsPlaced && target != null && target.gameObject.activeInHierarchy && target.CompareTag("Creep"))
        {
            CreepController controller = target.gameObject.GetComponent<CreepController>();
            controller.ApplySlow(SlowEfficiency);
        }
    }

    public override void Start()
    {
        base.Start();
        SlowEfficiency = GameUpgradesManager.GetSlowTowerSlowEfficiency().BaseValue;
        FireRange = GameUpgradesManager.GetSlowTowerSlowRange().BaseValue;
        GetComponent<CircleCollider2D>().radius = FireRange;
    }
}
