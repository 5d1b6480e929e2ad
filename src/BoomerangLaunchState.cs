/*
 * Records which attack input started the throw on entry, then throws on exit. At exit it chooses a
 * direction, sets the hitbox's attack flag, spawns the boomerang beside the player and passes it
 * the balance values, the owner transform, the hitbox and the ID.
 */
using UnityEngine;

public class BoomerangLaunchState : StateMachineBehaviour
{
    public BoomerangBalance MyBalance;
    public Vector2 SpawnPoint = new Vector2(2, 0);
    public GameObject Boomerang;

    public HitboxStruct BoomerangHitbox;

    private int _dir;
    private int _ID;
    private AttackFlag attack;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Inputs are checked in X, Y, B order, so the first one set wins. With none set, the flag
        // becomes COMBO and _ID keeps its value from the previous entry.
        if (animator.GetBool("XAttackInput"))
        {
            _ID = 0;
            attack = AttackFlag.PRIMARY;

        }
        else if (animator.GetBool("YAttackInput"))
        {
            _ID = 1;
            attack = AttackFlag.SECONDARY;
        }
        else if (animator.GetBool("BAttackInput"))
        {
            _ID = 2;
            attack = AttackFlag.SECONDARY;

        }
        else
        {
            attack = AttackFlag.COMBO;
        }

    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Facing adds only 0.1, so stick deflection beyond that decides the direction, and a sum
        // of exactly zero counts as right. Example: facing left (-1) with stick 0.05 gives -0.05,
        // so -1.
        _dir = animator.transform.right.x * 0.1 + animator.GetFloat("Joystick X") >= 0 ? 1 : -1;

        HitboxStruct hitbox = BoomerangHitbox;
        // A hitbox configured as COMBO keeps that flag. Any other hitbox gets the flag chosen on
        // entry.
        if(hitbox.MyAttack != AttackFlag.COMBO)
        {
            hitbox.MyAttack = attack;
        }



        // The spawn offset's X is mirrored by facing, and its Y is not.
        GameObject projectileInstance = Instantiate(Boomerang, animator.transform.position + new Vector3(SpawnPoint.x * animator.transform.right.x, SpawnPoint.y, 0), Quaternion.identity);

        PlayerBoomerang boom = projectileInstance.GetComponent<PlayerBoomerang>();

        boom.Initialize(_dir, MyBalance.TravelTime, MyBalance.TravelSpeed, MyBalance.DecelerationRate, MyBalance.AccelerationRate, animator.transform, hitbox, _ID);
    }
}
