using UnityEngine;
using System.Collections;

/// <summary>
/// A building whose collider sits on a child on layer 8. Collapsing it scores its value, drops a
/// coin, leaves rubble and sinks it below the ground in a cloud of dust; SetUp stands it back up.
/// </summary>
public class BuildingPiece : MonoBehaviour {

	public Coin coin;
	public GameObject rubble;
	// Score and rage for collapsing it.
	public int value;
	public Material darkMaterial;
	// Seconds to sink below the ground.
	public float fallDuration = 2f;

	private bool collapsed;
	private Vector3 coinPosition;

	private BoxCollider GetCollider(){
		return GetComponentInChildren<BoxCollider>();
	}

	public float GetDepth(){
		BoxCollider box = GetCollider();
		return box.size.z*box.transform.lossyScale.z;
	}

	public float GetWidth(){
		BoxCollider box = GetCollider();
		return box.size.x*box.transform.lossyScale.x;
	}

	public float GetHeight(){
		BoxCollider box = GetCollider();
		return box.size.y*box.transform.lossyScale.y;
	}

	public void DisableCollider(){
		GetCollider().enabled = false;
	}

	/// <summary>
	/// Stands it back up at ground level, lit and solid. The coin and rubble stay for the loader to
	/// pool, unless the effects took them back already (picked up, cleared, or the coin dropped again
	/// by another building), so that nothing is pooled twice.
	/// </summary>
	public void SetUp(){
		if(coin != null && (!coin.gameObject.activeSelf || coin.transform.position != coinPosition)){
			coin = null;
		}
		if(rubble != null && !rubble.activeSelf){
			rubble = null;
		}
		StopAllCoroutines();
		collapsed = false;
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3(p.x, 0, p.z);
		GetCollider().enabled = true;
		ChildMaterialHandler[] children = GetComponentsInChildren<ChildMaterialHandler>();
		for(int i = 0; i < children.Length; i++){
			children[i].SetToStartMaterial();
		}
	}

	public bool IsCollapsed(){
		return collapsed;
	}

	public void AttackWithMissile(){
		Collapse();
	}

	public void Collapse(){
		if(collapsed) return;
		collapsed = true;
		GameData.score += value;
		GameData.rampageValue += value;
		GameData.destroyedBuilding = true;
		// Down buildings stop nothing.
		DisableCollider();

		FXManager fx = FXManager.Instance;
		fx.GetAttackParticle().transform.position = transform.position;
		coin = fx.GetMoney();
		coinPosition = transform.position + Vector3.up*2;
		coin.transform.position = coinPosition;
		rubble = fx.GetRubble();
		rubble.transform.position = transform.position;
		fx.GetFallingBuildingParticles().SetBuilding(this, fallDuration);
		fx.ShakeCamera();
		ChildMaterialHandler[] children = GetComponentsInChildren<ChildMaterialHandler>();
		for(int i = 0; i < children.Length; i++){
			children[i].SetToDestroyedMaterial(darkMaterial);
		}
		StartCoroutine(Fall());
	}

	private IEnumerator Fall(){
		float height = GetHeight();
		float time = 0;
		while(time < fallDuration){
			time += Time.deltaTime;
			Vector3 p = transform.localPosition;
			transform.localPosition = new Vector3(p.x, -height*Mathf.Clamp01(time/fallDuration), p.z);
			yield return null;
		}
	}
}
