/*
 * Counts itself into its root RootLevelController when collectables are enabled, or destroys
 * itself at once when they are not. On pickup it raises a taken event and decrements that shared
 * count, raising a room-cleared event once the count reaches zero or below. A quest-over event
 * destroys every collectable still listening.
 */
using UnityEngine;

public class Collectable : MonoBehaviour
{
    RootLevelController rootController;

    void Start()
    {
        if (!GameManager.Instance.levelManager.collectableActivated)
        {
            Destroy(gameObject);
            return;
        }
        EventManager.StartListening(EventName.EVENT_QUEST_COLLECTABLE_OVER, End);
        // Cache la référence
        rootController = transform.GetRootParent().GetComponent<RootLevelController>();
        rootController.collectableCount++;
    }

    void End(params object[] parameters)
    {
        Destroy(gameObject);
    }

    public void PickedUp()
    {
        EventManager.StopListening(EventName.EVENT_QUEST_COLLECTABLE_OVER, End);
        EventManager.TriggerEvent(EventName.EVENT_QUEST_COLLECTABLE_TAKEN, gameObject);
        // The count is shared by all collectables under the same root, so only the last one picked
        // up sees zero.
        rootController.collectableCount--;
        if (rootController.collectableCount <= 0)
        {
            EventManager.TriggerEvent(EventName.EVENT_QUEST_COLLECTABLE_ROOM_CLEARED, gameObject);
        }
        Destroy(gameObject);
    }


    void OnDestroy()
    {
        EventManager.StopListening(EventName.EVENT_QUEST_COLLECTABLE_OVER, End);
    }
}
