using UnityEngine;

public class Coin : MonoBehaviour {

	public bool Collected;

	/// <summary>
	/// Picked up within 8 units horizontally, like a pumpkin; it adds to the saved coins only in
	/// game.
	/// </summary>
	public bool IsCollected (Vector3 playerLocation) {
		Vector3 offset = transform.position - playerLocation;
		offset.y = 0;
		if (offset.magnitude < 8) {
			if (MenuManager.Instance.IsInGame ()) {
				SaveData.Coins++;
			}
			AudioManager.Instance.PlaySound (AudioManager.Instance.coinSound, false, 1);
			return true;
		}
		return false;
	}
}
