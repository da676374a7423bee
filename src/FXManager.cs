/*
 * Pools reusable effect and pickup objects, keeping an active list and a spent list per kind.
 * Start prebuilds disabled copies under this object, the Get methods move an item from spent to
 * active (instantiating when spent is empty), and MyUpdate, which the owner must call with the
 * player position, retires finished items back to spent. ClearAllFX returns everything at once.
 * Instance stays null until Start runs, so nothing may call the Get methods earlier.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FXManager : MonoBehaviour {

	public GameObject carExplosionPrefab;
	public GameObject attackParticlesPrefab;
	public GameObject missileExplosionPrefab;
	public GameObject missilePrefab;
	public GameObject fallingBuildingPrefab;
	public GameObject bigExplosionPrefab;

	/// <summary>
	/// Start makes ten copies of each entry, and GetRubble's fallback picks a random entry, so the
	/// array needs at least one prefab once the spent rubble runs out.
	/// </summary>
	public GameObject[] rubblePrefab;

	public GameObject fountainPrefab;
	public GameObject moneyPrefab;
	public GameObject pumpkinPrefab;

	// Backing field to provide a way to access public members of a MonoBehaviour without creating an instance of this class
	private static FXManager m_Instance; 
	


	// List of objects that are CURRENTLY active. They are put in this list so that when the player dies we can recycle all of the currently
	// active objects
	private List<FXControl> activeCarExplosions = new List<FXControl> ();
	/// <summary>
	/// Each pair works as a pool: a Get method moves an item from spent to active, and MyUpdate,
	/// ClearAllFX or a recycle method moves it back.
	/// </summary>
	private List<FXControl> spentCarExplosions = new List<FXControl> ();

	private List<FXControl> activeAttackParticles = new List<FXControl> ();
	private List<FXControl> spentAttackParticles = new List<FXControl> ();

	private List<FXControl> activeMissileExplosions = new List<FXControl> ();
	private List<FXControl> spentMissileExplosions = new List<FXControl> ();

	/// <summary>
	/// Missiles are never prebuilt, so the first GetMissile calls instantiate; retired missiles are
	/// stopped but not deactivated.
	/// </summary>
	private List<Missile> activeMissiles = new List<Missile> ();
	private List<Missile> spentMissiles = new List<Missile> ();

	private List<FallingBuildingParticle> activeFallingBuildings = new List<FallingBuildingParticle> ();
	private List<FallingBuildingParticle> spentFallingBuildings = new List<FallingBuildingParticle> ();

	private List<FXControl> activeBigExplosions = new List<FXControl> ();
	private List<FXControl> spentBigExplosions = new List<FXControl> ();

	private List<GameObject> activeRubble = new List<GameObject> ();
	private List<GameObject> spentRubble = new List<GameObject> ();

	private List<GameObject> activeFountains = new List<GameObject> ();
	private List<GameObject> spentFountains = new List<GameObject> ();

	private List<Coin> activeMoney = new List<Coin> ();
	private List<Coin> spentMoney = new List<Coin> ();

	/// <summary>
	/// Pumpkins are not prebuilt, and only MyUpdate and RecyclePumpkin move them back to spent.
	/// </summary>
	private List<Pumpkin> activePumpkin = new List<Pumpkin> ();
	private List<Pumpkin> spentPumpkin = new List<Pumpkin> ();



	/// <summary>
	/// Returns the manager whose Start ran last, or null before any Start.
	/// </summary>
	public static FXManager Instance 
	{
		get {
			return m_Instance;
		}
	}

	/// <summary>
	/// Prebuilds 5 car explosions, 5 attack particles, 5 missile explosions, 2 falling buildings,
	/// 20 coins, 2 big explosions, 10 per rubble prefab and 5 fountains. Explosion kinds get
	/// FXControl added here, while falling buildings and coins read a component their prefab must
	/// already carry.
	/// </summary>
	void Start () {
		m_Instance = this;
		
		for (int i = 0; i < 5; i++) {
			GameObject go = Instantiate (carExplosionPrefab);
			// Deactivating right away keeps the copy from playing or running until a Get method
			// pulls it.
			go.SetActive (false);
			go.transform.parent = this.transform;
			FXControl fx = go.AddComponent<FXControl> ();
			spentCarExplosions.Add (fx);
		}

		for (int i = 0; i < 5; i++) {
			GameObject go = Instantiate (attackParticlesPrefab);
			go.SetActive (false);
			go.transform.parent = this.transform;
			FXControl fx = go.AddComponent<FXControl> ();
			spentAttackParticles.Add (fx);
		}

		for (int i = 0; i < 5; i++) {
			GameObject go = Instantiate (missileExplosionPrefab);
			go.SetActive (false);
			go.transform.parent = this.transform;
			FXControl fx = go.AddComponent<FXControl> ();
			spentMissileExplosions.Add (fx);
		}

		for (int i = 0; i < 2; i++) {
			GameObject go = Instantiate (fallingBuildingPrefab);
			go.SetActive (false);
			go.transform.parent = this.transform;
			FallingBuildingParticle fx = go.GetComponent<FallingBuildingParticle> ();
			spentFallingBuildings.Add (fx);
		}	

		for (int i = 0; i < 20; i++) {
			GameObject go = Instantiate (moneyPrefab);
			go.SetActive (false);
			go.transform.parent = this.transform;
			Coin fx = go.GetComponent<Coin> ();
			spentMoney.Add (fx);
		}	


		for (int i = 0; i < 2; i++) {
			GameObject go = Instantiate (bigExplosionPrefab);
			go.SetActive (false);
			go.transform.parent = this.transform;
			FXControl fx = go.AddComponent<FXControl> ();
			spentBigExplosions.Add (fx);
		}

		// With three rubble prefabs this makes 30 pieces grouped by prefab; GetRubble draws a
		// random index, so handed-out pieces are mixed.
		for (int i = 0; i < rubblePrefab.Length; i++) {
			for (int j = 0; j < 10; j++) {
				GameObject go = Instantiate (rubblePrefab[i]);
				go.SetActive (false);
				go.transform.parent = this.transform;
				spentRubble.Add (go);
			}
		}

		for (int i = 0; i < 5; i++) {
			GameObject go = Instantiate (fountainPrefab);
			go.SetActive (false);
			go.transform.parent = this.transform;
			spentFountains.Add (go);
		}


	}

	/// <summary>
	/// Each loop disables every active item, appends it to spent, then clears the active list.
	/// </summary>
	public void ClearAllFX()
	{
		for (int i = activeMissileExplosions.Count - 1; i >= 0; i--) {
			activeMissileExplosions [i].gameObject.SetActive (false);
			spentMissileExplosions.Add (activeMissileExplosions [i]);
		}
		activeMissileExplosions.Clear ();

		for (int i = activeMoney.Count - 1; i >= 0; i--) {
			activeMoney [i].gameObject.SetActive (false);
			spentMoney.Add (activeMoney [i]);
		}
		activeMoney.Clear ();

		for (int i = activeAttackParticles.Count - 1; i >= 0; i--) {
			activeAttackParticles [i].gameObject.SetActive (false);
			spentAttackParticles.Add (activeAttackParticles [i]);
		}
		activeAttackParticles.Clear ();

		for (int i = activeCarExplosions.Count - 1; i >= 0; i--) {
			activeCarExplosions [i].gameObject.SetActive (false);
			spentCarExplosions.Add (activeCarExplosions [i]);
		}
		activeCarExplosions.Clear ();

		for (int i = activeFountains.Count - 1; i >= 0; i--) {
			activeFountains [i].gameObject.SetActive (false);
			spentFountains.Add (activeFountains [i]);
		}
		activeFountains.Clear ();

		// Each remaining missile spawns a missile explosion at its position. Because the missile
		// explosion list was cleared earlier, these new explosions stay active and MyUpdate
		// retires them later.
		for (int i = activeMissiles.Count - 1; i >= 0; i--) {
			GameObject tempFX = GetMissileExplosion ();
			tempFX.transform.position = activeMissiles [i].transform.position;
			activeMissiles [i].Stop ();
			spentMissiles.Add (activeMissiles [i]);
		}
		activeMissiles.Clear ();

		for (int i = activeFallingBuildings.Count - 1; i >= 0; i--) {
			activeFallingBuildings [i].gameObject.SetActive (false);
			spentFallingBuildings.Add (activeFallingBuildings [i]);
		}
		activeFallingBuildings.Clear ();

		for (int i = activeBigExplosions.Count - 1; i >= 0; i--) {
			activeBigExplosions [i].gameObject.SetActive (false);
			spentBigExplosions.Add (activeBigExplosions [i]);
		}
		activeBigExplosions.Clear ();

		for (int i = activeRubble.Count - 1; i >= 0; i--) {
			activeRubble [i].gameObject.SetActive (false);
			spentRubble.Add (activeRubble [i]);
		}
		activeRubble.Clear ();

	}
	
	/// <summary>
	/// Loops run backwards so RemoveAt(i) never shifts an unvisited item into the slot just
	/// checked.
	/// </summary>
	public void MyUpdate (Vector3 playerLocation) {
		for (int i = activeMissileExplosions.Count - 1; i >= 0; i--) {
			if (activeMissileExplosions[i].IsFinished ()) {
				activeMissileExplosions[i].gameObject.SetActive(false);
				spentMissileExplosions.Add(activeMissileExplosions[i]);
				activeMissileExplosions.RemoveAt (i);
			}
		}

		// Collected is tested first, so a flagged coin skips IsCollected; every other active coin
		// runs its collection check once per call.
		for (int i = activeMoney.Count - 1; i >= 0; i--) {
			if (activeMoney[i].Collected || activeMoney[i].IsCollected (playerLocation))
			{
				activeMoney[i].gameObject.SetActive(false);
				spentMoney.Add(activeMoney[i]);
				activeMoney[i].Collected = true;
				activeMoney.RemoveAt (i);
			}
		}

		// Pumpkin.IsCollected also spins the pumpkin and adds score, so pumpkins only turn while
		// this method is being called.
		for (int i = activePumpkin.Count - 1; i >= 0; i--) {
			if (activePumpkin[i].Collected || activePumpkin[i].IsCollected (playerLocation))
			{
				activePumpkin[i].gameObject.SetActive(false);
				spentPumpkin.Add(activePumpkin[i]);
				activePumpkin[i].Collected = true;
				activePumpkin.RemoveAt (i);
			}
		}

		for (int i = activeFountains.Count - 1; i >= 0; i--) {
			// Fountains are retired once they are more than 100 units from the player, measured in
			// 3D including height.
			if ((activeFountains[i].transform.position - playerLocation).magnitude > 100) {
				activeFountains[i].gameObject.SetActive(false);
				spentFountains.Add(activeFountains[i]);
				activeFountains.RemoveAt (i);
			}
		}

		for (int i = activeAttackParticles.Count - 1; i >= 0; i--) {
			if (activeAttackParticles[i].IsFinished()) {
				activeAttackParticles[i].gameObject.SetActive(false);
				spentAttackParticles.Add(activeAttackParticles[i]);
				activeAttackParticles.RemoveAt (i);
			}
		}

		for (int i = activeCarExplosions.Count - 1; i >= 0; i--) {
			if (activeCarExplosions[i].IsFinished()) {
				activeCarExplosions[i].gameObject.SetActive(false);
				spentCarExplosions.Add(activeCarExplosions[i]);
				activeCarExplosions.RemoveAt (i);
			}
		}

		// The missile is moved before IsFinished, so the hit test sees its new position.
		for (int i = activeMissiles.Count - 1; i >= 0; i--) {
			activeMissiles [i].MyUpdate ();
			if (activeMissiles[i].IsFinished()) {
				GameObject tempFX = GetMissileExplosion ();
				tempFX.transform.position = activeMissiles [i].transform.position;
				// Clamps the explosion to at least y = 1; a missile ending at y = 0.4 explodes at
				// y = 1.
				if (tempFX.transform.position.y <= 1)
				{
					tempFX.transform.position = new Vector3 (tempFX.transform.position.x, 1, tempFX.transform.position.z);
				}
				activeMissiles [i].Stop ();
				spentMissiles.Add (activeMissiles [i]);
				activeMissiles.RemoveAt (i);
			}
		}

		// A falling-building effect is moved first, then retired once its alive time drops below
		// zero.
		for (int i = activeFallingBuildings.Count - 1; i >= 0; i--) {
			activeFallingBuildings [i].MyUpdate ();
			if (activeFallingBuildings[i].IsFinished()) {
				activeFallingBuildings[i].gameObject.SetActive(false);
				spentFallingBuildings.Add(activeFallingBuildings[i]);
				activeFallingBuildings.RemoveAt (i);
			}
		}

		for (int i = activeBigExplosions.Count - 1; i >= 0; i--) {
			if (activeBigExplosions [i].IsFinished ()) {
				activeBigExplosions [i].gameObject.SetActive (false);
				spentBigExplosions.Add (activeBigExplosions [i]);
				activeBigExplosions.RemoveAt (i);
			}
		}

	}

	/// <summary>
	/// Unlike the MyUpdate path, this leaves Collected unchanged; GetMoney resets it on reuse.
	/// </summary>
	public void RecycleCoin(Coin coin)
	{
		coin.gameObject.SetActive (false);
		spentMoney.Add (coin);
		activeMoney.Remove (coin);
	}

	/// <summary>
	/// Random.Range with ints excludes the upper bound, so with 20 spent coins the index is 0 to
	/// 19. Collected is reset so MyUpdate does not retire the coin at once. A fallback copy is not
	/// activated here and keeps the prefab's active state.
	/// </summary>
	public Coin GetMoney()
	{
		if (spentMoney.Count > 0) {
			int randomIndex = Random.Range (0, spentMoney.Count);
			Coin tempGO = spentMoney [randomIndex];
			tempGO.gameObject.SetActive (true);
			spentMoney.RemoveAt (randomIndex);
			tempGO.Collected = false;
			activeMoney.Add (tempGO);
			return tempGO;
		} else {
			GameObject tempGO = Instantiate (moneyPrefab);
			tempGO.transform.parent = transform;
			Coin coin = tempGO.GetComponent<Coin> ();
			coin.Collected = false;
			activeMoney.Add (coin);
			return coin;
		}
	}

	/// <summary>
	/// Same flow as GetMoney; since nothing is prebuilt, requests instantiate until RecyclePumpkin
	/// or MyUpdate has returned some pumpkins.
	/// </summary>
	public Pumpkin GetPumpkin()
	{
		if (spentPumpkin.Count > 0) {
			int randomIndex = Random.Range (0, spentPumpkin.Count);
			Pumpkin tempGO = spentPumpkin [randomIndex];
			tempGO.gameObject.SetActive (true);
			spentPumpkin.RemoveAt (randomIndex);
			tempGO.Collected = false;
			activePumpkin.Add (tempGO);
			return tempGO;
		} else {
			GameObject tempGO = Instantiate (pumpkinPrefab);
			tempGO.transform.parent = transform;
			Pumpkin pumpkin = tempGO.GetComponent<Pumpkin> ();
			pumpkin.Collected = false;
			activePumpkin.Add (pumpkin);
			return pumpkin;
		}
	}

	public void RecyclePumpkin(Pumpkin pumpkin)
	{
		pumpkin.gameObject.SetActive (false);
		spentPumpkin.Add (pumpkin);
		activePumpkin.Remove (pumpkin);
	}


	/// <summary>
	/// Besides ClearAllFX, this is the only way a rubble piece returns to the pool.
	/// </summary>
	public void ClearRubble(GameObject rubble)
	{
		rubble.gameObject.SetActive (false);
		spentRubble.Add (rubble);
		activeRubble.Remove (rubble);
	}

	/// <summary>
	/// Reuses a random spent piece, so handed-out rubble types vary.
	/// </summary>
	public GameObject GetRubble()
	{
		if (spentRubble.Count > 0) {
			int randomIndex = Random.Range (0, spentRubble.Count);
			GameObject tempGO = spentRubble [randomIndex];
			tempGO.gameObject.SetActive (true);
			spentRubble.RemoveAt (randomIndex);
			activeRubble.Add (tempGO);
			return tempGO.gameObject;
		} else {
			// A fallback copy comes from a randomly chosen rubble prefab.
			GameObject tempGO = Instantiate (rubblePrefab[Random.Range(0, rubblePrefab.Length)]);
			tempGO.transform.parent = this.transform;
			activeRubble.Add (tempGO);
			return tempGO;
		}
	}

	/// <summary>
	/// The caller places the fountain; MyUpdate retires it once the player is more than 100 units
	/// away.
	/// </summary>
	public GameObject GetFountain()
	{
		if (spentFountains.Count > 0) {
			int randomIndex = Random.Range (0, spentFountains.Count);
			GameObject tempGO = spentFountains [randomIndex];
			tempGO.gameObject.SetActive (true);
			spentFountains.RemoveAt (randomIndex);
			activeFountains.Add (tempGO);
			return tempGO.gameObject;
		} else {
			GameObject tempGO = Instantiate (fountainPrefab);
			tempGO.transform.parent = this.transform;
			activeFountains.Add (tempGO);
			return tempGO;
		}
	}

	/// <summary>
	/// Takes the first spent entry rather than a random one.
	/// </summary>
	public GameObject GetAttackParticle(bool withSound = true)
	{
		if (spentAttackParticles.Count > 0) {
			FXControl tempGO = spentAttackParticles [0];
			// The sound component is toggled before SetActive(true), so the flag is already set
			// when the object wakes.
			tempGO.GetComponent<RandomAudioClipOnAwake> ().enabled = withSound;
			tempGO.gameObject.SetActive (true);
			spentAttackParticles.RemoveAt (0);
			activeAttackParticles.Add (tempGO);
			return tempGO.gameObject;
		} else {
			// The flag is set on the prefab, since Instantiate already wakes the copy.
			attackParticlesPrefab.GetComponent<RandomAudioClipOnAwake> ().enabled = withSound;
			GameObject tempGO = Instantiate (attackParticlesPrefab);
			tempGO.transform.parent = this.transform;
			FXControl explosionFX = tempGO.AddComponent<FXControl> ();
			activeAttackParticles.Add (explosionFX);
			return explosionFX.gameObject;
		}
	}

	/// <summary>
	/// Same flow as GetAttackParticle, toggling AudioClipOnAwake instead.
	/// </summary>
	public GameObject GetCarExplosion(bool withSound = true)
	{
		if (spentCarExplosions.Count > 0) {
			FXControl tempGO = spentCarExplosions [0];
			tempGO.gameObject.GetComponent<AudioClipOnAwake>().enabled = withSound;
			tempGO.gameObject.SetActive (true);
			spentCarExplosions.RemoveAt (0);
			activeCarExplosions.Add (tempGO);
			return tempGO.gameObject;
		} else {
			// The flag stays on the prefab, so later fallback copies inherit the last withSound
			// value until it is set again.
			carExplosionPrefab.GetComponent<AudioClipOnAwake> ().enabled = withSound;
			GameObject tempGO = Instantiate (carExplosionPrefab);
			tempGO.transform.parent = this.transform;
			FXControl explosionFX = tempGO.AddComponent<FXControl> ();
			activeCarExplosions.Add (explosionFX);
			return explosionFX.gameObject;
		}
	}

	/// <summary>
	/// Used by MyUpdate and ClearAllFX for retired missiles as well as by outside callers.
	/// </summary>
	public GameObject GetMissileExplosion()
	{
		if (spentMissileExplosions.Count > 0) {
			FXControl tempGO = spentMissileExplosions [0];
			tempGO.gameObject.SetActive (true);
			spentMissileExplosions.RemoveAt (0);
			activeMissileExplosions.Add (tempGO);
			return tempGO.gameObject;
		} else {
			GameObject tempGO = Instantiate (missileExplosionPrefab);
			tempGO.transform.parent = this.transform;
			FXControl missileExplosion = tempGO.AddComponent<FXControl> ();
			activeMissileExplosions.Add (missileExplosion);
			return missileExplosion.gameObject;
		}
	}

	/// <summary>
	/// Reset sets the flight parameter back to 0 before reuse. The missile sound plays on every
	/// call, and the caller must then call SetTarget to set the path and flight time.
	/// </summary>
	public Missile GetMissile()
	{
		if (spentMissiles.Count > 0) {
			Missile tempGO = spentMissiles [0];
			tempGO.gameObject.SetActive (true);
			tempGO.Reset ();
			spentMissiles.RemoveAt (0);
			activeMissiles.Add (tempGO);
			AudioManager.Instance.PlaySound(AudioManager.Instance.missileSound, false, 1);
			return tempGO ;
		} else {
			GameObject tempGO = Instantiate (missilePrefab);
			tempGO.transform.parent = this.transform;
			Missile missile = tempGO.GetComponent<Missile> ();
			activeMissiles.Add (missile);
			AudioManager.Instance.PlaySound(AudioManager.Instance.missileSound, false, 1);
			return missile;
		}
	}

	/// <summary>
	/// A reused instance still has the negative alive time that retired it, so the caller must call
	/// SetBuilding before the next MyUpdate or it is retired at once.
	/// </summary>
	public FallingBuildingParticle GetFallingBuildingParticles()
	{
		if (spentFallingBuildings.Count > 0) {
			FallingBuildingParticle tempGO = spentFallingBuildings [0];
			spentFallingBuildings.RemoveAt (0);
			activeFallingBuildings.Add (tempGO);
			tempGO.gameObject.SetActive (true);
			return tempGO;
		} else {
			GameObject tempGO = Instantiate (fallingBuildingPrefab);
			tempGO.transform.parent = this.transform;
			FallingBuildingParticle fallingBuilding = tempGO.GetComponent<FallingBuildingParticle> ();
			activeFallingBuildings.Add (fallingBuilding);
			return fallingBuilding;
		}
	}

	public GameObject GetBigExplosion()
	{
		if (spentBigExplosions.Count > 0) {
			FXControl tempGO = spentBigExplosions [0];
			tempGO.gameObject.SetActive (true);
			spentBigExplosions.RemoveAt (0);
			activeBigExplosions.Add (tempGO);
			return tempGO.gameObject;
		} else {
			GameObject tempGO = Instantiate (bigExplosionPrefab);
			tempGO.transform.parent = this.transform;
			FXControl explosionFX = tempGO.AddComponent<FXControl> ();
			activeBigExplosions.Add (explosionFX);
			return explosionFX.gameObject;
		}
	}

	/// <summary>
	/// Calls made while a shake is running are ignored, so shakes never stack and never record an
	/// already shaken position as the original.
	/// </summary>
	public void ShakeCamera()
	{
		if (!shaking)
		{
			StartCoroutine (Shake ());
		}
	}
	private bool shaking;

	public Camera gameCamera;

	/// <summary>
	/// Shakes for 1.5 s with amplitude 3. The damper stays 1 until 75% done, then falls linearly to
	/// 0: at 1.2 s, percent 0.8 gives 4·0.8−3 = 0.2, damper 0.8, offset up to ±2.4. Only x and z
	/// jitter; y stays fixed.
	/// </summary>
	private IEnumerator Shake() {
		shaking = true;
		float elapsed = 0f;
		float duration = 1.5f;
		float magnitude = 3;
		Vector3 originalCamPos = gameCamera.transform.localPosition;
		
		while (elapsed < duration) {
			elapsed += Time.deltaTime;          
			
			float percentComplete = elapsed / duration;         
			float damper = 1.0f - Mathf.Clamp(4.0f * percentComplete - 3.0f, 0.0f, 1.0f);
			
			// map noise to [-1, 1]
			float x = originalCamPos.x + ((Random.value * 2.0f - 1.0f)*(magnitude*damper));
			float z = originalCamPos.z + ((Random.value * 2.0f - 1.0f)*(magnitude*damper));
			gameCamera.transform.localPosition = new Vector3(x, originalCamPos.y, z);
			
			// Yields once per frame, so a new offset is picked each frame.
			yield return new WaitForEndOfFrame ();
		}
		// Puts the camera back at its recorded local position once the duration ends.
		gameCamera.transform.localPosition = originalCamPos;
		shaking = false;
	}

}
