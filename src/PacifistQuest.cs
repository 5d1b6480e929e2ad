/*
 * Counts rooms left without a kill. The room-occupied event makes the current room eligible, and
 * any monster death taints it. On each room change, an eligible, untainted room adds progress,
 * while a tainted room with inARow resets progress to zero. Start subscribes to all three events,
 * and Finish unsubscribes them.
 */
using UnityEngine;

[CreateAssetMenuAttribute(menuName = "Quest/Dodge Room")]
public class PacifistQuest : Quest
{
    [Header("Dodge Room Quest")]
    public int amount;
    public bool inARow;
    private int doneAmount;
    private int realAmount;

    /// <summary>
    /// Set by any monster death, whatever the enemy or attack.
    /// </summary>
    private bool killedThisRoom;
    /// <summary>
    /// A room that never raised the occupied event cannot add progress, so empty rooms do not
    /// count.
    /// </summary>
    private bool _elligibleRoom;

    public override void Start()
    {
        base.Start();
        doneAmount = 0;
        float multiplier = GameManager.Instance.questManager.palier < GameManager.Instance.questManager.questDifficulties.Length ?
            GameManager.Instance.questManager.questDifficulties[GameManager.Instance.questManager.palier] :
            GameManager.Instance.questManager.questDifficulties[GameManager.Instance.questManager.questDifficulties.Length - 1];
        realAmount = Mathf.FloorToInt(amount * multiplier);
        killedThisRoom = false;
        _elligibleRoom = false;

        EventManager.StartListening(EventName.EVENT_MONSTER_DIED, OnKill);
        EventManager.StartListening(EventName.EVENT_GAME_ROOM_OCCUPIED, OnRoomFilled);
        EventManager.StartListening(EventName.EVENT_GAME_ROOM_CHANGED, OnRoomChanged);
    }

    public void OnKill(params object[] parameters)
    {
        killedThisRoom = true;
    }

    public void OnRoomFilled(params object[] parameters)
    {
        _elligibleRoom = true;
    }

    public void OnRoomChanged(params object[] parameters)
    {
        // Example with inARow and progress 2: leaving a room with a kill sets it to 0 with an
        // update, and leaving an occupied room without kills raises it to 1.
        if (!killedThisRoom)
        {
            if (_elligibleRoom)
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
            }
        }
        else
        {
            // Without inARow, a kill only stops that room from counting, and earlier progress is
            // kept.
            if (inARow)
            {
                doneAmount = 0;
                EventManager.TriggerEvent(EventName.EVENT_QUEST_UPDATED, GameManager.Instance.gameObject, this);
            }
        }
        // Clearing both flags here scopes them to the room just left.
        killedThisRoom = false;
        _elligibleRoom = false;

    }

    public override bool IsComplete()
    {
        return doneAmount >= realAmount;
    }

    public override void Finish()
    {
        EventManager.StopListening(EventName.EVENT_MONSTER_DIED, OnKill);
        EventManager.StopListening(EventName.EVENT_GAME_ROOM_OCCUPIED, OnRoomFilled);
        EventManager.StopListening(EventName.EVENT_GAME_ROOM_CHANGED, OnRoomChanged);
    }

    public override Vector2 GetCompletion()
    {
        return new Vector2(doneAmount, realAmount);
    }
}
