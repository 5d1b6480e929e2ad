/*
 * On entry, works out the input ID and spawns the projectile at an offset mirrored by facing. It
 * scales the projectile uniformly by Size and sets its velocity with X mirrored by facing. It then
 * passes the hitbox, the boomerang flag and the ID to its PlayerProjectile.
 */
using UnityEngine;

public class ProjectileState : StateMachineBehaviour
{


    public HitboxStruct ProjectileHitbox;
    public GameObject Projectile;
    public Vector2 SpawnPoint;
    public float Size;

    public Vector2 Movement;
    public bool isBoomerang;

    private int _ID;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {

        // With no input set, _ID keeps its value from the previous entry.
        if (animator.GetBool("XAttackInput"))
        {
            _ID = 0;
        }
        else if (animator.GetBool("YAttackInput"))
        {
            _ID = 1;
        }
        else if (animator.GetBool("BAttackInput"))
        {
            _ID = 2;
        }

        GameObject projectileInstance = Instantiate(Projectile, animator.transform.position + new Vector3(SpawnPoint.x * animator.transform.right.x, SpawnPoint.y, 0), animator.transform.rotation);
        // Size replaces the prefab's scale on all three axes.
        projectileInstance.transform.localScale = new Vector3(Size, Size, Size);
        // Example: Movement (10, 2) with transform.right.x at -1 gives velocity (-10, 2).
        projectileInstance.GetComponent<Rigidbody2D>().velocity = new Vector2(animator.transform.right.x * Movement.x, Movement.y);
        PlayerProjectile proj = projectileInstance.GetComponent<PlayerProjectile>();
        proj.MyHitbox.HitboxProperty = ProjectileHitbox;
        proj.isBoomerang = isBoomerang;
        proj._ID = _ID;

    }
}
