/*
 * Supplies the Resources path of the fantasy level JSON to TileLoader.
 */
using UnityEngine;

public class FantasyTileLoader : TileLoader {
	protected override string GetJSONFILE ()
	{
		return "JSON/LevelDataFantasy";
	}
}
