/*
 * A short-lived laser beam that stays where the tower spawned it and faces its target once at
 * Start. It removes itself after Duration seconds and damages every Creep whose collider enters
 * its trigger during that time.
 */
using System.Collections;
using UnityEngine;

public class LaserProjectileController : ProjectileController
{
    public float Duration;

    void Start()
    {
        StartCoroutine(DestroyProjectile());
        Rotate(Target.transform.position);
    }

    void Update()
    {

    }

    IEnumerator DestroyProjectile()
    {
        yield return new WaitForSeconds(Duration);
        gameObject.SetActive(false);
        Destroy(gameObject);
    }

    void Rotate(Vector3 move)
    {
        Vector3 difference = move - transform.position;
        float rotationZ = Mathf.Atan2(difference.y, difference.x) * Mathf.Rad2Deg;
        Quaternion q = Quaternion.AngleAxis(rotationZ, Vector3.forward);
        // Slerp clamps its factor to 1, so at 60 frames per second 0.0167 × 100 ≈ 1.67 turns the
        // beam fully to the target angle.
        transform.rotation = Quaternion.Slerp(transform.rotation, q, Time.deltaTime * 100);
    }

    void OnTriggerEnter2D(Collider2D target)
    {
        if (target.CompareTag("Creep"))
        {
            target.GetComponent<CreepController>().RegisterHit(Damage);
        }
    }
}
