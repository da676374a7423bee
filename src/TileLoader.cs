/*
 * Builds and pools the world's tiles. Awake parses a JSON level description, named by each
 * subclass through GetJSONFILE, into four rotated TileData entries per tile, and registers every
 * ground, building and prop prefab by name in a prefab map and a matching recycle list. GetTile
 * picks a TileData that fits the surrounding tiles using the WorldManager's TileFits rule, reuses
 * a spent tile or instantiates tilePrefab, and hands both maps to Tile.SetUp. RecycleTile and
 * RecycleTileInstantly strip a tile's pieces back into the recycle lists under this loader's
 * transform and queue the tile for reuse.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

public abstract class TileLoader : MonoBehaviour {

	public GameObject tilePrefab;
	public GroundPiece[] groundPrefabs;
	public BuildingPiece[] buildingPrefabs;
	public PropPiece[] propPrefabs;

	/// <summary>
	/// Both maps share keys (piece names): one holds the prefab, the other the pooled instances of
	/// it that Tile.SetUp can draw from.
	/// </summary>
	private Dictionary<string, GameObject> prefabDictionary;
	private Dictionary<string, List<GameObject>> recycleDictionary;

	/// <summary>
	/// Tiles whose pieces have been stripped, waiting for GetTile to reuse them in first-in,
	/// first-out order.
	/// </summary>
	protected List<Tile> spentTiles = new List<Tile>(); 

	/// <summary>
	/// Four entries per JSON tile, at 0, 180, 90 and 270 degrees; the 90 and 270 variants have
	/// isStartTile forced false, so start tiles are only ever placed at 0 or 180.
	/// </summary>
	public List<TileData> tileInfo = new List<TileData>();
	private bool skip;
	private IEnumerator previousRecycle;

	protected abstract string GetJSONFILE();

	private void Awake(){
		// Path is relative to a Resources folder; the cast yields null if the asset is not a
		// TextAsset.
		TextAsset data = Resources.Load(GetJSONFILE()) as TextAsset;
		Debug.Log(data.text);
		JSONNode json = JSONNode.Parse(data.text);
		JSONNode tiles = json["Tiles"];
		for(int t = 0; t < tiles.Count; t++){
			tileInfo.Add(new TileData(tiles[t], 0));
			tileInfo.Add(new TileData(tiles[t], 180));
			TileData tile90 = new TileData(tiles[t], 90);
			tile90.isStartTile = false;
			tileInfo.Add(tile90);
			TileData tile270 = new TileData(tiles[t], 270);
			tile270.isStartTile = false;
			tileInfo.Add(tile270);
		}


		prefabDictionary = new Dictionary<string, GameObject>();
		recycleDictionary = new Dictionary<string, List<GameObject>>();

		// Dictionary.Add throws on a duplicate key, so two prefabs sharing a name across all three
		// arrays stop Awake.
		for(int i = 0; i < groundPrefabs.Length; i++){
			AddToDictionarys(groundPrefabs[i].name, groundPrefabs[i].gameObject);
		}
		for(int i = 0; i < buildingPrefabs.Length; i++){
			AddToDictionarys(buildingPrefabs[i].name, buildingPrefabs[i].gameObject);
		}
		for(int i = 0; i < propPrefabs.Length; i++){
			AddToDictionarys(propPrefabs[i].name, propPrefabs[i].gameObject);
		}
	}

	private void AddToDictionarys(string key, GameObject prefab){
		prefabDictionary.Add(key, prefab);
		recycleDictionary.Add(key, new List<GameObject>());
	}

	private TileData GetValidTile (TileLocation location, List<Tile> tiles, bool startTile, WorldManager worldManager)
	{
		int north = -1;
		int south = -1;
		int east = -1;
		int west = -1;
		// Each neighbour contributes the road count of its side facing the new location; sides
		// with no neighbour stay -1. The else-if chain assigns each tile to one direction only,
		// and if several tiles match one direction the last one wins.
		for (int i = 0; i < tiles.Count; i++) {
			Tile tile = tiles[i];
			if(tile.location.IsNorthOf(location)){
				north = tile.GetTileData().southRoads;
			}else 
			if(tile.location.IsSouthOf(location)){
				south = tile.GetTileData().northRoads;
			}else 
			if(tile.location.IsWestOf(location)){
				west = tile.GetTileData().eastRoads;
			}else 
			if(tile.location.IsEastOf(location)){
				east = tile.GetTileData().westRoads;
			}
		}

		List<TileData> potentialTiles = new List<TileData> ();

		for (int i = 0; i < tileInfo.Count; i++) {
            if (worldManager.TileFits(startTile, north, south, east, west, tileInfo[i] ))
            {
				potentialTiles.Add(tileInfo[i]);
			}
		}

		// The integer Random.Range excludes its upper bound, so every candidate index from 0 to
		// Count-1 can be chosen.
		if (potentialTiles.Count > 0) {
			return potentialTiles [Random.Range (0, potentialTiles.Count)];	
		}else{
			Debug.Log("cant find tile for: n"+north + "s" +south + " e"+ east + " w" + west + " starttile "+startTile);
		}
		// Null is returned when nothing fits, and GetTile passes it on to SetUp unchanged.
		return null;
	}

	public Tile GetTile(TileLocation location, Transform newParent, List<Tile> tiles, bool firstRun, bool startTile, WorldManager worldManager){
		// Tile data is chosen from the current neighbours before a tile object is taken, so the
		// tile being placed is not among the tiles it is matched against unless the caller
		// includes it.
		TileData data = GetValidTile(location, tiles, startTile, worldManager);
		Tile toReturn;
		// Reuses the oldest spent tile and reactivates it; only when the pool is empty is a new
		// tile instantiated.
		if(spentTiles.Count>0){
			toReturn = spentTiles[0];
			spentTiles.RemoveAt(0);
			toReturn.gameObject.SetActive(true);
		}else{
			GameObject go = Instantiate(tilePrefab);
			toReturn = go.GetComponent<Tile>();
		}

		toReturn.transform.parent = newParent;

		toReturn.SetLocation(location);
		toReturn.SetUp(data , prefabDictionary, recycleDictionary, firstRun, startTile);

		return toReturn;
	}

	public void RecycleTile(Tile t){
		t.ResetTile();
		// The iterator is stored so that RecycleTileInstantly can tell a coroutine recycle has
		// been started and not yet finished.
		previousRecycle = RecycleTileCoroutine(t);
		StartCoroutine(previousRecycle);
	}

	private IEnumerator RecycleTileCoroutine(Tile t){ 
		// skip is reset here, so the first wait is never taken; the later waits happen only if
		// skip is true at that point.
		skip = false;
		if(skip) yield return new WaitForEndOfFrame();
		for(int i=0; i<t.groundPieces.Count; i++){
			GroundPiece gp = t.groundPieces[i];
			recycleDictionary[gp.name].Add(gp.gameObject);
			// Pooled pieces are reparented under the loader; ground goes to the local origin,
			// while buildings and props are parked at a random x from 0 to 999 at height 10.
			gp.transform.parent = transform;
			gp.transform.localPosition = Vector3.zero;
			if(skip) yield return new WaitForEndOfFrame();
		}
		t.groundPieces.Clear();
		for(int i=0; i<t.buildings.Count; i++){
			BuildingPiece bp = t.buildings[i];
			// Coins and rubble are handed back to FXManager and cleared so that a reused building
			// starts without them.
			if(bp.coin != null){
				FXManager.Instance.RecycleCoin(bp.coin);
				bp.coin = null;
			}
			if(bp.rubble != null){
				FXManager.Instance.ClearRubble(bp.rubble);
				bp.rubble = null;
			}
			bp.DisableCollider();
			recycleDictionary[bp.name].Add(bp.gameObject);
			bp.transform.parent = transform;
			bp.transform.localPosition = new Vector3(UnityEngine.Random.Range(0,1000),10,0);
			if(skip) yield return new WaitForEndOfFrame();
		}
		t.buildings.Clear();
		for(int i=0; i<t.props.Count; i++){
			PropPiece pp = t.props[i];
			pp.DisableCollider();
			recycleDictionary[pp.name].Add(pp.gameObject);
			pp.transform.parent = transform;
			pp.transform.localPosition = new Vector3(UnityEngine.Random.Range(0,1000),10,0);
			if(skip) yield return new WaitForEndOfFrame();
		}
		t.props.Clear();
		// Pumpkins are found among the tile's children rather than in a list, and each one is
		// returned to FXManager.
		Pumpkin[] pumpkins = t.GetComponentsInChildren<Pumpkin>();
		for(int i = 0; i<pumpkins.Length; i++){
			FXManager.Instance.RecyclePumpkin(pumpkins[i]);
		}

		// The tile joins the reuse queue only after all its pieces have been stripped.
		spentTiles.Add(t);
		previousRecycle = null;
	}

	public void RemoveCowsFromTile(Tile t){
		// Iterates backwards because RemoveAt shifts later entries down; cows go back to the pool
		// and all other props stay.
		for(int i=t.props.Count-1; i>=0; i--){
			PropPiece pp = t.props[i];
			if(pp.IsCow){
				pp.DisableCollider();
				recycleDictionary[pp.name].Add(pp.gameObject);
				pp.transform.parent = transform;
				pp.transform.localPosition = new Vector3(UnityEngine.Random.Range(0,1000),10,0);
				t.props.RemoveAt(i);
			}
		}
	}

	public void RecycleTileInstantly(Tile t){
		// While a coroutine recycle is recorded, this call only sets skip and returns, leaving t
		// itself unrecycled.
		if(previousRecycle != null){
			skip = true;
			return;
		}
		t.ResetTile();
		for(int i=0; i<t.groundPieces.Count; i++){
			GroundPiece gp = t.groundPieces[i];
			recycleDictionary[gp.name].Add(gp.gameObject);
			gp.transform.parent = transform;
			gp.transform.localPosition = Vector3.zero;
		}
		t.groundPieces.Clear();
		for(int i=0; i<t.buildings.Count; i++){
			BuildingPiece bp = t.buildings[i];
			if(bp.coin != null){
				FXManager.Instance.RecycleCoin(bp.coin);
				bp.coin = null;
			}
			if(bp.rubble != null){
				FXManager.Instance.ClearRubble(bp.rubble);
				bp.rubble = null;
			}
			bp.DisableCollider();
			recycleDictionary[bp.name].Add(bp.gameObject);
			bp.transform.parent = transform;
			// Unlike the coroutine path, buildings and props are parked at the local origin too.
			bp.transform.localPosition = Vector3.zero;
		}
		t.buildings.Clear();
		for(int i=0; i<t.props.Count; i++){
			PropPiece pp = t.props[i];
			pp.DisableCollider();
			recycleDictionary[pp.name].Add(pp.gameObject);
			pp.transform.parent = transform;
			pp.transform.localPosition = Vector3.zero;
		}
		t.props.Clear();
		Pumpkin[] pumpkins = t.GetComponentsInChildren<Pumpkin>();
		for(int i = 0; i<pumpkins.Length; i++){
			FXManager.Instance.RecyclePumpkin(pumpkins[i]);
		}
		spentTiles.Add(t);
	}
}
