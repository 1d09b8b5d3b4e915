/// <summary>
/// The map shows the first three rooms as playable and later pages as coming soon.
/// </summary>
public enum RoomCodeName
{
    ROOM_1,
    ROOM_2,
    ROOM_3,
    ROOM_4
}
