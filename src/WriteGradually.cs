/*
 * A MenuAnimation that captures its Text content on Initialize and blanks it. When activated it
 * appends one character every charDelay seconds, then calls Finished. Reset stops typing and
 * blanks the text, and disabling the object restores the full text.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class WriteGradually : MenuAnimation
{
    [Header("Tweak")]
    public float charDelay;
    private Text _text;
    private string _content;
    /// <summary>
    /// The running coroutine is kept so Reset can stop it mid-typing.
    /// </summary>
    private IEnumerator current;

    protected override void Initialize()
    {
        _text = gameObject.GetComponent<Text>();
        _content = _text.text;
        _text.text = string.Empty;
    }

    public override void Reset()
    {
        if(current != null)
        {
            StopCoroutine(current);
        }
        // Guarded because _text is set only once Initialize has run.
        if(_text)
        {
            _text.text = string.Empty;
        }
    }

    protected override void OnActivated()
    {
        current = WriteText();
        StartCoroutine(current);
    }

    private IEnumerator WriteText()
    {
        foreach(char c in _content)
        {
            _text.text += c;
            yield return new WaitForSeconds(charDelay);
        }

        Finished();
    }

    /// <summary>
    /// Restores the full text when disabled, so the text is not left partly typed.
    /// </summary>
    private void OnDisable()
    {
        _text.text = _content;
    }
}
