/*
 * During the spin, horizontal speed follows the joystick scaled by the spin speed. Extra gravity
 * pulls the player down while airborne, and vertical speed is zeroed on the ground. Turning is
 * locked on entry, and turning and movement are released on exit.
 */
using UnityEngine;
using DG.Tweening;

public class GroundedSpinAttackState : StateMachineBehaviour
{

    public SwordBalance MyBalance;
    private Rigidbody2D _rgbd;

    public override void OnStateEnter(
        Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (_rgbd == null)
        {
            _rgbd = animator.gameObject.GetComponent<Rigidbody2D>();
        }

        animator.SetBool("CanTurn", false);


    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        

        // The joystick value is used directly: a centred stick stops horizontal motion, and -1
        // moves left at full spin speed.
        _rgbd.velocity = _rgbd.velocity.WithX(MyBalance.SpinAttackSpeed * animator.GetFloat("Joystick X"));


        if(!animator.GetBool("Grounded"))
        {
            // Adds to the Rigidbody's own gravity, scaled by frame time.
            _rgbd.velocity += Vector2.down * MyBalance.SpinAttackGravity * Time.deltaTime;

        }
        else
        {
            _rgbd.velocity = _rgbd.velocity.WithY(0);
        }

    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetBool("CanTurn", true);
        animator.SetBool("CanMove", true);
    }


}
