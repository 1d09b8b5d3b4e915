/*
 * Serializable settings for one room, filled in through RoomInfoManager's serialized rooms array.
 */
using System;

[Serializable]
public class RoomInfo
{
    public RoomCodeName codeName;
    public string humanReadableName;
    public string sceneName;
    public bool unlockedByDefault;
    public int feetCost;
    public Bunny[] bunnies;
    public ItemCodeName[] itemCodeNames;
}
