/*
 * Pairs a QuestTreatment choice with an array of quests, serialized for the inspector.
 */
using System;
using UnityEngine;

[Serializable]
public struct QuestLevel
{
    [Space]
    public QuestTreatment myProcess;
    [Space]
    public Quest[] myQuest;
}
