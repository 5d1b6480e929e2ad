using UnityEngine;

/// <summary>
/// Raises the player FX-cancel event with the player object once per pass through the state: on
/// entry by default, or on exit when onExit is set.
/// </summary>
public class CancelFXState : StateMachineBehaviour
{
    public bool onExit;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if(!onExit)
        {
            EventManager.TriggerEvent(EventName.EVENT_PLAYER_FXCANCEL, animator.gameObject);
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if(onExit)
        {
            EventManager.TriggerEvent(EventName.EVENT_PLAYER_FXCANCEL, animator.gameObject);
        }
    }
}
