using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The two worlds: each manager with its tile loader, the tile prefab and the piece prefabs the
/// level data names, and its vehicles.
/// </summary>
public static partial class SceneBuilder
{
    public static WorldCityManager BuildCityWorld()
    {
        WorldCityManager world = Make<WorldCityManager>("City World");
        world.tiles = new List<Tile>();
        Material dark = new Material { name = "CityDark", color = Color.black };
        world.tileLoader = BuildTileLoader<CityTileLoader>(world, "City",
            new[]
            {
                MakeBuilding("CityHouse", new Vector3(16, 8, 16), 10000, dark),
                MakeBuilding("CityOffice", new Vector3(18, 12, 18), 20000, dark),
                MakeBuilding("CityTower", new Vector3(16, 18, 16), 40000, dark),
            },
            new[]
            {
                MakeProp("CityHydrant", new Vector3(1, 2, 1), false, true),
                MakeProp("CityLamp", new Vector3(1, 6, 1), false, false),
                MakeProp("CityCow", new Vector3(2, 3, 4), true, false),
            });
        world.vehicleManager = BuildVehicleManager("city");
        return world;
    }

    public static FantasyWorldManager BuildFantasyWorld()
    {
        FantasyWorldManager world = Make<FantasyWorldManager>("Fantasy World");
        world.tiles = new List<Tile>();
        // Banner colours the manager swings between red and blue.
        world.red = new Material { name = "Red", color = Color.red };
        world.blue = new Material { name = "Blue", color = Color.blue };
        Material dark = new Material { name = "FantasyDark", color = Color.black };
        world.tileLoader = BuildTileLoader<FantasyTileLoader>(world, "Fantasy",
            new[]
            {
                MakeBuilding("FantasyCottage", new Vector3(14, 10, 14), 10000, dark, world.red),
                MakeBuilding("FantasyTower", new Vector3(10, 18, 10), 20000, dark, world.blue),
                MakeBuilding("FantasyKeep", new Vector3(18, 14, 18), 40000, dark, world.red),
            },
            new[]
            {
                MakeProp("FantasyWell", new Vector3(3, 2, 3), false, true),
                MakeProp("FantasyCart", new Vector3(2, 2, 4), false, false),
                MakeProp("FantasyCow", new Vector3(2, 3, 4), true, false),
            });
        world.vehicleManager = BuildVehicleManager("fantasy");
        return world;
    }

    /// <summary>
    /// The loader sits far below the world, where the pieces it pools are out of reach.
    /// </summary>
    static T BuildTileLoader<T>(WorldManager world, string prefix, BuildingPiece[] buildings, PropPiece[] props) where T : TileLoader
    {
        T loader = Make<T>(prefix + " Tile Loader", world.transform);
        loader.transform.localPosition = new Vector3(0, -1000, 0);
        loader.tilePrefab = MakePrefab<Tile>(prefix + "Tile").gameObject;
        GroundPiece ground = MakePrefab<GroundPiece>(prefix + "Ground");
        ground.gameObject.AddComponent<MeshRenderer>();
        loader.groundPrefabs = new[] { ground };
        loader.buildingPrefabs = buildings;
        loader.propPrefabs = props;
        return loader;
    }

    /// <summary>
    /// A building of the given size (width, height, depth) worth value, its collider on a child on
    /// layer 8 and its body a ChildMaterialHandler that darkens when it falls. Heights stay under
    /// the 20 units helicopters fly at.
    /// </summary>
    static BuildingPiece MakeBuilding(string name, Vector3 size, int value, Material dark, Material start = null)
    {
        BuildingPiece building = MakePrefab<BuildingPiece>(name);
        building.value = value;
        building.darkMaterial = dark;
        AddBox(building.gameObject, size, GameData.BuildingLayer, true);
        ChildMaterialHandler body = Make<ChildMaterialHandler>("Body", building.transform);
        body.StartMaterial = start != null ? start : new Material { name = name, color = Color.grey };
        body.gameObject.AddComponent<MeshRenderer>().material = body.StartMaterial;
        return building;
    }

    static PropPiece MakeProp(string name, Vector3 size, bool isCow, bool isHydrant)
    {
        PropPiece prop = MakePrefab<PropPiece>(name);
        prop.IsCow = isCow;
        prop.isHydrant = isHydrant;
        AddBox(prop.gameObject, size, GameData.PropLayer);
        return prop;
    }
}
