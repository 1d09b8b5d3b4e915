/*
 * Loads one GameData object lazily and caches it. GetData always calls Load first, so callers
 * never need to, and Save writes the cached instance.
 */
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class GameDataSerializer : DataSerializer<GameData>
{
    private GameData Data;

    public GameData GetData()
    {
        Load();
        return Data;
    }

    public void Load()
    {
        if (Data == null)
        {
            Data = LoadData(CreateDefaultData);
        }
    }

    public void Save()
    {
        if (Data != null)
        {
            SaveData(Data);
        }
    }

    private GameData CreateDefaultData()
    {
        return new GameData();
    }
}
