/*
 * Serializable settings for an FX prefab tied to a named event; each spawning-point toggle hides
 * the other once set, and spawningPoint shows only with the fixed option.
 */
using Sirenix.OdinInspector;
using UnityEngine;

[System.Serializable]
public class EventFX
{
    public GameObject fxPrefab;
    
    public EventName creationEventName;

    [HideIf("useEventGivenSpawningPoint")]
    public bool useFixedSpawningPoint;
    [ShowIf("useFixedSpawningPoint")]
    public Transform spawningPoint;

    [HideIf("useFixedSpawningPoint")]
    public bool useEventGivenSpawningPoint;
}
