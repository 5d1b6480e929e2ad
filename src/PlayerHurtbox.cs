/*
 * Sets the animator's Hurt flag on every physics step in which a non-player collider on the HitBox
 * layer overlaps this trigger. Nothing here clears the flag.
 */
using UnityEngine;

public class PlayerHurtbox : MonoBehaviour
{
    public Animator MyAnimator;
    private void OnTriggerStay2D(Collider2D collider)
    {
        if (collider.tag != "Player" && collider.gameObject.layer == LayerMask.NameToLayer("HitBox"))
        {
            MyAnimator.SetBool("Hurt", true);
        }
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.H))
        {
            
        }
    }
}
