/*
 * Persists unlock flags keyed by integer code through DataSerializer. Load must run first, and
 * changes stay in memory until Save.
 */
using System.Collections.Generic;

public class LockedDataSerializer : DataSerializer<Dictionary<int, bool>>
{
    public Dictionary<int, bool> loadedData;

    public void Load()
    {
        if (loadedData == null)
        {
            loadedData = LoadData(CreateDefaultData);
        }
    }

    private Dictionary<int, bool> CreateDefaultData()
    {
        return new Dictionary<int, bool>();
    }

    public void Save()
    {
        if (loadedData != null)
        {
            SaveData(loadedData);
        }
    } 

    /// <summary>
    /// An unknown code returns the given default. Only a true default is recorded, so a later Save
    /// persists it; a false default is never stored and is re-evaluated on each call.
    /// </summary>
    public bool IsUnlocked(int codeName, bool unlockedByDefault=false)
    {
        if (loadedData == null) return false;

        if (loadedData.ContainsKey(codeName))
        {
            return loadedData[codeName];
        }

        if (unlockedByDefault)
        {
            loadedData.Add(codeName, unlockedByDefault);
        }

        return unlockedByDefault;
    }

    /// <summary>
    /// Inserts the flag or overwrites an existing one; it does nothing when the data is not loaded.
    /// </summary>
    public void Unlock(int codeName, bool unlock=true)
    {
        if (loadedData == null) return;
        
        if (loadedData.ContainsKey(codeName))
        {
            loadedData[codeName] = unlock;
        }
        else
        {
            loadedData.Add(codeName, unlock);
        }
    }
}
