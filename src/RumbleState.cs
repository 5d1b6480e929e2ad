using Sirenix.OdinInspector;
using UnityEngine;

/// <summary>
/// Starts a named rumble on entering the state. With hasDuration the rumble manager gets the
/// duration; otherwise it gets -1 and the rumble is stopped by name on exit.
/// </summary>
public class RumbleState : StateMachineBehaviour
{
    public string rumbleName;
    public Vector2 rumbleValue;
    public bool hasDuration;

    [ShowIf("hasDuration", true)]
    public float duration;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        GameManager.Instance.rumbleManager.DoRumble(rumbleName, rumbleValue, hasDuration ? duration: -1);
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (!hasDuration)
        {
            GameManager.Instance.rumbleManager.KillRumble(rumbleName);
        }
    }
}
