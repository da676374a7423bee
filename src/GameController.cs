using UnityEngine;

/// <summary>
/// Builds the player from the current character, picks its world and drives the run each frame
/// from the shown menu: steering, rampage, threat, play time, the world, the effects and the
/// camera.
/// </summary>
public class GameController : MonoBehaviour {

	public PlayerController[] characters;
	public WorldCityManager cityWorld;
	public FantasyWorldManager fantasyWorld;
	public HUD hud;
	// Hangs at its offset under a rig that follows the player, so FXManager can shake its local
	// position.
	public Camera gameCamera;

	private PlayerController player;
	private WorldManager world;
	private bool firstSetup = true;

	void Start () {
		SaveData.LoadTutorialValues ();
		SetUpPlayer ();
	}

	/// <summary>
	/// Puts a fresh player of the current character at the start, facing +z, in its world. A locked
	/// or unknown character falls back to the first; a trial plays its locked character.
	/// </summary>
	public void SetUpPlayer () {
		PlayerController character = GetCharacterPrefabForId (GameData.InTrial ? GameData.TrialCharacter : SaveData.CurrentCharacter);
		if (!GameData.InTrial && !SaveData.CharacterUnlocked (character.unlockReferenceName))
			character = characters [0];

		if (world != null && world.tiles.Count > 0)
			world.Restart (player);
		if (player != null)
			Destroy (player.gameObject);
		player = Instantiate (character, Vector3.zero, Quaternion.identity);
		GameData.CanSpawnCows = player.CanSpawnCows;
		GameData.CanSpawnPumpkins = player.CanSpawnPumpkins;
		hud.SetCharacter (player);

		if (player.environment == PlayerController.Environment.FANTASY)
			world = fantasyWorld;
		else
			world = cityWorld;
		cityWorld.gameObject.SetActive (world == cityWorld);
		fantasyWorld.gameObject.SetActive (world == fantasyWorld);
		world.SetUp (firstSetup, this, player);
		firstSetup = false;
		FollowPlayer ();
	}

	public void MyUpdate (bool inGame) {
		// A tutorial or the pause menu freezes the world.
		if (MenuManager.Instance.AnimationsStopped)
			return;
		if (inGame && GameData.playerHealth > 0) {
			if (hud.ShouldStartRampage ()) {
				GameData.inRampage = true;
				GameData.rampageTime = GameData.rampageDuration;
			}
			if (GameData.inRampage) {
				GameData.rampageTime -= Time.deltaTime;
				if (GameData.rampageTime <= 0)
					GameData.inRampage = false;
			}
			// Threat follows the damage done (10 at $400,000) and never falls during a run.
			GameData.threatLevel = Mathf.Max (GameData.threatLevel, Mathf.Min (10, GameData.score / 40000f));
			SaveData.GameTime += Time.deltaTime;
			player.MyUpdate (hud.IsLeftDown (), hud.IsRightDown ());
		}
		world.MyUpdate (inGame, this, player);
		FXManager.Instance.MyUpdate (player.transform.position);
		FollowPlayer ();
	}

	private void FollowPlayer () {
		gameCamera.transform.parent.position = player.transform.position;
	}

	public void StartGame () {
		SaveData.TotalPlays++;
		GameData.ResetRun ();
	}

	public void GameOver () {
		SaveData.SaveGameTime ();
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Clears the effects and the run, then lays the world afresh around a new player at the start.
	/// </summary>
	public void RestartGame () {
		FXManager.Instance.ClearAllFX ();
		GameData.ResetRun ();
		SetUpPlayer ();
	}

	public TileLocation GetUserTileLocation () {
		Vector3 p = player.transform.position;
		return new TileLocation (Mathf.RoundToInt (p.x / Tile.Size), Mathf.RoundToInt (p.z / Tile.Size));
	}

	public PlayerController[] GetCharacterPrefabs () {
		return characters;
	}

	/// <summary>
	/// The character with that unlockReferenceName, or the first.
	/// </summary>
	public PlayerController GetCharacterPrefabForId (string id) {
		for (int i = 0; i < characters.Length; i++) {
			if (characters [i].unlockReferenceName == id)
				return characters [i];
		}
		return characters [0];
	}

	public PlayerController.Environment GetEnvironment () {
		return player.environment;
	}

	public PlayerController GetPlayer () {
		return player;
	}
}
