/*
 * Reacts to an object tagged Player entering or leaving this trigger. While the player is inside,
 * the ToActive object is shown if HasPanel is set. On entry, the Possibilities value is also
 * pushed to the player's PlayerPossibilities when IsPossibilities is set.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class ActivateOnTrigger : MonoBehaviour
{
    [ShowIf("HasPanel", true)] 
    public GameObject ToActive;
    
    public bool IsPossibilities;

    [ShowIf("IsPossibilities", true)]
    public PossibilitiesStruct Possibilities;

    public bool HasPanel = true;

    void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.tag == "Player")
        {
            if (HasPanel)
            {
                ToActive.SetActive(true);
            }

            if (IsPossibilities)
            {
                collider.GetComponent<PlayerCollisionBox>().MyPlayerPossibilities.UpdatePossibilities(Possibilities);
            }
        }
    }
    void OnTriggerExit2D(Collider2D collider)
    {
        if (collider.tag == "Player" && HasPanel)
        {
            ToActive.SetActive(false);
        }
    }
}
