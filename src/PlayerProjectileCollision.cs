/*
 * Destroys the master projectile object when this trigger touches a Ground-layer collider that is
 * tagged neither Player nor Plateform.
 */
using UnityEngine;

public class PlayerProjectileCollision : MonoBehaviour
{
    public GameObject master;

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.tag != "Player" && collider.tag != "Plateform" && collider.gameObject.layer == LayerMask.NameToLayer("Ground"))
        {
            Destroy(master);
        }
    }
}
