/*
 * A tower whose single, permanent target is its own draggable LaserTowerTarget rather than a
 * creep, so its range triggers are left empty. Once the tower is placed, it fires beams at that
 * point on a loop. The target's sprite and collider are shown only while the tower is selected or
 * not yet placed, which is when the target can be dragged.
 */
using System.Collections;
using UnityEngine;

public class LaserTowerController : TowerController
{
    public GameObject LaserTowerTarget;

    private bool firing;

    public override void Start()
    {
        base.Start();
        
        SetTarget(LaserTowerTarget);

        firing = false;

        // These are read after base.Start, so they overwrite any values it set.
        ProjectileDamage = GameUpgradesManager.GetLaserTowerProjectileDamage().BaseValue;
        FireRateBase = GameUpgradesManager.GetLaserTowerFireRate().BaseValue;
    }
    
    /// <summary>
    /// The firing coroutine is started only once per target, because the firing flag is never
    /// cleared.
    /// </summary>
    public override void Update()
    {
        if (hasTarget && IsPlaced && !firing)
        {
            StartCoroutine(FireAtTarget(LaserTowerTarget));
            firing = true;
        }

        base.Update();

        if (IsSelected || !IsPlaced)
        {
            LaserTowerTarget.GetComponent<SpriteRenderer>().enabled = true;
            LaserTowerTarget.GetComponent<Collider2D>().enabled = true;
        }
        else
        {
            LaserTowerTarget.GetComponent<SpriteRenderer>().enabled = false;
            LaserTowerTarget.GetComponent<Collider2D>().enabled = false;
        }
    }

    public override void OnTriggerEnter2D(Collider2D target) { }
    public override void OnTriggerStay2D(Collider2D target) { }

    public override IEnumerator FireAtTarget(GameObject target)
    {
        if(IsPlaced)
        {
            while (target != null && target.activeInHierarchy)
            {
                animator.SetTrigger("Fire");
                // Parenting each beam to the tower keeps it at the tower for its whole life.
                GameObject projectile = Instantiate(ProjectileReference, transform.position, transform.rotation, transform);
                ProjectileController controller = projectile.GetComponent<ProjectileController>();
                controller.Speed = ProjectileSpeed;
                controller.Damage = ProjectileDamage;
                controller.Target = target;
                audioSource.Play();
                
                towerBaseAnimator.SetTrigger("TargetSet");

                yield return new WaitForSeconds(FireRate);
            }
            // Reached only when the target object is destroyed or deactivated.
            hasTarget = false;
        }
    }
}
