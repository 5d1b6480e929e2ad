/*
 * A MenuAnimation that takes the number already in its Text, blanks it, and when activated counts
 * up from 0 at speed units per second. Each frame shows the value as a rounded integer or as a
 * time string. It ends on the exact parsed value and then calls Finished.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TweenToNumberAnimation : MenuAnimation
{
    [Header("Tweak")]
    public bool isTime;
    public float speed;
    private Text _text;
    private float _content, _current;

    protected override void Initialize()
    {
        _text = gameObject.GetComponent<Text>();
        // float.Parse throws if the Text does not hold a number at Initialize.
        _content = float.Parse(_text.text);
        _current = 0;
        _text.text = string.Empty;
    }

    protected override void OnActivated()
    {
        StartCoroutine(WriteText());
    }

    private IEnumerator WriteText()
    {
        _text.text = isTime ? ConvertTime(_current) : Mathf.RoundToInt(_current).ToString();

        // If the parsed value is 0 or less the loop is skipped and the final value is shown at
        // once.
        while (_current < _content)
        {
            yield return null;
            _current += speed * Time.deltaTime;
            _text.text = isTime ? ConvertTime(_current) : Mathf.RoundToInt(_current).ToString();
            
        }
        _text.text = isTime ? ConvertTime(_content) : Mathf.RoundToInt(_content).ToString();

        Finished();
    }

    /// <summary>
    /// Formats seconds as optional hours, minutes and seconds with three decimals. For example,
    /// 3725.5 gives h=1 "01:", m=2 "02", and s=5.5 "05.5" padded to "05.500", so "01:02:05.500"; a
    /// whole 5 becomes "05." then "05.000".
    /// </summary>
    private string ConvertTime(float time)
    {
        int h = Mathf.FloorToInt(time / 3600);
        string hour = h <= 0 ? string.Empty : ( h < 10 ? "0" + h + ":" : h + ":");

        int m = Mathf.FloorToInt((time % 3600) / 60);
        string minute = m < 10 ? "0" + m : m.ToString();
        
        float s = Mathf.Round((time % 3600) % 60 *1000)/1000;
        string second = s < 10 ? "0" + s : s.ToString();
        if(second.Length == 2) second += ".";
        while(second.Length < 6) second += "0";

        return hour + minute + ":" + second;
    }
}
