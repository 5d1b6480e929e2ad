/*
 * Forwards a Player-tagged trigger entry to the linked Collectable's pickup logic.
 */
using UnityEngine;

public class CollectableCollision : MonoBehaviour
{
    public Collectable myCollectable;

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.tag == "Player")
        {
            myCollectable.PickedUp();
        }
    }
}
