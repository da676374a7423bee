/*
 * Dust effect that follows a falling building piece for 80% of its fall time and is driven by
 * FXManager's MyUpdate and IsFinished.
 */
using UnityEngine;

public class FallingBuildingParticle : MonoBehaviour {

	public ParticleSystem particle1;
	public ParticleSystem particle2;

	private float aliveTime;
	private BuildingPiece buildingPiece;

	/// <summary>
	/// Removes leftover iTween components, then sizes the two emitters along the piece's depth and
	/// width. For example, a fall of 5 s lives 4 s.
	/// </summary>
	public void SetBuilding(BuildingPiece buildingPiece, float fallDuration)
	{
		this.buildingPiece = buildingPiece;
		iTween[] tweens = GetComponents<iTween> ();
		if (tweens != null) {
			foreach (iTween itween in tweens) {
				Destroy(itween);
			}
		}
		aliveTime = fallDuration*0.8f;					
			
		transform.position = buildingPiece.transform.position;
		particle1.transform.localScale = new Vector3(1, 1, buildingPiece.GetDepth()/10);
		particle2.transform.localScale = new Vector3(1, 1, buildingPiece.GetWidth()/10);
		particle1.transform.localPosition = new Vector3(buildingPiece.GetDepth()/2, buildingPiece.GetHeight()-1, 0);
		particle2.transform.localPosition = new Vector3(0, buildingPiece.GetHeight()-1, -buildingPiece.GetWidth()/2);
	}

	public void MyUpdate()
	{
		aliveTime -= Time.deltaTime;
		// Follows the piece each update, since it moves on its own.
		transform.position = buildingPiece.transform.position;
	}

	public bool IsFinished()
	{
		return (aliveTime < 0);
	}

}
