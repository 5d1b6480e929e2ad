/// <summary>
/// Four directions in counterclockwise order from up, valued zero through three.
/// </summary>
public enum Direction
{
    DIRECTION_UP,
    DIRECTION_LEFT,
    DIRECTION_DOWN,
    DIRECTION_RIGHT
}
