/*
 * Walks horizontally at moveSpeed. It reverses when an obstacle-layer collider sits ahead or,
 * unless fallsIfPit is set, when no ground lies diagonally ahead and below. Update picks the
 * direction, LateUpdate applies it with the current vertical velocity passed through WithY, and
 * both skip while the Enemy component is frozen.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class MarioKoopa : MonoBehaviour
{
    #region Movement
    [TabGroup("Movement")]
    public float moveSpeed = 5;
    [TabGroup("Movement")]
    public bool startsMovingRight;
    [TabGroup("Movement")]
    public bool fallsIfPit;
    [TabGroup("Movement")]

    public LayerMask obstacleLayer;
    #endregion

    Enemy enemy;
    Rigidbody2D rb;

    #region Debug
    [ReadOnly]
    [FoldoutGroup("Debug")]
    bool isMovingRight;
    #endregion

    #region Unity Loop
    void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        enemy = GetComponent<Enemy>();
        isMovingRight = startsMovingRight;
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (enemy.isFrozen) return;

        if (CustomCast(isMovingRight.ToFloat(-1, 1) * Vector2.right))
        {
            isMovingRight = !isMovingRight;
        }

        // Uses the direction the wall check may just have flipped.
        if (!fallsIfPit && !CustomCast(isMovingRight.ToFloat(-1, 1) * Vector2.right + Vector2.down))
        {
            isMovingRight = !isMovingRight;
        }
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
        var hit = Physics2D.OverlapBoxAll(rb.position + direction * transform.lossyScale.x, transform.lossyScale * 0.5f, 0, obstacleLayer);

        var res = false;

        foreach (var col in hit) // On vérifie ce qu'on a toucher
        {
            // Player-tagged colliders are ignored, so the player never makes this walker turn
            // around and never counts as ground for the ledge check.
            if (col.gameObject != gameObject && col.tag != "Player")
            {
                res = true;
            }
        }

        return res;
    }
}
