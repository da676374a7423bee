using UnityEngine;

/// <summary>
/// Plays its clip as a game sound each time the effect is shown; FXManager disables it for a
/// silent effect.
/// </summary>
public class AudioClipOnAwake : MonoBehaviour {

	public AudioClip clip;

	void OnEnable () {
		AudioManager.Instance.PlaySound (clip, false, 1);
	}
}
