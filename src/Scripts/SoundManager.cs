/*
 * Plays the game's audio and persists across scene loads. In Awake it reads the Sounds and Music
 * flags from UserPrefs and turns each AudioPool into one 2D AudioSource per clip, grouped under a
 * persistent "AudioPool" object and indexed by AudioType. Play requests pass the sounds check and
 * then go to the pool for their type, which picks a random clip. Music and ambiance use their own
 * sources, with stepped fades run as coroutines. SettingManager's toggles call SoundsChanged and
 * MusicChanged, which save the flags and start or stop music.
 */
using UnityEngine;
using System.Collections;
using System;

public class SoundManager : MonoBehaviour {
	[HideInInspector]public bool sounds;
	[HideInInspector]public bool music;
	public AudioSource audioAmbiance;
	public AudioSource audioMusic;
	public AudioPool[] pool;

	private System.Collections.Generic.Dictionary<AudioType, AudioPool> audioList;

	private static SoundManager _ins;
	/// <summary>
	/// Looked up lazily with FindObjectOfType on first access and cached; it stays null if no
	/// SoundManager exists.
	/// </summary>
	public static SoundManager ins {
		get {
			if (_ins == null) {
				_ins = FindObjectOfType<SoundManager>();
			}
			return _ins;
		}
	}

	void Awake () {
		DontDestroyOnLoad (gameObject);
		//ilk calisma
		sounds = UserPrefs.GetBool("Sounds", true);
		music = UserPrefs.GetBool("Music", true);
		//medya list initialization
		GameObject parent = new GameObject();
		parent.name = "AudioPool";
		// Each pooled source is a child of this object.
		parent.AddComponent<DontDestroy>();
		audioList = new System.Collections.Generic.Dictionary<AudioType, AudioPool>();
		foreach (AudioPool audioPool in pool) {
			audioPool.length = audioPool.clips.Length;
			audioPool.sources = new AudioSource[audioPool.length];
			for (int i=0; i<audioPool.length; i++) {
				AudioClip audio = audioPool.clips[i];
				GameObject g = new GameObject();
				g.name = audio.name;
				g.transform.parent = parent.transform;
				g.AddComponent<AudioSource>();
				g.GetComponent<AudioSource>().clip = audio;
				g.GetComponent<AudioSource>().volume = 1f;
				g.GetComponent<AudioSource>().spatialBlend = 0f;
				g.GetComponent<AudioSource>().reverbZoneMix = 0f;
				g.GetComponent<AudioSource>().rolloffMode = AudioRolloffMode.Linear;
				audioPool.sources [i] = g.GetComponent<AudioSource>();
			}
			// If two pools share a type, the later one replaces the earlier entry in the
			// dictionary.
			audioList[audioPool.type] = audioPool;
		}
	}

	public void SoundsChanged (bool newValue) {
		sounds = newValue;
		UserPrefs.SetBool("Sounds", sounds);
		// With sounds on, music follows its own flag; with sounds off, both music and every other
		// source stop.
		if (sounds) {
			if (music) {
				StartMusic();
			}
			else {
				StopMusic();
			}
		}
		else {
			StopMusic();
			StopAllSounds();
		}
	}

	public void MusicChanged (bool newValue) {
		music = newValue;
		UserPrefs.SetBool("Music", music);
		if (music) {
			StartMusic();
		}
		else {
			StopMusic();
		}
	}

	public void StopAllSounds () {
			AudioSource[] sounds = (AudioSource[])FindObjectsOfType(typeof(AudioSource));
			for (int i = 0; i < sounds.Length; i++) {
				// Sources named "MenuGUI" are left playing.
				if (sounds[i] != null && sounds[i].name != "MenuGUI") {
					sounds[i].Stop();
				}
			}
	}

	public void PlayFromPoolDelayed (AudioType audioType, float delay) {
		// The sounds flag is checked when the sound is scheduled and again by PlayFromPool when
		// the delay ends.
		if (!sounds) return;
		StartCoroutine(PlayDelayed(audioType, delay));
	}

	private IEnumerator PlayDelayed (AudioType audioType, float delay) {
		yield return new WaitForSeconds(delay);
		PlayFromPool(audioType, 1f);
	}

	public void PlayFromPool (AudioType audioType) {
		if (!sounds) return;
		PlayFromPool(audioType, 1f);
	}
	
	private void PlayFromPool (AudioType audioType, float volume) {
		if (!sounds) return;
		// The dictionary indexer throws KeyNotFoundException for a type that has no pool.
		audioList[audioType].Play(volume);
	}

	public void PlayFromPoolPitch (AudioType audioType, float pitch) {
		if (!sounds) return;
		// While the pool's current source is still playing, only its pitch changes, so a running
		// sound is bent without restarting.
		if (!audioList[audioType].isPlaying) {
			audioList[audioType].Play(1f, pitch);
		}
		else {
			audioList[audioType].SetPitch(pitch);
		}
	}

	public void StartMusic () {
		if (!music || !sounds) return;
		if (!audioMusic.isPlaying) audioMusic.Play();
	}

	public void StopMusic () {
		audioMusic.Stop();
	}

	public void ResumeMusic () {
		if (!music || !sounds) return;
		if (!audioMusic.isPlaying) audioMusic.Play();
	}

	public void FadeInMusic () {
		if (!music || !sounds) return;
		StartMusic();
		StartCoroutine(FadeMusic(true));
	}

	public void FadeOutMusic () {
		if (!music || !sounds) return;
		// Fading out lowers the volume but does not stop the music source.
		StartCoroutine(FadeMusic(false));
	}

	private IEnumerator FadeMusic (bool fadeIn) {
		// Ten steps 0.05 s apart change the volume by 0.1 each, so a fade from 0 reaches 1 after
		// about half a second.
		for (int i=0; i<10; i++) {
			yield return new WaitForSeconds(0.05f);
			if (fadeIn) {
				if (audioMusic.volume < 1f) {
					audioMusic.volume += 0.1f;
				}
			}
			else {
				if (audioMusic.volume > 0f) {
					audioMusic.volume -= 0.1f;
				}
			}
		}
	}

	/// <summary>
	/// The ambiance source is started before the fade so its volume rises while it plays.
	/// </summary>
	public void FadeInAmbiance () {
		if (!sounds) return;
		if (!audioAmbiance.isPlaying) audioAmbiance.Play();
		StartCoroutine(FadeAmbiance(true));
	}
	
	public void FadeOutAmbiance () {
		if (!sounds) return;
		StartCoroutine(FadeAmbiance(false));
	}
	
	private IEnumerator FadeAmbiance (bool fadeIn) {
		for (int i=0; i<10; i++) {
			yield return new WaitForSeconds(0.05f);
			if (fadeIn) {
				if (audioAmbiance.volume < 1f) {
					audioAmbiance.volume += 0.1f;
				}
			}
			else {
				if (audioAmbiance.volume > 0f) {
					audioAmbiance.volume -= 0.1f;
				}
			}
		}
	}
}

[System.Serializable]
public class AudioPool {
	public string name;
	public AudioType type;
	[System.NonSerialized]public AudioSource[] sources;
	public AudioClip[] clips;
	[System.NonSerialized]public int index;
	[System.NonSerialized]public int length;
	public float minInterval = 0f;
	public bool loop = false;
	/// <summary>
	/// Time of the last accepted Play; it starts at 0, so the first Play needs Time.time above
	/// minInterval.
	/// </summary>
	private float lastPlay;

	public void Play() {
		Play(1f);
	}
	
	public void Play(float volume, float pitch = 1f) {
		// A Play that comes within minInterval seconds of the last accepted one is dropped.
		if (Time.time - lastPlay > minInterval) {
			lastPlay = Time.time;
			// Picks a random source in [0, length); Stop, SetPosition, SetPitch and isPlaying then
			// act on that same source.
			index = UnityEngine.Random.Range(0, length);
			// The source's own volume serves as the base, is scaled for this call and is written
			// back right after Play.
			float v = sources[index].volume;
			sources[index].loop = loop;
			sources[index].pitch = pitch;
			sources[index].volume = v * volume;
			sources[index].Play();
			sources[index].volume = v;
		}
	}

	public void Stop () {
		sources [index].Stop ();
	}
	
	public void SetPosition (Vector3 position) {
		sources[index].transform.position = position;
	}

	public void SetPitch (float pitch) {
		sources[index].pitch = pitch;
	}
	
	public void SetVolume (float newVolume) {
		for (int i=0; i<length; i++) {
			if (sources[i] != null)
				sources[i].volume = newVolume;
		}
	}

	public float GetVolume () {
		// Reads only the first source, so it assumes every source shares one volume, as SetVolume
		// sets them.
		return sources[0].volume;
	}

	public bool isPlaying {
		get {return sources[index].isPlaying;}
	}
}
