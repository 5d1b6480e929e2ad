/*
 * Counts weapon pickups, at most one per room. Start scales the target by the current palier's
 * difficulty and subscribes to the pickup and room-change events. A pickup adds progress and then
 * blocks further pickups until the room changes. Finish unsubscribes both handlers.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Quest/Pickup Weapon")]
public class ArmoryQuest : Quest
{
    [Header("Pickup Weapon Quest")]
    public int amount;
    private int realAmount;

    private int doneAmount;

    private bool _roomDone;

    public override void Start()
    {
        base.Start();
        doneAmount = 0;
        // The palier indexes questDifficulties, and past the end the last entry is reused.
        // Example: amount 5 with multiplier 1.5 gives 7.5, which floors to realAmount 7.
        float multiplier = GameManager.Instance.questManager.palier < GameManager.Instance.questManager.questDifficulties.Length ?
            GameManager.Instance.questManager.questDifficulties[GameManager.Instance.questManager.palier] :
            GameManager.Instance.questManager.questDifficulties[GameManager.Instance.questManager.questDifficulties.Length - 1];
        realAmount = Mathf.FloorToInt(amount * multiplier);
        _roomDone = false;

        EventManager.StartListening(EventName.EVENT_WEAPON_PICKED_UP, UpdateMe);
        EventManager.StartListening(EventName.EVENT_GAME_ROOM_CHANGED, OnRoomChanged);
    }

    void UpdateMe(params object[] parameters)
    {
        // _roomDone is set after every counted pickup, the completing one included, so a second
        // pickup in the same room never counts.
        if (!_roomDone)
        {
            ++doneAmount;
            if (doneAmount < realAmount)
            {
                EventManager.TriggerEvent(EventName.EVENT_QUEST_UPDATED, GameManager.Instance.gameObject, this);
            }
            else
            {
                GameManager.Instance.questManager.QuestCompleted();
            }
            _roomDone = true;
        }
    }

    void OnRoomChanged(params object[] parameters)
    {
        // Reopens counting for the next room, whether or not a pickup happened in the last one.
        _roomDone = false;
    }

    public override bool IsComplete()
    {
        return doneAmount >= realAmount;
    }

    public override void Finish()
    {
        EventManager.StopListening(EventName.EVENT_WEAPON_PICKED_UP, UpdateMe);
        EventManager.StopListening(EventName.EVENT_GAME_ROOM_CHANGED, OnRoomChanged);
    }

    public override Vector2 GetCompletion()
    {
        return new Vector2(doneAmount, realAmount);
    }
}
