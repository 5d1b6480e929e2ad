/*
 * Asset that groups filler quests with an array of QuestLevel entries, and is created from the
 * Quest menu.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Quest/QuestTree")]
public class QuestTree : ScriptableObject
{
    public Quest[] fillerQuests;

    [Space]
    public QuestLevel[] levels;
}
