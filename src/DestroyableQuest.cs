/*
 * Counts destroyable pickups. Start scales the target, subscribes, and turns on the level
 * manager's destroyable flag. Each event adds one and raises either an update or completion.
 * Finish unsubscribes, broadcasts that the destroyable quest is over, and turns the flag off.
 */
using UnityEngine;

[CreateAssetMenuAttribute(menuName = "Quest/Destroyable")]
public class DestroyableQuest : Quest
{
    [Header("Destroyable Quest")]
    public int amount;
    private int doneAmount;
    private int realAmount;

    public override void Start()
    {
        base.Start();
        doneAmount = 0;
        // Reuses the last difficulty when the palier exceeds the array. A multiplier below 1 can
        // floor the target to 0, for example 1 × 0.5, and then IsComplete is true before any
        // pickup.
        float multiplier = GameManager.Instance.questManager.palier < GameManager.Instance.questManager.questDifficulties.Length ?
            GameManager.Instance.questManager.questDifficulties[GameManager.Instance.questManager.palier] :
            GameManager.Instance.questManager.questDifficulties[GameManager.Instance.questManager.questDifficulties.Length - 1];
        realAmount = Mathf.FloorToInt(amount * multiplier);

        EventManager.StartListening(EventName.EVENT_QUEST_DESTROYABLE_TAKEN, UpdateMe);

        GameManager.Instance.levelManager.destroyableActivated = true;
    }

    void UpdateMe(params object[] parameters)
    {
        // Every event counts, whatever its parameters and with no per-room limit.
        ++doneAmount;
        if (doneAmount < realAmount)
        {
            Debug.Log(GameManager.Instance.gameObject);
            Debug.Log(this);
            EventManager.TriggerEvent(EventName.EVENT_QUEST_UPDATED, GameManager.Instance.gameObject, this);
        }
        else
        {
            GameManager.Instance.questManager.QuestCompleted();
        }
    }

    public override bool IsComplete()
    {
        return doneAmount >= realAmount;
    }

    public override void Finish()
    {
        EventManager.StopListening(EventName.EVENT_QUEST_DESTROYABLE_TAKEN, UpdateMe);
        // Raised after unsubscribing, with the game manager object as sender.
        EventManager.TriggerEvent(EventName.EVENT_QUEST_DESTROYABLE_OVER, GameManager.Instance.gameObject);

        GameManager.Instance.levelManager.destroyableActivated = false;
    }

    public override Vector2 GetCompletion()
    {
        return new Vector2(doneAmount, realAmount);
    }
}
