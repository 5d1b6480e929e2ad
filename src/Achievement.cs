/*
 * Achievement pairs a kill category from AchievementType with a target value, a done flag and a
 * gold amount, and is serializable.
 */
using UnityEngine;

[System.Serializable]
public struct Achievement
{
    public string name;
    public string description;
    public AchievementType type;
    public int value;
    public bool done;
    public int gold;
}

public enum AchievementType
{
    SwordKills,
    SpearKills,
    HammerKills,
    BoomerangKills,
    BombKills,
    CaneKills,
    OmnislashKills,
    ClaymoreKills,
    FistKills,
    Kills,
    TotemKills
}
