/*
 * Turns contact between a player hitbox and the linked Enemy into effects on that Enemy. Both
 * trigger callbacks accept only colliders on the HitBox layer that are tagged Player and carry a
 * PlayerHitbox. Entry applies the one-off effects, damage and freeze. Each physics step of overlap
 * applies the continuous ones: attract, drag and knockback. Each flag is tested on its own against
 * the HitboxType bit mask, so one hitbox can cause several effects at once.
 */
using UnityEngine;

public class EnemyHurtbox : MonoBehaviour
{
    public Enemy enemy;
    // Start is called before the first frame update
    void Awake()
    {
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.gameObject.layer == LayerMask.NameToLayer("HitBox"))
        {
            switch (collider.tag)
            {
                case "Player":
                    PlayerHitbox hitBox = collider.GetComponent<PlayerHitbox>();
                    if (hitBox == null) return;
                    HitBoxDetectedEnter(hitBox);
                    break;
                default: break;

            }
        }
    }

    void OnTriggerStay2D(Collider2D collider)
    {
        if (collider.gameObject.layer == LayerMask.NameToLayer("HitBox"))
        {
            switch (collider.tag)
            {
                case "Player":
                    PlayerHitbox hitBox = collider.GetComponent<PlayerHitbox>();
                    if (hitBox == null) return;
                    HitBoxDetectedStay(hitBox);
                    break;
                default: break;

            }
        }
    }

    void HitBoxDetectedEnter(PlayerHitbox playerHitbox)
    {
        if (Bitwise.Contains((int)playerHitbox.HitboxProperty.HitboxType, (int)HitboxFlag.DAMAGE))
        {
            // Damage is applied only on entry. TakeDamage returns 0 and changes nothing while the
            // enemy is still invincible from an earlier hit.
            enemy.TakeDamage(playerHitbox.HitboxProperty.DamageValue, playerHitbox.HitboxProperty.MyWeapon, playerHitbox.HitboxProperty.MyAttack);
        }

        if (Bitwise.Contains((int)playerHitbox.HitboxProperty.HitboxType, (int)HitboxFlag.FREEZE))
        {
            enemy.Freeze();
        }
    }

    void HitBoxDetectedStay(PlayerHitbox playerHitbox)
    {
            if (Bitwise.Contains((int)playerHitbox.HitboxProperty.HitboxType, (int)HitboxFlag.ATTRACT)) // monsters toward the player
            {
                enemy.BeAttracted(GameManager.Instance.player.transform, playerHitbox.HitboxProperty.AttractForce);
            }
            
            if (Bitwise.Contains((int)playerHitbox.HitboxProperty.HitboxType, (int)HitboxFlag.DRAG)) // monsters toward the hitbox attach point
            {
                enemy.BeAttracted(playerHitbox.transform, playerHitbox.HitboxProperty.DragForce);
            }

            if (Bitwise.Contains((int)playerHitbox.HitboxProperty.HitboxType, (int)HitboxFlag.KNOCKBACK))
            {
                // The direction is multiplied by the hitbox's right.x, so a hitbox facing left
                // (right.x = -1) flips it: (1, 0.5) becomes (-1, -0.5). BeKnockedBack then
                // normalizes it.
                enemy.BeKnockedBack(playerHitbox.HitboxProperty.KnockbackForce, playerHitbox.HitboxProperty.KnockbackDirection * playerHitbox.transform.right.x);
            }
    }
}
