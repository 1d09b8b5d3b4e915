/*
 * Stores each bunny's level, hearts and unlock flag in a dictionary keyed by the integer codeName,
 * persisted through DataSerializer. Load must run first; until then every accessor returns 0,
 * false or -1 and changes nothing. Entries are created lazily by GetData, and all changes stay in
 * memory until Save.
 */
using System.Collections.Generic;

/// <summary>
/// Marked Serializable because the dictionary holding it is written with BinaryFormatter.
/// </summary>
[System.Serializable]
public class BunnyData
{
    public BunnyCodeName codeName;
    public int level;
    public int hearts;
    public bool unlock;
}

public class BunniesDataSerializer : DataSerializer<Dictionary<int, BunnyData>>
{
    public Dictionary<int, BunnyData> loadedData;

    public void Load()
    {
        if (loadedData == null)
        {
            loadedData = LoadData(CreateDefaultData);
        }
    }

    private Dictionary<int, BunnyData> CreateDefaultData()
    {
        return new Dictionary<int, BunnyData>();
    }

    public void Save()
    {
        if (loadedData != null)
        {
            SaveData(loadedData);
        }
    }

    public int AddHearts(Bunny bunny, int heartsToAdd)
    {
        if (loadedData == null) return 0;
        // The compound assignment yields the new total, so 3 hearts plus 2 returns 5.
        return GetData(bunny).hearts += heartsToAdd;
    }

    public int GetHearts(Bunny bunny)
    {
        if (loadedData == null) return 0;
        return GetData(bunny).hearts;
    }

    public void ResetLevel(Bunny bunny)
    {
        if (loadedData == null) return;
        GetData(bunny).level = 0;
    }

    public void ResetHearts(Bunny bunny)
    {
        if (loadedData == null) return;
        GetData(bunny).hearts = 0;
    }

    public bool IsUnlocked(Bunny bunny)
    {
        if (loadedData == null) return false;
        return GetData(bunny).unlock;
    }

    public void SetUnlocked(Bunny bunny, bool unlocked=true)
    {
        if (loadedData == null) return;
        GetData(bunny).unlock = unlocked;
    }

    public int LevelUp(Bunny bunny)
    {
        // Returns -1 so callers can tell an unloaded store from level 0.
        if (loadedData == null) return -1;

        GetData(bunny).level++;
        return GetData(bunny).level;
    }

    public int GetLevel(Bunny bunny)
    {
        if (loadedData == null) return 0;
        return GetData(bunny).level;
    }

    /// <summary>
    /// A missing bunny gets an entry built from its defaults: bunnies unlocked by default start at
    /// level 1, others at 0. The entry is added to the dictionary, so the next Save persists it.
    /// </summary>
    private BunnyData GetData(Bunny bunny)
    {
        if (loadedData.ContainsKey((int)bunny.codeName))
        {
            return loadedData[(int)bunny.codeName];
        }

        BunnyData data = new BunnyData();
        data.codeName = bunny.codeName;
        data.unlock = bunny.unlockByDefault;
        data.hearts = 0;
        data.level = bunny.unlockByDefault ? 1 : 0;

        loadedData.Add((int)bunny.codeName, data);

        return data;
    }
}
