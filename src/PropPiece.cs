using UnityEngine;

/// <summary>
/// A street prop on layer 9 the player knocks over; a cow scores in cow mode and a hydrant spouts
/// a fountain.
/// </summary>
public class PropPiece : MonoBehaviour {

	public bool IsCow;
	public bool isHydrant;

	// Rage a cow adds in cow mode.
	private const int CowRage = 20000;
	private bool knocked;

	public void DisableCollider(){
		GetComponentInChildren<Collider>().enabled = false;
	}

	/// <summary>
	/// Stands the prop back up with its collider on.
	/// </summary>
	public void SetUp(){
		if(knocked){
			transform.Rotate(-90, 0, 0);
			knocked = false;
		}
		GetComponentInChildren<Collider>().enabled = true;
	}

	public void KnockOver(){
		if(knocked) return;
		knocked = true;
		transform.Rotate(90, 0, 0);
		DisableCollider();
		if(isHydrant){
			FXManager.Instance.GetFountain().transform.position = transform.position;
		}
		if(IsCow && GameData.CanSpawnCows){
			GameData.cowScore++;
			GameData.rampageValue += CowRage;
		}
	}
}
