/*
 * When the player-hurt event fires, turns on every GlitchEffect in glitches. Invoke turns them all
 * off again after glitchDuration seconds.
 */
using UnityEngine;

public class GlitchScript : MonoBehaviour
{
    public float glitchDuration;
    public GlitchEffect[] glitches;

    void Start()
    {
        EventManager.StartListening(EventName.EVENT_PLAYER_HURT, DoGlitch);
    }

    void DoGlitch(object[] idagf)
    {
        foreach (var glitch in glitches)
        {
            glitch.enabled = true;
        }
        // A second hurt before this delay ends schedules another GlitchEnd. The earlier call still
        // turns the glitch off at its own time.
        Invoke("GlitchEnd", glitchDuration);
    }

    void GlitchEnd()
    {
        foreach (var glitch in glitches)
        {
            glitch.enabled = false;
        }
    }
    private void OnDestroy()
    {
        EventManager.StopListening(EventName.EVENT_PLAYER_HURT, DoGlitch);
    }
}
