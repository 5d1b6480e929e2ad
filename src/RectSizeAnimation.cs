/*
 * A MenuAnimation that sets the RectTransform's sizeDelta to startValue on Initialize, then tweens
 * it to endValue over duration when activated and calls Finished once the tween completes.
 */
using DG.Tweening;
using UnityEngine;

public class RectSizeAnimation : MenuAnimation
{
    [Header("Tweak")]
    public Vector2 startValue;
    public Vector2 endValue;
    public float duration;
    private RectTransform _transform;

    protected override void Initialize()
    {
        _transform = gameObject.GetComponent<RectTransform>();
        _transform.sizeDelta = startValue;
    }

    protected override void OnActivated()
    {
        _transform.DOSizeDelta(endValue, duration).OnComplete(() => Finished());
    }
}
