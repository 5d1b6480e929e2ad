/*
 * Thrown bomb. It falls under its own gravity until its first collision, then shows its hitbox for
 * 0.05 s. After the cooldown it reports back with its button id and destroys itself. Example: with
 * a cooldown of 1.5 and an explosion at t = 10, the hitbox turns off at 10.05 and the return event
 * fires at 11.5.
 */
using UnityEngine;

public class PlayerBomb : MonoBehaviour
{

	public GameObject ExplosionFX;
	public GameObject MyModel;
	public GameObject MyCollisionBox;
	public PlayerHitbox MyHitbox;

	private float _gravity;
	private float _cooldown;
	private int _buttonID;
	private bool _exploded = false;
	private float _cooldownTime;
	private float _frameTime;
	private Rigidbody2D _rgbd;

	public void Initialize(float gravity, Vector2 pushForce, int direction, float cooldown, int buttonID)
	{
		_rgbd = GetComponent<Rigidbody2D>();
		_gravity = gravity;
		_cooldown = cooldown;
		_buttonID = buttonID;
		_rgbd.velocity = new Vector2(pushForce.x * direction, pushForce.y);
	}

	private void Update()
	{
		if (!_exploded)
		{
			// Gravity is added to the velocity by hand each frame, scaled by deltaTime, and stops
			// once the bomb explodes.
			_rgbd.velocity += Vector2.down * _gravity * Time.deltaTime;
		}
		else
		{
			if (Time.time >= _frameTime)
			{
				MyHitbox.gameObject.SetActive(false);
			}

			if (Time.time >= _cooldownTime + _cooldown)
			{
				EventManager.TriggerEvent(EventName.EVENT_WEAPON_BOMB_BACK, this.gameObject, _buttonID);
				Destroy(this.gameObject);
			}
		}
	}

	private void OnCollisionEnter2D(Collision2D collision)
	{
		// Only the first collision counts; the hidden collision box also stops further contacts.
		if (!_exploded)
		{
			MyModel.SetActive(false);
			MyCollisionBox.SetActive(false);
			MyHitbox.gameObject.SetActive(true);
			_exploded = true;
			_cooldownTime = Time.time;
			_frameTime = Time.time + 0.05f;
			if (ExplosionFX != null)
			{
				Instantiate(ExplosionFX, transform.position, Quaternion.identity);
			}
		}
	}
}
