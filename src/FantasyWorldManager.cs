/*
 * Runs the fantasy world on top of the shared WorldManager behaviour: each override first calls
 * the base method, then drives the vehicle manager with the player's current tile location and
 * position. SetUp spawns the starting vehicles, Restart clears every car, and MyUpdate advances
 * the vehicles each frame and animates two materials. TileFits decides which tile variant may sit
 * beside the existing neighbours, using a road-value swap that the city manager's TileFits does
 * not make.
 */
using UnityEngine;


public class FantasyWorldManager : WorldManager {

	public Material red;
	public Material blue;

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
		vehicleManager.MyUpdate(tiles, userLocation, playerController.transform.position, GameData.threatLevel, playerController.GetControllerTransform(), !playerController.CanSpawnPumpkins, !playerController.CanSpawnPumpkins, playerController.CanSpawnPumpkins);

		// Both materials use the same weight |sin(4t)|, which repeats about every 0.785 seconds,
		// so they always show mirrored colours: at weight 0 red is red and blue is blue, and at
		// weight 1 they have swapped.
		red.color = Color.Lerp(Color.red, Color.blue, Mathf.Abs(Mathf.Sin(Time.time*4)));
		
		blue.color = Color.Lerp(Color.blue, Color.red, Mathf.Abs(Mathf.Sin(Time.time*4)));
	}

    public override bool TileFits(bool startTile, int north, int south, int east, int west, TileData newTile)
    {
        // Each known neighbour value has 4 and 5 exchanged before matching, so a north neighbour
        // whose south side reads 5 only accepts a candidate whose northRoads is 4, and the
        // reverse; -1 and all other values pass through unchanged.
        if (north == 5)
        {
            north = 4;
        }
        else if (north == 4)
        {
            north = 5;
        }

        if (east == 5)
        {
            east = 4;
        }
        else if (east == 4)
        {
            east = 5;
        }

        if (south == 5)
        {
            south = 4;
        }
        else if (south == 4)
        {
            south = 5;
        }

        

        if (west == 5)
        {
            west = 4;
        }
        else if (west == 4)
        {
            west = 5;
        }
        // -1 marks a side with no neighbour and matches anything; a start-tile request also needs
        // isStartTile on the candidate.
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
