/*
 * Runs a falling cane attack. Entry locks movement, records the fall start height in PlayerGlobal
 * and the start time, clears the kill flag, and maps CurrentAttackButton (written by AttackState
 * on exit) to an input button name. Each update fires ConditionTrigger when PlayerGlobal reports a
 * kill, clears HoldButton once the button is released, and applies stick steering plus a growing
 * downward push. Exit clears HoldButton and restores movement.
 */
using UnityEngine;

public class CaneAttackState : StateMachineBehaviour
{
    private PlayerGlobal _global;
    private Rigidbody2D _rgbd;
    private float _time;

    public float FallForce = 10;
    public float AirControl = 10;

    /// <summary>
    /// If CurrentAttackButton is not 0, 1 or 2, the name from the previous entry, or this initial
    /// value, is used.
    /// </summary>
    private string _button = "test";

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if(_global == null)
        {
            _global = animator.GetComponent<PlayerGlobal>();
            _rgbd = animator.GetComponent<Rigidbody2D>();
        }

        animator.SetBool("CanMove", false);
        _time = Time.time;
        _global.FallPointY = animator.transform.position.y;
        _global.KilledEnemy = false;

        if(animator.GetInteger("CurrentAttackButton") == 0)
        {
            _button = "X Attack";
        }
        else if(animator.GetInteger("CurrentAttackButton") == 1)
        {
            _button = "Y Attack";
        }
        else if(animator.GetInteger("CurrentAttackButton") == 2)
        {
            _button = "B Attack";
        }

        if(Input.GetButton(_button))
        {
            animator.SetBool("HoldButton", true);
        }
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if(_global.KilledEnemy)
        {
            _global.KilledEnemy = false;
            animator.SetTrigger("ConditionTrigger");
        }

        if(Input.GetButtonUp(_button))
        {
            animator.SetBool("HoldButton", false);
        }

        // Horizontal speed is replaced each update by stick times AirControl, so there is no
        // horizontal momentum during the attack.
        _rgbd.velocity = _rgbd.velocity.WithX(AirControl * animator.GetFloat("Joystick X"));
        // Each update subtracts FallForce times the seconds since entry, not scaled by frame
        // length. For example, with FallForce 10 at 0.5 s in, each update removes 5 from vertical
        // velocity.
        _rgbd.velocity += Vector2.down * FallForce * (Time.time - _time);
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetBool("HoldButton", false);
        animator.SetBool("CanMove", true);
    }
}
