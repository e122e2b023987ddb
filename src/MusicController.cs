using UnityEngine;

public class MusicController : Singleton<MusicController> {

	public AudioSource source;
	public AudioClip basicClip;
	public bool checkSound;

	public static bool sound = true;
	public static bool music = true;

	void Start () {

	}

	// Update is called once per frame
	void Update () {
		// A one-shot reload from prefs. A missing key counts as enabled.
		if (checkSound) {
			checkSound = false;
			sound = PlayerPrefs.GetInt (Controller.SOUND_ENABLED, 1) == 1 ? true : false;
			music = PlayerPrefs.GetInt (Controller.MUSIC_ENABLED, 1) == 1 ? true : false;
			// Music is muted rather than stopped, so playback position is kept.
			if (!music) {
				source.mute = true;
			} else {
				source.mute = false;
			}
		}
	}

	public static bool isSoundEnabled(){
		return sound;
	}

	public static bool isMusicEnabled(){
		return music;
	}

	/// <summary>
	/// Flips the in-memory flag and stores 1 or 0 under Controller.SOUND_ENABLED, the key the menu
	/// reads.
	/// </summary>
	public static bool toggleSound(){
		sound = !sound;
		PlayerPrefs.SetInt (Controller.SOUND_ENABLED, sound ? 1 : 0);
		return sound;
	}

	public static bool toggleMusic(){
		music = !music;
		PlayerPrefs.SetInt (Controller.MUSIC_ENABLED, music ? 1 : 0);
		return music;
	}
}
