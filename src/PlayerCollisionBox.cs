/*
 * Tracks what the player's trigger box overlaps. Entering a "Pickup" stores its PickupWeaponScript
 * as currentPickup. Entering a "Character" either sets the talk target, for button dialogue, or
 * calls Surprised, for trigger dialogue. Leaving clears the pickup only if it is the stored one,
 * and clears the talk target for button dialogue.
 */
using UnityEngine;

public class PlayerCollisionBox : MonoBehaviour {
    

    public PlayerGlobal MyPlayerGlobal;
    public PlayerInputs MyPlayerInputs;
    public PlayerPossibilities MyPlayerPossibilities;

	[HideInInspector]
	public PickupWeaponScript currentPickup;

	private void OnTriggerEnter2D(Collider2D collider)
	{
		if (collider.tag == "Pickup")
        {
			// The latest pickup entered replaces the previous one.
			currentPickup = collider.gameObject.GetComponentInParent<PickupWeaponScript> ();
        } else if (collider.tag == "Character")
        {
            CharacterTrigger trigger = collider.gameObject.GetComponent<CharacterTrigger>();
            if(trigger.MyType == DialogueType.ON_BUTTON)
            {
                MyPlayerInputs.TalkTarget = trigger.MyCharacter;
            } else if(trigger.MyType == DialogueType.ON_TRIGGER)
            {
                MyPlayerGlobal.Surprised();
            }
        }
	}

	private void OnTriggerExit2D(Collider2D collider)
	{
		if (collider.tag == "Pickup") 
        {
			// The comparison keeps a newer pickup when an older overlapping one is left.
			if(collider.gameObject.GetComponentInParent<PickupWeaponScript>() == currentPickup)
			{
				currentPickup = null;
			}
		} else if (collider.tag == "Character")
        {
           CharacterTrigger trigger = collider.gameObject.GetComponent<CharacterTrigger>();
            if(trigger.MyType == DialogueType.ON_BUTTON)
            {
                // Clears the talk target whichever button-dialogue character is left.
                MyPlayerInputs.TalkTarget = null;
            }
        }
    }
}
