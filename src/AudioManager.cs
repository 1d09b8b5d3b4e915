/*
 * Central audio player that looks up clips by name in two inspector-assigned arrays, one for sound
 * effects and one for music, and plays them on dedicated AudioSources. Sound effects go through
 * one shared source as one-shots with optional random pitch, and a repeat of the same name within
 * 0.2 seconds is dropped. Music plays on a primary source. A crossfade starts the new track on an
 * auxiliary source, fades the two with an iTween value tween, then swaps their roles. Volume and
 * pitch change through named exposed parameters on an AudioMixer, and the object survives scene
 * loads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Audio;
using System.IO;
using System;

public class AudioManager : Singleton<AudioManager> {

	//constants

	//SFX
	public static string POPUP = "popup";
	public static string BUTTON_PRESS = "btn_press";

	public static string CHAR_EAT_COIN = "char_eat_coin";
	public static string CHAR_EAT_BONUS_ITEM = "char_eat_bonus_item";
	public static string ITEM_BREAK = "soundfx_break";
	public static string BONUS_ITEM = "fx_bonus";
	
	/// <summary>
	/// Variant sets for PlayRandomSFXClip, which picks one entry uniformly at random.
	/// </summary>
	public static string[] CHAR_SWIPE = new string[]{"soundfx_swoosh_00","soundfx_swoosh_01","soundfx_swoosh_02"};
	public static string[] BOX_HIT = new string[]{"box_hit_1","box_hit_2","box_hit_3","box_hit_4"};
	
	public static string[] HUAH = new string[]{"voice_huah","voice_huah2"};
	
	public static string COINS = "fx_coin";
	
	public static string START_BONUS_STAGE = "voice_swipewarrior3";
	
	/// <summary>
	/// Music names are matched against AudioClip.name in musicAudioClips by FindMusic.
	/// </summary>
	public static string MUSIC_CHARACTER_SELECT = "bg_music_characterselect";
	public static string MUSIC_HOME = "bg_music_home";
	public static string MUSIC_GAME = "bg_music_game";
	public static string MUSIC_BONUS_STAGE = "bg_music_bonus_stage";
	public static string MUSIC_OUTRO = "bg_music_outro";
	public static string MUSIC_MAP = "BG_music_map";
	
	public static string EGG_DELIVERY = "eagle";

	public static string BUMPER_HIT = "bumper_hit";
	
	public static string MOVE = "move";

	public static string DIG = "shovel_dig";

	public static string DOOR_KNOCK = "door_knock";

	public static string TASER_SHOCK = "taser_shock";

	public static string TASER_ZAP = "taser_zap";

	public static string PAPER = "paper";

	public static string SWORD = "sword";

	public static string BACKPACK = "backpack";

	public static string BOMB = "bomb";

	public static string CHOIR_SOUND = "choir_sound";

	public static string DEMON_LAUGH = "demon_laugh";

	public static string MAJOR_A = "major_A";

	public static string MAJOR_B = "major_B";

	public static string MAJOR_C = "major_C";

	public static string MAJOR_D = "major_D";

	public static string MAJOR_E = "major_E";

	public static string MAJOR_F = "major_F";

	public static string MAJOR_G = "major_G";

	public static string LIGHTBULB_BREAKING = "light_bulb_breaking";

	public static string MONSTER_BITE = "monster_bite";

	public static string GIGGLE_1 = "giggle1";

	public static string GIGGLE_2 = "giggle2";

	public static string RAT_SQUEALING = "rat_squealing";

	public static string BUBBLE_POP = "bubble_pop";

	public static string BUBBLE_BLOW = "bubble_blow";

	public static string BEACH_BALL_BOUNCE = "beach_ball_bounce";

	public static string BALOON_POP = "baloon_pop";

	public static string WOOD_SNAPPING = "wood_snapping";

	public static string GROWL = "growl";

	public static string ROCK_BREAKING = "rock_breaking";

	public static string HOSE_LOOP = "hose";

	public static string UNLOCK_INTERACTION = "unlock_interaction";

	public static string EGG_CRACKING = "egg_cracking";

	public static string EGG_CRACK = "egg_crack";

	public static string NEW_BUNNY = "new_bunny";

	public static string BUNNY_EXPLOSION = "bunny_explosion";

	public static string VOICE_NOOOO = "noooo";

	public static string VOICE_MYHAND = "myhand";

	public static string VOICE_MYBABY = "mybaby";

	public static string VOICE_THANKYOU = "thankyou";

	public static string VOICE_NOTHANKYOU = "nothankyou";

	public static string VOICE_OUCHNOFAIR = "ouchnofair";

	public static string[] PAIN_LINES = new string[]
	{
		"pain_1",
		"pain_2",
		"pain_3",
		"pain_4",
	};

	public static string PAIN
	{
		// Range with int bounds excludes the maximum, so each read returns one of the four
		// entries, chosen anew every time.
		get { return PAIN_LINES[UnityEngine.Random.Range(0, PAIN_LINES.Length)]; }
	}

	public static string BAT_HIT_1 = "bat_hit_1";

	public static string BAT_HIT_2 = "bat_hit_2";

	public static string BAT_HIT_3 = "bat_hit_3";

	public static string BAT_HIT_4 = "bat_hit_4";

	public static string BEACH_BALL_HIT = "beach_ball_hit";

	public static string DEAD_RAT_HIT = "dead_rat_hit";

	public static string SHOVEL_HIT_1 = "shovel_hit_1";

	public static string SHOVEL_HIT_2 = "shovel_hit_2";

	public static string SHOVEL_HIT_3 = "shovel_hit_3";

	public static string PICKUP_FEET = "pickup_feet";

	public static string PICKUP_HEARTS = "pickup_hearts";

	public static string MAP_SWIPE = "map_swipe";

	public static string CLICK = "click";

	public static string CLAP = "clap";

	public static string CHAIN_UNLOCKING = "chain_unlocking";

	public static string CAMERA_FLASH = "camera_flash";


	//unity components
	[SerializeField] AudioSource musicAudioSource;
	/// <summary>
	/// Second music source, used only as the crossfade target; after each crossfade it trades
	/// places with musicAudioSource.
	/// </summary>
	[SerializeField] AudioSource musicAudioSourceAux;

	/// <summary>
	/// Shared by every name-based SFX call, so the pitch set for one call stays on the source until
	/// the next call changes it.
	/// </summary>
	[SerializeField] AudioSource sfxAudioSoure;

	/// <summary>
	/// Needs exposed parameters named musicVolume, sfxVolume and musicPitch, which the setters and
	/// the pitch tween write by name.
	/// </summary>
	public  AudioMixer masterAudioMixer;

	[SerializeField] AudioMixerGroup sfxAudioMixerGroup;
	[SerializeField] AudioMixerGroup musicAudioMixerGroup;

	//properties
	[Header("SFX Files")]
	[SerializeField] AudioClip[] sfxAudioClips;

	[Header("Music files")]
	[SerializeField] AudioClip[] musicAudioClips;

	/// <summary>
	/// Holds sources made by CreateAudioSourceWithSFXClip until DestroySFXAudioSource removes them.
	/// </summary>
	List<AudioSource> sfxClipsAudioSources = new List<AudioSource>();
	
	/// <summary>
	/// Name and level-relative time of the last accepted SFX request, used to drop rapid repeats.
	/// </summary>
	float lastSoundTime;	
	string lastSoundName;

	protected AudioManager (){}

	void Start()
	{
		// Keeps this GameObject, its sources and any playing music alive across scene loads.
		DontDestroyOnLoad(this.gameObject);
	}

	public void PlayRandomSFXClip(string[] clipNames)
	{
		// An empty array makes Range(0,0) return 0, so the index throws.
		PlaySFXClip(clipNames[UnityEngine.Random.Range(0,clipNames.Length)]);
	}

	public void PlaySFXClip(string clipName, bool pitchShift = true, float volumeScale = 1f)
	{
		if(string.IsNullOrEmpty(clipName))
		{
			return;
		}

		// The same name again within 0.2 s of Time.timeSinceLevelLoad is ignored; e.g. requests at
		// 1.00 s and 1.15 s play once, and one at 1.25 s plays again because only the accepted
		// 1.00 s was stored.
		if(lastSoundName == clipName && Time.timeSinceLevelLoad - lastSoundTime < 0.2f)
		{
			return;
		}

		// Recorded before the extension is stripped and before the lookup, so "pop.wav" and "pop"
		// count as different names, and a name with no clip still blocks its own repeats.
		lastSoundName = clipName;
		lastSoundTime = Time.timeSinceLevelLoad;

		if(clipName.IndexOf('.') != -1)
		{
			// Also drops any folder part, e.g. "ui/popup.wav" becomes "popup"; only the last
			// extension is removed.
			clipName = Path.GetFileNameWithoutExtension(clipName);
		}

		try
		{
			AudioClip clip = FindSFX(clipName);
			
			if(clip == null)
			{
				Debug.LogWarning("Could not find sfx clip with name: " + clipName);
				return;
			}

			if(pitchShift)
			{
				// Pitch is randomized between 0.9 and 1.1; otherwise it is reset to 1 so an
				// earlier shift does not carry over.
				sfxAudioSoure.pitch = UnityEngine.Random.Range(0.9f,1.1f);
			}
			else
			{
				sfxAudioSoure.pitch = 1f;
			}

			// volumeScale multiplies the source volume for this one-shot only.
			sfxAudioSoure.PlayOneShot(clip,volumeScale);
		}
		catch(Exception e)
		{
			// Failures are logged with the clip name instead of reaching the caller.
			Debug.LogError(clipName + " >> " + e.Message);
		}
	}

	/// <summary>
	/// Skips the repeat filter and plays at whatever pitch the last name-based call left.
	/// </summary>
	public void PlaySFXClip(AudioClip clip)
	{
		if(clip != null)
		{
			sfxAudioSoure.PlayOneShot(clip);
		}
	}
	
	//creates a new audio source with the specified sfx clip
	public AudioSource CreateAudioSourceWithSFXClip(string clipName)
	{
		// Returns null without a warning when the name is not found, unlike PlaySFXClip.
		AudioClip clip = FindSFX(clipName);
		
		if(clip == null)
		{
			return null;
		}
		
		// Each call adds another AudioSource component to this GameObject, routed to the SFX mixer
		// group; the caller owns it and releases it through DestroySFXAudioSource.
		AudioSource newAudioSource =  gameObject.AddComponent<AudioSource>();
		newAudioSource.clip = clip;
		newAudioSource.outputAudioMixerGroup = sfxAudioMixerGroup;
		sfxClipsAudioSources.Add(newAudioSource);
		return newAudioSource;
	}
	
	public void DestroySFXAudioSource(AudioSource audioSource)
	{
		if(audioSource == null)
		{
			return;
		}
		
		sfxClipsAudioSources.Remove(audioSource);
		
		// Destroys only the component, not the GameObject.
		Destroy(audioSource);
	}

	public void PlayMusic(string musicName, bool loop)
	{
		if(string.IsNullOrEmpty(musicName))
		{
			return;
		}

		if(musicName.IndexOf('.') != -1)
		{
			// Keeps the text before the first dot, e.g. "home.v2.ogg" becomes "home", unlike the
			// SFX path, which strips only the last extension.
			musicName = musicName.Split('.')[0];
		}

		AudioClip music = FindMusic(musicName);

		if(music == null)
		{
			Debug.LogWarning("Could not find music clip with name: " + musicName);
			return;
		}

		// Replaces the current track at once, with no fade.
		if(musicAudioSource.isPlaying)
		{
			musicAudioSource.Stop();
		}

		musicAudioSource.clip = music;
		musicAudioSource.loop = loop;
		musicAudioSource.Play();
	}

	public void CrossfadeCurrentMusic(string crossfadeToMusicName, bool loop)
	{
		if(string.IsNullOrEmpty(crossfadeToMusicName))
		{
			return;
		}
		
		if(crossfadeToMusicName.IndexOf('.') != -1)
		{
			crossfadeToMusicName = crossfadeToMusicName.Split('.')[0];
		}
		
		AudioClip crossfadeToMusicClip = FindMusic(crossfadeToMusicName);
		
		if(crossfadeToMusicClip == null)
		{
			Debug.LogWarning("Could not find music clip with name: " + crossfadeToMusicName);
			return;
		}

		musicAudioSourceAux.loop = loop;
		musicAudioSourceAux.clip = crossfadeToMusicClip;
		musicAudioSourceAux.playOnAwake = true;

		// Starts silent so the tween below can raise it while the old track keeps playing.
		musicAudioSourceAux.volume = 0;
		musicAudioSourceAux.Play();

		// Tween runs 1 to 0 over 0.2 s. iTween calls fadeMusicAudioSources with each value and
		// swapAudioSource at the end, both by method name, so renaming them breaks the crossfade.
		iTween.ValueTo(this.gameObject, iTween.Hash(
			"from",1f,
			"to",0,
			"time",0.2f,
			"onupdate","fadeMusicAudioSources",
			"oncomplete","swapAudioSource"
		));
	}

	/// <summary>
	/// val runs from 1 to 0, so the aux source rises from silence to full while the primary source
	/// falls to silence.
	/// </summary>
	void fadeMusicAudioSources(float val)
	{
		musicAudioSource.volume = val;
		musicAudioSourceAux.volume = 1 - val;
	}

	void swapAudioSource()
	{
		// After the swap musicAudioSource points at the new track, so StopMusic and PlayMusic act
		// on it, and the faded-out source becomes the next crossfade target.
		AudioSource aux = musicAudioSource;
		musicAudioSource = musicAudioSourceAux;
		musicAudioSourceAux = aux;
	}

	public void StopMusic()
	{
		// Stops only the current primary source.
		musicAudioSource.Stop();
	}
	
	public AudioClip FindSFX(string clipName)
	{
		AudioClip toReturn = null;
		
		if(string.IsNullOrEmpty(clipName))
		{
			return toReturn;
		}
		
		// Linear scan that skips null slots; with duplicate names the last match wins because the
		// loop keeps overwriting.
		foreach(AudioClip clip in sfxAudioClips)
		{
			if(clip == null)
			{
				continue;
			}
			
			if(clip.name == clipName)
			{
				toReturn = clip;
			}
		}
		
		return toReturn;
	}
	
	public AudioClip FindMusic(string musicName)
	{
		AudioClip toReturn = null;
		
		if(string.IsNullOrEmpty(musicName))
		{
			return toReturn;
		}
		
		// Same rules as FindSFX: null slots are skipped, the last duplicate wins, and the result
		// is null when the name is absent.
		foreach(AudioClip music in musicAudioClips)
		{
			if(music == null)
			{
				continue;
			}
			
			if(music.name == musicName)
			{
				toReturn = music;
			}
		}
		
		return toReturn;
	}

	public void setMusicVolume(float val)
	{
		// The value goes straight to the mixer parameter; the pitch code uses -80 to mute and 0 to
		// restore.
		masterAudioMixer.SetFloat("musicVolume",val);
	}

	public void setSFXVolume(float val)
	{
		masterAudioMixer.SetFloat("sfxVolume",val);
	}

	public void PitchShiftMusicAnimation(bool down)
	{
		// Stopping the named tween first keeps a down shift and an up shift from running at once.
		iTween.StopByName(gameObject,"PitchAnimation");
		// ignoretimescale lets the tween advance while Time.timeScale is 0.
		Hashtable h = iTween.Hash("name","PitchAnimation","onupdate","PitchShiftMusic","easetype",iTween.EaseType.easeOutQuart,"ignoretimescale",true);
		if(down)
		{
			// Down: SFX is muted at once, pitch falls from 1 to 0 over 1 s, and the music is muted
			// only when the tween completes.
			h.Add("time",1f);
			h.Add("from",1f);
			h.Add("to",0f);
			h.Add("oncomplete","DisableMusicOnPitchShiftDown");
			setSFXVolume(-80f);
		}
		else
		{
			// Up: both volumes are restored to 0 first, then pitch climbs from 0 to 1 over 0.3 s.
			setMusicVolume(0f);
			setSFXVolume(0f);
			h.Add("time",0.3f);
			h.Add("from",0f);
			h.Add("to",1f);
		}
		
		iTween.ValueTo(gameObject,h);
	}

	void PitchShiftMusic(float pitch)
	{
		// Clamped to 0..1 before it reaches the mixer.
		pitch = Mathf.Clamp01(pitch);
		masterAudioMixer.SetFloat("musicPitch",pitch);	
	}

	void DisableMusicOnPitchShiftDown()
	{
		setMusicVolume(-80f);
	}
}
