/*
 * Receives hits for its Generator: a HitBox-layer collider tagged Player, carrying a PlayerHitbox
 * whose type passes the DAMAGE test, destroys the linked generator.
 */
using UnityEngine;

/// <summary>
/// L'instance avec laquelle le générateur reçoit des dégats
/// </summary>
public class GeneratorHurtbox : MonoBehaviour
{
    public Generator _generator;

    #region Trigger

    /// <summary>
    /// Trigger qui recoit les coups
    /// </summary>
    /// <param name="collider">Collision reçue</param>
    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.gameObject.layer == LayerMask.NameToLayer("HitBox"))
        {
            // Only the Player tag is handled; other tags on the HitBox layer fall through with no
            // effect.
            switch (collider.tag)
            {
                #region Player

                case "Player":
                    PlayerHitbox playerHitbox = collider.GetComponent<PlayerHitbox>();
                    if (playerHitbox == null)
                    {
                        // A Player-tagged collider without a PlayerHitbox is ignored.
                        return;
                    }

                    // HitboxType and DAMAGE are passed to Bitwise.Contains as ints, and on a true
                    // result the hitbox's weapon and attack go to DestroyMe.
                    if (Bitwise.Contains((int)playerHitbox.HitboxProperty.HitboxType, (int)HitboxFlag.DAMAGE))
                    {
                        _generator.DestroyMe(playerHitbox.HitboxProperty.MyWeapon, playerHitbox.HitboxProperty.MyAttack);
                    }
                    break;

                    #endregion
            }
        }
    }
    #endregion
}
