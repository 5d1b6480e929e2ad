/*
 * Launches a jump on state entry. A grounded or coyote-time jump uses the grounded force plus its
 * bonus and consumes the coyote window; otherwise it is an air jump with its own force that spends
 * one AirJumpNumber. Only vertical velocity is replaced. Jumping stays true until exit, and
 * GroundedState reads it to skip coyote time.
 */
using UnityEngine;

public class JumpState : StateMachineBehaviour
{
    private GlobalBalance MyBalance;
    private RunUpgrades _upgrades;
    private Rigidbody2D _rgbd;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (_rgbd == null)
        {
            _rgbd = animator.gameObject.GetComponent<Rigidbody2D>();
            MyBalance = animator.GetComponent<PlayerGlobal>().PlayerBalance;
            _upgrades = animator.GetComponent<PlayerGlobal>().playerUpgrades;
        }

        // Clears JumpInput so the same input cannot start another jump.
        animator.SetBool("JumpInput", false);
        animator.SetBool("CanMove", true);

        if (animator.GetBool("Grounded") || animator.GetFloat("CoyoteTime") > 0f)
        {
            _rgbd.velocity = _rgbd.velocity.WithY(MyBalance.GroundedJumpForce + _upgrades.bonusGroundedJumpForce);
            animator.SetFloat("CoyoteTime", 0f);
            GameManager.Instance.soundManager.PlaySound("Jump", 0f);
        }
        else
        {
            _rgbd.velocity = new Vector2(_rgbd.velocity.x, MyBalance.AirJumpForce + _upgrades.bonusAirJumpForce);
            animator.SetInteger("AirJumpNumber", animator.GetInteger("AirJumpNumber") - 1);
            GameManager.Instance.soundManager.PlaySound("Double Jump", 0f);
        }
        
        animator.SetBool("Jumping", true);
        
        EventManager.TriggerEvent(EventName.EVENT_PLAYER_JUMPED, animator.gameObject);
    }
    
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetBool("Jumping", false);
    }
}
