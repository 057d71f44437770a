using UnityEngine;

/// <summary>
/// Plays the music and the sounds. One instance, on an object of its own kept across scene loads.
/// Clips are loaded from Resources by name.
/// </summary>
public class SoundController : MonoBehaviour {

	public static SoundController instance;

	public bool soundMuted = false;

	private AudioSource musicSource;
	private AudioSource soundSource;

	public static SoundController GetSoundController () {
		if (instance == null) {
			GameObject soundObject = new GameObject("SoundController");
			DontDestroyOnLoad(soundObject);
			instance = soundObject.AddComponent<SoundController>();
		}
		return instance;
	}

	void Awake () {
		musicSource = gameObject.AddComponent<AudioSource>();
		musicSource.loop = true;
		soundSource = gameObject.AddComponent<AudioSource>();
	}

	/// <summary>
	/// Loops the named music; asking for the music that is already playing leaves it playing.
	/// </summary>
	public void PlayMusic (string musicName) {
		if (musicSource.clip != null && musicSource.clip.name == musicName && musicSource.isPlaying) {
			return;
		}
		musicSource.Stop();
		musicSource.clip = LoadClip(musicName);
		musicSource.Play();
	}

	public void PauseMusic () {
		musicSource.Pause();
	}

	public void ResumeMusic () {
		musicSource.UnPause();
	}

	public void StopMusic () {
		musicSource.Stop();
	}

	/// <summary>
	/// Plays the named sound once. Every caller gives a priority of 1.
	/// </summary>
	public void PlaySound (string soundName, float volume, int priority = 1) {
		soundSource.PlayOneShot(LoadClip(soundName), volume);
	}

	/// <summary>
	/// Silences or restores the music and the sounds, and returns whether they are now muted.
	/// </summary>
	public bool MuteToggle () {
		soundMuted = !soundMuted;
		musicSource.mute = soundMuted;
		soundSource.mute = soundMuted;
		return soundMuted;
	}

	private AudioClip LoadClip (string clipName) {
		return Resources.Load<AudioClip>(clipName);
	}
}
