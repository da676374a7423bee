using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One laid square of the world: the pieces of its TileData, taken from the loader's pools, and its
/// road points in world space for the vehicles.
/// </summary>
public class Tile : MonoBehaviour {

	// World units per tile side; the tile at (x, z) has its origin at (x*Size, 0, z*Size).
	public const float Size = 80f;

	public TileLocation location;
	public List<RoadInfo> roads = new List<RoadInfo>();
	public List<GroundPiece> groundPieces = new List<GroundPiece>();
	public List<BuildingPiece> buildings = new List<BuildingPiece>();
	public List<PropPiece> props = new List<PropPiece>();

	private TileData tileData;

	public TileData GetTileData(){
		return tileData;
	}

	public void SetLocation(TileLocation location){
		this.location = location;
		transform.position = new Vector3(location.x*Size, 0, location.z*Size);
	}

	public void SetUp(TileData data, Dictionary<string, GameObject> prefabs, Dictionary<string, List<GameObject>> pools, bool firstRun, bool startTile){
		tileData = data;
		for(int i = 0; i < data.groundPieces.Count; i++){
			groundPieces.Add(PlacePiece(data.groundPieces[i], prefabs, pools).GetComponent<GroundPiece>());
		}
		for(int i = 0; i < data.buildings.Count; i++){
			buildings.Add(PlacePiece(data.buildings[i], prefabs, pools).GetComponent<BuildingPiece>());
		}
		for(int i = 0; i < data.props.Count; i++){
			props.Add(PlacePiece(data.props[i], prefabs, pools).GetComponent<PropPiece>());
		}
		// New road points each time, so a vehicle still holding an old one is not moved.
		roads = new List<RoadInfo>();
		for(int i = 0; i < data.roads.Count; i++){
			RoadInfo road = new RoadInfo();
			road.location = transform.position + data.roads[i].location;
			road.north = data.roads[i].north;
			road.south = data.roads[i].south;
			road.east = data.roads[i].east;
			road.west = data.roads[i].west;
			roads.Add(road);
		}
	}

	/// <summary>
	/// Stands the buildings and props back up before the loader pools them.
	/// </summary>
	public void ResetTile(){
		for(int i = 0; i < buildings.Count; i++){
			buildings[i].SetUp();
		}
		for(int i = 0; i < props.Count; i++){
			props[i].SetUp();
		}
	}

	/// <summary>
	/// Takes the last pooled copy of the piece's prefab, or makes one named with the key so that
	/// recycling finds its pool, and stands it at its place in this tile.
	/// </summary>
	private GameObject PlacePiece(TileData.Piece piece, Dictionary<string, GameObject> prefabs, Dictionary<string, List<GameObject>> pools){
		List<GameObject> pool = pools[piece.prefab];
		GameObject go;
		if(pool.Count > 0){
			go = pool[pool.Count-1];
			pool.RemoveAt(pool.Count-1);
		}else{
			go = Instantiate(prefabs[piece.prefab]);
			go.name = piece.prefab;
		}
		go.SetActive(true);
		// Stood up before it is placed, as a knocked prop turns back about its own x.
		BuildingPiece building = go.GetComponent<BuildingPiece>();
		if(building != null){
			building.SetUp();
		}
		PropPiece prop = go.GetComponent<PropPiece>();
		if(prop != null){
			prop.SetUp();
		}
		go.transform.parent = transform;
		go.transform.localPosition = piece.position;
		go.transform.localRotation = Quaternion.Euler(0, piece.rotation, 0);
		return go;
	}
}
