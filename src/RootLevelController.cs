/*
 * Sits on a room's root object and ties it to its map room and to one child object per difficulty
 * level. On each room-changed event, it activates the current difficulty's object when this room
 * is being entered, and deactivates objects when this room is being left.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

public class RootLevelController : MonoBehaviour
{
    [ReadOnly]
    public MapRoom thisRoom;

    public List<GameObject> difficultyRootObjects;

    [ReadOnly]
    public int enemyCount;

    [ReadOnly]
    public int collectableCount;

    private void Start()
    {
        EventManager.StartListening(EventName.EVENT_GAME_ROOM_CHANGED, SpawnDifficultyRootObjects);
        EventManager.StartListening(EventName.EVENT_GAME_ROOM_CHANGED, DespawnDifficultyRootObjects);

    }

    /// <summary>
    /// In the room-changed event raised by DoorTriggerController, index 2 is the room entered and
    /// index 1 is the room left.
    /// </summary>
    private void SpawnDifficultyRootObjects(object[] parameters)
    {
        if ((MapRoom) parameters[2] == thisRoom)
        {
            difficultyRootObjects[GameManager.Instance.actualDifficulty].SetActive(true);
        }
    }

    void DespawnDifficultyRootObjects(object[] parameters)
    {
        if ((MapRoom)parameters[1] == thisRoom)
        {
            // Turns off every entry from 0 up to the current difficulty. For example, difficulty 2
            // deactivates entries 0, 1 and 2, so the list needs at least that many entries.
            for (int i = 0; i <= GameManager.Instance.actualDifficulty; i++)
            {
                difficultyRootObjects[i].SetActive(false);
            }
        }
    }

    void OnDestroy()
    {
        EventManager.StopListening(EventName.EVENT_GAME_ROOM_CHANGED, SpawnDifficultyRootObjects);
        EventManager.StopListening(EventName.EVENT_GAME_ROOM_CHANGED, DespawnDifficultyRootObjects);
    }
}
