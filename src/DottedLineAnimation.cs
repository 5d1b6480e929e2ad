/*
 * Grows the RectTransform height from startValue toward endValue by tickAddition every tickSpeed
 * seconds, then calls Finished.
 */
using System.Collections;
using UnityEngine;

public class DottedLineAnimation : MenuAnimation
{
    [Header("Tweak")]
    public float        startValue;
    public float        endValue;
    public float        tickSpeed;

    [Space]
    public float        tickAddition;

    private float _current;
    private RectTransform _transform;

    protected override void Initialize()
    {
        _transform = GetComponent<RectTransform>();
        // Initialize puts the height back to startValue, so the next Deploy starts from the
        // beginning.
        _transform.sizeDelta = _transform.sizeDelta.WithY(startValue);
        _current = startValue;
    }

    protected override void OnActivated()
    {
        StartCoroutine(Deploy());
    }

    private IEnumerator Deploy()
    {
        // The last step can overshoot: start 0, end 10 and step 4 stop at 12. If tickAddition is
        // zero or negative and the height starts below endValue, the loop keeps running.
        while (_current < endValue)
        {
            yield return new WaitForSeconds(tickSpeed);
            _current += tickAddition;
            _transform.sizeDelta = _transform.sizeDelta.WithY(_current);
        }
        Finished();
    }
}
