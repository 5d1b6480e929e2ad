/*
 * Base for menu buttons: keeps a selected flag, plays a change sound on Select unless asked not
 * to, and plays a submit sound before invoking onClick.
 */
using UnityEngine;
using UnityEngine.Events;

public abstract class CustomButtons : MenuAnimation
{
    [Header("Button")] 
    public bool startsSelected;
    
    [Space]
    public UnityEvent       onClick;

    [System.NonSerialized]
    public bool             selected;

    protected override void Initialize()
    {
        // The starting selection is applied silently, and because Select and UnSelect are virtual,
        // subclass overrides run here too.
        if (startsSelected)
            Select(false);
        else
            UnSelect();
    }

    public virtual void Select(bool playSound = true)
    {
        if (playSound)
            GameManager.Instance.soundManager.PlaySound("Button Change");
        selected = true;
    }

    public virtual void UnSelect()
    {
        selected = false;
    }

    public virtual void Click()
    {
        GameManager.Instance.soundManager.PlaySound("Button Submit");
        onClick.Invoke();
    }
}
