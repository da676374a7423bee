/*
 * Spinning pickup that awards score when the player comes within 8 units on the ground plane.
 */
using UnityEngine;

public class Pumpkin : MonoBehaviour {

	public bool spin = true;
	public bool Collected;

	public bool IsCollected(Vector3 playerLocation)
	{
		if (spin)
		{
			transform.Rotate (new Vector3 (0, 180f*Time.deltaTime, 0));
		}
		Vector3 offset = transform.position - playerLocation;
		offset.y = 0;
		float distance = (offset).magnitude;
		// Height is ignored, so only horizontal distance counts.
		if (distance < 8) {
			if (MenuManager.Instance.IsInGame())
			{
				GameData.rampageValue += 100000;
				GameData.pumpkinScore++;
			}
			AudioManager.Instance.PlaySound (AudioManager.Instance.coinSound, false, 1);
			return true;
		}
		return false;
	}
}
