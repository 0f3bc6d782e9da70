using Grid;
using System.Collections;
using UnityEngine;

/// <summary>
/// Tower that locks onto one creep at a time and fires until the creep dies, deactivates or leaves
/// FireRange. It upgrades from level 1 up to level 4.
/// </summary>
public class TowerController : MonoBehaviour {

    public GameObject ProjectileReference;
    public GameObject TurretReference;
    public GameObject BaseReference;


    [HideInInspector]
    public float FireRate { get => FireRateBase * FireRateAddition; }

    public float FireRateAddition;
    public float FireRateBase;
    public float FireRange;
    public float ProjectileSpeed;
    public float ProjectileDamage;

    public int TowerLevel;
    public bool IsPlaced;

    public int Price;
    public int UpgradePrice;
    public int SellPrice;

    public GameObject LevelSignPlaceHolderReference;

    public Sprite TowerLevel2Sign;
    public Sprite TowerLevel3Sign;
    public Sprite TowerLevel4Sign;

    public bool IsSelected;

    public Animator animator;
    public AudioSource audioSource;
    public bool hasTarget;
    public Constants.TowerSize TowerSize;

    public Animator towerBaseAnimator;

    public Animator UpgradeSignAnimator;

    private GameObject Target;

    private SpriteRenderer levelSignPlaceHolder;

    // Use this for initialization
    public virtual void Start () {
        hasTarget = false;
        animator = TurretReference.GetComponentInChildren<Animator>();
        audioSource = GetComponent<AudioSource>();
        // A level of 0 means the prefab did not set one. Any other preset level is kept.
        if(TowerLevel == 0)
        {
            TowerLevel = 1;
        }
        // Starts unplaced so a tower being dragged never targets or fires. The drag handler sets
        // this to true once the tower is dropped on a valid spot.
        IsPlaced = false;
        levelSignPlaceHolder = LevelSignPlaceHolderReference.GetComponent<SpriteRenderer>();

        // The trigger radius must match FireRange, or creeps could enter the trigger while
        // FireAtTarget's distance check already fails.
        GetComponent<CircleCollider2D>().radius = FireRange;
        towerBaseAnimator = BaseReference.GetComponent<Animator>();
	}
	
	// Update is called once per frame
	public virtual void Update () {

        if (hasTarget && IsPlaced)
        {
            RotateTurret();
        }

        showRange();
	}

    public virtual void showRange() {
        ColliderRenderer colliderRenderer = GetComponent<ColliderRenderer>();
        if (colliderRenderer != null && IsPlaced && !IsSelected)
        {
            colliderRenderer.isVisible = false;
        }

        if (colliderRenderer != null && IsPlaced && IsSelected) {
            colliderRenderer.isVisible = true;
        }
    }

    public virtual void OnTriggerEnter2D(Collider2D target)
    {
        if (!hasTarget && IsPlaced && target.CompareTag("Creep"))
        {
            SetTarget(target.gameObject);
            StartCoroutine(FireAtTarget(target.gameObject));
        }
    }

    /// <summary>
    /// Also checked while a creep stays inside, so a tower that was placed on top of creeps, or
    /// that just lost its target, picks up one that is already in range.
    /// </summary>
    public virtual void OnTriggerStay2D(Collider2D target)
    {
        if (!hasTarget && IsPlaced && target.CompareTag("Creep"))
        {
            SetTarget(target.gameObject);
            StartCoroutine(FireAtTarget(target.gameObject));
        }
    }

    /// <summary>
    /// Fires at the target as long as it is alive and within range
    /// </summary>
    /// <param name="target"></param>
    /// <returns></returns>
    public virtual IEnumerator FireAtTarget(GameObject target)
    {
        if (IsPlaced)
        {
            // The loop ends as soon as the target is destroyed, inactive or out of range. The
            // range check uses the same FireRange as the collider radius.
            while (target != null
                && Vector3.Distance(transform.position, target.transform.position) < FireRange
                && target.activeInHierarchy)
            {
                GameObject projectile = Instantiate(ProjectileReference, transform.position, transform.rotation);
                ProjectileController controller = projectile.GetComponent<ProjectileController>();
                controller.Speed = ProjectileSpeed;
                controller.Damage = ProjectileDamage;
                controller.Target = target;

                audioSource.Play();

                // FireRate is read again on every shot, so an upgrade made while firing takes
                // effect from the next interval.
                yield return new WaitForSeconds(FireRate);
            }

            //Target is dead or out of range
            hasTarget = false;
            towerBaseAnimator.SetTrigger("TargetDestroyed");
        }
    }

    /// <summary>
    /// rotates the turret towards the target.
    /// </summary>
    private void RotateTurret()
    {
        // Target is unset until the first SetTarget call, and Update only rotates while hasTarget
        // is true.
        if (Target.gameObject != null && Target.activeInHierarchy)
        {
            Vector3 direction = Target.transform.position - TurretReference.transform.position;
            // The angle is measured from the +X axis, so the turret sprite is expected to face
            // right when its rotation is zero.
            float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;

            Quaternion angleAxis = Quaternion.AngleAxis(angle, Vector3.forward);

            // Time.deltaTime * 100 reaches 1 or more at about 100 fps or lower, so the turret
            // usually snaps straight to the target.
            TurretReference.transform.rotation = Quaternion.Slerp(TurretReference.transform.rotation, angleAxis, Time.deltaTime * 100);
        }
    }

    public void SetTarget(GameObject target)
    {
        hasTarget = true;
        Target = target;
        towerBaseAnimator.SetTrigger("TargetSet");
    }

    public bool IsMaxLevel()
    {
        if (TowerLevel >= 4)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// For each upgrade, increase the fire range by 0.5, reduce the fire interval by 15 percent, 
    /// Increase the damage of the projectiles by 50 percent. increase the upgrade price by 50 percent
    /// </summary>
    public void UpgradeTower()
    {
        if (!IsMaxLevel())
        {
            // Each upgrade adds 0.5 range, cuts the fire interval to 85%, and raises damage by
            // 50%. Four levels allow at most three upgrades.
            TowerLevel++;
            FireRange += 0.5f;
            FireRateBase *= 0.85f;
            ProjectileDamage *= 1.5f;

            GetComponent<CircleCollider2D>().radius = FireRange;

            UpdateLevelSign();
            // The sell value is raised by 60% of the price just paid, and the upgrade price goes
            // up 50% with the fraction dropped. Example: an upgrade price of 100 adds 60 to the
            // sell price and the next upgrade costs 150.
            SellPrice += (int)(UpgradePrice * 0.6);
            UpgradePrice = (int)(UpgradePrice * 1.5f);
            // Runs after the base stats and the level sign are updated, so subclasses see the new
            // level.
            UpgradeExtension();
        }
    }

    /// <summary>
    /// extension point for tower specific upgrades
    /// </summary>
    public virtual void UpgradeExtension() {
        
    }

    /// <summary>
    /// changes the sprite of the level sign based on the tower level
    /// </summary>
    protected void UpdateLevelSign()
    {
        //find all child renderers on the tower
        Renderer[] children;
        children = gameObject.GetComponentsInChildren<Renderer>();

        // The sprite does not depend on the loop item, so every pass sets the same sprite. Level 1
        // keeps the prefab's sprite.
        foreach (Renderer rend in children)
        {
            if (TowerLevel == 2)
            {
                levelSignPlaceHolder.sprite = TowerLevel2Sign;
            }

            if (TowerLevel == 3)
            {
                levelSignPlaceHolder.sprite = TowerLevel3Sign;
            }

            if (TowerLevel == 4)
            {
                levelSignPlaceHolder.sprite = TowerLevel4Sign;
            }
        }


        if (UpgradeSignAnimator != null)
        {
            // Going back to idle first lets the upgrade animation restart even if it is already
            // playing.
            UpgradeSignAnimator.Play("idle");
            UpgradeSignAnimator.SetTrigger("upgrade");
        }
    }
}
