/*
 * A generic MonoBehaviour base that stores one value of type T as a BinaryFormatter file under
 * Application.persistentDataPath; subclasses wrap LoadData and SaveData. The path is fixed in
 * Awake, so neither method works before Awake has run.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class DataSerializer<T> : MonoBehaviour
{
    public string filePath;

    private string fullPath;

    [Header("Debug")]
    [SerializeField]
    private bool verbose;

    private void Awake()
    {
        fullPath = Application.persistentDataPath + "/" + filePath;
    }

    protected T LoadData(Func<T> createDefaultData)
    {
        // A missing file is first written with default data, so the read below always finds a
        // file.
        if (!File.Exists(fullPath))
        {
            SaveData(createDefaultData());
        }

        Stream stream = null;

        try
        {
            IFormatter formatter = new BinaryFormatter();
            stream = new FileStream(fullPath, FileMode.Open, FileAccess.Read, FileShare.Read);

            return (T)formatter.Deserialize(stream);
        }
        catch(Exception)
        {
            return createDefaultData();
        }

        finally
        {
            if (stream != null) stream.Close();
        }
    }

    protected void SaveData(T data)
    {
        IFormatter formatter = new BinaryFormatter();
        // FileMode.Create truncates any existing file before the new data is written.
        Stream stream = new FileStream(fullPath, FileMode.Create, FileAccess.Write, FileShare.None);
        try
        {
            formatter.Serialize(stream, data);
        }
        finally
        {
            stream.Close();
        }
    }

    protected virtual string DataFileName()
    {
        return "default";
    }
}
