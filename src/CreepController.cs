/*
 * Moves an enemy along the grid navigation toward the finish point every frame, turns it toward
 * its next step and keeps a spawned health bar beside it. Speed is SpeedBase times SpeedAddition.
 * Slows rewrite SpeedBase from originalSpeed, while freeze and hit stop rewrite SpeedAddition, so
 * the two kinds of effect multiply. RegisterHit reports HealthPool divided by OriginalHealthPool,
 * and SetWave sets both, so it needs to run before hits land.
 */
using Grid;
using System.Collections;
using UnityEngine;

public class CreepController : MonoBehaviour
{
    // refs
    public GameObject FinishReference;

    // fields
    public float SpeedBase;
    public float SpeedAddition;
    public float SpeedDifficultyMultiplier = 0.1f;
    public float HP;
    public GameObject GameField;
    public GameObject HealthBarReference;
    public int MoneyAward;
    public int SPAward;
    public float LootChance;
    public float HeroicLootChance;
    public float HealthPool;
    public float OriginalHealthPool;
    public bool HitStopEnabled;
    public float HitStopDelay;
    public float HitStopStrenght;
    public bool UnderFreezeEffect;

    public float HealthDifficultyMultiplier = 0.01f;

    [HideInInspector]
    public float Speed { get => SpeedBase * SpeedAddition; }

    private Rigidbody2D rb2D;
    private GameObject healthBar;
    private HealthBarController healthBarController;
    private NavigationService gridNavigationService;
    private float originalSpeed;
    private float freezeEffectAddition;
    protected int waveNumber;

    void Start()
    {
        gridNavigationService = GameField.GetComponent<Grid2D>().GetNavigationService();
        rb2D = GetComponent<Rigidbody2D>();
        healthBar = Instantiate(HealthBarReference, transform.position, Quaternion.identity);
        healthBarController = healthBar.GetComponent<HealthBarController>();

        // originalSpeed holds the full Speed, including SpeedAddition, and ApplySlow and ClearSlow
        // rebuild SpeedBase from it.
        originalSpeed = Speed;
    }

    void Update()
    {
        // The navigation service returns the next point to head for, not the final target.
        var move = (Vector3)gridNavigationService.NavigateToTarget(transform.position, FinishReference.transform.position);
        Move(move);
        Rotate(move);
        CheckHealth();
    }

    private void OnDisable()
    {
        if(healthBar != null)
        {
            healthBar.SetActive(false);
        }
    }

    private void OnDestroy()
    {
        // The health bar is a separate scene object, so it has to be destroyed along with the
        // creep.
        DestroyImmediate(healthBar);
    }

    public void RegisterHit(float damage)
    {
        // There is no clamp, so HealthPool can go below zero; the health bar ignores negative
        // fractions.
        HealthPool -= damage;
        healthBarController.UpdateHealthBar(HealthPool / OriginalHealthPool);
        if (HitStopEnabled)
        {
            StartCoroutine(HitStop());
        }
    }

    /// <summary>
    /// Each hit starts its own coroutine, so when hits overlap the first one to finish restores the
    /// speed early. Restoring puts back the freeze multiplier while frozen and 1 otherwise.
    /// </summary>
    private IEnumerator HitStop()
    {
        SpeedAddition = HitStopStrenght;
        yield return new WaitForSeconds(HitStopDelay);
        if (UnderFreezeEffect)
        {
            SpeedAddition = freezeEffectAddition;
        }
        else
        {
            SpeedAddition = 1;
        }
    }

    public bool IsAlive()
    {
        if (HealthPool <= 0)
        {
            return false;
        }
        return true;
    }

    private void Move(Vector3 move)
    {
        // MoveTowards never overshoots the target point.
        rb2D.transform.position = Vector2.MoveTowards(transform.position, move, Speed * Time.deltaTime);
        healthBarController.FollowParent(gameObject);
    }

    private void CheckHealth()
    {
    }

    private void Rotate(Vector3 move)
    {
        Vector3 vectorToTarget = move - transform.position;
        float angle = Mathf.Atan2(vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg;
        Quaternion q = Quaternion.AngleAxis(angle, Vector3.forward);
        // The blend factor is deltaTime*100, so at 10 ms or longer per frame the turn completes at
        // once; at 2 ms per frame it moves 20% of the way.
        transform.rotation = Quaternion.Slerp(transform.rotation, q, Time.deltaTime * 100);
    }

    public void SetWave(int waveNumber)
    {
        this.waveNumber = waveNumber;
        // Adds to SpeedBase each call, so calling it twice stacks the bonus. Example: base 2, wave
        // 5 and multiplier 0.1 give 2.5; HP 100 with 0.01 gives a pool of 105.
        SpeedBase = SpeedBase + (waveNumber * SpeedDifficultyMultiplier);
        HealthPool = HP;
        HealthPool *= 1 + waveNumber * HealthDifficultyMultiplier;
        OriginalHealthPool = HealthPool;
        originalSpeed = Speed;
    }

    public void ApplySlow(float slowBy)
    {
        // slowBy is a factor, for example 0.5 halves the speed; it works from originalSpeed, so
        // repeated slows replace each other instead of compounding.
        SpeedBase = originalSpeed * slowBy;
    }

    public void ClearSlow()
    {
        SpeedBase = originalSpeed;
    }

    public void ApplyFreezeEffect(float addition)
    {
        UnderFreezeEffect = true;
        freezeEffectAddition = addition;
        // The multiplier is kept so that HitStop can restore it when its delay ends.
        SpeedAddition = addition;
    }

    public void RemoveFreezeEffect()
    {
        UnderFreezeEffect = false;
        freezeEffectAddition = 1;
        SpeedAddition = 1;
    }
}
