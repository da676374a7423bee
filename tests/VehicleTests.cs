/*
 * Checks traffic, military vehicles, helicopters and missiles, partly in the running scene and
 * partly on single vehicles set far from the city. Place makes a copy of a prefab with a heading
 * and a target junction, so a test can call MyUpdate, IsSomethingInIntersection or
 * GetTargetJunction on it directly. All lists the vehicles the manager holds at that moment, which
 * changes frame by frame as vehicles are spawned and removed. GameData fields such as threatLevel,
 * playerHealth and CanSpawnPumpkins are set directly to choose what the vehicles do.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Dir = RoadInfo.Direction;

public class VehicleTests
{
    /// <summary>
    /// Reads the manager's children at the moment of the call, so removed vehicles drop out and new
    /// ones appear.
    /// </summary>
    static T[] All<T>(GameController gc) where T : Vehicle => gc.cityWorld.vehicleManager.GetComponentsInChildren<T>();

    /// <summary>
    /// Plain GetComponentsInChildren skips inactive objects, so only missiles in flight are
    /// counted.
    /// </summary>
    static int Missiles() => SceneBuilder.root.GetComponentsInChildren<Missile>().Length;

    /// <summary>
    /// Distance on the ground plane only, so a helicopter 20 up can still count as near.
    /// </summary>
    static float Flat(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, 0, a.z - b.z).magnitude;

    // By Dir: the way back, and which side of the road line (x or z, sign) the lane lies.
    static readonly Dir[] Back = { Dir.SOUTH, Dir.NORTH, Dir.WEST, Dir.EAST };
    /// <summary>
    /// Indexed by the Dir value, so entries follow the enum order NORTH, SOUTH, EAST, WEST; heading
    /// NORTH the lane lies on +x, the right-hand side when driving toward +z.
    /// </summary>
    static readonly Vector3[] Lane = { Vector3.right, Vector3.left, Vector3.back, Vector3.forward };

    // An unmanaged copy of a prefab, heading north on a road line ahead of it.
    static T Place<T>(T prefab, Vector3 pos) where T : Vehicle
    {
        // The copy is not a child of the vehicle manager, so All never lists it and a test moves
        // it only by calling MyUpdate.
        T v = Object.Instantiate(prefab);
        v.transform.position = pos;
        // Yaw 180 is the facing paired with NORTH: vehicles drive along their -transform.forward.
        v.transform.rotation = Quaternion.Euler(0, 180, 0);
        v.currentDirection = Dir.NORTH;
        // The junction 500 ahead lies beyond anything a test drives.
        v.targetJunction = new RoadInfo { location = pos + new Vector3(0, 0, 500) };
        return v;
    }

    [Fact]
    public void TrafficDrivesItsLaneAndTurnsAtJunctionsNeverBack()
    {
        // 900 frames on seed 3 pass enough junctions to see at least three turns.
        GameController gc = TestScene.Start(3);
        Dictionary<Vehicle, Dir> last = new Dictionary<Vehicle, Dir>();
        int turns = 0;
        for (int f = 0; f < 900; f++)
        {
            TestScene.Run(TestScene.Frame);
            foreach (NonHostileVehicle car in All<NonHostileVehicle>(gc))
            {
                // A change of heading between frames is a turn, and it must never be the reverse
                // of the previous heading.
                if (last.TryGetValue(car, out Dir before) && before != car.currentDirection)
                {
                    turns++;
                    Assert.NotEqual(Back[(int)before], car.currentDirection);
                }
                last[car] = car.currentDirection;
                // The lane check is skipped mid-turn and when there is no target to measure from.
                if (car.turning || car.targetJunction == null)
                    continue;
                // Right-hand lanes, 4.2 off the road line the car follows.
                float side = Vector3.Dot(car.transform.position - car.targetJunction.location, Lane[(int)car.currentDirection]);
                // Must be 4.2 within 0.2.
                Assert.InRange(side, 4.0f, 4.4f);
            }
        }
        Assert.True(turns >= 3, "turns " + turns);
    }

    [Fact]
    public void TrafficWaitsBehindACarAndGivesWayInTheCrossing()
    {
        GameController gc = TestScene.Start(5);
        NonHostileVehicle car = All<NonHostileVehicle>(gc).First(c => !c.turning);
        NonHostileVehicle blocker = Object.Instantiate(car);
        // Minus forward is the way the car drives, so the blocker stands eight ahead: the car
        // moves under a unit in a second behind it and over five once it is gone.
        blocker.transform.position = car.transform.position - car.transform.forward * 8;
        Vector3 start = car.transform.position;
        TestScene.Run(1);
        Assert.True(Flat(car.transform.position, start) < 1);
        Object.Destroy(blocker.gameObject);
        TestScene.Run(1);
        Assert.True(Flat(car.transform.position, start) > 5);

        // A car waiting at a crossing sees another inside it, never itself.
        RoadInfo junction = new RoadInfo { location = new Vector3(4000, 0, 4000) };
        // The waiting car is 4.2 right of the line and 8.4 short of the centre heading north; the
        // other is 4.2 left and 1 past the centre, inside the crossing. Moved 30 past, it is no
        // longer seen, and a car never counts itself when its own position is the junction.
        NonHostileVehicle waiting = Place(car, new Vector3(4004.2f, 0, 3991.6f));
        NonHostileVehicle crossing = Place(car, new Vector3(3995.8f, 0, 4001));
        Assert.True(waiting.IsSomethingInIntersection(junction));
        crossing.transform.position = new Vector3(3995.8f, 0, 4030);
        Assert.False(waiting.IsSomethingInIntersection(junction));
        Assert.False(crossing.IsSomethingInIntersection(new RoadInfo { location = crossing.transform.position }));
    }

    [Fact]
    public void ALeftTurnerAndACarCrossingInFrontOfItBothGetThrough()
    {
        GameController gc = TestScene.Start();
        NonHostileVehicle[] prefabs = gc.cityWorld.vehicleManager.trafficPrefabs;
        Vector3 junction = new Vector3(4000, 0, 4000);
        // Heading east to turn north, it gives way to the car heading south through the crossing.
        NonHostileVehicle turner = Place(prefabs[1], junction + new Vector3(-8.5f, 0, -4.2f));
        // Yaw 270 with EAST and yaw 0 with SOUTH follow the same rule as Place.
        turner.transform.rotation = Quaternion.Euler(0, 270, 0);
        turner.currentDirection = Dir.EAST;
        // north = true gives the turner the north exit here.
        turner.targetJunction = new RoadInfo { location = junction, north = true };
        NonHostileVehicle crossing = Place(prefabs[0], junction + new Vector3(-4.2f, 0, 6));
        crossing.transform.rotation = Quaternion.identity;
        crossing.currentDirection = Dir.SOUTH;
        // The crossing car's target lies 500 south, so it goes straight through.
        crossing.targetJunction = new RoadInfo { location = junction - new Vector3(0, 0, 500) };
        for (int f = 0; f < 150; f++)
        {
            // Stepped by hand with no tiles, no player transform and the player at the origin, far
            // from this junction, so only the two cars affect each other.
            turner.MyUpdate(new List<Tile>(), Vector3.zero, null);
            crossing.MyUpdate(new List<Tile>(), Vector3.zero, null);
            TestScene.Run(TestScene.Frame);
        }
        // After 150 frames the crossing car is over 10 past the centre and the turner has finished
        // in the north-bound right lane at (4.2, 8.4) from the centre.
        Assert.True(crossing.transform.position.z < junction.z - 10, "crossing car stopped");
        Assert.False(turner.turning);
        Assert.True(Flat(turner.transform.position, junction + new Vector3(4.2f, 0, 8.4f)) < 1, "turner stopped");
    }

    [Fact]
    public void GetTargetJunctionFollowsTheRoadLineAcrossLaidTiles()
    {
        GameController gc = TestScene.Start();
        List<Tile> tiles = new List<Tile>();
        Tile Lay(int x, int z, params Vector3[] roads)
        {
            // Tiles are laid by hand at 80-unit spacing with road points in world space; the car
            // at the origin takes a.roads[0] as its current point.
            Tile t = new GameObject("Tile").AddComponent<Tile>();
            t.location = new TileLocation(x, z);
            t.roads = roads.Select(r => new RoadInfo { location = r }).ToList();
            tiles.Add(t);
            return t;
        }
        Tile a = Lay(0, 0, Vector3.zero, new Vector3(0, 0, -24));
        // b has two points at z 80; heading north from x 0 takes the one at x 0.3, on the road
        // line, not the one at x 24.
        Tile b = Lay(0, 1, new Vector3(24, 0, 80), new Vector3(0.3f, 0, 80));
        Tile c = Lay(0, 2, new Vector3(0, 0, 160));
        Tile d = Lay(1, 0, new Vector3(80, 0, 0));
        Vehicle car = Place(gc.cityWorld.vehicleManager.trafficPrefabs[0], Vector3.zero);
        // The nearest point ahead on the road line, on this tile or the next laid one that way.
        Assert.Same(b.roads[1], car.GetTargetJunction(Dir.NORTH, a.roads[0], a, tiles));
        Assert.Same(a.roads[1], car.GetTargetJunction(Dir.SOUTH, a.roads[0], a, tiles));
        Assert.Same(d.roads[0], car.GetTargetJunction(Dir.EAST, a.roads[0], a, tiles));
        // Nothing lies west of the origin on any laid tile, so the answer is null.
        Assert.Null(car.GetTargetJunction(Dir.WEST, a.roads[0], a, tiles));
        // From b's point, north leads to c's point at z 160.
        Assert.Same(c.roads[0], car.GetTargetJunction(Dir.NORTH, b.roads[1], b, tiles));
        Assert.Same(a, car.GetCurrentTile(tiles));
    }

    [Fact]
    public void RoadInfoChoosesStartNewAndHostileDirections()
    {
        RoadInfo cross = new RoadInfo { north = true, south = true, east = true, west = true };
        Assert.Equal(Dir.NORTH, cross.GetStartDirection(new Vector3(3, 0, 10)));
        Assert.Equal(Dir.EAST, new RoadInfo { east = true, west = true }.GetStartDirection(new Vector3(10, 0, 50)));

        // A fixed seed makes the 40 picks repeat; from a T with north, south and east while
        // heading north, only north and east come up, never the way back south.
        Random.InitState(2);
        RoadInfo tee = new RoadInfo { north = true, south = true, east = true };
        HashSet<Dir> picked = new HashSet<Dir>();
        for (int i = 0; i < 40; i++)
            picked.Add(tee.GetNewDirection(Dir.NORTH));
        Assert.Equal(new HashSet<Dir> { Dir.NORTH, Dir.EAST }, picked);

        // A hostile vehicle heading north with the target at (-50, 0, 5) turns west toward it;
        // with the target behind it at z -50 it still does not turn back south.
        Assert.Equal(Dir.WEST, cross.GetNewHostileDirection(Dir.NORTH, new Vector3(-50, 0, 5)));
        Assert.NotEqual(Dir.SOUTH, cross.GetNewHostileDirection(Dir.NORTH, new Vector3(0, 0, -50)));
    }

    [Fact]
    public void MilitaryLocksOnRangedByDistanceTheRestBySight()
    {
        GameController gc = TestScene.Start();
        MilitaryVehicle[] prefabs = gc.cityWorld.vehicleManager.militaryPrefabs;
        Vector3 at = new Vector3(5000, 0, 5000);
        // A wall on the building layer 15 ahead blocks sight: prefabs[2] locks at 50 despite it,
        // prefabs[0] at 30 does not; without the wall prefabs[0] locks at 30 but not 45.
        GameObject wall = new GameObject("Wall") { layer = GameData.BuildingLayer };
        wall.AddComponent<BoxCollider>().size = new Vector3(20, 10, 2);
        wall.transform.position = at + new Vector3(0, 0, 15);
        bool Locks(MilitaryVehicle prefab, Vector3 pos, float playerAhead)
        {
            MilitaryVehicle v = Place(prefab, pos);
            v.MyUpdate(gc.cityWorld.tiles, pos + new Vector3(0, 0, playerAhead), gc.GetPlayer().transform);
            // Locking on is read from the layer switching to TargetingMilitaryLayer.
            return v.gameObject.layer == GameData.TargetingMilitaryLayer;
        }
        Assert.False(Locks(prefabs[0], at, 30));
        Assert.True(Locks(prefabs[2], at + new Vector3(3, 0, 0), 50));
        Object.Destroy(wall);
        Assert.False(Locks(prefabs[0], at, 45));
        Assert.True(Locks(prefabs[0], at, 30));
    }

    // Stands the player on the road ahead of the first military vehicle off a turn.
    static Vector3 PlayerAheadOfMilitary(GameController gc, float distance)
    {
        MilitaryVehicle v = null;
        // Steps up to 300 frames until a military vehicle is off a turn; if none comes, v stays
        // null and the last line throws.
        for (int f = 0; f < 300 && v == null; f++, TestScene.Run(TestScene.Frame))
            v = All<MilitaryVehicle>(gc).FirstOrDefault(m => !m.turning);
        // The player is placed distance units along minus forward, the way the vehicle drives.
        return gc.GetPlayer().transform.position = v.transform.position - v.transform.forward * distance;
    }

    [Fact]
    public void MilitaryOfTheThreatPatrolLockOnChaseAndFire()
    {
        GameController gc = TestScene.Start(4);
        VehicleManager vm = gc.cityWorld.vehicleManager;
        TestScene.Run(1);
        // At threat 0 the first second brings no military; at threat 1 never more than one is out,
        // each at level 1, and one must lock on and come within 6 of the player in 300 frames.
        Assert.Empty(All<MilitaryVehicle>(gc));
        GameData.threatLevel = 1;
        Vector3 player = PlayerAheadOfMilitary(gc, 30);
        bool chased = false;
        for (int f = 0; f < 300 && !chased; f++)
        {
            TestScene.Run(TestScene.Frame);
            MilitaryVehicle[] military = All<MilitaryVehicle>(gc);
            Assert.True(military.Length <= 1);
            Assert.All(military, v => Assert.Equal(1, v.threatLevel));
            chased = military.Any(v => v.gameObject.layer == GameData.TargetingMilitaryLayer && Flat(v.transform.position, player) < 6);
        }
        Assert.True(chased, "no chaser reached the player");

        // A ranged one stops and fires once it locks on.
        vm.ClearAllCars();
        vm.militaryPrefabs = new MilitaryVehicle[] { vm.militaryPrefabs[2] };
        GameData.threatLevel = 3;
        PlayerAheadOfMilitary(gc, 50);
        for (int f = 0; f < 300 && Missiles() == 0; f++)
            TestScene.Run(TestScene.Frame);
        MilitaryVehicle tank = All<MilitaryVehicle>(gc).First(v => v.gameObject.layer == GameData.TargetingMilitaryLayer);
        Vector3 at = tank.transform.position;
        TestScene.Run(4);
        Assert.True(Flat(tank.transform.position, at) < 0.01f);
    }

    [Fact]
    public void RamDamageOnlyFromBehindOrInPumpkinMode()
    {
        GameController gc = TestScene.Start();
        MenuManager.Instance.StartGame();
        Transform player = gc.GetPlayer().transform;
        MilitaryVehicle Ram(float z)
        {
            // prefabs[1] placed at the given z and updated once with the player at its position
            // must explode.
            MilitaryVehicle v = Place(gc.cityWorld.vehicleManager.militaryPrefabs[1], new Vector3(0, 0, z));
            v.MyUpdate(gc.cityWorld.tiles, player.position, player);
            Assert.True(v.hasExploded);
            return v;
        }
        // From z -5, behind the player, it takes health from 3 to 2 and sets HitFromBehind; from
        // the front it does nothing until pumpkin mode is on, then it takes another.
        Ram(-5);
        Assert.Equal(2f, GameData.playerHealth);
        Assert.True(GameData.HitFromBehind);
        Ram(5);
        Assert.Equal(2f, GameData.playerHealth);
        GameData.CanSpawnPumpkins = true;
        Ram(5);
        Assert.Equal(1f, GameData.playerHealth);
    }

    [Fact]
    public void TouchedCarsExplodeBurnOutAndFarOrRestartedOnesGo()
    {
        GameController gc = TestScene.Start(6);
        MenuManager.Instance.StartGame();
        Transform player = gc.GetPlayer().transform;
        NonHostileVehicle[] cars = All<NonHostileVehicle>(gc);
        NonHostileVehicle hit = cars[0];
        // Four units ahead of the player the car explodes within a frame and scores at least 2500;
        // half a second on the wreck is above 1, it still exists at 3.5 seconds and is gone by
        // 4.5.
        hit.transform.position = player.position + new Vector3(0, 0, 4);
        TestScene.Run(TestScene.Frame);
        Assert.True(hit.hasExploded);
        Assert.True(GameData.score >= 2500);
        TestScene.Run(0.5f);
        Assert.True(hit.transform.position.y > 1, "wreck not thrown");
        TestScene.Run(3);
        Assert.True(hit != null, "burnt out early");
        TestScene.Run(1);
        Assert.True(hit == null);

        NonHostileVehicle far = cars[1];
        // 300 units behind the player is far enough for a car to be removed within a frame.
        far.transform.position = player.position + new Vector3(0, 0, -300);
        TestScene.Run(TestScene.Frame);
        Assert.True(far == null);

        cars = All<NonHostileVehicle>(gc);
        // Right after RestartGame, with no frame run, the old cars compare equal to null and
        // exactly maxTraffic new ones are out.
        MenuManager.Instance.RestartGame();
        Assert.All(cars, c => Assert.True(c == null));
        Assert.Equal(gc.cityWorld.vehicleManager.maxTraffic, All<NonHostileVehicle>(gc).Length);
    }

    [Fact]
    public void HelicopterAppearsAtHighThreatClosesInAndFires()
    {
        GameController gc = TestScene.Start();
        // With military off, threat 8 brings exactly one helicopter within a frame, 55 to 65 from
        // the player at height 20; after ten seconds it is inside its range and has fired or hit.
        gc.cityWorld.vehicleManager.maxMilitary = 0;
        TestScene.Run(1);
        Assert.Empty(All<Helicopter>(gc));
        GameData.threatLevel = 8;
        TestScene.Run(TestScene.Frame);
        Helicopter heli = Assert.Single(All<Helicopter>(gc));
        Vector3 player = gc.GetPlayer().transform.position;
        Assert.InRange(Flat(heli.transform.position, player), 55, 65);
        Assert.Equal(20f, heli.transform.position.y);
        TestScene.Run(10);
        Assert.True(Flat(heli.transform.position, player) < heli.range);
        Assert.True(Missiles() > 0 || GameData.playerHealth < 3);
        // Strafing sideways while in range.
        Vector3 before = heli.transform.position;
        TestScene.Run(1);
        // More than 4 in one second.
        Assert.True(Flat(heli.transform.position, before) > 4);
    }

    // The one helicopter that high threat brings, with no military vehicles about.
    static Helicopter OneHelicopter(GameController gc)
    {
        gc.cityWorld.vehicleManager.maxMilitary = 0;
        GameData.threatLevel = 8;
        TestScene.Run(TestScene.Frame);
        return Assert.Single(All<Helicopter>(gc));
    }

    [Fact]
    public void AHelicopterThatTheMonsterRunsIntoExplodes()
    {
        GameController gc = TestScene.Start();
        MenuManager.Instance.StartGame();
        Helicopter heli = OneHelicopter(gc);
        int score = GameData.score;
        // Set 20 up and 4 ahead of the player, it is still run into, explodes and scores at least
        // 2500.
        heli.transform.position = gc.GetPlayer().transform.position + new Vector3(0, 20, 4);
        TestScene.Run(TestScene.Frame);
        Assert.True(heli.hasExploded);
        Assert.True(GameData.score >= score + 2500);
    }

    [Fact]
    public void AHelicopterOutOfRangeWithTheMonsterRightAheadTurnsAwayAndFliesOn()
    {
        GameController gc = TestScene.Start();
        Helicopter heli = OneHelicopter(gc);
        // Range 5 keeps it out of range; started 10 ahead facing the player, it must still move
        // over 2 in two seconds.
        heli.range = 5;
        // Facing the monster, whose body fills the box ahead and neither half of it.
        heli.SetStartHelicopterValues(gc.GetPlayer().transform.position + new Vector3(0, 0, 10), gc.GetPlayer().transform.position);
        Vector3 before = heli.transform.position;
        TestScene.Run(2);
        Assert.True(Flat(heli.transform.position, before) > 2);
    }

    [Fact]
    public void MissilesCollapseBuildingsAndHurtThePlayer()
    {
        GameController gc = TestScene.Start();
        BuildingPiece building = gc.cityWorld.tiles[0].buildings[0];
        Vector3 target = building.GetComponentInChildren<BoxCollider>().bounds.center;
        // Aimed from 10 above the building's collider centre at that centre, a missile collapses
        // the building and leaves health at 3; one from 40 behind and 3 up at the player takes
        // health to 2.
        Fire(target + new Vector3(0, 10, 0), target);
        Assert.True(building.IsCollapsed());
        Assert.Equal(3f, GameData.playerHealth);
        Fire(new Vector3(0, 3, -40), gc.GetPlayer().transform.position);
        Assert.Equal(2f, GameData.playerHealth);
    }

    static void Fire(Vector3 from, Vector3 to)
    {
        // Each missile gets damage 1 and a path, then Play starts it, and two seconds are run for
        // the flight.
        Missile m = FXManager.Instance.GetMissile();
        m.SetDamage(1);
        m.SetTarget(from, to);
        m.Play();
        TestScene.Run(2);
    }
}
