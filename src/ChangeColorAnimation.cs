/*
 * Tweens the MaskableGraphic on the same GameObject to the target color over duration with
 * DOTween, then calls Finished to start chained animations.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ChangeColorAnimation : MenuAnimation
{
    public Color color;
    public float duration;

    private MaskableGraphic image;

    protected override void Initialize()
    {
        image = GetComponent<MaskableGraphic>();
    }

    protected override void OnActivated()
    {
        image.DOColor(color, duration).OnComplete(() =>
        {
            Finished();
        });
    }
}
