/*
 * Supplies the Resources path of the city level JSON to TileLoader.
 */
using UnityEngine;

public class CityTileLoader : TileLoader {
	protected override string GetJSONFILE ()
	{
		return "JSON/LevelDataCity";
	}
}
