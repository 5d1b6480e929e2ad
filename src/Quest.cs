/*
 * Abstract base for quests stored as assets. Subclasses implement the progress check, the (done,
 * target) vector and cleanup, and call this Start first, which picks the upgrade reward. GetReward
 * later applies that upgrade and reports the score reward.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Sirenix.OdinInspector;

[Serializable]
public abstract class Quest : ScriptableObject
{
    [Header("General")]
    public string name;
    [TextArea(15,20)]
    public string text;
    /// <summary>
    /// Score passed to scoringManager.QuestOver, separate from the upgrade reward.
    /// </summary>
    public int reward = 100;


    [Header("Quest Laws")]
    public bool canBeRepeated;
    public int palierMinimum;
    public QuestPool[] requiredQuests;

    [Header("Rewards")]
    public UpgradeObject[] possibleRewards;
    public UpgradeObject defaultReward;
    [NonSerialized]
    public UpgradeObject chosenReward;

    public abstract bool IsComplete();

    public abstract Vector2 GetCompletion();
    public abstract void Finish();

    public virtual void Start()
    {
        List<UpgradeObject> pool = possibleRewards.ToList();
        PlayerGlobal player = GameManager.Instance.player.GetComponent<PlayerGlobal>();
        // i advances only when an element is kept, so RemoveAt never skips the next element.
        // Example: an upgrade with limit 2 that already appears twice in upgradesList is removed.
        for (int i = 0; i < pool.Count;)
        {
            if (pool[i].hasLimit)
            {
                if (player.upgradesList.FindAll((x) => x == pool[i]).Count < pool[i].limit)
                {
                    ++i;
                }
                else
                {
                    pool.RemoveAt(i);
                }
            }
            else
            {
                ++i;
            }
        }
            // With the pool empty, the reward falls back to defaultReward, and without one to a
            // new DummyUpgrade, so chosenReward is set either way.
            if (pool.Count <= 0)
            {
                if(defaultReward == null)
                {
                    Debug.LogWarning("Not enough upgrades for quest" + name + "at palier " + GameManager.Instance.questManager.palier + " (and no default upgrade available) !");
                }
                chosenReward = defaultReward != null ? defaultReward : CreateInstance<DummyUpgrade>();
            }
            else
            {
                // The integer Range excludes its upper bound, so every index in the pool can be
                // picked.
                chosenReward = pool[UnityEngine.Random.Range(0, pool.Count)];
            }
     
    }

    /// <summary>
    /// Depends on Start having run, since chosenReward is assigned there.
    /// </summary>
    public void GetReward(GameObject player)
    {
        chosenReward.DoUpgrade(player);
        GameManager.Instance.scoringManager.QuestOver(reward);
    }
}
