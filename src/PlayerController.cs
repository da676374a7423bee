using UnityEngine;

/// <summary>
/// The monster, on a character prefab whose root is on layer 14 with its collider. While in game it
/// runs forward along its local +z, turns while steered and smashes what it touches: buildings
/// collapse and props are knocked over (vehicles explode through their own ShouldExplode).
/// </summary>
public class PlayerController : MonoBehaviour {

	public enum Environment {CITY, FANTASY}
	public enum Rarity {COMMON, RARE, EPIC, LEGENDARY}

	public string unlockReferenceName;
	public string purchaseReferenceName;
	public Sprite spriteicon;
	public string[] headlines;
	// Format strings; {0} receives the score.
	public string[] taglines;
	public bool CanSpawnPumpkins;
	public bool CanSpawnCows;
	public Environment environment;
	public Rarity rarity;

	public float speed = 15;
	// Degrees per second.
	public float turnSpeed = 120;
	// Smashing radius, wider in a rampage.
	public float reach = 5;
	public float rampageReach = 10;

	public Transform GetControllerTransform () {
		return transform;
	}

	public void MyUpdate (bool left, bool right) {
		if (GameData.playerHealth <= 0)
			return;
		if (left)
			transform.Rotate (0, -turnSpeed * Time.deltaTime, 0);
		if (right)
			transform.Rotate (0, turnSpeed * Time.deltaTime, 0);
		transform.Translate (0, 0, speed * Time.deltaTime);

		float radius = GameData.inRampage ? rampageReach : reach;
		Collider[] hits = Physics.OverlapSphere (transform.position, radius, (1 << GameData.BuildingLayer) | (1 << GameData.PropLayer));
		for (int i = 0; i < hits.Length; i++) {
			// The colliders sit on a child of the piece.
			if (hits [i].gameObject.layer == GameData.BuildingLayer) {
				BuildingPiece building = hits [i].GetComponentInParent<BuildingPiece> ();
				if (building != null)
					building.Collapse ();
			} else {
				PropPiece prop = hits [i].GetComponentInParent<PropPiece> ();
				if (prop != null)
					prop.KnockOver ();
			}
		}
	}
}
