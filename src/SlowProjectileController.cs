using UnityEngine;

public class SlowProjectileController : MonoBehaviour
{
    public Material ProjectileMaterial;

    private ParticleSystemRenderer psRenderer;
    private TowerController towerController;
    private ParticleSystem projectileParticleSystem;
    private bool checkPlacement = true;

    // Use this for initialization
    void Start()
    {
        projectileParticleSystem = GetComponent<ParticleSystem>();
        projectileParticleSystem.Stop();

        
        psRenderer = projectileParticleSystem.GetComponent<ParticleSystemRenderer>();
        towerController = GetComponentInParent<TowerController>();
    }

    // Update is called once per frame
    void Update()
    {
        // The material is compared by name and set again when it differs, since reading .material
        // yields an instance whose name may differ.
        if(psRenderer.material.name != ProjectileMaterial.name)
        {
            psRenderer.material = ProjectileMaterial;
        }


        // Particles start only once, on the first frame after the tower has been placed.
        if(checkPlacement && towerController.IsPlaced)
        {
            projectileParticleSystem.Play();
            checkPlacement = false;
        }
    }
}
