/*
 * Counts enemy deaths that match an optional enemy ID and an attack-type mask. Start scales the
 * target and subscribes to monster deaths, and Finish unsubscribes.
 */
using System;
using UnityEngine;
using Sirenix.OdinInspector;

[CreateAssetMenuAttribute(menuName = "Quest/Kill Enemy")]
public class KillQuest : Quest
{
    [Header("Kill Enemy Quest")]
    public int amount;
    public bool specificEnemy;

    /// <summary>
    /// Shown in the inspector only when specificEnemy is set. It is ignored otherwise.
    /// </summary>
    [ShowIf("specificEnemy", true)]
    public EnemyID enemyToKill;
    /// <summary>
    /// Passed to Bitwise.Contains as an int mask against the killing attack's flag.
    /// </summary>
    public AttackFlag attackType;
    private int doneAmount;
    private int realAmount;

    public override void Start()
    {
        base.Start();
        doneAmount = 0;
        float multiplier = GameManager.Instance.questManager.palier < GameManager.Instance.questManager.questDifficulties.Length ?
            GameManager.Instance.questManager.questDifficulties[GameManager.Instance.questManager.palier] :
            GameManager.Instance.questManager.questDifficulties[GameManager.Instance.questManager.questDifficulties.Length - 1];
        realAmount = Mathf.FloorToInt(amount * multiplier);
        EventManager.StartListening(EventName.EVENT_MONSTER_DIED, OnMonsterDied);
    }

    public void OnMonsterDied(params object[] parameters)
    {
        // Through short-circuiting, parameters[1] is cast to EnemyID only when specificEnemy is
        // set. parameters[3] is always cast to int, so every death event must carry it.
        if(!specificEnemy || enemyToKill == (EnemyID)parameters[1])
        {
            // The kill counts only when Bitwise.Contains accepts the killing attack's flag against
            // attackType.
            if(Bitwise.Contains((int)attackType, (int)parameters[3]))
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
    }

    public override bool IsComplete()
    {
        return doneAmount >= realAmount;
    }

    public override void Finish()
    {
        EventManager.StopListening(EventName.EVENT_MONSTER_DIED, OnMonsterDied);
    }

    public override Vector2 GetCompletion()
    {
        return new Vector2(doneAmount, realAmount);
    }
}
