/*
 * Loops the Text's alpha along the Phase curve from activation until the object is disabled,
 * restarting each time the last key's time has passed.
 */
using UnityEngine;
using UnityEngine.UI;

public class PhasingText : MenuAnimation
{
    [Header("Tweak")]
    public AnimationCurve Phase = AnimationCurve.Linear(1, 1, 0, 0);

    private Text _text;
    private Color _color;
    private float _time;
    private bool _activated;

    protected override void Initialize()
    {
        _text = GetComponent<Text>();
        _color = _text.color;
        // The alpha starts at the first key's value, so the text matches the curve before
        // activation.
        _color.a = Phase.keys[0].value;
        _text.color = _color;
    }

    protected override void OnActivated()
    {
        _time = Time.time;
        _activated = true;
    }

    private void OnDisable()
    {
        _activated = false;
    }

    private void Update()
    {
        if (_activated)
        {
            // Elapsed time is wrapped by the last key's time: with the last key at 2 s, 5 s
            // elapsed evaluates at 1 s.
            _color.a = Phase.Evaluate((Time.time - _time) % Phase.keys[Phase.length - 1].time);
            _text.color = _color;
        }
    }
}
