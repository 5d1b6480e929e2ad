/*
 * Aims at and shoots the player, or a fixed target, while at least one trigger has activated it.
 * activatedTriggers counts overlapping activations: Activate increments it and lights the core,
 * and Deactivate decrements it, resetting the aim and material only once it drops to zero. While
 * active, Update aims the model each frame and AttackUpdate either fires when the cooldown is over
 * or counts it down while ramping the core's emission. TrueFire handles single or spread shots and
 * sets the next cooldown for bursts.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class TurretController : Enemy
{
    #region Attack
    [TabGroup("Attack")]
    public float fireCooldown;
    [TabGroup("Attack")]
    public float spawnedProjectileCooldown;
    [TabGroup("Attack")]
    public int spawnedProjectileNumber = 1;
    [TabGroup("Attack")]
    [Space]
    public float shotgunAngle;
    [TabGroup("Attack")]
    [Space]
    public int shotgunNumber = 1;
    [TabGroup("Attack")]
    [Space]
    public float projectileSpeed;
    [TabGroup("Attack")]
    public float projectileSpawnDistance;
    [TabGroup("Attack")]
    public bool limitedDistance;
    [TabGroup("Attack")]
    [ShowIf(nameof(limitedDistance))]
    public float maxDistance = 10;
    [FoldoutGroup("Debug")]
    [ReadOnly]
    float actualFireCooldown;

    bool canFire = true;
    [FoldoutGroup("Debug")]
    [ReadOnly]
    bool playerOnSight;
    #endregion

    [Header("Turret")]
    public LayerMask obstacleLayer;
    public int activatedTriggers;

    public bool staticTarget;
    [ShowIf("staticTarget", true)]
    public Transform target;


    #region Mandatory
    [Header("References")]
    public GameObject turretProjectilePrefab;
    public Transform model;
    public MeshRenderer core;
    #endregion

    #region Material
    [Header("Material")]
    public Material inactive;
    public Material active;
    [Space]
    public Color emissiveColor;
    public float minEmissive;
    public float maxEmissive;
    #endregion


    Quaternion oldRotation;

    void Awake()
    {
        playerOnSight = false;
        // The model's rotation at Awake is the rest pose, restored when the player is out of sight
        // or the turret deactivates.
        oldRotation = model.rotation;
    }

    // Update is called once per frame
    void Update()
    {
        if (activatedTriggers > 0)
        {
            if (!staticTarget)
            {
                LookAtPlayer();
            }
            else
            {
                model.LookAt(target);
            }

            AttackUpdate();
        }
        
    }

    /// <summary>
    /// Contains logic for the attack of the turret
    /// </summary>
    void AttackUpdate()
    {
        if (actualFireCooldown <= 0)
        {
            if (!staticTarget) 
                Fire();
            else FireOnStatic();
        }
        else
        {
            actualFireCooldown -= Time.deltaTime;
            // Emission rises as the cooldown runs out, e.g. fireCooldown 2 with 0.5 left gives min
            // + 0.75 × (max − min); a shorter burst cooldown starts partway up the ramp.
            var piou = minEmissive + ((fireCooldown - actualFireCooldown) / fireCooldown) * (maxEmissive - minEmissive);
            core.material.SetColor("_EmissionColor", emissiveColor * Mathf.LinearToGammaSpace(piou));
        }
    }

    int shotProjectile;
    void LookAtPlayer()
    {
        model.LookAt(GameManager.Instance.player.transform);
        // Out of sight when limitedDistance is set and the player is beyond maxDistance; otherwise
        // in sight only if a ray toward the player, stopping at the player's distance, hits
        // nothing on obstacleLayer.
        playerOnSight = limitedDistance && maxDistance < (GameManager.Instance.player.transform.position - transform.position).magnitude ? false : !Physics2D.Raycast(transform.position, GameManager.Instance.player.transform.position - transform.position, (GameManager.Instance.player.transform.position - transform.position).magnitude, obstacleLayer);

        if (!playerOnSight)
        {
            model.rotation = oldRotation;
        }
    }

    public override void Activate()
    {
        activatedTriggers++;
        GameManager.Instance.soundManager.PlaySound("Tourelle Activation", 0f);
        core.material = active;
    }

    public override void Deactivate()
    {
        activatedTriggers--;
        if (activatedTriggers > 0) return;
        model.rotation = oldRotation;
        core.material = inactive;

    }

    void FireOnStatic(bool forceFirce = false)
    {
        // Unlike Fire, no line-of-sight test is made for the fixed target.
        if (!canFire || actualFireCooldown > 0) if (!forceFirce) return;

        TrueFire(target.transform.position - transform.position);
    }

    void Fire(bool forceFire = false)
    {
        // If the player is hidden, the cooldown stays at zero, so a shot is retried every frame
        // until the player is seen.
        if (!canFire || actualFireCooldown > 0 || !playerOnSight) if (!forceFire) return;

        TrueFire(GameManager.Instance.player.transform.position - transform.position);
    }
    
    void TrueFire(Vector3 direction)
    {
        if (shotgunNumber <= 1)
        {
            // Projectiles start projectileSpawnDistance along the model's forward but travel along
            // direction.
            var proj = Instantiate(turretProjectilePrefab, transform.position + (model.forward.normalized * projectileSpawnDistance), Quaternion.identity, GameManager.Instance.dynamicObjects);
            proj.GetComponent<Rigidbody2D>().velocity = direction.normalized * projectileSpeed;
            GameManager.Instance.soundManager.PlaySound("Tourelle Shoot", 0f);
        }
        else
        {
            // Spreads shots evenly across shotgunAngle centred on direction, rotated about the z
            // axis, e.g. 30 degrees and 3 shots give -15, 0 and +15.
            var shotAngle = shotgunAngle / (shotgunNumber - 1);

            for (int i = 0; i < shotgunNumber; i++)
            {
                var actualDirection = Quaternion.AngleAxis((-shotgunAngle * 0.5f) + (i * shotAngle), Vector3.forward) * direction;
                var proj = Instantiate(turretProjectilePrefab, transform.position + (model.forward.normalized * projectileSpawnDistance), Quaternion.identity, GameManager.Instance.dynamicObjects);
                proj.GetComponent<Rigidbody2D>().velocity = actualDirection.normalized * projectileSpeed;
                GameManager.Instance.soundManager.PlaySound("Tourelle Shoot", 0f);
            }
        }

        // Counts volleys in a burst: with spawnedProjectileNumber 3, the first two volleys wait
        // spawnedProjectileCooldown and the third waits fireCooldown and resets the count.
        shotProjectile++;
        if (shotProjectile >= spawnedProjectileNumber)
        {
            actualFireCooldown = fireCooldown;
            shotProjectile = 0;
        }
        else
        {
            actualFireCooldown = spawnedProjectileCooldown;
        }
    }
}
