/*
 * Thrown boomerang. It flies straight at travelSpeed for travelTime, then slows along x until it
 * stops or reverses, and then speeds toward the target until it is caught. It announces its button
 * id and destroys itself when it gets within one frame's step of the target, or when it touches
 * the player's CollisionBox after turning back. The boomerang special event freezes it for an
 * animation, and it goes straight into the return phase once the animator reports Idle.
 */
using UnityEngine;

public class PlayerBoomerang : MonoBehaviour
{
	public PlayerHitbox MyHitbox;

	public Transform Model;
	public Animator myAnimator;
	private int _direction;
	private float _travelTime = 2f;
	private float _travelSpeed;
	private float _decelerationRate;
	private float _accelerationRate;
	private Transform _target;
	private bool _decelerating = true;
	private int _buttonID;
	private float _timeStamp;
	private Rigidbody2D _rgbd;
	private bool _special;

	// Start is called before the first frame update
	void Start()
	{
	}

	public void Initialize(int direction, float travelTime, float travelSpeed, float decelerationRate,
		float accelerationRate, Transform target, HitboxStruct hitboxProperty, int buttonID)
	{
		_rgbd = GetComponent<Rigidbody2D>();
		_timeStamp = Time.time;
		EventManager.StartListening(EventName.EVENT_WEAPON_BOOMERANG_SPECIAL, Special);
		this._direction = direction;
		this._travelTime = travelTime;
		this._travelSpeed = travelSpeed;
		this._decelerationRate = decelerationRate;
		this._accelerationRate = accelerationRate;
		this._target = target;
		this._buttonID = buttonID;
		// The model is mirrored by the sign of direction.
		Model.localScale = new Vector3(_direction, 1f, 1f);
		MyHitbox.HitboxProperty = hitboxProperty;
		_rgbd.velocity = new Vector2(_direction * _travelSpeed, 0f);
	}

	// Update is called once per frame
	void Update()
	{
		if (!_special)
		{
			if (Time.time >= _timeStamp + _travelTime)
			{
				if (_decelerating)
				{
					// Each frame removes decelerationRate times deltaTime from the speed in the
					// throw direction. Example: direction -1, speed 10 and rate 20 turn back after
					// about 0.5 s.
					_rgbd.velocity = _rgbd.velocity.WithRelativeX(_direction * -1 * _decelerationRate * Time.deltaTime);
					if (_rgbd.velocity.x * _direction <= 0f)
					{
						_decelerating = false;
					}
				}
				else
				{
					// Speed grows by accelerationRate per second, and the velocity points straight
					// at the target each frame.
					float newVelocity = _rgbd.velocity.magnitude + (_accelerationRate * Time.deltaTime);
					Vector2 toTargetVector = (Vector2)(_target.position - transform.position);
					// If the target is closer than this frame's step, the boomerang counts as
					// caught instead of overshooting.
					if (toTargetVector.magnitude >= newVelocity * Time.deltaTime)
					{
						_rgbd.velocity = newVelocity * toTargetVector.normalized;
					}
					else
					{
						BoomerangIsBack();
					}
				}
			}
		}
		else
		{
			if (myAnimator.GetBool("Idle"))
			{
				_special = false;
				// After the special, travel time is zero and deceleration is skipped, so homing
				// starts on the next frame.
				_travelTime = 0;
				_decelerating = false;
			}
		}		
	}
	
	

	private void OnTriggerEnter2D(Collider2D collider)
	{
		// While the boomerang is still flying out or slowing down, touching the player does not
		// catch it.
		if (collider.tag == "Player" && !_decelerating && collider.gameObject.layer == LayerMask.NameToLayer("CollisionBox"))
		{
			BoomerangIsBack();
		}
	}

	private void BoomerangIsBack()
	{
		EventManager.TriggerEvent(EventName.EVENT_WEAPON_BOOMERANG_BACK, this.gameObject, _buttonID);
		Destroy(this.gameObject);
	}

	/// <summary>
	/// Every boomerang that is listening reacts. The second event parameter is the animator trigger
	/// name.
	/// </summary>
	private void Special(object[] parameters)
	{
		_special = true;
		_rgbd.velocity = Vector2.zero;
		myAnimator.SetTrigger((string) parameters[1]);
		myAnimator.SetBool("Idle", false);
	}

	private void OnDestroy()
	{
		EventManager.StopListening(EventName.EVENT_WEAPON_BOOMERANG_SPECIAL, Special);
	}
}
