/*
 * Writes fixed bool values to animator parameters when its state is entered, on every update, and
 * on exit, using one inspector-set list for each.
 */
using UnityEngine;

public class PlayerBoolParametersState : StateMachineBehaviour
{
    [System.Serializable]
    public struct ParametersAction
    {
        public PlayerBoolParameters Parameter;

        public bool Value;
    }

    public ParametersAction[] OnEnterState;

    public ParametersAction[] OnUpdateState;

    public ParametersAction[] OnExitState;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        foreach (ParametersAction action in OnEnterState)
        {
            // The parameter name is the enum member's name, so each PlayerBoolParameters member
            // must match an animator bool parameter exactly.
            animator.SetBool(action.Parameter.ToString(), action.Value);
        }
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Update entries are rewritten every frame, which keeps a flag pinned while the state
        // runs.
        foreach (ParametersAction action in OnUpdateState)
        {
            animator.SetBool(action.Parameter.ToString(), action.Value);
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        foreach (ParametersAction action in OnExitState)
        {
            animator.SetBool(action.Parameter.ToString(), action.Value);
        }
    }
}
