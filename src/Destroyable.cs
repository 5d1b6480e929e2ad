/*
 * Hides its object at start when the level manager has destroyables turned off. Otherwise the
 * object stays active until the destroyable-quest-over event arrives, then unsubscribes and hides
 * itself.
 */
using UnityEngine;
using System;
using DG.Tweening;
using UnityEngine.Events;
using Random = UnityEngine.Random;

public class Destroyable : MonoBehaviour
{

    private void Start()
    {
        if (!GameManager.Instance.levelManager.destroyableActivated)
        {
            gameObject.SetActive(false);
            return;
        }
        EventManager.StartListening(EventName.EVENT_QUEST_DESTROYABLE_OVER, End);
    }

    private void End(object[] parameters)
    {
        EventManager.StopListening(EventName.EVENT_QUEST_DESTROYABLE_OVER, End);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Covers objects destroyed before that event arrives, and objects that never subscribed.
    /// </summary>
    private void OnDestroy()
    {
        EventManager.StopListening(EventName.EVENT_QUEST_DESTROYABLE_OVER, End);
    }
}
