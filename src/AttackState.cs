/*
 * On entry this sets turning permission and marks the player as attacking. It records which attack
 * button started the state (0 X, 1 Y, 2 B, -1 none) and sets that button's reload parameter to 4
 * for projectiles or 1 otherwise. It also publishes the weapon as ComboWeapon and handles the
 * combo flags. On exit the recorded button goes to CurrentAttackButton, which CaneAttackState
 * reads, and Attacking is cleared.
 */
using UnityEngine;

public class AttackState : StateMachineBehaviour
{
    public WeaponAttacks weapon;
    public bool CanTurnDuringAttack = true;

    public bool canCombo;
    public bool isCombo;
    public bool isProjectile;

    /// <summary>
    /// The button is held from enter to exit because the input flags can change during the state.
    /// It is reset to -1 on every entry, so a state entered without attack input reports -1.
    /// </summary>
    private int _button = -1;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if(!CanTurnDuringAttack)
        {
            animator.SetBool("CanTurn", false);
        }
        else
        {
            animator.SetBool("CanTurn", true);
        }

        animator.SetBool("Attacking", true);

        _button = -1;
        if(animator.GetBool("XAttackInput"))
        {
            _button = 0;
            animator.SetInteger("XReload", isProjectile ? 4 : 1);
        }
        else if(animator.GetBool("YAttackInput"))
        {
            _button = 1;
            animator.SetInteger("YReload", isProjectile ? 4 : 1);
        }
        else if(animator.GetBool("BAttackInput"))
        {
            _button = 2;
            animator.SetInteger("BReload", isProjectile ? 4 : 1);
        }

        animator.SetInteger("ComboWeapon", (int)weapon);

        // A combo state consumes the Combo flag and raises the combo-started event with the player
        // object.
        if(isCombo)
        {
            animator.SetBool("Combo", false);
            EventManager.TriggerEvent(EventName.EVENT_WEAPON_COMBO_STARTED, animator.gameObject);
        }

        if(canCombo)
        {
            animator.SetTrigger("SetCombo");
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetInteger("CurrentAttackButton", _button);
        animator.SetBool("Attacking", false);
    }
}
