/*
 * Runs a spike trap as a small timer state machine. A player staying in the trigger arms a
 * countdown, after which the spike rises one unit and swaps its material. After a second delay it
 * drops back and restores the original material. A timer value of -1 means idle, so the trap
 * ignores the player while it is armed or raised.
 */
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;

public class SpikeController : MonoBehaviour
{
    [Header("Tweak")]
    [Tooltip("The time it waits before triggering")]
    public float timeBeforeTrigger = 0;
    [Tooltip("The time it waits before withdrawing")]
    public float timeBeforeWithdraw = 0;
    [Tooltip("The time it takes to pop out")]
    public float popoutTime;
    [Tooltip("The time it takes to withdraw")]
    public float withdrawTime;

    [Space]
    [Tooltip("The ease it has when it pops out")]
    public Ease popoutEase;
    [Tooltip("The ease it has when it withdraws")]
    public Ease withdrawEase;

    [Header("References")]
    [Tooltip("The object that must appear and move up")]
    public Transform spike;
    public Material newMaterial;
    public Renderer spikeModel;

    /// <summary>
    /// A value of -1 means idle; any other value is the seconds remaining.
    /// </summary>
    [FoldoutGroup("Debug")]
    [ReadOnly]
    private float actualTimeBeforeTrigger = -1f;
    [FoldoutGroup("Debug")]
    [ReadOnly]
    private float actualTimeBeforeWithdraw = -1f;

    private Material actualMaterial;


    void Awake()
    {
        actualTimeBeforeTrigger = -1f;
        actualTimeBeforeWithdraw = -1f;

        // Reading .material gives this renderer its own material instance, which is stored to
        // restore after the spike withdraws.
        actualMaterial = spikeModel.material;
    }

    private void Update()
    {
        // Counts down only while the spike is not raised. With timeBeforeTrigger at 0, the spike
        // fires on the next frame.
        if (actualTimeBeforeWithdraw == -1f && actualTimeBeforeTrigger >= 0f)
        {
            actualTimeBeforeTrigger -= Time.deltaTime;

            if (actualTimeBeforeTrigger <= 0f)
            {
                actualTimeBeforeTrigger = -1f;
                Trigger();
            }
        }

        // Withdraw runs once, when this timer crosses zero. The timer returns to -1 only when the
        // downward tween completes, so the trap cannot re-arm until the spike is fully lowered.
        if (actualTimeBeforeWithdraw > 0f)
        {
            actualTimeBeforeWithdraw -= Time.deltaTime;

            if (actualTimeBeforeWithdraw <= 0f)
            {
                Withdraw();
            }
        }
    }

    private void OnTriggerStay2D(Collider2D collider)
    {
        // Arms only from the fully idle state, so staying on the trap does not restart the
        // countdown.
        if (actualTimeBeforeWithdraw == -1f && actualTimeBeforeTrigger == -1f)
        {
            if (collider.tag == "Player")
            {
                actualTimeBeforeTrigger = timeBeforeTrigger;
            }
        }
    }

    void Trigger()
    {
        if (actualTimeBeforeWithdraw != -1f)
        {
            return;
        }

        // The move is relative, so the spike rises one unit from its current height.
        spike.DOMoveY(1f, popoutTime).SetRelative().SetEase(popoutEase);
        actualTimeBeforeWithdraw = timeBeforeWithdraw;

        spikeModel.material = newMaterial;

        GameManager.Instance.soundManager.PlaySound("Spike Trap");
    }

    void Withdraw()
    {
        spike.DOMoveY(-1f, withdrawTime).SetRelative().SetEase(withdrawEase)
             .OnComplete(() =>
             {
                 actualTimeBeforeWithdraw = -1f;
                 spikeModel.material = actualMaterial;
             });
    }
}
