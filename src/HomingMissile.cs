/*
 * Launches a projectile along its facing, then after a delay slows it to rest, holds it while it
 * turns toward the player, and finally accelerates it toward the player at a capped speed. Update
 * switches on _state, and _time holds the current phase's deadline. Touching non-platform ground
 * broadcasts a destroyed event and removes the object.
 */
using UnityEngine;

public class HomingMissile : MonoBehaviour
{
    public enum HomingState
    {
        RAISING,
        PAUSE,
        RUSH
    }

    [Header("Raising Phase")]
    public float raisingSpeed;

    public float raisingDecceleration;
    public float deccelerationStartTime;

    [Header("Pause Phase")]
    public float pauseTime;

    public float turnSpeed;

    [Header("Rush Phase")]
    public float rushMaxSpeed;

    public float rushAcceleration;
    /// <summary>
    /// First the moment deceleration begins, then the moment the pause ends; RUSH never reads it.
    /// </summary>
    float _time;
    /// <summary>
    /// Starts as RAISING, the enum's first value.
    /// </summary>
    HomingState _state;
    Rigidbody2D _rgbd;

    // Start is called before the first frame update
    void Start()
    {
        _time = Time.time + deccelerationStartTime;
        _rgbd = GetComponent<Rigidbody2D>();
        _rgbd.velocity = transform.right.XY().normalized * raisingSpeed;
    }

    // Update is called once per frame
    void Update()
    {
        switch (_state)
        {
            
            case HomingState.RAISING:
                if(Time.time >= _time)
                {
                    // Stops instead of decelerating once this frame's step would reach or pass
                    // zero; e.g. speed 0.3, deceleration 20, deltaTime 0.02 gives a step of 0.4,
                    // so it stops.
                    if(_rgbd.velocity.magnitude <= raisingDecceleration * Time.deltaTime)
                    {
                        _rgbd.velocity = Vector2.zero;
                        _state = HomingState.PAUSE;
                        _time = Time.time + pauseTime;
                    }
                    else
                    {
                        // Subtracting along the current direction shrinks speed without changing
                        // heading.
                        _rgbd.velocity -= _rgbd.velocity.normalized * raisingDecceleration * Time.deltaTime;
                    }
                }
                break;
            case HomingState.PAUSE:
                // Turning still runs on the frame the state becomes RUSH.
                if (Time.time >= _time)
                {
                    _state = HomingState.RUSH;
                }
                Quaternion targetRotation = Quaternion.FromToRotation(Vector3.right, GameManager.Instance.player.transform.position - transform.position);
                // Raw 0–360 z angles are compared, so with target 10 and current 350 it steps
                // downward.
                if (Mathf.Abs(targetRotation.eulerAngles.z - transform.eulerAngles.z) <= turnSpeed * Time.deltaTime)
                {
                    transform.rotation = Quaternion.FromToRotation(Vector3.right, GameManager.Instance.player.transform.position - transform.position);
                }
                else if (targetRotation.eulerAngles.z < transform.rotation.eulerAngles.z)
                {
                    transform.eulerAngles -= Vector3.forward * turnSpeed * Time.deltaTime;
                }
                else
                {
                    transform.eulerAngles += Vector3.forward * turnSpeed * Time.deltaTime;
                }
                break;
            case HomingState.RUSH:
                // Existing velocity is kept, so the path bends toward the player rather than
                // snapping.
                _rgbd.velocity += (GameManager.Instance.player.transform.position - transform.position).XY().normalized * rushAcceleration * Time.deltaTime;
                if(_rgbd.velocity.magnitude > rushMaxSpeed)
                {
                    _rgbd.velocity = _rgbd.velocity.normalized * rushMaxSpeed;
                }
                // Facing snaps to the player each frame, independent of the velocity direction.
                transform.rotation = Quaternion.FromToRotation(Vector3.right, GameManager.Instance.player.transform.position - transform.position);
                break;
        }
    }

    void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.gameObject.layer == LayerMask.NameToLayer("Ground") && collider.gameObject.tag != "Plateform")
        {
            EventManager.TriggerEvent(EventName.EVENT_PROJECTILE_DESTROYED, this.gameObject, EnemyID.ENEMY_BIRD, WeaponsName.Open, AttackFlag.OTHERS);
            Destroy(this.gameObject);
        }
    }
}
