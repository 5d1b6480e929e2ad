// Shared set-up for the tests: a clean engine for each test, the game booted through the start
// example's host, and small shortcuts to drive frames and state behaviours.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class TestWorld : IDisposable
{
    protected readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    protected TestWorld()
    {
        Engine.Reset();
        var events = (Dictionary<EventName, Action<object[]>>)typeof(EventManager)
            .GetField("eventDictionary", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        events.Clear();
        DoorTriggerController.cooldown = 0;
        GameManager.isQuitting = false;
        Directory.CreateDirectory(SaveFolder);
        Engine.PersistentDataPath = SaveFolder;
        Engine.Seed(1);
    }

    public void Dispose()
    {
        Engine.Reset();
        Directory.Delete(SaveFolder, true);
    }

    protected static GameManager Game => GameManager.Instance;
    protected static GameObject Player => GameManager.Instance.player;

    /// <summary>Boots the game to its main menu, as the start example does.</summary>
    protected GameManager BootMenu(bool useSave = false)
    {
        Host.Boot(SaveFolder, useSave);
        Engine.Frames(2);
        return Game;
    }

    /// <summary>Boots the game and starts a run as the menu's Play does, then waits for the rooms;
    /// beforePlay changes the booted game's assets first.</summary>
    protected GameManager StartRun(string difficulty = "EASY", bool useSave = false, Action beforePlay = null)
    {
        BootMenu(useSave);
        beforePlay?.Invoke();
        Game.playerToInstantiate = Host.PlayerPrefab;
        UnityEngine.Object.FindObjectOfType<MainMenuUI>().Play(difficulty);
        Engine.Frames(20);
        return Game;
    }

    protected static void Enter(StateMachineBehaviour state, Animator animator) => state.OnStateEnter(animator, new AnimatorStateInfo(), 0);
    protected static void Tick(StateMachineBehaviour state, Animator animator) => state.OnStateUpdate(animator, new AnimatorStateInfo(), 0);
    protected static void Exit(StateMachineBehaviour state, Animator animator) => state.OnStateExit(animator, new AnimatorStateInfo(), 0);

    protected static void Seconds(float seconds) => Engine.Frames(Mathf.RoundToInt(seconds * 60));

    /// <summary>Presses a button for one frame.</summary>
    protected static void Press(string button)
    {
        Engine.Press(button);
        Engine.Frame();
    }

    protected static T Field<T>(object target, string name) =>
        (T)target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(target);
}
