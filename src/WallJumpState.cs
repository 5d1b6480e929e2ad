/*
 * Pushes the player away from a wall. Entry reads wallGrind and flips its sign to get the push
 * direction, then sets horizontal speed plus air-jump vertical speed. Each update holds that
 * horizontal speed, keeps CanMove off and applies balance gravity by hand, clamping fall speed
 * when the cap is on. Exit clears Jumping and returns control.
 */
using UnityEngine;

public class WallJumpState : StateMachineBehaviour
{
    private GlobalBalance _myBalance;
    private RunUpgrades _upgrades;
    private Rigidbody2D _rgbd;
    private int dir;
    
    public float horizontalMovement = 10;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (_rgbd == null)
        {
            _rgbd = animator.gameObject.GetComponent<Rigidbody2D>();
            _myBalance = animator.GetComponent<PlayerGlobal>().PlayerBalance;
            _upgrades = animator.GetComponent<PlayerGlobal>().playerUpgrades;
        }

        animator.SetBool("JumpInput", false);
        animator.SetBool("CanMove", false);
        animator.SetBool("Jumping", true);
        
        GameManager.Instance.soundManager.PlaySound("Double Jump", 0f);

        // With wallGrind 1 the direction is -1, so a horizontalMovement of 10 gives an x velocity
        // of -10.
        dir = animator.GetInteger("wallGrind") * -1;
        _rgbd.velocity = new Vector2(dir * horizontalMovement, _myBalance.AirJumpForce + _upgrades.bonusAirJumpForce);
        
        EventManager.TriggerEvent(EventName.EVENT_PLAYER_JUMPED, animator.gameObject);
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetBool("CanMove", false);
        _rgbd.velocity = _rgbd.velocity.WithX(dir * horizontalMovement);
        
        // Once the fall is faster than the cap, speed is held at the cap instead of gaining more
        // gravity.
        if (_myBalance.IsGravityCapped && _rgbd.velocity.y < -_myBalance.GravityCapValue)
        {
            _rgbd.velocity = _rgbd.velocity.WithY(-_myBalance.GravityCapValue);
        }
        else
        {
            _rgbd.velocity += Vector2.down * _myBalance.Gravity * Time.deltaTime;
        }
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetBool("Jumping", false);
        animator.SetBool("CanMove", true);
    }

}
