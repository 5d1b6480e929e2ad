/*
 * Sets the animator's Landing flag when this trigger touches anything not tagged Pickup, Character
 * or Enemy and not on the Obstacle layer.
 */
using UnityEngine;

public class PlayerStaffCollision : MonoBehaviour
{
    public Animator animator;

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.tag != "Pickup" && collider.tag != "Character" && collider.tag != "Enemy" && collider.gameObject.layer != LayerMask.NameToLayer("Obstacle"))
        {
            animator.SetBool("Landing", true);
        }
    }
}
