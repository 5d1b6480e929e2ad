/// <summary>
/// Two pause screens, the pause menu and button configuration, valued zero and one.
/// </summary>
public enum PauseType
{
    PAUSE_MENU,
    BUTTON_CONFIG,
}
