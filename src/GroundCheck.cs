/*
 * Runs the player's per-frame ground test, coyote timer, dash cooldown and three attack reload
 * timers. In the air, a box overlap at the Groundcheck transform while not rising counts as a
 * landing; on the ground, the same overlap only refreshes Grounded. Coyote time is read from the
 * CoyoteTime parameter, which GroundedState sets on exit and JumpState clears. Each of the X, Y
 * and B reload parameters steps through a small cycle whose progress is published to PlayerGlobal.
 */
using UnityEngine;

public class GroundCheck : StateMachineBehaviour
{
    private GlobalBalance MyBalance;
    private RunUpgrades _upgrades;

    public LayerMask Ground;
    
    private float _Xtime;
    
    private float _Ytime;

    private float _Btime;
    
    private float _coyoteTime;
    private bool _coyoteOn;

    private Rigidbody2D _rgbd;

    private Transform GroundCheckTransform;
    private PlayerGlobal _global;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (GroundCheckTransform == null)
        {
            GroundCheckTransform = animator.GetComponent<PlayerGlobal>().Groundcheck;
        }
        if (_rgbd == null)
        {
            _rgbd = animator.GetComponent<Rigidbody2D>();
            _global = animator.GetComponent<PlayerGlobal>();
            MyBalance = _global.PlayerBalance;
            _upgrades = _global.playerUpgrades;
        }
    }

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (!animator.GetBool("Grounded")) //air
        {
            // The box is sized by the Groundcheck transform's world scale, has no rotation and
            // tests against the Ground mask.
            bool overlap = Physics2D.OverlapBox(GroundCheckTransform.position, GroundCheckTransform.lossyScale, 0, Ground);
            // Requiring y velocity at or below zero keeps a rising jump that grazes ground from
            // counting as a landing.
            if (overlap && _rgbd.velocity.y <= 0f)
            {
                animator.SetBool("Grounded", overlap);
                animator.SetBool("Landing", true);
                _coyoteOn = false;

                GameManager.Instance.soundManager.PlaySound("Landing");
                EventManager.TriggerEvent(EventName.EVENT_PLAYER_LANDED, animator.gameObject);
                // Touching down while CanMove is off, as during knockback, also flags a bad
                // landing.
                if (!animator.GetBool("CanMove"))
                {
                    animator.SetBool("BadLanding", true);
                }
            }
            else if (animator.GetFloat("CoyoteTime") > 0f && !_coyoteOn)
            {
                // Starts the coyote window only once. With CoyoteTime 0.1 at time 5.0 the window
                // ends at 5.1, after which the next branch zeroes the parameter so a jump no
                // longer counts as grounded.
                _coyoteOn = true;
                _coyoteTime = Time.time + animator.GetFloat("CoyoteTime");
            }
            else if(_coyoteOn && Time.time >= _coyoteTime)
            {
                _coyoteOn = false;
                animator.SetFloat("CoyoteTime", 0f);
            }
        }
        else
        {
            // Grounded is rewritten every frame while on the ground, so walking off an edge clears
            // it here, and Landing is cleared with it.
            animator.SetBool("Grounded", Physics2D.OverlapBox(GroundCheckTransform.position, GroundCheckTransform.lossyScale, 0, Ground));
            if (!animator.GetBool("Grounded"))
            {
                animator.SetBool("Landing", false);
            }
        }

        // Counts down by frame time while at or above zero, so it settles just below zero.
        if(animator.GetFloat("DashCooldown") >= 0)
        {
            animator.SetFloat("DashCooldown", animator.GetFloat("DashCooldown") - Time.deltaTime);
        }

        // Reload 1 or 4 reports a zero cooldown. Reload 2 starts the timer and moves to 3, and 3
        // waits for the end time, then returns to 0 and reports Vector2.one. While running, the
        // cooldown holds the start time in x and the duration in y. With a reload time of 2 and a
        // reduction of 0.5, a timer started at time 10 ends at 11.5.
        if (animator.GetInteger("XReload") == 1 || animator.GetInteger("XReload") == 4)
        {
            _global.Xcooldown = Vector2.zero;
        }
        else if (animator.GetInteger("XReload") == 2)
        {
            animator.SetInteger("XReload", 3);
            _Xtime = Time.time + MyBalance.AttacksReloadTime - _upgrades.cooldownReduction;
            _global.Xcooldown = new Vector2(Time.time, MyBalance.AttacksReloadTime - _upgrades.cooldownReduction);
        }
        else if (animator.GetInteger("XReload") == 3)
        {
            if (Time.time >= _Xtime)
            {
                animator.SetInteger("XReload", 0);
                _global.Xcooldown = Vector2.one;
            }
        }

        // Same cycle as X, for the Y reload.
        if (animator.GetInteger("YReload") == 1 || animator.GetInteger("YReload") == 4)
        {
            _global.Ycooldown = Vector2.zero;
        }
        else if (animator.GetInteger("YReload") == 2)
        {
            animator.SetInteger("YReload", 3);
            _Ytime = Time.time + MyBalance.AttacksReloadTime - _upgrades.cooldownReduction;
            _global.Ycooldown = new Vector2(Time.time, MyBalance.AttacksReloadTime - _upgrades.cooldownReduction);
        }
        else if (animator.GetInteger("YReload") == 3)
        {
            if (Time.time >= _Ytime)
            {
                animator.SetInteger("YReload", 0);
                _global.Ycooldown = Vector2.one;
            }
        }

        // Same cycle, for the B reload.
        if (animator.GetInteger("BReload") == 1 || animator.GetInteger("BReload") == 4)
        {
            _global.Bcooldown = Vector2.zero;
        }
        else if (animator.GetInteger("BReload") == 2)
        {
            animator.SetInteger("BReload", 3);
            _Btime = Time.time + MyBalance.AttacksReloadTime - _upgrades.cooldownReduction;
            _global.Bcooldown = new Vector2(Time.time, MyBalance.AttacksReloadTime - _upgrades.cooldownReduction);
        }
        else if (animator.GetInteger("BReload") == 3)
        {
            if (Time.time >= _Btime)
            {
                animator.SetInteger("BReload", 0);
                _global.Bcooldown = Vector2.one;
            }
        }
    }
}
