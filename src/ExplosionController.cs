/*
 * Plays the optional AudioSource, deals ExplosionDamage once to every active Creep-tagged object
 * within ExplosionRadius, and removes the explosion after DestroyAfter seconds.
 */
using System.Collections;
using UnityEngine;

public class ExplosionController : MonoBehaviour
{
    public float DestroyAfter, ExplosionRadius, ExplosionDamage;

    void Start ()
    {
        AudioSource audioSource = GetComponent<AudioSource>();
        if(audioSource != null)
        {
            audioSource.Play();
        }
            
        StartCoroutine(DestroyExplosion());
        // This runs in Start rather than at creation, so a damage value assigned right after
        // Instantiate, as MissileProjectileController does, is already in place.
        DoDamage();
    }

    private void DoDamage()
    {
        GameObject[] activeCreeps = GameObject.FindGameObjectsWithTag("Creep");
        foreach(GameObject creep in activeCreeps)
        {
            if(Vector2.Distance(creep.transform.position, transform.position) <= ExplosionRadius)
            {
                CreepController creepController = creep.GetComponent<CreepController>();
                creepController.RegisterHit(ExplosionDamage);
            }
        }
    }

    IEnumerator DestroyExplosion()
    {
        yield return new WaitForSeconds(DestroyAfter);
        gameObject.SetActive(false);
        Destroy(gameObject);
    }
}
