/*
 * Counts cleared rooms. A clear of the room the player occupies counts once per visit. With
 * inARow, leaving a room uncleared resets progress to zero. Start scales the target and subscribes
 * to clear and room-change events, and Finish unsubscribes both.
 */
using UnityEngine;

[CreateAssetMenuAttribute(menuName = "Quest/Clear Room")]
public class JanitorQuest : Quest
{
    [Header("Clear Room Quest")]
    public int amount;
    public bool inARow;
    private int doneAmount;
    private int realAmount;

    private bool cleared;
    public override void Start()
    {
        base.Start();
        doneAmount = 0;
        // Past the last palier, the last difficulty is reused, and the product is floored.
        float multiplier = GameManager.Instance.questManager.palier < GameManager.Instance.questManager.questDifficulties.Length ?
            GameManager.Instance.questManager.questDifficulties[GameManager.Instance.questManager.palier] :
            GameManager.Instance.questManager.questDifficulties[GameManager.Instance.questManager.questDifficulties.Length - 1];
        realAmount = Mathf.FloorToInt(amount * multiplier);
        cleared = false;

        EventManager.StartListening(EventName.EVENT_GAME_ROOM_CLEARED, OnRoomCleared);

        EventManager.StartListening(EventName.EVENT_GAME_ROOM_CHANGED, OnRoomChanged);

    }

    void OnRoomCleared(params object[] parameters)
    {
        // parameters[1] is cast to MapRoom. Clears of other rooms are ignored, and cleared stops
        // the same visit from counting twice.
        if (GameManager.Instance.levelManager.actualPlayerRoom == (MapRoom)parameters[1] &&
            !cleared)
        {
            cleared = true;
            ++doneAmount;
            if (doneAmount < realAmount)
            {
                EventManager.TriggerEvent(EventName.EVENT_QUEST_UPDATED, GameManager.Instance.gameObject, this);
            }
            else
            {
                GameManager.Instance.questManager.QuestCompleted();
            }
        }
    }

    void OnRoomChanged(params object[] parameters)
    {
        // Example with inARow: clear two rooms in turn, so progress goes 1, then 2. Leaving a
        // third room uncleared sets it back to 0 and raises an update.
        if (inARow && !cleared)
        {
            doneAmount = 0;
            EventManager.TriggerEvent(EventName.EVENT_QUEST_UPDATED, GameManager.Instance.gameObject, this);
        }
        // Always reset so the next room starts uncounted.
        cleared = false;
    }

    public override bool IsComplete()
    {
        return doneAmount >= realAmount;
    }

    public override void Finish()
    {
        EventManager.StopListening(EventName.EVENT_GAME_ROOM_CLEARED, OnRoomCleared);
        EventManager.StopListening(EventName.EVENT_GAME_ROOM_CHANGED, OnRoomChanged);
    }

    public override Vector2 GetCompletion()
    {
        return new Vector2(doneAmount, realAmount);
    }
}
