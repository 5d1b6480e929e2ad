/// <summary>
/// Four difficulty levels ordered from TUTORIAL at zero to HARD at three.
/// </summary>
public enum Difficulty
{
    TUTORIAL,
    EASY,
    MEDIUM,
    HARD
}
