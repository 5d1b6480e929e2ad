/*
 * Drives player one's gamepad vibration from game events. Each active rumble is a Vector3 holding
 * two motor strengths, with the seconds left in z, and its name sits at the same index of a
 * parallel list. The motors get the per-motor maximum over active rumbles, recomputed when one is
 * added, removed or expires. Pausing silences the pad and halts the countdown, and player death or
 * game end clears everything after a delay.
 */
using System.Collections.Generic;
using UnityEngine;
using XInputDotNetPure; // Required in C#

public class RumbleManager : MonoBehaviour {

    [System.Serializable]
    public struct RumbleEvent
    {
        /// <summary>
        /// Event that triggers the rumble; its ToString is the rumble name that KillRumble matches.
        /// </summary>
        public EventName myEvent;
        public Vector2 myRumble;
        public float duration;
    }

    public RumbleEvent[] myRumbleEvents;
    private bool _pause;

    /// <summary>
    /// x and y are motor strengths, z is the remaining seconds.
    /// </summary>
    private List<Vector3> currentRumbles = new List<Vector3>();
    private List<string> currentRumbleNames = new List<string>();
    private List<System.Action<object[]>> rumbleListeners = new List<System.Action<object[]>>();

    public float delayUntilKillRumble = 0.5f;

    private void Start()
    {
        foreach (RumbleEvent rumble in myRumbleEvents)
        {
            // One closure is kept per entry so that OnDestroy can pass the same delegate to
            // StopListening.
            rumbleListeners.Add((object[] parameters) => {
                DoRumble(rumble.myEvent.ToString(), rumble.myRumble, rumble.duration);
            });
            EventManager.StartListening(rumble.myEvent, rumbleListeners[rumbleListeners.Count - 1]);
        }
        EventManager.StartListening(EventName.EVENT_PLAYER_DIED, EndRumble);
        EventManager.StartListening(EventName.EVENT_GAME_END, EndRumble);
        EventManager.StartListening(EventName.EVENT_GAME_PAUSED, Paused);
        EventManager.StartListening(EventName.EVENT_GAME_UNPAUSED, UnPaused);
    }
    void Update () {
        if (_pause || currentRumbles.Count <= 0)
            return;
        bool timeEnd = false;
        int i = 0;
		while (i < currentRumbles.Count)
        {
            // Rumbles with zero or negative duration never count down; they stay until KillRumble
            // or EndEverything.
            if (currentRumbles[i].z > 0)
            {
                currentRumbles[i] -= Vector3.forward * Time.deltaTime;
                if (currentRumbles[i].z <= 0)
                {
                    timeEnd = true;
                    // The removal shifts the next rumble into slot i, so i is not advanced.
                    currentRumbles.RemoveAt(i);
                    currentRumbleNames.RemoveAt(i);
                }
                else
                    i++;
            }
            else
                i++;
            
        }
        if (timeEnd)
        {
            RumbleOperations();
        }
	}

    /// <summary>
    /// Duplicates are allowed, so the same name can be active several times.
    /// </summary>
    public void DoRumble(string name, Vector2 rumble, float duration)
    {
        currentRumbles.Add(new Vector3(rumble.x, rumble.y, duration));
        currentRumbleNames.Add(name);
        RumbleOperations();
    }

    public void KillRumble(string name)
    {
        if (currentRumbleNames.Contains(name))
        {
            // Only the first rumble with that name is removed.
            int index = currentRumbleNames.FindIndex(x => x == name);
            currentRumbles.RemoveAt(index);
            currentRumbleNames.RemoveAt(index);
            RumbleOperations();
        }
    }

    private void RumbleOperations()
    {
        if(currentRumbles.Count <= 0)
        {
            GamePad.SetVibration(PlayerIndex.One, 0, 0);
            return;
        }
        // Example: active (0.2, 0.8) and (0.5, 0.1) drive the motors at 0.5 and 0.8.
        Vector2 maxValue = Vector2.zero;
        foreach(Vector3 rumble in currentRumbles)
        {
            if (rumble.x > maxValue.x)
                maxValue.x = rumble.x;
            if (rumble.y > maxValue.y)
                maxValue.y = rumble.y;
        }
        GamePad.SetVibration(PlayerIndex.One, maxValue.x, maxValue.y);
    }

    private void EndRumble(object[] idgaf)
    {
        // Invoke looks the method up by name, so renaming EndEverything breaks this call.
        Invoke("EndEverything", delayUntilKillRumble);
    }

    private void EndEverything()
    {
        currentRumbles.Clear();
        currentRumbleNames.Clear();
        GamePad.SetVibration(PlayerIndex.One, 0, 0);
    }

    private void Paused(object[] idgaf)
    {
        _pause = true;
        GamePad.SetVibration(PlayerIndex.One, 0, 0);
    }

    private void UnPaused(object[] idgaf)
    {
        _pause = false;
        // Restores vibration from the rumbles still active.
        RumbleOperations();
    }

    private void OnApplicationQuit()
    {
        GamePad.SetVibration(PlayerIndex.One, 0, 0);
    }

    private void OnDestroy()
    {
        for (int i = 0; i < rumbleListeners.Count; i++)
        {
            // Relies on rumbleListeners having been built in myRumbleEvents order in Start.
            EventManager.StopListening(myRumbleEvents[i].myEvent, rumbleListeners[i]);
        }
        EventManager.StopListening(EventName.EVENT_PLAYER_DIED, EndRumble);
        EventManager.StopListening(EventName.EVENT_GAME_END, EndRumble);
        EventManager.StopListening(EventName.EVENT_GAME_PAUSED, Paused);
        EventManager.StopListening(EventName.EVENT_GAME_UNPAUSED, UnPaused);
    }
}
