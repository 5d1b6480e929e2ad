/*
 * Fills up to three quest slots per tier (palier) from a QuestTree and advances the tier once any
 * active quest is complete. Initialize must run first because it sets the tree and calls NewLevel
 * for tier 0. QuestCompleted only schedules a check. Update then runs SwitchPalier, which rewards
 * completed quests, finishes all active ones, increments palier and calls NewLevel. When palier
 * reaches maxPalier, NewLevel hands over to BossBattle, which replaces the slots with the single
 * boss quest.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;
using System.Linq;

public class QuestManager : MonoBehaviour {

    /// <summary>
    /// Slots 0 to 2; BossBattle swaps in a one-element array.
    /// </summary>
    [ReadOnly] public Quest[] actualQuests = new Quest[3];
    [ReadOnly] public int palier = 0;
    public int maxPalier = 5;

    public float[] questDifficulties = new float[1] { 1f };

    public float newQuestSoundDelay = 0.5f;

    public Quest bossQuest;

    private QuestTree _tree;
    /// <summary>
    /// Time.time at which SwitchPalier should run; 0 means nothing is pending.
    /// </summary>
    private float _time;

    /// <summary>
    /// Quests already rewarded; used by the repeat rules and by requiredQuests checks.
    /// </summary>
    private List<Quest> _completedQuests = new List<Quest>();

	// Use this for initialization
	void Start ()
    {
        EventManager.StartListening(EventName.EVENT_QUEST_UPDATED, UpdateSound);
    }
	
	// Update is called once per frame
	void Update ()
    {
		// SwitchPalier resets _time to 0, so each scheduled check runs once.
		if(_time != 0)
        {
            if(Time.time >= _time)
            {
                SwitchPalier();
            }
        }
	}

    public void Initialize(QuestTree tree)
    {
        _completedQuests = new List<Quest>();
        palier = 0;
        // Finishes quests left active from an earlier run before the slots are cleared.
        foreach (Quest quest in actualQuests) if (quest != null) quest.Finish();
        actualQuests = new Quest[3];
        _tree = tree;
        NewLevel();
    }

    public void BossBattle()
    {
        // Only an exact match starts the boss. Any other value, including palier above maxPalier,
        // raises EVENT_BOSS_STARTED instead.
        if (palier == maxPalier)
        {
            actualQuests = new Quest[] { bossQuest };
            actualQuests[0].Start();
            EventManager.TriggerEvent(EventName.EVENT_QUEST_CHANGED, this.gameObject, new object[] { actualQuests[0], 0 } );
            GameManager.Instance.soundManager.PlaySound("New Quests", newQuestSoundDelay);
            EventManager.TriggerEvent(EventName.EVENT_BOSS_BATTLE, this.gameObject);
        }
        else
        {
            EventManager.TriggerEvent(EventName.EVENT_BOSS_STARTED, this.gameObject);
        }
    }

    private void NewLevel()
    {
        //Spawn boss
        if(palier >= maxPalier)
        {
            BossBattle();
            return;
        }

        //Attributes random quests for the missing slots
        if (palier >= _tree.levels.Length)
        {
            List<Quest> pool = _tree.fillerQuests.ToList<Quest>();
            pool = pool.Distinct().ToList();
            poolOperation(pool, 0, "Pas assez de quêtes restantes dans le pool commun.");
        }
        else
        {
            // RANDOM: filler and tier quests share one deduplicated pool, and all three slots are
            // drawn from it.
            if (_tree.levels[palier].myProcess == QuestTreatment.RANDOM)
            {
                List<Quest> pool = _tree.fillerQuests.ToList<Quest>();
                foreach(Quest quest in _tree.levels[palier].myQuest)
                {
                    pool.Add(quest);
                }
                pool = pool.Distinct().ToList();
                poolOperation(pool, 0, "Pas assez de quêtes restantes dans le pool commun et le pool du palier " + palier + ".");
            }
            else if (_tree.levels[palier].myProcess == QuestTreatment.STRICT_RANDOM)
            {
                // STRICT_RANDOM: tier quests come first. poolOperation returns the number of valid
                // ones it found, or 3 once every slot is filled. Example: two valid tier quests
                // fill slots 0 and 1 and it returns 2; filler quests not already in a slot then
                // fill slot 2.
                List<Quest> pool = _tree.levels[palier].myQuest.ToList<Quest>();
                pool = pool.Distinct().ToList();
                int questIndex = poolOperation(pool, 0);
                if (questIndex < 3)
                {
                    List<Quest> filler = _tree.fillerQuests.ToList<Quest>();
                    filler = filler.Distinct().Except(actualQuests).ToList();
                    poolOperation(filler, questIndex, "Pas assez de quêtes restantes dans le pool commun une fois le pool du palier " + palier + " épuisé.");
                }
            }
            else if (_tree.levels[palier].myProcess == QuestTreatment.HIERARCHY)
            {
                // HIERARCHY: tier quests are taken in list order, the first three that pass
                // palierMinimum and the repeat rule. requiredQuests is not checked on this path.
                // Filler covers any remaining slots.
                List<Quest> pool = _tree.levels[palier].myQuest.ToList<Quest>();
                pool = pool.Distinct().ToList();
                int i = 0;
                foreach (Quest quest in pool)
                {
                    if (i < 3)
                    {
                        if (palier >= quest.palierMinimum)
                        {
                            if (quest.canBeRepeated || !_completedQuests.Contains(quest))
                            {
                                actualQuests[i] = quest;
                                actualQuests[i].Start();
                                EventManager.TriggerEvent(EventName.EVENT_QUEST_CHANGED, this.gameObject, new object[] { quest, i });
                                i++;
                            }
                        }
                    }
                }
                if(i < 3)
                {
                    List<Quest> filler = _tree.fillerQuests.ToList<Quest>();
                    filler = filler.Distinct().Except(actualQuests).ToList();
                    poolOperation(filler, i, "Pas assez de quêtes restantes dans le pool commun une fois le pool du palier " + palier + " épuisé.");
                }
            }

            // Played only for tiers inside the tree; the filler-only branch stays silent.
            GameManager.Instance.soundManager.PlaySound("New Quests", newQuestSoundDelay);
        }
    }
            
    //retourne la quantité de quetes trouvees, quitte l'operation si une erreur est trouvee
    private int poolOperation(List<Quest> pool, int questIndex, string errorMessage = "")
    {
        // Filters the pool in place. A quest is dropped when palier is below its palierMinimum,
        // when it is not repeatable and already completed, or when some group in requiredQuests
        // has no completed quest; any one quest satisfies a group. validCount advances only on a
        // kept quest, because a removal shifts the next quest into the same index.
        int validCount = 0;
        while (validCount < pool.Count)
        {
            Quest quest = pool[validCount];
            if (palier >= quest.palierMinimum)
            {
                if (!quest.canBeRepeated && _completedQuests.Contains(quest))
                {
                    pool.RemoveAt(validCount);
                }
                else
                {
                    bool requirementsMet = true;
                    foreach (QuestPool requiredPool in quest.requiredQuests)
                    {
                        bool poolCompleted = false;
                        foreach (Quest requiredQuest in requiredPool.questsPool)
                        {
                            if (_completedQuests.Contains(requiredQuest))
                            {
                                poolCompleted = true;
                                break;
                            }
                        }
                        if (!poolCompleted)
                        {
                            requirementsMet = false;
                            break;
                        }
                    }
                    if (requirementsMet) validCount++;
                    else pool.RemoveAt(validCount);
                }
            }
            else
            {
                pool.RemoveAt(validCount);
            }
        }
        // Draws at random without replacement into slots questIndex to 2, starting each quest and
        // announcing its slot. If the pool runs dry, the valid count is returned; it equals the
        // number of slots filled only when questIndex is 0.
        for (int i = questIndex; i < 3; i++)
        {
            if(pool.Count <= 0)
            {
                if (errorMessage != string.Empty) Debug.LogWarning(errorMessage);
                return validCount;
            }
            int n = UnityEngine.Random.Range(0, pool.Count);
            actualQuests[i] = pool[n];
            pool.RemoveAt(n);
            actualQuests[i].Start();
            EventManager.TriggerEvent(EventName.EVENT_QUEST_CHANGED, this.gameObject, new object[] { actualQuests[i], i });
        }
        return 3;
    }

    private void SwitchPalier()
    {
        _time = 0;

        bool complete = false;

        // One completed quest is enough. Each completed quest is recorded and rewarded, then all
        // slots are finished and cleared and the tier advances. With none complete, nothing
        // changes.
        foreach(Quest quest in actualQuests)
        {
            if (quest != null && quest.IsComplete())
            {
                complete = true;
                _completedQuests.Add(quest);
                quest.GetReward(GameManager.Instance.player);
                EventManager.TriggerEvent(EventName.EVENT_QUEST_COMPLETED, this.gameObject, new object[] { quest, quest.chosenReward.name });
            }
        }

        if(complete)
        {
            foreach(Quest quest in actualQuests)
            {
                if (quest != null) quest.Finish();
            }
            actualQuests = new Quest[3];

            palier++;

            GameManager.Instance.soundManager.PlaySound("Quest Completed");
            NewLevel();
        }
    }

    public void QuestCompleted()
    {
        // Delays the check by 0.02 s; repeated calls within that window only move the deadline.
        _time = Time.time + 0.02f;
    }

    private void UpdateSound(object[] idgaf)
    {
        GameManager.Instance.soundManager.PlaySound("Quest Increment");
    }

    private void OnDestroy()
    {
        EventManager.StopListening(EventName.EVENT_QUEST_UPDATED, UpdateSound);
    }
}
