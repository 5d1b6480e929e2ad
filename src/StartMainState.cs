/// <summary>
/// Starting modes for the main state, with MAIN as the default zero value.
/// </summary>
public enum StartMainState
{
    MAIN,
    GAMEOVER,
    VICTORY
}
