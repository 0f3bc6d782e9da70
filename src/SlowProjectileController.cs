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
        // The shared material is compared, since reading .material would make a new instance
        // with another name each frame.
        if(psRenderer.sharedMaterial.name != ProjectileMaterial.name)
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
