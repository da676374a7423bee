using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// One tile of the level data turned by a yaw of 0, 90, 180 or 270 degrees (clockwise seen from
/// above, as RoadInfo.Rotate): after 90 the old north edge faces east and a local (x, z) becomes
/// (z, -x). Edge codes name what crosses that edge; neighbours must fit by the world's TileFits.
/// </summary>
public class TileData {

	/// <summary>
	/// A piece to place: the prefab key, its position in the tile and its yaw.
	/// </summary>
	public class Piece {
		public string prefab;
		public Vector3 position;
		public float rotation;
	}

	public int northRoads;
	public int southRoads;
	public int eastRoads;
	public int westRoads;
	public bool isStartTile;

	public List<Piece> groundPieces;
	public List<Piece> buildings;
	public List<Piece> props;
	// Road points in tile space.
	public List<RoadInfo> roads = new List<RoadInfo>();

	public TileData(JSONNode node, float rotation){
		int north = node["north"].AsInt;
		int south = node["south"].AsInt;
		int east = node["east"].AsInt;
		int west = node["west"].AsInt;
		if(rotation == 0){
			northRoads = north; eastRoads = east; southRoads = south; westRoads = west;
		}else if(rotation == 90){
			eastRoads = north; southRoads = east; westRoads = south; northRoads = west;
		}else if(rotation == 180){
			southRoads = north; westRoads = east; northRoads = south; eastRoads = west;
		}else{
			westRoads = north; northRoads = east; eastRoads = south; southRoads = west;
		}
		isStartTile = node["isStartTile"].AsBool;

		groundPieces = ReadPieces(node["ground"], rotation);
		buildings = ReadPieces(node["buildings"], rotation);
		props = ReadPieces(node["props"], rotation);

		JSONNode roadNodes = node["roads"];
		for(int i = 0; i < roadNodes.Count; i++){
			JSONNode r = roadNodes[i];
			RoadInfo road = new RoadInfo();
			road.location = new Vector3(r["x"].AsFloat, 0, r["z"].AsFloat);
			road.north = r["north"].AsBool;
			road.south = r["south"].AsBool;
			road.east = r["east"].AsBool;
			road.west = r["west"].AsBool;
			road.Rotate(rotation);
			roads.Add(road);
		}
	}

	private static List<Piece> ReadPieces(JSONNode nodes, float rotation){
		List<Piece> pieces = new List<Piece>();
		for(int i = 0; i < nodes.Count; i++){
			JSONNode p = nodes[i];
			Piece piece = new Piece();
			piece.prefab = p["prefab"].Value;
			piece.position = Rotate(new Vector3(p["x"].AsFloat, 0, p["z"].AsFloat), rotation);
			piece.rotation = (p["rotation"].AsFloat + rotation) % 360;
			pieces.Add(piece);
		}
		return pieces;
	}

	// The same turn as RoadInfo.Rotate gives a road point's location.
	private static Vector3 Rotate(Vector3 p, float rotation){
		if(rotation == 0){
			return p;
		}else if(rotation == 90){
			return new Vector3(p.z, p.y, -p.x);
		}else if(rotation == 180){
			return new Vector3(-p.x, p.y, -p.z);
		}
		return new Vector3(-p.z, p.y, p.x);
	}
}
