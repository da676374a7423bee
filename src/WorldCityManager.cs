/*
 * Runs the city world over the shared WorldManager behaviour: each override calls the base method
 * first, after which SetUp spawns the starting vehicles, Restart clears all cars, and MyUpdate
 * advances the vehicles each frame from the player's tile location and position.
 */
using UnityEngine;


public class WorldCityManager : WorldManager {
	
	public override void SetUp(bool firstSetup, GameController gc, PlayerController playerController)
	{
		base.SetUp(firstSetup,gc,playerController);
		TileLocation userLocation = gc.GetUserTileLocation();

		vehicleManager.SpawnStartingVehicles(tiles, userLocation, playerController.transform.position, !playerController.CanSpawnPumpkins);

	}
	
	public override void Restart(PlayerController playerController){
		base.Restart(playerController);
		vehicleManager.ClearAllCars();
	}

	public override void MyUpdate(bool inGame, GameController gc, PlayerController playerController)
	{
		base.MyUpdate(inGame, gc, playerController);
		
		TileLocation userLocation = gc.GetUserTileLocation();
		vehicleManager.MyUpdate(tiles, userLocation, playerController.transform.position, GameData.threatLevel,playerController.GetControllerTransform(), !playerController.CanSpawnPumpkins, !playerController.CanSpawnPumpkins, playerController.CanSpawnPumpkins);
	}

    /// <summary>
    /// A candidate fits when each known neighbour value equals the matching side's road count
    /// exactly, with -1 matching anything; for example north 2 with the other sides -1 accepts any
    /// tile whose northRoads is 2, and a start-tile request also needs isStartTile.
    /// </summary>
    public override bool TileFits(bool startTile, int north, int south, int east, int west, TileData newTile)
    {
        if (north == -1 || newTile.northRoads == north)
        {
            if (south == -1 || newTile.southRoads == south)
            {
                if (east == -1 || newTile.eastRoads == east)
                {
                    if (west == -1 || newTile.westRoads == west)
                    {
                        if (!startTile || newTile.isStartTile)
                        {
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }
}
