/*
 * Fires projectiles at a target on an interval scaled by the bonus multipliers, for as long as
 * shooting is enabled. Setting IsShooting calls the start or stop hook only when the value
 * actually changes. Update then spawns a projectile each time the interval since the last shot has
 * passed. Start must run first, because it reads the team that is stamped on every projectile.
 */
using UnityEngine;

public enum ProjectileEffect
{
    Default, Piercing, Ghost, Explosive
}

public class Shooting : MonoBehaviour
{
    public float bonusDamageMultiplier = 1f;
    public float bonusFireRateMultiplier = 1f;

    private const float shootingHeight = 1f;

    public GameObject projectilePrefab;
    public float projectileSpeed;
    public float projectileDamage;
    public float shootingInterval;
    public float travelDistance;

    public ProjectileEffect projectileEffect;

    [SerializeField]
    private Transform projectileSpawnTransform;
    [SerializeField]
    private Transform shootingTarget;

    private Animator animator;

    private int team;
    private bool isShooting;
    /// <summary>
    /// Starting at negative infinity makes the first check pass, so a shot fires on the first
    /// Update after shooting is enabled.
    /// </summary>
    private float shootingTime = float.NegativeInfinity;

    public bool IsShooting
    {
        get { return isShooting; }
        set { 
            if(isShooting && value == false)
            {
                StopAttacking();
            }
            else if(!isShooting && value == true)
            {
                StartAttacking();
            }
            isShooting = value;  
        }
    }
    public Transform ShootingTarget { get { return shootingTarget; } }

    void Start()
    {
        team = GetComponent<Health>().Team;
        animator = GetComponent<Animator>();
    }

    void Update()
    {
        // Shooting related code
        if (isShooting && Time.time - shootingTime >= GetShootingInterval())
        {
            SpawnProjectile();
            shootingTime = Time.time;
        }
    }

    private void StartAttacking()
    {
        if(animator != null)
        {
        }
    }

    private void StopAttacking()
    {
        if(animator != null)
        {
        }
    }

    private void SpawnProjectile()
    {
        // The aim point is one unit above the target's pivot, not the pivot itself.
        Vector3 targetPosition = shootingTarget.position + Vector3.up * shootingHeight;

        GameObject projectile = Instantiate(projectilePrefab, projectileSpawnTransform.position, this.transform.rotation);

        projectile.GetComponent<Projectile>().Set(team, projectileSpeed, GetProjectileDamage(), travelDistance, projectileEffect);
        // The direction is measured from the spawn point, so the projectile heads straight at the
        // aim point at exactly projectileSpeed.
        projectile.GetComponent<Rigidbody>().velocity = (targetPosition - projectileSpawnTransform.position).normalized * projectileSpeed;
    }

    public float GetShootingInterval()
    {
        // Example: an interval of 2 with a multiplier of 2 gives 1 second between shots. A
        // multiplier of 0 gives infinity, so Update never fires.
        return shootingInterval * (1f / bonusFireRateMultiplier);
    }

    public float GetProjectileDamage()
    {
        return projectileDamage * bonusDamageMultiplier;
    }

    public bool CanShoot(Health target, float shootingDistance)
    {
        // The check uses full 3D distance between pivots, and a target exactly at shootingDistance
        // counts as in range.
        return Vector3.Distance(this.transform.position, target.transform.position) <= shootingDistance;
    }
}
