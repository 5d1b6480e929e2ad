/*
 * Fires the animator's nextRoom trigger when the player's collision box enters this trigger. The
 * collision box is identified by its layer, its tag and its PlayerCollisionBox component.
 */
using UnityEngine;

public class TutorialTrigger : MonoBehaviour
{
    public Animator myAnimator;

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.gameObject.layer == LayerMask.NameToLayer("CollisionBox") &&
            collider.gameObject.tag == "Player")
        {
            if (collider.gameObject.GetComponent<PlayerCollisionBox>())
            {
                myAnimator.SetTrigger("nextRoom");
            }
        }
    }
}
