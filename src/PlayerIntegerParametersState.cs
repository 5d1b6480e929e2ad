/*
 * Changes animator integer parameters when its state starts and ends. Enter actions either set or
 * add, and exit actions always set.
 */
using UnityEngine;

public class PlayerIntegerParametersState : StateMachineBehaviour
{
    public enum IntegerOperation
    {
        Set,
        Add
    }

    [System.Serializable]
    public struct ParametersAction
    {
        public PlayerIntegerParameters Parameter;

        public IntegerOperation Operation;

        public int Value;
    }

    /// <summary>
    /// Enter actions run in array order, so a Set followed by an Add on one parameter adds to the
    /// newly set value.
    /// </summary>
    public ParametersAction[] OnEnterState;

    public ParametersAction[] OnExitState;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        foreach (ParametersAction action in OnEnterState)
        {
            if (action.Operation == IntegerOperation.Set)
            {
                animator.SetInteger(action.Parameter.ToString(), action.Value);
            }
            else if (action.Operation == IntegerOperation.Add)
            {
                // Add reads the current value first, so a parameter at 2 with Value -1 becomes 1.
                animator.SetInteger(action.Parameter.ToString(), animator.GetInteger(action.Parameter.ToString()) + action.Value);
            }
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        foreach (ParametersAction action in OnExitState)
        {
            animator.SetInteger(action.Parameter.ToString(), action.Value);
        }
    }
}
