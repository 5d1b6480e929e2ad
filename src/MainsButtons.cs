/*
 * Text menu button that types its label out one character every charDelay seconds when activated,
 * and shows a "> " prefix in selectedColor while selected.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MainsButtons : CustomButtons
{
    [Header("Tweak")]
    public float            charDelay;

    [Space] 
    public Color            selectedColor;
    public Color            unSelectedColor;
    
    private Text            _text;
    private string          _contentBuffer;
    private string          _content = string.Empty;

    protected override void Initialize()
    {
        _text = GetComponent<Text>();
        // _content is captured only on the first Initialize, so re-initializing on enable does not
        // pick up a prefix or partial typing left in the label.
        if (_content == string.Empty)
            _content = _text.text;
        base.Initialize();
        // base.Initialize has already run Select or UnSelect, so the buffered text is _content,
        // with the "> " prefix when startsSelected; WriteText then appends it character by
        // character to the cleared label.
        _contentBuffer = _text.text;
        _text.text = string.Empty;
    }

    protected override void OnActivated()
    {
        StartCoroutine(WriteText());
    }

    private IEnumerator WriteText()
    {
        var content = _contentBuffer;
        for (int i = 0; i < content.Length; i++)
        {
            _text.text += content[i];
            yield return new WaitForSeconds(charDelay);
        }
        Finished();
    }

    public override void Select(bool playSound = true)
    {
        _text.text = "> " + _content;
        _text.color = selectedColor;
        base.Select(playSound);
    }

    public override void UnSelect()
    {
        _text.text = _content;
        _text.color = unSelectedColor;
        base.UnSelect();
    }
}
