/*
 * Counts individual collectables taken. Start scales the target, subscribes, and turns on the
 * level manager's collectable flag. Each event adds one and raises an update or completion. Finish
 * unsubscribes, broadcasts that the collectable quest is over, and clears the flag.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Quest/Total Collectables")]
public class TotalCollectableQuest : Quest
{
    [Header("Total Collectables Quest")]
    public int amount;
    private int doneAmount;
    private int realAmount;

    public override void Start()
    {
        base.Start();
        doneAmount = 0;
        // Past the difficulty array, the last value is reused. Example: amount 10 with multiplier
        // 1.25 floors to 12.
        float multiplier = GameManager.Instance.questManager.palier < GameManager.Instance.questManager.questDifficulties.Length ?
            GameManager.Instance.questManager.questDifficulties[GameManager.Instance.questManager.palier] :
            GameManager.Instance.questManager.questDifficulties[GameManager.Instance.questManager.questDifficulties.Length - 1];
        realAmount = Mathf.FloorToInt(amount * multiplier);
        EventManager.StartListening(EventName.EVENT_QUEST_COLLECTABLE_TAKEN, UpdateMe);

        // RoomCollectableQuest shares this flag, and either quest's Finish clears it.
        GameManager.Instance.levelManager.collectableActivated = true;
    }

    void UpdateMe(params object[] parameters)
    {
        // Each taken event adds one, regardless of its parameters.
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

    public override bool IsComplete()
    {
        return doneAmount >= realAmount;
    }

    public override void Finish()
    {
        EventManager.StopListening(EventName.EVENT_QUEST_COLLECTABLE_TAKEN, UpdateMe);
        EventManager.TriggerEvent(EventName.EVENT_QUEST_COLLECTABLE_OVER, GameManager.Instance.gameObject);
        GameManager.Instance.levelManager.collectableActivated = false;
    }

    public override Vector2 GetCompletion()
    {
        return new Vector2(doneAmount, realAmount);
    }
}
