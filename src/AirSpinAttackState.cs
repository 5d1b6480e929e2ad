/*
 * Caches the Rigidbody2D and ground-check transform, re-enables movement, spawns the jump effect
 * at the ground check, and sets the vertical velocity to the balance's spin-attack jump value.
 */
using UnityEngine;

public class AirSpinAttackState : StateMachineBehaviour
{

    public SwordBalance MyBalance;
    public GameObject JumpFX;
    private Rigidbody2D _rgbd;
    private Transform FXPosition;

    public override void OnStateEnter(
        Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (_rgbd == null)
        {
            _rgbd = animator.gameObject.GetComponent<Rigidbody2D>();
        }

        if (FXPosition == null)
        {
            FXPosition = animator.GetComponent<PlayerGlobal>().Groundcheck;
        }

        animator.SetBool("CanMove", true);

        Instantiate(JumpFX, FXPosition.position, Quaternion.identity);

        // Only Y is replaced, so any horizontal momentum carries into the spin.
        _rgbd.velocity = _rgbd.velocity.WithY(MyBalance.SpinAttackJump);


    }

}
