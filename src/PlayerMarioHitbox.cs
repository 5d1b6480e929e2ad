/*
 * Stomp attack: when an enemy hurtbox enters this trigger while the enemy is lower than the
 * player's body and the player is not rising, the player bounces up with marioJumpForce and the
 * enemy takes 1 damage.
 */
using UnityEngine;

public class PlayerMarioHitbox : PlayerHitbox
{
	public Rigidbody2D rigibody;
	public PlayerGlobal global;

	private void OnTriggerEnter2D(Collider2D collider)
	{
		if (collider.gameObject.layer == LayerMask.NameToLayer("HurtBox") && collider.tag == "Enemy")
		{
			if ((collider.transform.position - rigibody.transform.position).y < 0f)
			{
				if (rigibody.velocity.y <= 0)
				{
					rigibody.SetVelocityY(global.PlayerBalance.marioJumpForce);
					collider.gameObject.GetComponentInParent<Enemy>().TakeDamage(1f, WeaponsName.Open, AttackFlag.OTHERS, false);
				}
			}
		}
	}
}
