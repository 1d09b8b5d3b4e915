/*
 * Exercises AudioManager on one object carrying three AudioSources and a mixer, wired through Make
 * into the manager's serialized fields. The constructor then activates the object and runs one
 * frame, so every test starts with the manager already running. Clips are built with a name and a
 * length, and the assertions compare clip names with the manager's name constants.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using Xunit;

public class AudioTests : EngineTest
{
    private readonly AudioSource music, musicAux, sfx;
    private readonly AudioMixer mixer = new AudioMixer();
    private readonly AudioManager audio;

    public AudioTests()
    {
        GameObject go = new GameObject("AudioManager");
        go.SetActive(false);
        music = go.AddComponent<AudioSource>();
        musicAux = go.AddComponent<AudioSource>();
        sfx = go.AddComponent<AudioSource>();
        audio = Make<AudioManager>(go, "musicAudioSource", music, "musicAudioSourceAux", musicAux,
            "sfxAudioSoure", sfx, "masterAudioMixer", mixer,
            "sfxAudioClips", new[] { new AudioClip("bomb", 1f), new AudioClip("click", 1f) },
            "musicAudioClips", new[] { new AudioClip("bg_music_home", 60f), new AudioClip("BG_music_map", 60f) });
        go.SetActive(true);
        Engine.Frame();
    }

    private float Mixer(string name)
    {
        // Fails the test if the mixer holds no value under that name; otherwise returns the value.
        float value;
        Assert.True(mixer.GetFloat(name, out value));
        return value;
    }

    [Fact]
    public void CrossfadeSwapsTheMusicSourcesOnceTheFadeEnds()
    {
        audio.PlayMusic(AudioManager.MUSIC_HOME, true);
        audio.CrossfadeCurrentMusic(AudioManager.MUSIC_MAP, true);
        Engine.Run(0.3f);

        // The map track now plays on the aux source at full volume while the first source is
        // silent. StopMusic then stops the aux source, the current one after the swap.
        Assert.Equal(AudioManager.MUSIC_MAP, musicAux.clip.name);
        Assert.True(musicAux.isPlaying);
        Assert.Equal(1f, musicAux.volume);
        Assert.Equal(0f, music.volume);
        audio.StopMusic();
        Assert.False(musicAux.isPlaying);
    }

    [Fact]
    public void PitchShiftDownSilencesMusicAfterItsSecondAndUpBringsItBack()
    {
        // Time scale is zero for the whole test, so these values are only reached if the animation
        // advances while the game is paused.
        Time.timeScale = 0f;
        audio.PitchShiftMusicAnimation(true);
        Engine.Run(1.1f);
        Assert.Equal(0f, Mixer("musicPitch"));
        Assert.Equal(-80f, Mixer("musicVolume"));
        Assert.Equal(-80f, Mixer("sfxVolume"));

        audio.PitchShiftMusicAnimation(false);
        Engine.Run(0.4f);
        Assert.Equal(1f, Mixer("musicPitch"));
        Assert.Equal(0f, Mixer("musicVolume"));
        Assert.Equal(0f, Mixer("sfxVolume"));
    }

    [Fact]
    public void AnEffectRepeatedWithinAFifthOfASecondIsDropped()
    {
        // Timeline: bomb at 0 plays; bomb at 0.1 is dropped, 0.1 after the last bomb. Click at 0.1
        // plays, since the rule is per clip. Bomb at 0.25 plays, being 0.25 after the last played
        // bomb.
        audio.PlaySFXClip(AudioManager.BOMB);
        Engine.Run(0.1f);
        audio.PlaySFXClip(AudioManager.BOMB);
        audio.PlaySFXClip(AudioManager.CLICK);
        Engine.Run(0.15f);
        audio.PlaySFXClip(AudioManager.BOMB);
        // A room loaded beside the main scene does not restart the clock the repeats are timed by.
        Engine.Run(0.3f);
        Engine.RegisterScene("Room", () => { });
        SceneManager.LoadSceneAsync("Room", LoadSceneMode.Additive);
        Engine.Frame();
        // About 0.55 s after the last bomb and after an additive load, this bomb must still play:
        // the four names expected below.
        audio.PlaySFXClip(AudioManager.BOMB);

        Assert.Equal(new[] { "bomb", "click", "bomb", "bomb" }, sfx.OneShots.ConvertAll(s => s.clip.name));
    }
}
