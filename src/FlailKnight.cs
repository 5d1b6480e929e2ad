/*
 * Patrols left and right while spinning a set of flail objects around itself. Awake creates one
 * flail object per list entry and starts optional endless yoyo tweens on its size, orbit distance
 * and spin speed. Update turns the knight at walls or ledges, then advances each flail's angle and
 * places it on a circle around its parent. LateUpdate applies the horizontal velocity. Both stop
 * while the Enemy component is frozen, which also halts the flails.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;
using DG.Tweening;

public class FlailKnight : MonoBehaviour
{
    #region References
    public GameObject flailPrefab;
    #endregion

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

    #region Attack
    [TabGroup("Attack")]
    [TableList]
    [SerializeField]
    public List<Flail> flails = new List<Flail>();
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

        for (int i = 0; i < flails.Count; i++)
        {
            var flail = flails[i];

            // A parentIndex of zero or more chains this flail onto an earlier entry's object, so
            // that entry must come before it in the list; a negative index attaches it to the
            // knight.
            flail.flailObject = Instantiate(flailPrefab, transform.position, Quaternion.identity, flail.parentIndex < 0 ? transform : flails[flail.parentIndex].flailObject.transform);
            flail.actualFlailAngle = flail.startingAngle;
            // Dividing by the parent's world x scale makes the flail's world size equal size.x,
            // e.g. size 2 under a parent scaled 4 gives local scale 0.5.
            flail.actualFlailSize = flail.size.x / flail.flailObject.transform.parent.lossyScale.x;
            flail.actualFlailDistance = flail.distance.x;
            flail.actualFlailRotationSpeed = flail.rotationSpeed.x;

            // For size, distance and rotationSpeed, x is the start value, y the value tweened to
            // and z the duration in seconds; a zero z keeps the value at x. SetLink ties each
            // tween to this object's lifetime.
            if (flail.size.z != 0)
                DOTween.To(() => flail.actualFlailSize, (x) => flail.actualFlailSize = x, flail.size.y / flail.flailObject.transform.parent.lossyScale.x, flail.size.z).SetLoops(-1, LoopType.Yoyo).SetLink(gameObject);
            if (flail.distance.z != 0)
                DOTween.To(() => flail.actualFlailDistance, (x) => flail.actualFlailDistance = x, flail.distance.y, flail.distance.z).SetLoops(-1, LoopType.Yoyo).SetLink(gameObject);
            if (flail.rotationSpeed.z != 0)
                DOTween.To(() => flail.actualFlailRotationSpeed, (x) => flail.actualFlailRotationSpeed = x, flail.rotationSpeed.y, flail.rotationSpeed.z).SetLoops(-1, LoopType.Yoyo).SetLink(gameObject);
        }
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

        // Checked after the wall test, so if turning away from a wall leads toward a ledge the
        // knight flips back within the same frame.
        if (!fallsIfPit && !CustomCast(isMovingRight.ToFloat(-1, 1) * Vector2.right + Vector2.down))
        {
            isMovingRight = !isMovingRight;
        }

        #region Flail Update
        for (int i = 0; i < flails.Count; i++)
        {
            var flail = flails[i];

            flail.actualFlailAngle += flail.clockWise.ToFloat(1, -1) * Time.deltaTime * flail.actualFlailRotationSpeed;
            flail.flailObject.transform.localScale = Vector3.one * flail.actualFlailSize;

            // Keeps the angle within 0 to 360 degrees, e.g. 365 becomes 5 and -10 becomes 350.
            if (flail.actualFlailAngle > 360) flail.actualFlailAngle -= 360;
            if (flail.actualFlailAngle < 0) flail.actualFlailAngle += 360;

            // Degrees are converted to radians; at 90 degrees with distance 2 the offset is (0,
            // 2), straight above the parent.
            var offset = new Vector3(Mathf.Cos(flail.actualFlailAngle * Mathf.PI / 180), Mathf.Sin(flail.actualFlailAngle * Mathf.PI / 180), 0).normalized * flail.actualFlailDistance;
            flail.flailObject.transform.position = flail.flailObject.transform.parent.position + offset;
        }
        #endregion
    }

    void LateUpdate()
    {
        if (enemy.isFrozen) return;

        //Movement
        rb.velocity = ((isMovingRight.ToFloat(-1, 1) * Vector2.right) * moveSpeed).WithY(rb.velocity.y);
    }
    #endregion

    /// <summary>
    /// Tests a box half the object's scale, centred one scale-width away along direction, and
    /// reports any obstacle-layer collider other than the knight itself.
    /// </summary>
    bool CustomCast(Vector2 direction)
    {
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
