/*
 * Relays 2D trigger enter and exit by Player-tagged colliders to MyCharacter, which sets MyType
 * when it enables this trigger.
 */
using UnityEngine;

public class CharacterTrigger : MonoBehaviour
{
    public Character MyCharacter;

    public DialogueType MyType;

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if(collider.tag == "Player")
        {
            MyCharacter.EnterTrigger();
        }
    }

    private void OnTriggerExit2D(Collider2D collider)
    {
        if (collider.tag == "Player")
        {
            MyCharacter.ExitTrigger();
        }
    }
}
