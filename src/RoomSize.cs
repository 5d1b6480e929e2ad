/// <summary>
/// Four room dimensions; 1x2 and 2x1 stay separate values, one and two.
/// </summary>
public enum RoomSize
{
    ROOM_SIZE_1x1,
    ROOM_SIZE_1x2,
    ROOM_SIZE_2x1,
    ROOM_SIZE_2x2,
}
