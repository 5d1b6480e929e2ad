/*
 * Base for chained UI animations: Activate waits playDelay and then calls OnActivated, and
 * subclasses call Finished, which activates each NextAnimations entry and raises onFinished.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public abstract class MenuAnimation : MonoBehaviour
{
    [Header("Global")]
    public bool         startOnPlay;
    public bool         resetOnEnable;
    public float        playDelay;
    
    [Space] public MenuAnimation[]  NextAnimations;
    
    [Space]
    public UnityEvent onFinished;

    private void Start()
    {
        // resetOnEnable decides whether Start or OnEnable runs Initialize and the optional
        // auto-start; OnEnable also runs again on every re-enable.
        if (!resetOnEnable)
        {
            Initialize();
            if (startOnPlay)
                Activate();
        }
    }

    private void OnEnable()
    {
        if (resetOnEnable)
        {
            Initialize();
            if (startOnPlay)
                Activate();
        }
    }

    protected virtual void Initialize()
    {
    }

    public virtual void Reset()
    {
        
    }

    public void Activate()
    {
        // Unity stops this coroutine if the object is deactivated during the delay.
        StartCoroutine(StartMe());
    }

    private IEnumerator StartMe()
    {
        yield return new WaitForSeconds(playDelay);
        OnActivated();
    }

    protected virtual void OnActivated()
    {
        
    }

    protected void Finished()
    {
        foreach (var menuAnimation in NextAnimations)
        {
            menuAnimation.Activate();
        }
        onFinished.Invoke();
    }
}
