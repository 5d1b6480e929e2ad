/*
 * Applies hurt knockback. Entering clears Hurt, removes move, turn, jump, attack and dash
 * permissions, turns on both cancel flags and raises the player-hurt event. Every update then sets
 * velocity to the balance knockback, pushed opposite the facing direction, and exit restores the
 * permissions and clears the cancels.
 */
using DG.Tweening;
using UnityEngine;

public class HurtState : StateMachineBehaviour
{
    private GlobalBalance MyBalance;
    private Rigidbody2D _rgbd;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if(_rgbd == null)
        {
            _rgbd = animator.gameObject.GetComponent<Rigidbody2D>();
            MyBalance = animator.GetComponent<PlayerGlobal>().PlayerBalance;
        }
        animator.SetBool("Hurt", false);
        animator.SetBool("CanMove", false);
        animator.SetBool("CanTurn", false);
        animator.SetBool("CanJump", false);
        animator.SetBool("CanAttack", false);
        animator.SetBool("CanDash", false);
        animator.SetBool("SoftCancel", true);
        animator.SetBool("HardCancel", true);
        
        EventManager.TriggerEvent(EventName.EVENT_PLAYER_HURT, animator.gameObject);
    }

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Velocity is reset to the same value every frame. With knockback (4, 6) and facing right
        // (right.x = 1), the player moves at (-4, 6) for the whole state.
        _rgbd.velocity = new Vector2(MyBalance.HurtKnockback.x * animator.transform.right.x * -1, MyBalance.HurtKnockback.y);
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetBool("CanMove", true);
        animator.SetBool("CanTurn", true);
        animator.SetBool("CanJump", true);
        animator.SetBool("CanAttack", true);
        animator.SetBool("CanDash", true);
        animator.SetBool("SoftCancel", false);
        animator.SetBool("HardCancel", false);
    }
}
