/*
 * Drives ground movement. Each update sets horizontal velocity from the Joystick X parameter times
 * ground speed plus the upgrade bonus, and publishes a GroundSpeed value for animation. Entering
 * clears Landing, and leaving without a jump grants coyote time for a late jump.
 */
using UnityEngine;

public class GroundedState : StateMachineBehaviour
{
    private GlobalBalance MyBalance;
    private RunUpgrades _upgrade;
    private Rigidbody2D _rgbd;
    private PlayerInventory _inventory;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (_rgbd == null)
        {
            _rgbd = animator.gameObject.GetComponent<Rigidbody2D>();
            MyBalance = animator.GetComponent<PlayerGlobal>().PlayerBalance;
            _upgrade = animator.GetComponent<PlayerGlobal>().playerUpgrades;
        }
        if(_inventory == null)
        {
            _inventory = animator.gameObject.GetComponent<PlayerInventory>();
        }
        animator.SetBool("Landing", false);
    }

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _rgbd.velocity = _rgbd.velocity.WithX(animator.GetFloat("Joystick X") * (MyBalance.GroundSpeed + _upgrade.bonusGroundSpeed));
        animator.SetFloat("GroundSpeed", Mathf.Abs(animator.GetFloat("Joystick X") * (MyBalance.GroundSpeed + _upgrade.bonusGroundSpeed)));
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Only a non-jump exit, such as walking off a ledge, arms coyote time; GroundCheck turns
        // the value into a timed window.
        if (!animator.GetBool("Jumping"))
        {
            animator.SetFloat("CoyoteTime", MyBalance.CoyoteTime); //coyote time
        }
    }

}
