/*
 * Produces hit-stop and camera-zoom effects. Monster deaths, boss hits, player hurts and quest
 * completions slow Time.timeScale along a curve and zoom every camera's field of view, then Update
 * eases both back. Update counts in unscaled time, so the slowdown does not stretch its own
 * length, and it does nothing while paused. Other events set the field of view directly, pause or
 * resume the camera tweens, or reset time and cameras on player death and game end.
 */
using DG.Tweening;
using UnityEngine;

public class FreezeFrame : MonoBehaviour
{
    /// <summary>
    /// Each group sets how strong the slowdown is and the range its random duration is drawn from.
    /// </summary>
    [Header("Monster")]
    public float timeScaleMonster;

    public float minDurationMonster;
    public float maxDurationMonster;

    [Header("Player")]
    public float timeScalePlayer;

    public float minDurationPlayer;
    public float maxDurationPlayer;

    [Header("Quest")]
    public AnimationCurve QuestTweening;

    public float timeScaleQuest;

    public float minDurationQuest;
    public float maxDurationQuest;

    [Space]
    public float _baseFov = 57f;

    public float durationZoom;
    public float zoomFov;

    public AnimationCurve TimeFreezeTweening;


    /// <summary>
    /// _timeFreeze counts up toward _freezeDuration, while _timeFov counts down from durationZoom.
    /// </summary>
    private float _timeFreeze;
    private float _freezeDuration;
    private float _freezeValue = 1f;

    private float _timeFov;
    private bool _isFoving = false;
    private bool _isFreezing = false;

    /// <summary>
    /// The field of view the cameras tween toward. Each Freeze adds zoomFov to it, so overlapping
    /// freezes stack until the zoom timer runs out and resets it to _baseFov.
    /// </summary>
    private float _theoricalFov;

    private AnimationCurve _evaluateMe;

    private bool _pause;

    void Start ()
    {

        _theoricalFov = _baseFov;
        EventManager.StartListening(EventName.EVENT_MONSTER_DIED, MonsterFreeze);
        EventManager.StartListening(EventName.EVENT_PLAYER_HURT, PlayerFreeze);
        EventManager.StartListening(EventName.EVENT_QUEST_COMPLETED, QuestFreeze);
        EventManager.StartListening(EventName.EVENT_CAMERA_CHANGE_FOV, ChangeFOV);
        EventManager.StartListening(EventName.EVENT_BOSS_HIT, MonsterFreeze);
        EventManager.StartListening(EventName.EVENT_GAME_PAUSED, Paused);
        EventManager.StartListening(EventName.EVENT_GAME_UNPAUSED, UnPaused);
        EventManager.StartListening(EventName.EVENT_PLAYER_DIED, Reset);
        EventManager.StartListening(EventName.EVENT_GAME_END, Reset);
	}

    void Update()
    {
        if (!_pause)
        {
            if (_isFoving)
            {
                _timeFov -= Time.unscaledDeltaTime;

                if (_timeFov <= 0f)
                {
                    _isFoving = false;
                    _theoricalFov = _baseFov;

                    foreach (Camera currCamera in Camera.allCameras)
                    {
                        currCamera.DOKill();
                        currCamera.DOFieldOfView(_baseFov, durationZoom / 2f);
                    }
                }
            }

            if (_isFreezing)
            {
                _timeFreeze += Time.unscaledDeltaTime;

                if (_timeFreeze >= _freezeDuration)
                {
                    _isFreezing = false;
                    Time.timeScale = 1f;
                }
                else
                {
                    // Samples the curve at the elapsed fraction of the freeze and scales it by the
                    // strength. For example, a strength of 0.8 with a curve value of 1 gives a
                    // time scale of 0.2, while a curve value of 0 leaves time at full speed.
                    Time.timeScale = 1f - _evaluateMe.Evaluate(_timeFreeze/_freezeDuration) * _freezeValue ;
                }
            }
        }
    }

    private void ChangeFOV(object[] parameters)
    {
        // Reads the parameters as [caller, reset flag, duration, fov]. A true flag returns the
        // cameras to _baseFov; otherwise they go to the given value.
        float targetFov = (bool)parameters[1] ? _baseFov : (float)parameters[3];

        foreach (Camera currCamera in Camera.allCameras)
        {
            currCamera.DOFieldOfView(targetFov, (float)parameters[2]);
        }
    }

    void MonsterFreeze(object[] idgaf)
    {
        _evaluateMe = TimeFreezeTweening;
        Freeze(timeScaleMonster, Random.Range(minDurationMonster, maxDurationMonster));
    }

    void PlayerFreeze(object[] idgaf)
    {
        _evaluateMe = TimeFreezeTweening;
        Freeze(timeScalePlayer, Random.Range(minDurationPlayer, maxDurationPlayer));
    }

    void QuestFreeze(object[] idgaf)
    {
        _evaluateMe = QuestTweening;
        Freeze(timeScaleQuest, Random.Range(minDurationQuest, maxDurationQuest));
    }

    /// <summary>
    /// Restarts the freeze from zero even if one is already running. It also kills running camera
    /// tweens before zooming in over half of durationZoom.
    /// </summary>
    void Freeze(float timeScaleToSet, float duration)
    {
        _isFreezing = true;
        _freezeDuration = duration;
        _freezeValue = timeScaleToSet;
        _timeFreeze = 0;

        _isFoving = true;
        // The zoom holds for durationZoom unscaled seconds after the latest freeze, then Update
        // zooms back out over half that time.
        _timeFov = durationZoom;
        _theoricalFov += zoomFov;


        foreach (Camera currCamera in Camera.allCameras)
        {
            currCamera.DOKill();
            currCamera.DOFieldOfView(_theoricalFov, durationZoom / 2f);
        }
    }

    /// <summary>
    /// With _pause set, Update's timers stop and the camera tweens are held, so neither the
    /// slowdown nor the zoom advances.
    /// </summary>
    private void Paused(object[] idgaf)
    {
        _pause = true;

        foreach (Camera currCamera in Camera.allCameras)
        {
            currCamera.DOPause();
        }
    }

    private void UnPaused(object[] idgaf)
    {
        _pause = false;

        foreach (Camera currCamera in Camera.allCameras)
        {
            currCamera.DOPlay();
        }
    }

    /// <summary>
    /// Snaps the cameras to the base view and restores normal time so a death or game end does not
    /// leave the game slowed or zoomed.
    /// </summary>
    void Reset(object[] idgaf)
    {
        foreach (Camera currCamera in Camera.allCameras)
        {
            currCamera.DOKill();
            currCamera.fieldOfView = _baseFov;
        }

        _isFoving = false;
        _isFreezing = false;
        Time.timeScale = 1f;
        _theoricalFov = _baseFov;

    }

    void OnDestroy()
    {
        EventManager.StopListening(EventName.EVENT_MONSTER_DIED, MonsterFreeze);
        EventManager.StopListening(EventName.EVENT_PLAYER_HURT, PlayerFreeze);
        EventManager.StopListening(EventName.EVENT_QUEST_COMPLETED, QuestFreeze);
        EventManager.StopListening(EventName.EVENT_CAMERA_CHANGE_FOV, ChangeFOV);
        EventManager.StopListening(EventName.EVENT_BOSS_HIT, MonsterFreeze);
        EventManager.StopListening(EventName.EVENT_GAME_PAUSED, Paused);
        EventManager.StopListening(EventName.EVENT_GAME_UNPAUSED, UnPaused);
        EventManager.StopListening(EventName.EVENT_PLAYER_DIED, Reset);
        EventManager.StopListening(EventName.EVENT_GAME_END, Reset);
    }
}
