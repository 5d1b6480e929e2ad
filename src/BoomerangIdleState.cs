using UnityEngine;

/// <summary>
/// Sets the Idle animator parameter on entering the state; nothing here clears it.
/// </summary>
public class BoomerangIdleState : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetBool("Idle", true);
    }
}
