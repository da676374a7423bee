using UnityEngine;

/// <summary>
/// Plays the game's sounds: game sounds through one source (muted while a gift panel is up), UI
/// sounds through another.
/// </summary>
public class AudioManager : MonoBehaviour {

	public AudioSource gameSource;
	public AudioSource uiSource;

	public AudioClip coinSound;
	public AudioClip missileSound;
	public AudioClip newspaperSpinSound;
	public AudioClip newspaperLandSound;
	public AudioClip openGiftSound;
	public AudioClip openGiftCoinSound;

	private static AudioManager m_Instance;

	public static AudioManager Instance {
		get {
			return m_Instance;
		}
	}

	void Awake () {
		m_Instance = this;
	}

	public void PlaySound (AudioClip clip, bool uiSound, float volume) {
		(uiSound ? uiSource : gameSource).PlayOneShot (clip, volume);
	}

	public void MuteAllGameSounds () {
		gameSource.mute = true;
	}

	public void UnMuteAllGameSounds () {
		gameSource.mute = false;
	}
}
