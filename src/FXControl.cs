using UnityEngine;

/// <summary>
/// A pooled effect; FXManager recycles it once IsFinished says it has played out.
/// </summary>
public class FXControl : MonoBehaviour {

	public ParticleSystem particle;

	public virtual bool IsFinished () {
		if (particle == null) {
			particle = GetComponentInChildren<ParticleSystem> ();
		}
		return !particle.IsAlive ();
	}
}
