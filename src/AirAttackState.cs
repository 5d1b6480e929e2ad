/*
 * On entering the state, if DoCheck is off or the animator says the player is not grounded, this
 * lowers the attack counter of the first pressed button, checked in X, Y, B order. It then clears
 * all three attack input flags in every case.
 */
using UnityEngine;

public class AirAttackState : StateMachineBehaviour
{
    public bool DoCheck = true;

    public override void OnStateEnter(Animator animator,
     AnimatorStateInfo stateInfo, int layerIndex)
    {
        // With DoCheck false the grounded test is skipped, so the counter is spent even on the
        // ground.
        if(!DoCheck || !animator.GetBool("Grounded"))
        {
            if(animator.GetBool("XAttackInput"))
            {
                animator.SetInteger("XAttackNumber", animator.GetInteger("XAttackNumber") - 1);
            }
            else if(animator.GetBool("YAttackInput"))
            {
                animator.SetInteger("YAttackNumber", animator.GetInteger("YAttackNumber") - 1);
            }
            else if(animator.GetBool("BAttackInput"))
            {
                animator.SetInteger("BAttackNumber", animator.GetInteger("BAttackNumber") - 1);
            }
        }
        animator.SetBool("XAttackInput", false);
        animator.SetBool("YAttackInput", false);
        animator.SetBool("BAttackInput", false);
    }
}
