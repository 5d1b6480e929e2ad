/*
 * Keeps the object's rotation at zero. It resets the rotation on enable and on every player-turned
 * event, and stays subscribed from Start until it is destroyed.
 */
using UnityEngine;

public class StayInPlace : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        EventManager.StartListening(EventName.EVENT_PLAYER_TURNED, Turned);
    }

    void OnEnable()
    {
        transform.rotation = Quaternion.Euler(Vector3.zero);
    }

    /// <summary>
    /// The event arguments are ignored.
    /// </summary>
    void Turned(params object[] idgaf)
    {
        transform.rotation = Quaternion.Euler(Vector3.zero);
    }

    void OnDestroy()
    {
        EventManager.StopListening(EventName.EVENT_PLAYER_TURNED, Turned);
    }
}
