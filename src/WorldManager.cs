using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps the square of tiles within radius of the player's tile laid: new tiles from the loader
/// where the square lacks one, and tiles more than radius+1 away recycled into its pools.
/// </summary>
public abstract class WorldManager : MonoBehaviour {

	public VehicleManager vehicleManager;
	public List<Tile> tiles = new List<Tile>();
	public TileLoader tileLoader;
	// Tiles are laid in the (2*radius+1)^2 square around the player's tile.
	public int radius = 2;

	/// <summary>
	/// Lays the start tile under the player, then the rest of the square.
	/// </summary>
	public virtual void SetUp(bool firstSetup, GameController gc, PlayerController playerController){
		TileLocation userLocation = gc.GetUserTileLocation();
		LayTile(userLocation, firstSetup, true);
		LayMissingTiles(userLocation, firstSetup);
	}

	public virtual void Restart(PlayerController playerController){
		for(int i = 0; i < tiles.Count; i++){
			tileLoader.RecycleTileInstantly(tiles[i]);
		}
		tiles.Clear();
	}

	public virtual void MyUpdate(bool inGame, GameController gc, PlayerController playerController){
		TileLocation userLocation = gc.GetUserTileLocation();
		// Recycled first, so the spent tiles are reused for the new ones.
		for(int i = tiles.Count-1; i >= 0; i--){
			Tile t = tiles[i];
			if(Mathf.Abs(t.location.x - userLocation.x) > radius+1 || Mathf.Abs(t.location.z - userLocation.z) > radius+1){
				tiles.RemoveAt(i);
				tileLoader.RecycleTile(t);
			}
		}
		LayMissingTiles(userLocation, false);
	}

	public abstract bool TileFits(bool startTile, int north, int south, int east, int west, TileData newTile);

	/// <summary>
	/// Walks the square outwards from the player's tile, neighbour by neighbour, so each new tile
	/// touches one laid before it.
	/// </summary>
	private void LayMissingTiles(TileLocation userLocation, bool firstSetup){
		List<TileLocation> open = new List<TileLocation>();
		bool[,] seen = new bool[2*radius+1, 2*radius+1];
		open.Add(userLocation);
		seen[radius, radius] = true;
		for(int i = 0; i < open.Count; i++){
			TileLocation location = open[i];
			if(!HasTile(location)){
				LayTile(location, firstSetup, false);
			}
			TileLocation[] next = {
				new TileLocation(location.x, location.z+1), new TileLocation(location.x+1, location.z),
				new TileLocation(location.x, location.z-1), new TileLocation(location.x-1, location.z)
			};
			for(int n = 0; n < next.Length; n++){
				int dx = next[n].x - userLocation.x + radius;
				int dz = next[n].z - userLocation.z + radius;
				if(dx >= 0 && dz >= 0 && dx <= 2*radius && dz <= 2*radius && !seen[dx, dz]){
					seen[dx, dz] = true;
					open.Add(next[n]);
				}
			}
		}
	}

	private bool HasTile(TileLocation location){
		for(int i = 0; i < tiles.Count; i++){
			if(tiles[i].location.x == location.x && tiles[i].location.z == location.z){
				return true;
			}
		}
		return false;
	}

	private void LayTile(TileLocation location, bool firstSetup, bool startTile){
		Tile tile = tileLoader.GetTile(location, transform, tiles, firstSetup, startTile, this);
		if(!GameData.CanSpawnCows){
			tileLoader.RemoveCowsFromTile(tile);
		}
		tiles.Add(tile);
	}
}
