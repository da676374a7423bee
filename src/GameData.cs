using UnityEngine;

/// <summary>
/// Static state of the current run and of the session, read and written by the menus, the player,
/// the vehicles and the effects. ResetRun clears the values of one run.
/// </summary>
public static class GameData {

	// Layers of the colliders.
	public const int BuildingLayer = 8;
	public const int PropLayer = 9;
	public const int TrafficLayer = 10;
	public const int HelicopterLayer = 11;
	public const int TargetingMilitaryLayer = 12;
	public const int PatrolMilitaryLayer = 13;
	public const int PlayerLayer = 14;

	public static float threatLevel;
	public static float playerHealth = 3;
	public static float playerMaxHealth = 3;
	public static int score;
	public static int cowScore;
	public static int pumpkinScore;
	public static int rampageValue;
	public static int rampageLimit = 500000;
	public static float rampageTime;
	public static float rampageDuration = 8;
	public static bool inRampage;
	public static bool IsPaused;
	public static bool destroyedBuilding;
	public static bool HitFromBehind;
	public static Vector3 lastCollisionPosition;

	public static bool CanSpawnCows;
	public static bool CanSpawnPumpkins;

	public static bool InTrial;
	public static string TrialCharacter;
	public static int TrialCount;
	// Set only by a completed purchase of the coin doubler.
	public static bool CoinDoubler;

	public static bool ShowRate;
	public static int ToShowMiddleBar = 3;
	public static int ToShowBottomBar = 3;

	public static void ResetRun(){
		threatLevel = 0;
		playerHealth = playerMaxHealth;
		score = 0;
		cowScore = 0;
		pumpkinScore = 0;
		rampageValue = 0;
		rampageTime = 0;
		inRampage = false;
		IsPaused = false;
		destroyedBuilding = false;
		HitFromBehind = false;
		lastCollisionPosition = Vector3.zero;
	}
}
