/*
 * Sits on the player's effects. While followPlayer is on, the effect keeps to objectToFollow's
 * position each frame; a cancelable effect destroys itself on EVENT_PLAYER_FXCANCEL.
 */
using UnityEngine;

public class FXScript : MonoBehaviour
{
    public bool followPlayer;
    public Transform objectToFollow;
    public bool CanBeCanceled;

    void Awake()
    {
        EventManager.StartListening(EventName.EVENT_PLAYER_FXCANCEL, Cancel);
    }

    void Update()
    {
        if (followPlayer && objectToFollow != null)
        {
            transform.position = objectToFollow.position;
        }
    }

    private void Cancel(object[] idgaf)
    {
        if (CanBeCanceled)
        {
            Destroy(gameObject);
        }
    }

    void OnDestroy()
    {
        EventManager.StopListening(EventName.EVENT_PLAYER_FXCANCEL, Cancel);
    }
}
