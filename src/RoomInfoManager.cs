/*
 * Serves the serialized room list by map position or by code name.
 */
using UnityEngine;

/// <summary>
/// The rooms in map order.
/// </summary>
public class RoomInfoManager : MonoBehaviour
{
    [SerializeField]
    private RoomInfo[] rooms = null;

    public int GetRoomsCount()
    {
        return rooms.Length;
    }

    public RoomInfo GetRoomInfoByIndex(int index)
    {
        return rooms[index];
    }

    public RoomInfo GetRoomInfoForRoomName(RoomCodeName codeName)
    {
        for (int i = 0; i < rooms.Length; i++)
        {
            if (rooms[i].codeName == codeName)
            {
                return rooms[i];
            }
        }

        // Null when no room has that code name; with duplicates, the first one wins.
        return null;
    }
}
