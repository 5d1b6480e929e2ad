/*
 * Drives sound and rumble feedback through animator states and events on a started run, then
 * camera effects and room decoration through a hurt state, a pause and the game end. Results are
 * read back from the clips recorded on each audio source, the gamepad motor values, the time
 * scale, the field of view and transforms. The engine is advanced frame by frame or by simulated
 * seconds. The states are fresh ScriptableObjects that the tests enter and exit on the player's
 * Animator.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using XInputDotNetPure;

public class FeedbackTests : TestWorld
{
    /// <summary>
    /// Name of the most recent clip recorded on a source; LINQ's Last throws if nothing has been
    /// played yet.
    /// </summary>
    static string Last(AudioSource source) => source.Played.Last().name;
    /// <summary>
    /// Each call makes a separate instance, so two states of one type, such as charge and hit
    /// below, keep their own fields.
    /// </summary>
    static T State<T>() where T : ScriptableObject => ScriptableObject.CreateInstance<T>();

    [Fact]
    public void SoundsAndRumble_ByNameDelayedComboNoRepeats_StrongestRumbleTimedPausedEnded()
    {
        SoundManager sound = StartRun().soundManager;
        var animator = Player.GetComponent<Animator>();
        // Play count taken before the delayed sound, so the check at 0.4 s can show that nothing
        // new was played yet.
        int played = sound.FXSource.Played.Count;
        // An unknown sound name is expected to be logged rather than played.
        sound.PlaySound("Nope");
        Assert.Contains(Engine.Log, line => line.Contains("Sound Nope"));
        var jump = State<SoundState>();
        (jump.soundToPlay, jump.delay) = ("Jump", 0.5f);
        // With a 0.5 s delay, the clip must still be missing at 0.4 s and present at 0.6 s.
        Enter(jump, animator);
        Seconds(0.4f);
        Assert.Equal(played, sound.FXSource.Played.Count);
        Seconds(0.2f);
        Assert.Equal("Jump", Last(sound.FXSource));
        sound.PlaySound("Victory Music");
        Assert.Equal("Victory Music", Last(sound.BGMSource));

        // The combo state's loop source plays only between entering and leaving the state.
        var combo = State<ComboState>();
        Enter(combo, animator);
        Assert.True(sound.ComboSource.isPlaying);
        Exit(combo, animator);
        Assert.False(sound.ComboSource.isPlaying);

        // Five distinct clips, L0 to L4, replace the landing clips so that 60 random picks can be
        // checked.
        int landing = System.Array.FindIndex(sound.MyAudios, a => a.name == "Landing");
        sound.MyAudios[landing].clips = Enumerable.Range(0, 5).Select(i => new SoundManager.ClipStruct { clip = new AudioClip("L" + i) }).ToArray();
        played = sound.FXSource.Played.Count;
        for (int i = 0; i < 60; i++) sound.PlaySound("Landing");
        string[] clips = sound.FXSource.Played.Skip(played).Select(c => c.name).ToArray();
        // No clip may equal either of the two played before it, and all five must still turn up
        // over the run.
        for (int i = 2; i < clips.Length; i++)
            Assert.True(clips[i] != clips[i - 1] && clips[i] != clips[i - 2], string.Join(" ", clips));
        Assert.Equal(5, clips.Distinct().Count());

        void Motors(float left, float right) => Assert.Equal((left, right), (GamePad.LeftMotor(PlayerIndex.One), GamePad.RightMotor(PlayerIndex.One)));
        // Charge and hit rumble at once, and each side takes the stronger value: left max(0.1,
        // 0.6) = 0.6, right max(0.5, 0.2) = 0.5.
        var (charge, hit) = (State<RumbleState>(), State<RumbleState>());
        (charge.rumbleName, charge.rumbleValue) = ("Charge", new Vector2(0.1f, 0.5f));
        (hit.rumbleName, hit.rumbleValue, hit.hasDuration, hit.duration) = ("Hit", new Vector2(0.6f, 0.2f), true, 0.5f);
        Enter(charge, animator);
        Enter(hit, animator);
        Motors(0.6f, 0.5f);
        // Pausing 0.3 s into the hit's 0.5 s duration silences both motors.
        Seconds(0.3f);
        Press("Start");
        Motors(0, 0);
        // Paused time must not use up the hit: after the unpause it still has 0.2 s, so 0.3 s
        // later only the charge is left at (0.1, 0.5).
        Seconds(1);
        Press("Start");
        Motors(0.6f, 0.5f);
        Seconds(0.3f);
        Motors(0.1f, 0.5f);
        // Leaving the charge state with no other rumble active stops both motors.
        Exit(charge, animator);
        Motors(0, 0);
        Enter(charge, animator);
        // After the game end the charge rumble must still run at 0.4 s and be off by 0.6 s.
        EventManager.TriggerEvent(EventName.EVENT_GAME_END, null);
        Seconds(0.4f);
        Motors(0.1f, 0.5f);
        Seconds(0.2f);
        Motors(0, 0);

        // A destroyed manager hears no more events.
        Enter(charge, animator);
        // Pausing first silences the motors, so reading (0, 0) after the unpause shows the unpause
        // went unheard instead of bringing the charge back.
        EventManager.TriggerEvent(EventName.EVENT_GAME_PAUSED, Player, PauseType.PAUSE_MENU);
        Object.Destroy(Game.rumbleManager);
        // Unity destroys objects at the end of the frame, so a frame must pass before the unpause
        // is sent.
        Engine.Frame();
        EventManager.TriggerEvent(EventName.EVENT_GAME_UNPAUSED, Player);
        Motors(0, 0);
    }

    /// <summary>
    /// One hurt drives every camera effect at once; the readings taken mid-effect become the
    /// baselines for the pause and resume checks.
    /// </summary>
    [Fact]
    public void CameraAndDecor_HurtSlowsTimeZoomsGlitchesShakes_PauseHolds_EndResets_DecorMoves()
    {
        StartRun();
        GameObject room = GameObject.Find("Rooms/Start"), cam = Camera.main.gameObject;
        // Adds a component of type T on a child of parent that Host.Child builds and names after
        // the type.
        T Add<T>(GameObject parent) where T : Component => Host.Child(typeof(T).Name, parent).AddComponent<T>();
        GlitchEffect glitch = null;
        CameraEffects shake = null;
        (Float_Item floater, Haven_Spin spinner, TrailRendererScript trail, StayInPlace label, DestroyTimer spark, ShaderEffect tint) = (null, null, null, null, null, null);
        Engine.Build(() =>
        {
            // Base FOV 60 with a -10 zoom over 0.4 s and a 0.8 drop in time scale; the hurt freeze
            // lasts exactly 0.5 s because its min and max durations are equal.
            var freeze = cam.AddComponent<FreezeFrame>();
            (freeze._baseFov, freeze.zoomFov, freeze.durationZoom, freeze.timeScalePlayer) = (60, -10, 0.4f, 0.8f);
            freeze.minDurationPlayer = freeze.maxDurationPlayer = 0.5f;
            // The curve falls from 1 to 0, so the slowdown is strongest at the start and gone by
            // the end.
            freeze.TimeFreezeTweening = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0));
            (glitch = cam.AddComponent<GlitchEffect>()).enabled = false;
            var glitches = cam.AddComponent<GlitchScript>();
            (glitches.glitches, glitches.glitchDuration) = (new[] { glitch }, 0.3f);
            shake = cam.AddComponent<CameraEffects>();
            (shake.effect.shader, shake.intensity, shake.duration) = (Shader.Find("Shake"), 0.1f, 0.2f);
            shake.triggerEvents.Add(EventName.EVENT_PLAYER_HURT);
            cam.AddComponent<PostProcessEffect>().material = new Material(Shader.Find("Post"));
            tint = cam.AddComponent<ShaderEffect>();
            (tint.mat, tint.verticalStripes) = (new Material(Shader.Find("Tint")), 4);

            (floater, spinner) = (Add<Float_Item>(room), Add<Haven_Spin>(room));
            (floater.degreesPerSecond, spinner.speed) = (90, 90);
            trail = Add<TrailRendererScript>(room);
            trail.gameObject.AddComponent<Rigidbody2D>().velocity = new Vector2(2, 0);
            // The script's line renderer sits in a non-public field named line, so reflection
            // fills it with a renderer added here; the name must match that field.
            typeof(TrailRendererScript).GetField("line", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(trail, trail.gameObject.AddComponent<LineRenderer>());
            label = Add<StayInPlace>(Player);
            (spark = Add<DestroyTimer>(room)).timerUntilDestruction = 0.5f;
        });

        // start is taken before the first frame so that the spin angle can be derived from elapsed
        // time.
        var (hurt, animator, start) = (State<HurtState>(), Player.GetComponent<Animator>(), Time.time);
        Engine.Frame();
        Enter(hurt, animator);
        Engine.Frame();
        Assert.InRange(Time.timeScale, 0.2f, 0.25f);  // 1 - 0.8 at the curve's start
        Assert.True(glitch.enabled);
        // The tint writes its four vertical stripes to the material's _Vertical property.
        Assert.Equal(4, tint.mat.GetFloat("_Vertical"));
        Seconds(0.25f);
        float slow = Time.timeScale, fov = Camera.main.fieldOfView, shaken = shake.effect.material.GetFloat("_OffsetX");
        Assert.InRange(slow, 0.5f, 0.7f);  // halfway down the curve
        Assert.InRange(fov, 50, 59.9f);
        Assert.NotEqual(0, shaken);
        // Paused for a second, the time scale is 0 and the FOV may sink at most half a degree
        // below its pre-pause value.
        Press("Start");
        Seconds(1);
        Assert.Equal(0f, Time.timeScale);
        Assert.InRange(Camera.main.fieldOfView, fov - 0.5f, fov);
        Press("Start");
        Engine.Frame();
        Assert.InRange(Time.timeScale, slow, slow + 0.1f);  // goes on where it stood
        // A second after resuming, the 0.5 s freeze is over and time scale, FOV, glitch and shake
        // offset are all back at rest.
        Seconds(1);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(60f, Camera.main.fieldOfView);
        Assert.False(glitch.enabled);
        Assert.Equal(0, shake.effect.material.GetFloat("_OffsetX"));
        // A new hurt cut short by the game end after 0.1 s must still restore time scale and FOV
        // within one frame.
        Enter(hurt, animator);
        Seconds(0.1f);
        EventManager.TriggerEvent(EventName.EVENT_GAME_END, null);
        Engine.Frame();
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(60f, Camera.main.fieldOfView);

        // Decor: spun 90 degrees a second, bobbed, the spark gone, the trail half a second long.
        float turned = (Time.time - start) * 90 % 360;
        // Precision 0 compares whole degrees; for example 2 s since start gives 2 * 90 % 360 =
        // 180, and 5 s gives 450 % 360 = 90.
        Assert.Equal(turned, floater.transform.eulerAngles.y, 0);
        Assert.Equal(turned, spinner.transform.eulerAngles.y, 0);
        // The floater's bobbing must keep it within half a unit of y 0.
        Assert.InRange(floater.transform.position.y, -0.5f, 0.5f);
        // Unity's == reports a destroyed object as null, so this shows the 0.5 s timer removed the
        // spark.
        Assert.True(spark == null);
        LineRenderer line = trail.GetComponent<LineRenderer>();
        // At 2 units a second, a half-second trail spans about 1 unit from its first to its last
        // point; 0.8 to 1.1 allows for frame timing.
        Assert.InRange(line.GetPosition(0).x - line.GetPosition(line.positionCount - 1).x, 0.8f, 1.1f);
        // Disabling the trail's object is expected to clear all its points.
        trail.gameObject.SetActive(false);
        Assert.Equal(0, line.positionCount);
        Exit(hurt, animator);
        Engine.SetAxis("Horizontal", -1);  // the player turns round; the label on it does not
        Engine.Frame();
        // Compared to three decimals, the label's right axis must still point along +x after the
        // player faces left.
        Assert.Equal(1, label.transform.right.x, 3);
    }
}
