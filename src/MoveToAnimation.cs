/*
 * Tweens the local position to the position captured at Initialize plus moveTo, then calls
 * Finished.
 */
using DG.Tweening;
using UnityEngine;

public class MoveToAnimation : MenuAnimation
{
    [Tooltip("Relative to base Position")]
    public Vector2 moveTo;
    public float duration;

    private Vector3 basePosition;

    protected override void Initialize()
    {
        // Re-read on each Initialize, so with resetOnEnable each enable sets a new base.
        basePosition = transform.localPosition;
    }

    protected override void OnActivated()
    {
        transform.DOLocalMove(basePosition + new Vector3(moveTo.x, moveTo.y), duration).OnComplete(() =>
        {
            Finished();
        });
    }
}
