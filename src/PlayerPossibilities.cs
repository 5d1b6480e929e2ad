/*
 * Applies a set of allowed actions to the player. It copies each flag onto PlayerInputs, can
 * replace the inventory, and sends inventory show and hide events only when HideInventory changes.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class PlayerPossibilities : MonoBehaviour
{
    private PlayerInputs _inputs;
    private PlayerInventory _inventory;
    private PlayerGlobal _global;

    [ReadOnly] public PossibilitiesStruct Possibilities;

    private void Start()
    {
        _inputs = GetComponent<PlayerInputs>();
        _inventory = GetComponent<PlayerInventory>();
        _global = GetComponent<PlayerGlobal>();

        // Clears the override on the balance asset before the first apply, so the initial call
        // never replaces the inventory that PlayerInventory set up.
        _global.PlayerBalance.Possibilities.OverrideInventory = false;
	    UpdatePossibilities(_global.PlayerBalance.Possibilities);
    }

    public void UpdatePossibilities(PossibilitiesStruct possibilities)
    {
	    if (possibilities.OverrideInventory)
	    {
		    _inventory.ChangeInventory(possibilities.Inventory);
	    }
		
	    _inputs._canPause = possibilities.CanPause;
	    _inputs._canJump = possibilities.CanJump;
	    _inputs._canDash = possibilities.CanDash;
	    _inputs._canSwap = possibilities.CanSwap;
	    _inputs._canXAttack = possibilities.CanXAttack;
	    _inputs._canYAttack = possibilities.CanYAttack;
	    
	    // Compares with the last applied set. Before the first call that set is the default with
	    // HideInventory false, so a first set that hides the inventory sends OFF.
	    if (Possibilities.HideInventory != possibilities.HideInventory)
	    {
			if (possibilities.HideInventory)
			{
				EventManager.TriggerEvent(EventName.EVENT_PLAYER_INVENTORY_OFF, this.gameObject);
			}
			else
			{
				EventManager.TriggerEvent(EventName.EVENT_PLAYER_INVENTORY_ON, this.gameObject);
			}
	    }

	    Possibilities = possibilities;
    }
}
