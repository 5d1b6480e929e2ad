/*
 * Gives back movement, turning and dashing by setting CanMove, CanTurn and CanDash when the state
 * exits.
 */
using UnityEngine;

public class EndSpecialState : StateMachineBehaviour
{
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetBool("CanMove", true);
        animator.SetBool("CanTurn", true);
        animator.SetBool("CanDash", true);
    }
}
