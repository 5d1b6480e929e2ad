/// <summary>
/// Quest handling modes valued zero to two and stored in QuestLevel.myProcess.
/// </summary>
public enum QuestTreatment
{
    RANDOM,
    STRICT_RANDOM,
    HIERARCHY
}
