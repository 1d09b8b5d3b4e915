using System.IO;
using UnityEngine;

/// <summary>
/// Sound switches and the last map page, kept in a small text file of three lines (music on, sound
/// effects on, map page) under persistentDataPath.
/// </summary>
public class PlayerPrefManager : Singleton<PlayerPrefManager>
{
    private const string FileName = "preferences.txt";

    private bool loaded;
    private bool musicOn = true;
    private bool soundFXOn = true;
    private int currentMapPage;

    public bool IsMusicOn()
    {
        Load();
        return musicOn;
    }

    public bool IsSoundFXOn()
    {
        Load();
        return soundFXOn;
    }

    public int GetCurrentMapPage()
    {
        Load();
        return currentMapPage;
    }

    public void SetMusic(bool isOn)
    {
        Load();
        musicOn = isOn;
        Save();
        Singleton<AudioManager>.Instance.setMusicVolume(Volume(isOn));
    }

    public void SetSoundFX(bool isOn)
    {
        Load();
        soundFXOn = isOn;
        Save();
        Singleton<AudioManager>.Instance.setSFXVolume(Volume(isOn));
    }

    public void SetCurrentMapPage(int page)
    {
        Load();
        currentMapPage = page;
        Save();
    }

    /// <summary>
    /// 0 dB plays at full level and -80 dB is silence.
    /// </summary>
    private float Volume(bool isOn)
    {
        return isOn ? 0f : -80f;
    }

    /// <summary>
    /// Read once, on first use, whoever asks first.
    /// </summary>
    private void Load()
    {
        if (loaded)
        {
            return;
        }

        loaded = true;

        if (File.Exists(FilePath()))
        {
            string[] lines = File.ReadAllLines(FilePath());
            musicOn = lines[0] == "1";
            soundFXOn = lines[1] == "1";
            currentMapPage = int.Parse(lines[2]);
        }
    }

    private void Save()
    {
        File.WriteAllLines(FilePath(), new string[]
        {
            musicOn ? "1" : "0",
            soundFXOn ? "1" : "0",
            currentMapPage.ToString()
        });
    }

    private string FilePath()
    {
        return Application.persistentDataPath + "/" + FileName;
    }
}
