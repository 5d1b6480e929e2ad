/*
 * Drives the player's movement state behaviours by hand, entering, ticking and exiting them
 * against the run's animator and rigidbody, then checks velocities, animator parameters, events
 * and sounds. Each test starts a run, tunes the shared balance or upgrades, and builds states
 * through State, whose setter runs before Enter. Run turns durations into frames at 60 per second.
 * Later steps in a test rely on parameters and velocity left by earlier ones.
 */
using System;
using UnityEngine;
using Xunit;
using BoolAction = PlayerBoolParametersState.ParametersAction;
using IntAction = PlayerIntegerParametersState.ParametersAction;
using Op = PlayerIntegerParametersState.IntegerOperation;
using static EventName;
using static PlayerIntegerParameters;
using static PlayerBoolParameters;

public class MovementTests : PlayerWorld
{
    [Fact]
    public void Jump_BoostsJumpsAgainInTheAirAndLands()
    {
        StartRun();
        var b = Host.Balance;
        b.GroundedJumpForce = 12;
        b.AirJumpForce = 8;
        b.GroundSpeed = 5;
        // One air jump is banked so the later jump from the air can spend it.
        Anim.SetInteger("AirJumpNumber", 1);
        var landed = Heard(EVENT_PLAYER_LANDED);
        var jumped = Heard(EVENT_PLAYER_JUMPED);
        int ground = LayerMask.NameToLayer("Ground");
        Box("Floor", false, layer: ground, width: 24, at: new Vector3(12, -9.5f));
        Box("Ledge", false, layer: ground, width: 4, at: new Vector3(12, -4.5f));
        // The shift turns the Ground layer index into the mask, which is why both boxes sit on
        // that layer.
        var check = State<GroundCheck>(s => s.Ground = 1 << ground);
        var grounded = State<GroundedState>();
        var jump = State<JumpState>();
        Enter(check, Anim);
        Enter(grounded, Anim);

        // A jump from the ground uses GroundedJumpForce 12, and leaving the grounded state leaves
        // the coyote parameter at 0.
        Enter(jump, Anim);
        Exit(grounded, Anim);
        Assert.Equal(12, Body.velocity.y);
        Assert.Equal(0, Anim.GetFloat("CoyoteTime"));
        // The bonus state lifts vertical speed from 12 to 20 in one step.
        Enter(State<JumpBonusState>(), Anim);
        Assert.Equal(20, Body.velocity.y);
        // 0.3 s is 18 frames of the ground check; the player is still airborne and no landing
        // event has fired.
        Run(check, 0.3f);
        Assert.False(Is("Grounded"));
        Assert.Empty(landed);

        // Re-entering the jump in the air uses AirJumpForce 8 and spends the banked air jump, 1
        // becoming 0, for a second jumped event.
        Exit(jump, Anim);
        Enter(jump, Anim);
        Assert.Equal(8, Body.velocity.y);
        Assert.Equal(0, Anim.GetInteger("AirJumpNumber"));
        Assert.Equal(2, jumped.Count);

        // A fall at -10 with CanMove cleared counts as a bad landing, raising one landed event and
        // playing the Landing sound.
        Body.velocity = new Vector2(0, -10);
        Anim.SetBool("CanMove", false);
        Run(check, 0.1f);
        Assert.True(Is("Grounded") && Is("Landing") && Is("BadLanding"));
        Assert.Single(landed);
        Assert.True(Played("Landing"));

        // Ground speed 5 plus the bonus 1 gives 6; with the stick at -1 the body moves at -6,
        // while the GroundSpeed parameter holds 6.
        Global.playerUpgrades.bonusGroundSpeed = 1;
        Engine.SetAxis("Horizontal", -1);
        Enter(grounded, Anim);
        Run(grounded, 0.05f);
        Assert.False(Is("Landing"));
        Assert.Equal(-6, Body.velocity.x);
        Assert.Equal(6, Anim.GetFloat("GroundSpeed"));
    }

    [Fact]
    public void GroundCheck_CoyoteTimeDashCooldownAndReloads()
    {
        StartRun();
        Host.Balance.CoyoteTime = 0.1f;
        Host.Balance.AttacksReloadTime = 1;
        Global.playerUpgrades.cooldownReduction = 0.25f;
        var check = State<GroundCheck>();
        var grounded = State<GroundedState>();
        Enter(check, Anim);
        Enter(grounded, Anim);

        // No floor exists here, so the first tick already reports the player as not grounded.
        Tick(check, Anim);
        Assert.False(Is("Grounded"));
        Exit(grounded, Anim);
        // Three frames after leaving the ground the coyote parameter still reads the full 0.1; six
        // frames later it reads 0.
        Run(check, 0.05f);
        Assert.Equal(0.1f, Anim.GetFloat("CoyoteTime"));
        Run(check, 0.1f);
        Assert.Equal(0, Anim.GetFloat("CoyoteTime"));

        // Over 60 frames a 0.5 cooldown ends less than one 1/60 step below zero, not at -0.5.
        Anim.SetFloat("DashCooldown", 0.5f);
        Run(check, 1);
        Assert.InRange(Anim.GetFloat("DashCooldown"), -0.017f, -1e-9f);

        string[] reloads = { "XReload", "YReload", "BReload" };
        Func<Vector2>[] cooldowns = { () => Global.Xcooldown, () => Global.Ycooldown, () => Global.Bcooldown };
        // Reload value 2 advances to 3 on one tick and stamps each cooldown (Time.time, 0.75), the
        // reload time 1 cut by the 0.25 upgrade.
        foreach (string r in reloads)
            Anim.SetInteger(r, 2);
        Tick(check, Anim);
        Assert.All(reloads, r => Assert.Equal(3, Anim.GetInteger(r)));
        Assert.All(cooldowns, c => Assert.Equal(new Vector2(Time.time, 0.75f), c()));
        // At 0.7 s the reload is pending; past 0.75 every reload is 0 and the cooldowns read (1,
        // 1).
        Run(check, 0.7f);
        Assert.Equal(3, Anim.GetInteger("YReload"));
        Run(check, 0.1f);
        Assert.All(reloads, r => Assert.Equal(0, Anim.GetInteger(r)));
        Assert.All(cooldowns, c => Assert.Equal(Vector2.one, c()));

        // With values 1 and 4 rather than 2, one tick leaves every cooldown at zero.
        Anim.SetInteger("XReload", 1);
        Anim.SetInteger("YReload", 4);
        Anim.SetInteger("BReload", 1);
        Tick(check, Anim);
        Assert.All(cooldowns, c => Assert.Equal(Vector2.zero, c()));
    }

    [Fact]
    public void WallDiveCurveAndMoveDuring_SetVelocities()
    {
        StartRun();
        var b = Host.Balance;
        b.AirJumpForce = 8;
        b.Gravity = 60;
        b.IsGravityCapped = true;
        b.GravityCapValue = 10;

        // With wallGrind at 1 the wall jump starts at (-10, 8), y being AirJumpForce.
        var wall = State<WallJumpState>();
        Anim.SetInteger("wallGrind", 1);
        Enter(wall, Anim);
        Assert.Equal(new Vector2(-10, 8), Body.velocity);
        // Gravity 60 for 0.5 s would take y from 8 to -22; the cap holds it near -10.
        Run(wall, 0.5f);
        Assert.Equal(-10, Body.velocity.x);
        Assert.InRange(Body.velocity.y, -11f, -10f);
        Exit(wall, Anim);

        Engine.SetAxis("Horizontal", -1);
        Engine.Frame();
        // DiveAngle (3, -4) has length 5, so speed 10 gives (6, -8); the stick at -1 flips x to
        // -6.
        var dive = State<DiveState>(s => { s.DiveAngle = new Vector2(3, -4); s.DiveSpeed = 10; });
        Enter(dive, Anim);
        Tick(dive, Anim);
        Assert.Equal(new Vector2(-6, -8), Body.velocity);

        Anim.SetBool("CanTurn", false);
        Engine.SetAxis("Horizontal", 1);
        Engine.Frame();
        // The impulse applies as given on entry; gravity 60 for 0.5 s would take y from 10 to -20,
        // capped at -15.
        var curve = State<CurvedMoveState>(s => { s.Impulse = new Vector2(4, 10); s.Gravity = 60; s.CapGravity = true; s.CapGravityValue = 15; });
        Enter(curve, Anim);
        Assert.Equal(new Vector2(4, 10), Body.velocity);
        Run(curve, 0.5f);
        Assert.Equal(new Vector2(4, -15), Body.velocity);
        // With canChooseDirection off, re-entering gives x -4 although the stick reads +1.
        curve.canChooseDirection = false;
        Enter(curve, Anim);
        Assert.Equal(-4, Body.velocity.x);

        // MoveDuringState moves at speed 6 toward the stick's -1, erases vertical speed and holds
        // CanMove off until exit.
        b.HorizontalSpeed = 6;
        b.EraseYVelocity = true;
        var during = State<MoveDuringState>(s => s.MyBalance = b);
        Enter(during, Anim);
        Assert.Equal(new Vector2(-6, 0), Body.velocity);
        Assert.False(Is("CanMove"));
        Exit(during, Anim);
        Assert.True(Is("CanMove"));
    }

    [Fact]
    public void SmallStates_WriteParametersAndVelocity()
    {
        StartRun();
        Body.velocity = new Vector2(3, 4);
        var stop = State<StopState>();
        Enter(stop, Anim);
        Tick(stop, Anim);
        Assert.Equal(Vector2.zero, Body.velocity);
        Assert.False(Is("CanMove"));

        Anim.SetBool("Hurt", true);
        Exit(State<IntangibleState>(), Anim);
        Assert.False(Is("Hurt"));

        Anim.SetBool("CanTurn", false);
        Anim.SetBool("CanDash", false);
        // Exiting EndSpecialState restores CanMove, which the bool block below expects on entry.
        Exit(State<EndSpecialState>(), Anim);
        Assert.True(Is("CanMove") && Is("CanTurn") && Is("CanDash"));

        // Only exit acts: velocity set after entering is still zeroed.
        var cancel = State<CancelVelocityOnExitState>();
        Enter(cancel, Anim);
        Body.velocity = new Vector2(5, 5);
        Exit(cancel, Anim);
        Assert.Equal(Vector2.zero, Body.velocity);

        // An action naming only a parameter writes false, so each tick clears CanMove and exit
        // clears Attacking.
        var bools = State<PlayerBoolParametersState>(s =>
        {
            s.OnEnterState = new[] { new BoolAction { Parameter = Attacking, Value = true } };
            s.OnUpdateState = new[] { new BoolAction { Parameter = CanMove } };
            s.OnExitState = new[] { new BoolAction { Parameter = Attacking } };
        });
        Enter(bools, Anim);
        Assert.True(Is("Attacking") && Is("CanMove"));
        Tick(bools, Anim);
        Assert.False(Is("CanMove"));
        Exit(bools, Anim);
        Assert.False(Is("Attacking"));

        Anim.SetInteger("AirJumpNumber", 2);
        // Add -1 takes AirJumpNumber from 2 to 1, the second action writes 3, and the value-less
        // exit action leaves 0.
        var ints = State<PlayerIntegerParametersState>(s =>
        {
            s.OnEnterState = new[]
            {
                new IntAction { Parameter = AirJumpNumber, Operation = Op.Add, Value = -1 },
                new IntAction { Parameter = XAttackNumber, Value = 3 },
            };
            s.OnExitState = new[] { new IntAction { Parameter = AirJumpNumber } };
        });
        Enter(ints, Anim);
        Assert.Equal(1, Anim.GetInteger("AirJumpNumber"));
        Assert.Equal(3, Anim.GetInteger("XAttackNumber"));
        Exit(ints, Anim);
        Assert.Equal(0, Anim.GetInteger("AirJumpNumber"));
    }

    [Fact]
    public void Platforms_DropThroughAndCarryThePlayer()
    {
        StartRun();
        // Holding down while tapping Jump drops through the Plateform-tagged box instead of
        // jumping, marking it off and making its collider a trigger.
        var plateform = Box("Plateform", false, "Plateform", width: 4, at: new Vector3(12, -9.25f)).AddComponent<PlateformScript>();
        var collider = plateform.GetComponent<BoxCollider2D>();
        Engine.SetAxis("Vertical", -1);
        Tap("Jump");
        Assert.False(Is("JumpInput"));
        Assert.True(plateform.IsOff && collider.isTrigger);
        // After 0.3 s of falling the platform is solid again.
        Body.velocity = new Vector2(0, -10);
        Seconds(0.3f);
        Assert.False(plateform.IsOff || collider.isTrigger);

        // The snapping box sits 1.25 below the player; its root is what moves.
        GameObject snap = Box("Snap", false, width: 4, at: Player.transform.position + new Vector3(0, -1.25f));
        snap.AddComponent<MovingObjectSnapping>();
        Transform mover = snap.transform.parent;
        Body.velocity = Vector2.zero;
        Engine.Frames(2);
        // After two frames on it the player is parented to the root, so shifting the root by 3
        // carries the player to x 15.
        mover.position += new Vector3(3, 0);
        Assert.Same(mover, Player.transform.parent);
        Assert.Equal(15f, Player.transform.position.x, 3);

        // Rising at 20 for 0.2 s takes the player off and clears the parent.
        Body.velocity = new Vector2(0, 20);
        Seconds(0.2f);
        Assert.Null(Player.transform.parent);
    }
}
