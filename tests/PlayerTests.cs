/*
 * Shared player test helpers plus tests of input handling and damage. PlayerWorld extends
 * TestWorld with shortcuts to the player's components and animator flags, an event recorder,
 * collider boxes, frame runners and a state factory, and the test classes derive from it. Tests
 * start a run, drive input and frames through Engine, then check animator parameters, events, time
 * scale and UI objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using static EventName;

public abstract class PlayerWorld : TestWorld
{
    /// <summary>
    /// Each accessor looks the component up on every call, following whichever Player the current
    /// run made.
    /// </summary>
    protected static Animator Anim => Player.GetComponent<Animator>();
    protected static Rigidbody2D Body => Player.GetComponent<Rigidbody2D>();
    protected static PlayerInventory Inventory => Player.GetComponent<PlayerInventory>();
    protected static PlayerGlobal Global => Player.GetComponent<PlayerGlobal>();
    protected static bool Is(string parameter) => Anim.GetBool(parameter);

    protected static List<object[]> Heard(EventName e)
    {
        var heard = new List<object[]>();
        // The listener is never removed, so the list keeps collecting payloads for the rest of the
        // test.
        EventManager.StartListening(e, p => heard.Add(p));
        return heard;
    }

    /// <summary>
    /// Matches by clip name against the effects source's record of played clips.
    /// </summary>
    protected static bool Played(string sound) => Game.soundManager.FXSource.Played.Exists(c => c.name == sound);

    // A live box collider under a root of its own.
    protected static GameObject Box(string name, bool trigger, string tag = "Untagged", int layer = 0, float width = 1, Vector3? at = null)
    {
        GameObject go = Host.Child(name, new GameObject(name + " root"));
        go.tag = tag;
        go.layer = layer;
        go.AddComponent<BoxCollider2D>().isTrigger = trigger;
        // Without a position the box is centred on the player, so a trigger box overlaps at once;
        // width scales x only.
        go.transform.position = at ?? Player.transform.position;
        go.transform.localScale = new Vector3(width, 1, 1);
        return go;
    }

    // Frames, each followed by the state's update.
    protected static void Run(StateMachineBehaviour state, float seconds)
    {
        // Seconds round to frames at 60 per second: 0.05 runs 3 frames, 0.3 runs 18.
        for (int i = 0; i < Mathf.RoundToInt(seconds * 60); i++)
        {
            Engine.Frame();
            Tick(state, Anim);
        }
    }

    protected static void Tap(string button)
    {
        Press(button);
        // One frame lets the press be read before the caller asserts.
        Engine.Frame();
    }

    // StartRun with these slots in the balance.
    protected void StartRunWith(params WeaponsName[] inventory) => StartRun(beforePlay: () => Host.Balance.Inventory = inventory);

    protected static T State<T>(Action<T> set = null) where T : StateMachineBehaviour
    {
        var state = ScriptableObject.CreateInstance<T>();
        // The setter runs before the state is returned, so fields are set before any Enter.
        set?.Invoke(state);
        return state;
    }
}

public class PlayerTests : PlayerWorld
{
    [Fact]
    public void Inputs_DriveTheAnimatorAndThePlayersActions()
    {
        StartRun();
        // The final assertion requires exactly this order, each event heard once.
        EventName[] events = { EVENT_PLAYER_TURNED, EVENT_GAME_PAUSED, EVENT_GAME_UNPAUSED, EVENT_PLAYER_OPEN_QUESTS, EVENT_PLAYER_CLOSE_QUESTS };
        var heard = new List<EventName>();
        foreach (EventName e in events)
            EventManager.StartListening(e, p => heard.Add(e));

        // Two frames pass the axes to the animator; the left stick turns the player to face left.
        Engine.SetAxis("Horizontal", -1);
        Engine.SetAxis("Vertical", 0.5f);
        Engine.Frames(2);
        Assert.Equal(-1, Anim.GetFloat("Joystick X"));
        Assert.Equal(0.5f, Anim.GetFloat("Joystick Y"));
        Assert.True(Player.transform.right.x < 0 && !Is("FacingRight"));

        foreach (string b in new[] { "Jump", "Dash", "X Attack" })
            Tap(b);
        Assert.True(Is("JumpInput") && Is("DashInput") && Is("XAttackInput"));

        // A Character-tagged trigger with an NPC on its root, whose one on-button dialogue appears
        // in the text after Talk.
        GameObject zone = Box("Zone", true, "Character");
        GameObject root = zone.transform.parent.gameObject;
        var npc = root.AddComponent<Character>();
        npc.MyCinematique = root.AddComponent<Cinematique>();
        Text line = npc.MyCinematique.MyText = root.AddComponent<Text>();
        npc.MyHelpPopup = Host.Child("Help", root);
        var trigger = zone.AddComponent<CharacterTrigger>();
        trigger.MyCharacter = npc;
        npc.MyTriggers = new[] { new Character.TriggerStruct { Trigger = trigger, Type = DialogueType.ON_BUTTON, Dialogues = new[] { "Hello" } } };
        // Two frames let the trigger register the player before Talk.
        Engine.Frames(2);
        Tap("Talk");
        Assert.Equal("Hello", line.text);

        // Start toggles pause: time scale 0 with the pause menu shown, then back to 1.
        Tap("Start");
        Assert.True(Time.timeScale == 0 && Object.FindObjectOfType<UIManager>().PauseMenu.activeSelf);
        Tap("Start");
        Assert.Equal(1, Time.timeScale);

        // Holding Quests three frames and releasing raises the open and close events, completing
        // the expected list.
        Engine.Hold("Quests");
        Engine.Frames(3);
        Engine.Hold("Quests", false);
        Engine.Frame();
        Assert.Equal(events, heard);
    }

    [Fact]
    public void Inputs_AreGatedByPossibilitiesReloadsAndEmptySlots()
    {
        StartRun();
        var possibilities = Player.GetComponent<PlayerPossibilities>();
        // An empty PossibilitiesStruct blocks every action, pausing included, and the disabled
        // CanTurn keeps the player facing right.
        possibilities.UpdatePossibilities(new PossibilitiesStruct());
        var paused = Heard(EVENT_GAME_PAUSED);
        string[] inputs = { "JumpInput", "DashInput", "XAttackInput", "YAttackInput", "BAttackInput" };
        Anim.SetBool("CanTurn", false);
        Engine.SetAxis("Horizontal", -1);
        foreach (string b in new[] { "Jump", "Dash", "X Attack", "Start" })
            Tap(b);
        Assert.True(Player.transform.right.x > 0);
        Assert.Empty(paused);
        Assert.All(inputs, p => Assert.False(Is(p), p));

        // With possibilities restored, the per-action flags and XReload 3 still block the inputs,
        // and Y and B stay off as well.
        possibilities.UpdatePossibilities(Host.Balance.Possibilities);
        Anim.SetBool("CanJump", false);
        Anim.SetBool("CanDash", false);
        Anim.SetInteger("XReload", 3);
        foreach (string b in new[] { "Jump", "Dash", "X Attack", "Y Attack", "B Attack" })
            Tap(b);
        Assert.All(inputs, p => Assert.False(Is(p), p));

        // A finished reload is not enough while CanAttack is false.
        Anim.SetInteger("XReload", 0);
        Anim.SetBool("CanAttack", false);
        Tap("X Attack");
        Assert.False(Is("XAttackInput"));
    }

    [Fact]
    public void Inputs_DoNothingWhileThePlayerIsFrozen()
    {
        StartRun();
        // While frozen, the stick and Jump leave Joystick X at 0 and JumpInput off; unfreezing
        // restores Jump.
        EventManager.TriggerEvent(EVENT_PLAYER_FREEZE, Player, true);
        Engine.SetAxis("Horizontal", -1);
        Tap("Jump");
        Assert.Equal(0, Anim.GetFloat("Joystick X"));
        Assert.False(Is("JumpInput"));

        EventManager.TriggerEvent(EVENT_PLAYER_UNFREEZE, Player);
        Tap("Jump");
        Assert.True(Is("JumpInput"));
    }

    [Fact]
    public void Damage_KnocksBackCostsHealthAndDeathFreezes()
    {
        StartRun();
        Host.Balance.HurtKnockback = new Vector2(4, 6);
        var hurt = Heard(EVENT_PLAYER_HURT);
        var died = Heard(EVENT_PLAYER_DIED);
        var frozen = Heard(EVENT_PLAYER_FREEZE);
        int hitBox = LayerMask.NameToLayer("HitBox");
        // A hitbox tagged Player does no harm; an untagged one on the same layer sets Hurt within
        // three frames.
        Box("Own sword", true, "Player", hitBox);
        Engine.Frames(3);
        Assert.False(Is("Hurt"));
        GameObject spikes = Box("Spikes", true, layer: hitBox);
        Engine.Frames(3);
        Assert.True(Is("Hurt"));
        Object.Destroy(spikes);

        // Entering consumes Hurt, blocks movement, raises one hurt event and brings health to 2.
        var state = State<HurtState>();
        Enter(state, Anim);
        Assert.False(Is("Hurt") || Is("CanMove"));
        Assert.Single(hurt);
        Assert.Equal(2, Inventory.health);
        // After 0.5 s the velocity is the knockback (4, 6) with x negated.
        Run(state, 0.5f);
        Assert.Equal(new Vector2(-4, 6), Body.velocity);
        Exit(state, Anim);
        Assert.True(Is("CanMove") && !Is("HardCancel"));

        // Half time scale for two seconds separates scaled from unscaled time; the reported run
        // time must match unscaled time since the start, above 2.5 s.
        Time.timeScale = 0.5f;
        Seconds(2);
        Time.timeScale = 1;
        // One more hit leaves the player alive; the next raises the died event with the run time
        // as its second argument, freezes once and shows game over, after which Jump is ignored.
        Enter(state, Anim);
        Exit(state, Anim);
        Assert.Empty(died);
        Enter(state, Anim);
        float runTime = (float)Assert.Single(died)[1];
        Assert.Equal(Time.unscaledTime - Global._startTime, runTime);
        Assert.True(runTime > 2.5f);
        Assert.Single(frozen);
        Assert.True(Object.FindObjectOfType<UIManager>().GameOver.activeSelf);
        Tap("Jump");
        Assert.False(Is("JumpInput"));
    }
}
