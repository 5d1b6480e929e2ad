/*
 * On entry, raises the boomerang special event with the animator's object and the selected
 * special's enum name as a string.
 */
using UnityEngine;

public class TriggerBoomerangState : StateMachineBehaviour
{
    public enum BoomerangSpecialsAvailable
    {
        Sword,
        Spear
    }

    public BoomerangSpecialsAvailable specialToTrigger;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {

        // ToString sends the member name, so renaming an enum member changes the value listeners
        // receive.
        EventManager.TriggerEvent(EventName.EVENT_WEAPON_BOOMERANG_SPECIAL, animator.gameObject, specialToTrigger.ToString());
        
    }


}
