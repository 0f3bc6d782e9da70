/*
 * The base projectile: each frame it moves straight toward Target at Speed world units per second
 * and turns to face it. On contact it damages only the Target's own collider and then removes
 * itself. If the target becomes inactive, it removes itself without dealing damage.
 */
using UnityEngine;

public class ProjectileController : MonoBehaviour
{
    public float Speed;
    public GameObject Target;
    public float Damage;

    protected Rigidbody2D rb2D;
    protected TrailRenderer trailRenderer;

    // Use this for initialization
    void Start ()
    {
        rb2D = GetComponent<Rigidbody2D>();
        trailRenderer = GetComponent<TrailRenderer>();

        if (trailRenderer != null)
        {
            trailRenderer.sortingLayerName = "Projectiles";
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
        // Speed 10 at 60 frames per second moves about 0.17 units a frame.
        rb2D.transform.position = Vector2.MoveTowards(transform.position, Target.transform.position, Speed * Time.deltaTime);
        Rotate(Target.transform.position);

        if (!Target.activeInHierarchy)
        {
            Destroy(gameObject);
        }
    }

    void OnTriggerEnter2D(Collider2D target)
    {
        if (target.transform == Target.transform)
        {
            target.GetComponent<CreepController>().RegisterHit(Damage);
            // Deactivating first stops further triggers and updates before Destroy takes effect at
            // the end of the frame.
            gameObject.SetActive(false);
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

}
