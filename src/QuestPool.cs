/*
 * Serializable wrapper around a single array of quests.
 */
using System;

[Serializable]
public struct QuestPool
{
    public Quest[] questsPool;
}
