/*
 * Keeps a static table from event name to a multicast delegate taking object[], so components can
 * subscribe, unsubscribe and fire events without references to each other. TriggerEvent puts the
 * caller at index 0 of the array and the given arguments after it. That is why handlers read their
 * first argument at index 1.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public static class EventManager
{
    private static Dictionary<EventName, Action<object[]>> eventDictionary = new Dictionary<EventName, Action<object[]>>();

    /// <summary>
    /// Delegates are immutable, so the combined delegate must be written back into the dictionary.
    /// </summary>
    public static void StartListening(EventName eventName, Action<object[]> listener)
    {
        Action<object[]> thisEvent;

        if (eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            thisEvent += listener;
            eventDictionary[eventName] = thisEvent;
        }
        else
        {
            thisEvent += listener;
            eventDictionary.Add(eventName, thisEvent);
        }
    }

    public static void StopListening(EventName eventName, Action<object[]> listener)
    {
        Action<object[]> thisEvent;

        // Events with no entry are ignored. After the last listener is removed, the stored value
        // is null but the key stays, which TriggerEvent checks for.
        if (eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            thisEvent -= listener;
            eventDictionary[eventName] = thisEvent;
        }
    }

    public static void TriggerEvent(EventName eventName, GameObject caller, params object[] eventParam)
    {
        // For example, TriggerEvent(name, caller, a, b) passes [caller, a, b].
        var paramToPass = new object[eventParam.Length + 1];

        paramToPass[0] = caller;

        if (eventParam.Length > 0)
        {
            eventParam.CopyTo(paramToPass, 1);
        }

        Action<object[]> thisEvent = null;
        if (eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            if (thisEvent != null)
            {
                thisEvent.Invoke(paramToPass);
            }
        }
    }
}
