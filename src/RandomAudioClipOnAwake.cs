using UnityEngine;

/// <summary>
/// Plays one of its clips, picked at random, each time the effect is shown.
/// </summary>
public class RandomAudioClipOnAwake : MonoBehaviour {

	public AudioClip[] clips;

	void OnEnable () {
		AudioManager.Instance.PlaySound (clips [Random.Range (0, clips.Length)], false, 1);
	}
}
