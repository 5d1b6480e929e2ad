/*
 * Clears the Hurt flag when the intangible state ends.
 */
using UnityEngine;

public class IntangibleState : StateMachineBehaviour
{
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetBool("Hurt", false);
    }
}
