/*
 * Patrols by turning at obstacles and, unless fallsIfPit is set, at ledges, while lobbing
 * projectiles at the player whenever the player is in range and in sight. Update runs the
 * direction choice and the attack timer, and LateUpdate applies the horizontal velocity; both stop
 * while the Enemy component is frozen. No Player-tag exception is made, so any collider on
 * obstacleLayer other than itself can turn it around.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class WeirdSkeleton : MonoBehaviour
{
    #region Movement
    [TabGroup("Movement")]
    [Tooltip("The speed at which this monster moves")]
    public float moveSpeed = 5;
    [TabGroup("Movement")]
    [Tooltip("True if the monster must start moving left")]
    public bool startsMovingLeft;
    [TabGroup("Movement")]
    [Tooltip("True if the monster must fall when there's no platform underneath")]
    public bool fallsIfPit;
    [TabGroup("Movement")]
    [Tooltip("The obstacle layer to check for movement")]
    public LayerMask obstacleLayer;
    #endregion

    #region Attack
    [TabGroup("Attack")]
    [Tooltip("The cooldown between two shots (in seconds)")]
    public float fireCooldown;
    [TabGroup("Attack")]
    [Tooltip("The upward initial force of the projectile")]
    public float upwardsFireForce;
    [TabGroup("Attack")]
    [Tooltip("The forward initial force of the projectile")]
    public float forwardFireForce;
    [TabGroup("Attack")]
    [Tooltip("The offset of the projectile")]
    public Vector2 projectileSpawnOffset;
    [TabGroup("Attack")]
    public LayerMask attackObstacleLayer;
    [TabGroup("Attack")]
    public float maxRange = 12;
    #endregion

    #region References
    public GameObject bonePrefab;
    #endregion

    Enemy enemy;
    Rigidbody2D rb;

    #region Debug
    [ReadOnly]
    [FoldoutGroup("Debug")]
    bool isMovingRight;
    [ReadOnly]
    [FoldoutGroup("Debug")]
    public bool playerOnSight;
    [ReadOnly]
    [FoldoutGroup("Debug")]
    public float actualFireCooldown;
    #endregion

    #region Unity Loop
    void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        enemy = GetComponent<Enemy>();
        isMovingRight = !startsMovingLeft;
    }

    // Update is called once per frame
    void Update()
    {
        if (enemy.isFrozen) return;

        MovementUpdate();
        AttackUpdate();
    }

    void MovementUpdate()
    {
        if (CustomCast(isMovingRight.ToFloat(-1, 1) * Vector2.right))
        {
            isMovingRight = !isMovingRight;
        }

        // Uses the direction the wall check may just have flipped, so a wall with a ledge behind
        // it flips twice in one frame and the heading stays the same.
        if (!fallsIfPit && !CustomCast(isMovingRight.ToFloat(-1, 1) * Vector2.right + Vector2.down))
        {
            isMovingRight = !isMovingRight;
        }
    }

    void AttackUpdate()
    {
        // Clamped at zero, so once the cooldown expires a shot is attempted every frame.
        actualFireCooldown = Mathf.Max(0, actualFireCooldown - Time.deltaTime);

        if (actualFireCooldown <= 0)
        {
            Fire();
        }
    }

    void Fire()
    {
        // The player counts as in sight only within maxRange and with no attackObstacleLayer
        // collider on the straight line to them.
        playerOnSight = maxRange < (GameManager.Instance.player.transform.position - transform.position).magnitude ? false : !Physics2D.Raycast(transform.position, GameManager.Instance.player.transform.position - transform.position, (GameManager.Instance.player.transform.position - transform.position).magnitude, attackObstacleLayer);

        if (!playerOnSight)
        {
            return;
        }

        // The cooldown restarts only after a shot, so a hidden player does not delay the next
        // attempt.
        actualFireCooldown = fireCooldown;
        bool isGoingRight = transform.position.x < GameManager.Instance.player.transform.position.x;

        // The x offset is mirrored by the side the player is on, while the y offset is used as is.
        Vector2 spawnPosition = transform.position + new Vector3(isGoingRight.ToFloat(-1, 1) * projectileSpawnOffset.x, projectileSpawnOffset.y, 0);

        var bone = Instantiate(bonePrefab, spawnPosition, Quaternion.identity, GameManager.Instance.dynamicObjects);
        // Both values are set directly as the starting velocity, not applied through AddForce: the
        // horizontal part is signed by the same side test, and the vertical part is
        // upwardsFireForce.
        bone.GetComponent<Rigidbody2D>().velocity = isGoingRight.ToFloat(-1, 1) * Vector2.right * forwardFireForce + Vector2.up * upwardsFireForce;

    }

    void LateUpdate()
    {
        if (enemy.isFrozen) return;

        //Movement
        rb.velocity = ((isMovingRight.ToFloat(-1, 1) * Vector2.right) * moveSpeed).WithY(rb.velocity.y);
    }
    #endregion

    bool CustomCast(Vector2 direction)
    {
        // Probes a box half the object's scale, one scale-width away along direction; any hit
        // other than this object counts.
        var hit = Physics2D.OverlapBoxAll(rb.position + direction * transform.lossyScale.x, transform.lossyScale * 0.5f, 0, obstacleLayer);

        var res = false;

        foreach (var col in hit) // On vérifie ce qu'on a toucher
        {
            if (col.gameObject != gameObject)
            {
                res = true;
            }
        }

        return res;
    }
}
