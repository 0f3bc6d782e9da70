/*
 * A homing missile that follows its Target each frame and remembers where it last saw it. If the
 * target is destroyed or deactivated mid-flight, the missile keeps flying to that last position
 * and explodes on arrival. A direct hit damages the target and also explodes. A missile that never
 * saw a live target removes itself on its first Update.
 */
using UnityEngine;

public class MissileProjectileController : ProjectileController
{
    public GameObject ExplosionReference;
    public float ExplosionDestroyTime;
    public float ExplosionDamageMultiplier;

    private Vector2 lastTargetPosition;
    private bool targetSet = false;

    void Update()
    {
        if (Target != null && Target.activeInHierarchy)
        {
            lastTargetPosition = Target.transform.position;
            targetSet = true;
            MoveMissile(Target.transform.position);
            Rotate(Target.transform.position);
        }
        else if(targetSet == true)
        {
            MoveMissile(lastTargetPosition);
            Rotate(lastTargetPosition);
            // MoveTowards lands exactly on the goal once it is within one step, and Vector2
            // equality allows a tiny tolerance, so this holds on the arrival frame.
            if(lastTargetPosition == (Vector2)transform.position)
            {
                CreateExplosion();
                Destroy(gameObject);
            }
        } else
        {
            Destroy(gameObject);
        }

    }

    void Rotate(Vector3 move)
    {
        Vector3 difference = move - transform.position;
        float rotationZ = Mathf.Atan2(difference.y, difference.x) * Mathf.Rad2Deg;
        Quaternion q = Quaternion.AngleAxis(rotationZ, Vector3.forward);
        transform.rotation = Quaternion.Slerp(transform.rotation, q, Time.deltaTime * 100);
    }

    void OnTriggerEnter2D(Collider2D target)
    {
        if(Target != null && Target.activeInHierarchy && target.transform == Target.transform)
        {
            target.GetComponent<CreepController>().RegisterHit(Damage);
            CreateExplosion();
            gameObject.SetActive(false);
            Destroy(gameObject);
        }
    }

    private void CreateExplosion()
    {
        GameObject explosion = Instantiate(ExplosionReference);
        explosion.transform.position = transform.position;
       
        ExplosionController controller = explosion.GetComponent<ExplosionController>();
        // The explosion damage scales the hit damage; for example, 10 × 0.5 gives 5.
        controller.ExplosionDamage = Damage * ExplosionDamageMultiplier;
    }

    private void MoveMissile(Vector2 position)
    {
        rb2D.transform.position = Vector2.MoveTowards(transform.position, position, Speed * Time.deltaTime);
    }
}
