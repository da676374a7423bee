using UnityEngine;

public class Missile : FXControl {

	public float speed;
	private float m_FlightTime;

	private Vector3 startPoint;
	private Vector3 midPoint;
	private Vector3 endPoint;
	private float time;
	private float damage;

	public void SetDamage(float d)
	{
		damage = d;
	}

	public void Play()
	{
		if (particle == null)
		{
			particle = GetComponent<ParticleSystem> ();
		}
		particle.Play ();
	}

	public void Stop()
	{
		if (particle == null)
		{
			particle = GetComponent<ParticleSystem> ();
		}
		particle.Clear ();
		particle.Stop ();
	}

	public void Reset()
	{
		time = 0;
	}

	public void MyUpdate()
	{
		// Advances the Bezier parameter so that time reaches 1 after m_FlightTime seconds, i.e.
		// distance divided by speed.
		time += Time.deltaTime/m_FlightTime;
		transform.position = GetBezier (startPoint, midPoint, endPoint, time);
	}

	public override bool IsFinished ()
	{
		// Buildings are checked before the player, so a hit touching both damages only the
		// buildings.
		if (Physics.CheckSphere (transform.position, 3, 1 << GameData.BuildingLayer)) {
			Collider[] cols = Physics.OverlapSphere(transform.position, 3, 1 << GameData.BuildingLayer);
			for (int i = 0; i < cols.Length; i++)
			{
				// Assumes each building collider has a parent transform; a root-level collider
				// would throw here.
				BuildingPiece bp = cols[i].transform.parent.gameObject.GetComponent<BuildingPiece> ();
				if (bp != null)
				{
					bp.AttackWithMissile ();
				}
			}
			return true;
		} 
		else if (Physics.CheckSphere(transform.position, 3, 1 << GameData.PlayerLayer))
		{
			GameData.playerHealth -= damage;
			GameData.lastCollisionPosition = transform.position;
			return true;
		} 
		else if (transform.position.y < 0)
		{
			// Lifts a missile that went below ground so its explosion spawns above it.
			transform.position = new Vector3 (transform.position.x, 3, transform.position.z);
			return true;
		}
		else if (time > 1)
		{
			return true;
		}
		return false;
	}

	public void SetTarget(Vector3 startPoint, Vector3 targetPoint)
	{
		transform.position = startPoint;
		this.startPoint = startPoint;
		endPoint = targetPoint;
		// The control point sits 35 units above the midpoint, so the arc peaks about 17.5 units
		// above the straight line.
		midPoint = (startPoint + endPoint)/2 + new Vector3(0, 35, 0);
		float dist = (startPoint - endPoint).magnitude;
		// Zero distance makes m_FlightTime zero and MyUpdate divides by it, so the missile's time
		// becomes infinite.
		m_FlightTime = dist / speed;
	}
		 
	public Vector3 GetBezier(Vector3 start, Vector3 mid, Vector3 end, float perc)
	{
		return Vector3.Lerp (Vector3.Lerp (start, mid, perc), Vector3.Lerp (mid, end, perc), perc);
	}
}
