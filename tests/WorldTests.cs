/*
 * Checks how the city and fantasy worlds lay tiles in a square around the player, which tile may
 * sit next to which, how TileData turns a tile's JSON by a rotation, and how tiles and their
 * pieces return to pools and are reused. AssertSquare is the shared check: every place in the
 * square around a centre holds one tile, none lies more than one beyond it, each stands at 80
 * times its grid location, and every north and east pair fits by the rule passed in. Tutorial
 * prefs are set in StartRun so runs are not frozen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using Xunit;

public class WorldTests
{
    /// <summary>
    /// The city rule: an edge must equal its neighbour's facing edge.
    /// </summary>
    static readonly Func<int, int, bool> Same = (a, b) => a == b;
    // Across a fantasy edge a 4 meets a 5.
    static readonly Func<int, int, bool> Paired = (a, b) => a == (b == 4 ? 5 : b == 5 ? 4 : b);

    static Tile At(WorldManager world, int x, int z)
    {
        // SingleOrDefault throws if two tiles share a place, so every lookup also checks places
        // are unique; null means an empty place.
        return world.tiles.SingleOrDefault(t => t.location.x == x && t.location.z == z);
    }

    /// <summary>
    /// Each place of the square around (x, z) has one tile, none lies beyond radius+1, and every
    /// pair of neighbours fits.
    /// </summary>
    static void AssertSquare(WorldManager world, int x, int z, Func<int, int, bool> fits)
    {
        // With radius r the square has (2r + 1)² places, 25 for r = 2; the next loop allows tiles
        // one step beyond it.
        for (int dx = -world.radius; dx <= world.radius; dx++)
            for (int dz = -world.radius; dz <= world.radius; dz++)
                Assert.NotNull(At(world, x + dx, z + dz));
        foreach (Tile t in world.tiles)
        {
            Assert.InRange(t.location.x, x - world.radius - 1, x + world.radius + 1);
            Assert.InRange(t.location.z, z - world.radius - 1, z + world.radius + 1);
            Assert.Equal(new Vector3(t.location.x * 80, 0, t.location.z * 80), t.transform.position);
            Tile north = At(world, t.location.x, t.location.z + 1);
            Tile east = At(world, t.location.x + 1, t.location.z);
            // Only north and east neighbours are looked at, so each touching pair is checked once.
            if (north != null)
                Assert.True(fits(north.GetTileData().southRoads, t.GetTileData().northRoads));
            if (east != null)
                Assert.True(fits(east.GetTileData().westRoads, t.GetTileData().eastRoads));
        }
    }

    static GameController StartRun()
    {
        GameController gc = TestScene.Start();
        // Tutorials seen, so the world is not frozen.
        PlayerPrefs.SetInt("DestroyBuildingTutorial", 1);
        PlayerPrefs.SetInt("RampageTutorial", 1);
        PlayerPrefs.SetInt("RearDamageTutorial", 1);
        // SaveData reads the flags just written.
        SaveData.LoadTutorialValues();
        return gc;
    }

    /// <summary>
    /// Builds JSON with the four edge numbers and start flag and parses it, giving TileData turned
    /// by rotation with no buildings or roads.
    /// </summary>
    static TileData Data(int n, int s, int e, int w, float rotation, bool start = false)
    {
        return new TileData(JSONNode.Parse("{\"north\":" + n + ",\"south\":" + s + ",\"east\":" + e + ",\"west\":" + w
            + ",\"isStartTile\":" + (start ? "true" : "false") + "}"), rotation);
    }

    [Fact]
    public void CityRunLaysTheSquareAheadAndReusesTheTilesBehind()
    {
        GameController gc = StartRun();
        WorldCityManager world = gc.cityWorld;
        AssertSquare(world, 0, 0, Same);
        Assert.True(At(world, 0, 0).GetTileData().isStartTile);
        // Each tile's z before the run, used later to spot which objects were reused.
        Dictionary<Tile, int> firstRows = world.tiles.ToDictionary(t => t, t => t.location.z);

        MenuManager.Instance.StartGame();
        // Ten seconds of running carry the player at least two tiles north.
        TestScene.Run(10);

        TileLocation user = gc.GetUserTileLocation();
        Assert.True(user.z >= 2);
        AssertSquare(world, user.x, user.z, Same);
        // The back row went to the pools and was laid again ahead; no other tile was made.
        Assert.Contains(world.tiles, t => firstRows.TryGetValue(t, out int z) && z == -2 && t.location.z > 2);
        // Counting inactive ones too, the world holds no Tile beyond those in its list.
        Assert.Equal(world.tiles.Count, world.GetComponentsInChildren<Tile>(true).Length);
        // Cow mode is off for the default monster.
        Assert.DoesNotContain(world.tiles.SelectMany(t => t.props), p => p.IsCow);
    }

    [Fact]
    public void KnightRunsInTheFantasyWorldWhereEveryEdgeFits()
    {
        GameController gc = StartRun();
        // characters[2] is the knight; it is unlocked in prefs and made current before SetUpPlayer
        // switches to the fantasy world.
        PlayerController knight = gc.characters[2];
        PlayerPrefs.SetInt("CharacterUnlocked" + knight.unlockReferenceName, 1);
        SaveData.CurrentCharacter = knight.unlockReferenceName;
        gc.SetUpPlayer();
        FantasyWorldManager world = gc.fantasyWorld;
        AssertSquare(world, 0, 0, Paired);
        Assert.True(At(world, 0, 0).GetTileData().isStartTile);

        MenuManager.Instance.StartGame();
        TestScene.Run(6);
        TileLocation user = gc.GetUserTileLocation();
        Assert.True(user.z >= 1);
        AssertSquare(world, user.x, user.z, Paired);
        // Every tile's first ground piece comes from the fantasy set.
        Assert.All(world.tiles, t => Assert.StartsWith("Fantasy", t.groundPieces[0].name));
    }

    [Fact]
    public void RestartRecyclesEveryTileAtOnce()
    {
        GameController gc = StartRun();
        WorldCityManager world = gc.cityWorld;
        MenuManager.Instance.StartGame();
        TestScene.Run(10);
        List<Tile> laid = world.tiles.ToList();

        // Restart empties the list at once and strips every tile of ground, buildings and props;
        // all buildings, inactive ones too, end up under the tile loader.
        world.Restart(gc.GetPlayer());

        Assert.Empty(world.tiles);
        Assert.All(laid, t => Assert.Empty(t.groundPieces.Cast<Component>().Concat(t.buildings).Concat(t.props)));
        Assert.All(world.GetComponentsInChildren<BuildingPiece>(true), b => Assert.Same(world.tileLoader.transform, b.transform.parent));
    }

    [Fact]
    public void TileFitsMatchesEdgesExactlyInTheCityAndPairsFourWithFiveInTheFantasy()
    {
        GameController gc = TestScene.Start();
        WorldManager city = gc.cityWorld, fantasy = gc.fantasyWorld;
        TileData road = Data(1, 1, 0, 0, 0);
        // After the start flag come the north, south, east and west constraints, -1 meaning no
        // neighbour: 1, 1, 0, 0 fits the north-south road, -1 on three sides fits too, east 1
        // against its edge 0 does not.
        Assert.True(city.TileFits(false, 1, 1, 0, 0, road));
        Assert.True(city.TileFits(false, 1, -1, -1, -1, road));
        Assert.False(city.TileFits(false, 1, 1, 1, -1, road));

        TileData gate = Data(4, 5, 4, 4, 0);
        // For the gate 4, 5, 4, 4: north 5 meets its 4, south 4 meets its 5, east 5 meets its 4; a
        // north of 4 would need a 5 there and fails.
        Assert.True(fantasy.TileFits(false, 5, 4, 5, -1, gate));
        Assert.False(fantasy.TileFits(false, 4, -1, -1, -1, gate));

        // Only the 0 and 180 turns of a start tile may be the start.
        Assert.True(city.TileFits(true, -1, -1, -1, -1, Data(1, 1, 0, 0, 180, true)));
        // The road tile has no start flag, so it fails when a start is asked for.
        Assert.False(city.TileFits(true, -1, -1, -1, -1, road));
        List<TileData> starts = city.tileLoader.tileInfo.Where(d => d.isStartTile).ToList();
        Assert.NotEmpty(starts);
        // Every start tile in the loaded data has road on north and south only.
        Assert.All(starts, d => Assert.Equal((1, 1, 0, 0), (d.northRoads, d.southRoads, d.eastRoads, d.westRoads)));
    }

    [Fact]
    public void TileDataTurnsEdgesPiecesAndRoadPointsClockwise()
    {
        JSONNode node = JSONNode.Parse("{\"north\":1,\"south\":2,\"east\":3,\"west\":4,"
            + "\"buildings\":[{\"prefab\":\"B\",\"x\":10,\"z\":20,\"rotation\":0}],"
            + "\"roads\":[{\"x\":0,\"z\":24,\"north\":true,\"south\":false,\"east\":true,\"west\":false}]}");
        // Turned 90 clockwise, west 4 faces north, north 1 east, east 3 south, south 2 west; a
        // point (x, z) goes to (z, -x), so (10, 20) becomes (20, -10), the road point (0, 24)
        // becomes (24, 0), and its north and east exits become east and south. At 270 the old east
        // faces north.
        TileData turned = new TileData(node, 90);
        Assert.Equal((4, 1, 3, 2), (turned.northRoads, turned.eastRoads, turned.southRoads, turned.westRoads));
        Assert.Equal(new Vector3(20, 0, -10), turned.buildings[0].position);
        Assert.Equal(90f, turned.buildings[0].rotation);
        RoadInfo r = turned.roads[0];
        Assert.Equal(new Vector3(24, 0, 0), r.location);
        Assert.Equal((false, true, true, false), (r.north, r.east, r.south, r.west));
        TileData back = new TileData(node, 270);
        Assert.Equal((3, 2, 4, 1), (back.northRoads, back.eastRoads, back.southRoads, back.westRoads));
    }

    [Fact]
    public void EveryNeighbourPatternOfBothWorldsHasAFittingTile()
    {
        GameController gc = TestScene.Start();
        foreach (WorldManager world in new WorldManager[] { gc.cityWorld, gc.fantasyWorld })
        {
            List<TileData> info = world.tileLoader.tileInfo;
            // A side's constraint is a neighbour's facing edge, or -1 with no neighbour.
            int[] sides = info.SelectMany(d => new[] { d.northRoads, d.southRoads, d.eastRoads, d.westRoads }).Append(-1).Distinct().ToArray();
            // Every combination of four sides is tried, k⁴ checks for k distinct values, and each
            // must have a fitting tile; every road point must also have at least two exits.
            foreach (int n in sides) foreach (int s in sides) foreach (int e in sides) foreach (int w in sides)
                Assert.Contains(info, d => world.TileFits(false, n, s, e, w, d));
            Assert.All(info, d => Assert.All(d.roads, r => Assert.True(new[] { r.north, r.south, r.east, r.west }.Count(x => x) >= 2)));
        }
    }

    [Fact]
    public void GetTileFitsTheNeighboursOfAHole()
    {
        GameController gc = TestScene.Start();
        WorldCityManager world = gc.cityWorld;
        // Twenty times the tile at (1, 1) is recycled and a new one picked to fit its four
        // neighbours, so the choice is tried more than once.
        for (int i = 0; i < 20; i++)
        {
            Tile hole = At(world, 1, 1);
            world.tiles.Remove(hole);
            world.tileLoader.RecycleTile(hole);
            world.tiles.Add(world.tileLoader.GetTile(new TileLocation(1, 1), world.transform, world.tiles, false, false, world));
            AssertSquare(world, 0, 0, Same);
        }
    }

    [Fact]
    public void RecycledPiecesGoBackToThePoolOfTheirPrefabAndAreReused()
    {
        GameController gc = StartRun();
        WorldCityManager world = gc.cityWorld;
        // (2, 2) lies inside the square laid at start.
        Tile tile = At(world, 2, 2);
        GroundPiece ground = tile.groundPieces[0];
        BuildingPiece building = tile.buildings[0];
        Vector3 standing = building.transform.localPosition;
        building.Collapse();
        TestScene.Run(1);
        // A second after the collapse the building has sunk below 0.
        Assert.True(building.transform.localPosition.y < 0);

        world.tiles.Remove(tile);
        // Recycling empties the building list, returns the ground to the loader under the name
        // CityGround, and resets the building: standing, no coin or rubble, collider off.
        world.tileLoader.RecycleTile(tile);

        Assert.Empty(tile.buildings);
        Assert.Same(world.tileLoader.transform, ground.transform.parent);
        Assert.Equal("CityGround", ground.name);
        Assert.False(building.IsCollapsed());
        Assert.Null(building.coin);
        Assert.Null(building.rubble);
        Assert.False(building.GetComponentInChildren<Collider>().enabled);

        // Asking again for (2, 2) returns the same Tile and ground object, buildings standing with
        // colliders on, and road points moved into world space by the tile position.
        Tile again = world.tileLoader.GetTile(new TileLocation(2, 2), world.transform, world.tiles, false, false, world);
        Assert.Same(tile, again);
        Assert.Same(ground, again.groundPieces[0]);
        Assert.All(again.buildings, b => Assert.True(b.GetComponentInChildren<Collider>().enabled && b.transform.localPosition.y == 0));
        Assert.Equal(again.transform.position + again.GetTileData().roads[0].location, again.roads[0].location);
    }

    [Fact]
    public void CollapseScoresDarkensAndSinksTheBuildingAndResetStandsItUp()
    {
        GameController gc = StartRun();
        Tile tile = At(gc.cityWorld, -2, -2);
        BuildingPiece building = tile.buildings[0];
        int score = GameData.score, rage = GameData.rampageValue;

        // Called twice but scored once: score and gauge rise by a single value.
        building.Collapse();
        building.Collapse();

        Assert.Equal(score + building.value, GameData.score);
        Assert.Equal(rage + building.value, GameData.rampageValue);
        Assert.True(GameData.destroyedBuilding);
        Assert.True(building.coin.gameObject.activeSelf);
        Assert.True(building.rubble.activeSelf);
        ChildMaterialHandler body = building.GetComponentInChildren<ChildMaterialHandler>();
        Assert.Same(building.darkMaterial, body.GetComponent<Renderer>().material);
        // In 2.5 seconds the building sinks by exactly its height.
        TestScene.Run(2.5f);
        Assert.Equal(-building.GetHeight(), building.transform.localPosition.y, 3);

        // ResetTile stands it back at 0 and restores the material saved before darkening.
        tile.ResetTile();
        Assert.Equal(0, building.transform.localPosition.y);
        Assert.Same(body.StartMaterial, body.GetComponent<Renderer>().material);
    }

    [Fact]
    public void KnockedHydrantSpoutsAndACowScoresOnlyInCowMode()
    {
        GameController gc = StartRun();
        PropPiece hydrant = gc.cityWorld.tiles.SelectMany(t => t.props).First(p => p.isHydrant);
        // The knocked hydrant lies flat with up.y 0, loses its collider and gets a fountain from
        // the FX pool at its position.
        hydrant.KnockOver();
        Assert.Equal(0, hydrant.transform.up.y, 3);
        Assert.False(hydrant.GetComponent<Collider>().enabled);
        FXManager fx = FXManager.Instance;
        Assert.Contains(fx.GetComponentsInChildren<Transform>(), t => t.name.StartsWith(fx.fountainPrefab.name) && t.position == hydrant.transform.position);

        // Knocked over outside cow mode, a cow scores nothing; SetUp stands it up again so the
        // next knock counts once CanSpawnCows is on.
        PropPiece cow = UnityEngine.Object.Instantiate(gc.cityWorld.tileLoader.propPrefabs.First(p => p.IsCow));
        cow.KnockOver();
        Assert.Equal(0, GameData.cowScore);
        cow.SetUp();
        Assert.Equal(1, cow.transform.up.y, 3);
        GameData.CanSpawnCows = true;
        cow.KnockOver();
        Assert.Equal(1, GameData.cowScore);
    }
}
