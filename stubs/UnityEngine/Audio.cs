// Stands in for the engine's audio (UnityEngine.AudioSource, AudioClip; UnityEngine.Audio.AudioMixer,
// AudioMixerGroup). Nothing is heard: sources record what they would play, the mixer keeps its values.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A sound asset; the host makes it with the name and length the scripts look up.
    /// </summary>
    public class AudioClip : Object
    {
        public float length;

        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    /// <summary>
    /// Records every Play and PlayOneShot; isPlaying stays true from Play until Stop.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1f;
        public float volume = 1f;
        public bool loop;
        public bool playOnAwake = true;
        public Audio.AudioMixerGroup outputAudioMixerGroup;

        // What was played belongs to this source only: a copy starts with none.
        [NonSerialized] bool playing;
        [NonSerialized] List<AudioClip> playedClips = new List<AudioClip>();
        [NonSerialized] List<(AudioClip clip, float volumeScale)> oneShots = new List<(AudioClip clip, float volumeScale)>();

        public bool isPlaying
        {
            get { return playing; }
        }

        /// <summary>The clip of each Play, in order.</summary>
        public List<AudioClip> PlayedClips
        {
            get { return playedClips; }
        }

        /// <summary>Each PlayOneShot, in order.</summary>
        public List<(AudioClip clip, float volumeScale)> OneShots
        {
            get { return oneShots; }
        }

        public void Play()
        {
            playing = true;
            playedClips.Add(clip);
        }

        public void Stop()
        {
            playing = false;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            oneShots.Add((clip, volumeScale));
        }
    }
}

namespace UnityEngine.Audio
{
    /// <summary>
    /// Keeps each exposed parameter set on it.
    /// </summary>
    public class AudioMixer : Object
    {
        Dictionary<string, float> values = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return values.TryGetValue(name, out value);
        }
    }

    public class AudioMixerGroup : Object
    {
    }
}
