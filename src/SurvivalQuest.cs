/*
 * Counts rooms left without the player being hurt. A hurt event taints the current room. On every
 * room change, an untainted room adds progress, and a tainted one resets progress to zero when
 * inARow is set. Start subscribes to both events, and Finish unsubscribes them.
 */
using UnityEngine;

[CreateAssetMenuAttribute(menuName = "Quest/No Damage Room")]
public class SurvivalQuest : Quest
{
    [Header("No Damage Room")]
    public int amount;
    public bool inARow;
    private int doneAmount;
    private int realAmount;

    private bool hitThisRoom;

    public override void Start()
    {
        base.Start();
        doneAmount = 0;
        // Difficulty comes from the palier, clamped to the last entry, and the scaled target is
        // floored.
        float multiplier = GameManager.Instance.questManager.palier < GameManager.Instance.questManager.questDifficulties.Length ?
            GameManager.Instance.questManager.questDifficulties[GameManager.Instance.questManager.palier] :
            GameManager.Instance.questManager.questDifficulties[GameManager.Instance.questManager.questDifficulties.Length - 1];
        realAmount = Mathf.FloorToInt(amount * multiplier);
        hitThisRoom = false;
        EventManager.StartListening(EventName.EVENT_PLAYER_HURT, OnHit);
        EventManager.StartListening(EventName.EVENT_GAME_ROOM_CHANGED, OnRoomChanged);
    }

    public void OnHit(params object[] parameters)
    {
        hitThisRoom = true;
    }

    public void OnRoomChanged(params object[] parameters)
    {
        // Every room change counts here, empty rooms included. Example with inARow: two clean
        // rooms give 2, and a hurt in the third resets to 0. Without inARow it stays at 2.
        if (!hitThisRoom)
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
        else
        {
            if (inARow)
            {
                doneAmount = 0;
                EventManager.TriggerEvent(EventName.EVENT_QUEST_UPDATED, GameManager.Instance.gameObject, this);
            }
        }
        // Cleared on every change so each room is judged alone.
        hitThisRoom = false;
    }

    public override bool IsComplete()
    {
        return doneAmount >= realAmount;
    }

    public override void Finish()
    {
        EventManager.StopListening(EventName.EVENT_PLAYER_HURT, OnHit);
        EventManager.StopListening(EventName.EVENT_GAME_ROOM_CHANGED, OnRoomChanged);
    }

    public override Vector2 GetCompletion()
    {
        return new Vector2(doneAmount, realAmount);
    }
}
