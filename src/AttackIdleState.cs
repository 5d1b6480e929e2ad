/*
 * Entering the idle state clears the soft-cancel and attacking flags and allows turning. Any
 * reload parameter at 1 moves to 2. Other values, such as the 4 set for projectile attacks, are
 * left as they are.
 */
using UnityEngine;

public class AttackIdleState : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetBool("CanTurn", true);
        animator.SetBool("SoftCancel", false);
        animator.SetBool("Attacking", false);

        if(animator.GetInteger("XReload") == 1)
        {
            animator.SetInteger("XReload", 2);
        }
        if(animator.GetInteger("YReload") == 1)
        {
            animator.SetInteger("YReload", 2);
        }
        if(animator.GetInteger("BReload") == 1)
        {
            animator.SetInteger("BReload", 2);
        }
    }
}
