/*
 * Tracks kill counts in a StatsManager and unlocks achievements when a count reaches an
 * achievement's threshold. Start builds an index from each AchievementType to the positions of
 * matching entries in myAchievements, then subscribes to the monster-death and player-death
 * events. Each monster death goes through Kill, which raises the total and a per-weapon counter
 * and passes each new count to CheckAchievements. CheckAchievements marks qualifying entries done
 * and raises an unlock event for each one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AchievementManager : MonoBehaviour
{
    public Achievement[] myAchievements;

    public StatsManager Stats = new StatsManager();

    /// <summary>
    /// Maps each achievement type to indices into myAchievements, so a check only visits entries of
    /// that type.
    /// </summary>
    private Dictionary<AchievementType, List<int>> _dic = new Dictionary<AchievementType, List<int>>();


    // Use this for initialization
    void Start ()
    {
	    // Every enum value gets an empty list first, so the dictionary lookup in CheckAchievements
	    // finds a key even for a type with no achievements.
	    foreach (var type in Enum.GetValues(typeof(AchievementType)))
	    {
	        _dic.Add((AchievementType)type, new List<int>());

	    }

	    for (int i = 0; i < myAchievements.Length; ++i)
	    {
	        _dic[myAchievements[i].type].Add(i);
	    }

        EventManager.StartListening(EventName.EVENT_MONSTER_DIED, Kill);
        EventManager.StartListening(EventName.EVENT_PLAYER_DIED, SaveMe);

        LoadMe();

    }

    void LoadMe()
    {

    }

    /// <summary>
    /// Unlocks each not-yet-done achievement of the given type whose threshold is at most the
    /// current count. For example, with thresholds 10 and 50 and a count of 10, only the first
    /// unlocks. Entries already done are skipped, so each entry raises its unlock event once.
    /// </summary>
    void CheckAchievements(AchievementType achievement, int value)
    {
        foreach (int idAchievement in _dic[achievement])
        {
            if (myAchievements[idAchievement].done == false)
            {
                if (myAchievements[idAchievement].value <= value)
                {
                    myAchievements[idAchievement].done = true;
                    EventManager.TriggerEvent(EventName.EVENT_ACHIEVEMENT_UNLOCK, gameObject, myAchievements[idAchievement]);
                }
            }
        }
    }

    void Kill(object[] parameters)
    {
        Stats.Kills += 1;
        CheckAchievements(AchievementType.Kills, Stats.Kills);

       // The weapon is at index 2 of the parameters because EventManager.TriggerEvent puts the
       // caller at index 0, which makes this the second argument the sender passed.
       WeaponsName weapon = (WeaponsName) parameters[2];

        if (weapon != WeaponsName.Open || weapon != WeaponsName.Locked)
        {
            if (weapon == WeaponsName.Sword)
            {
                Stats.SwordKills += 1;
                CheckAchievements(AchievementType.SwordKills, Stats.SwordKills);
            }
            else if (weapon == WeaponsName.Spear)
            {
                Stats.SpearKills += 1;
                CheckAchievements(AchievementType.SpearKills, Stats.SpearKills);
            }
            else if (weapon == WeaponsName.Hammer)
            {
                Stats.HammerKills += 1;
                CheckAchievements(AchievementType.HammerKills, Stats.HammerKills);
            }
            else if (weapon == WeaponsName.Bomb)
            {
                Stats.BombKills += 1;
                CheckAchievements(AchievementType.BombKills, Stats.BombKills);
            }
            else if (weapon == WeaponsName.Boomerang)
            {
                Stats.BoomerangKills += 1;
                CheckAchievements(AchievementType.BoomerangKills, Stats.BoomerangKills);
            }
            else if (weapon == WeaponsName.Omnislash)
            {
                Stats.OmnislashKills += 1;
                CheckAchievements(AchievementType.OmnislashKills, Stats.OmnislashKills);
            }
            else if (weapon == WeaponsName.Claymore)
            {
                Stats.ClaymoreKills += 1;
                CheckAchievements(AchievementType.ClaymoreKills, Stats.ClaymoreKills);
            }
            else if (weapon == WeaponsName.Cane)
            {
                Stats.CaneKills += 1;
                CheckAchievements(AchievementType.CaneKills, Stats.CaneKills);
            }
        }
    }

    void SaveMe(object[] idgaf)
    {

    }

    /// <summary>
    /// Removes these handlers from the static EventManager so it no longer calls into this
    /// destroyed component.
    /// </summary>
    void OnDestroy()
    {
        EventManager.StopListening(EventName.EVENT_MONSTER_DIED, Kill);
        EventManager.StopListening(EventName.EVENT_PLAYER_DIED, SaveMe);
    }
}
