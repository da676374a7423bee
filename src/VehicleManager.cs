using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawns traffic, military vehicles and helicopters around the player on the laid tiles, places
/// pumpkins on the roads in pumpkin mode, drives every vehicle and removes the finished or far ones.
/// </summary>
public class VehicleManager : MonoBehaviour
{
    public NonHostileVehicle[] trafficPrefabs;
    public MilitaryVehicle[] militaryPrefabs;
    public Helicopter[] helicopterPrefabs;

    public int maxTraffic = 8;
    // One military vehicle per whole threat level, up to this many.
    public int maxMilitary = 3;
    public int maxHelicopters = 1;
    public float helicopterThreat = 6;
    public int pumpkinsPerTile = 3;

    // Road points nearer than this or farther than spawnDistance are not spawned at; vehicles
    // farther than removeDistance (2.5 tiles) are removed.
    public float minSpawnDistance = 50;
    public float spawnDistance = 180;
    public float removeDistance = 200;
    // Military vehicles drive the road centre line, so two meeting head on block each other; one
    // blocked this long is removed.
    public float stuckLimit = 3;

    List<Vehicle> vehicles = new List<Vehicle>();
    List<Vehicle> traffic = new List<Vehicle>();
    List<Vehicle> military = new List<Vehicle>();
    List<Vehicle> helicopters = new List<Vehicle>();
    // The road list each tile had when it got its pumpkins; a tile laid again has a new one.
    Dictionary<Tile, List<RoadInfo>> pumpkinTiles = new Dictionary<Tile, List<RoadInfo>>();

    const int VehicleMask = (1 << GameData.TrafficLayer) | (1 << GameData.HelicopterLayer) | (1 << GameData.TargetingMilitaryLayer) | (1 << GameData.PatrolMilitaryLayer);

    public void SpawnStartingVehicles(List<Tile> tiles, TileLocation userLocation, Vector3 playerPos, bool spawnTraffic)
    {
        if (!spawnTraffic)
        {
            return;
        }
        while (traffic.Count < maxTraffic && SpawnOnRoad(trafficPrefabs, traffic, tiles, userLocation, playerPos))
        {
        }
    }

    public void MyUpdate(List<Tile> tiles, TileLocation userLocation, Vector3 playerPos, float threatLevel, Transform playerTransform, bool spawnTraffic, bool spawnHelicopters, bool spawnPumpkins)
    {
        // At most one of each kind is added a frame.
        if (spawnTraffic && traffic.Count < maxTraffic)
        {
            SpawnOnRoad(trafficPrefabs, traffic, tiles, userLocation, playerPos);
        }
        if (military.Count < Mathf.Min(maxMilitary, (int)threatLevel))
        {
            List<MilitaryVehicle> allowed = new List<MilitaryVehicle>();
            for (int i = 0; i < militaryPrefabs.Length; i++)
            {
                if (militaryPrefabs[i].threatLevel <= threatLevel)
                {
                    allowed.Add(militaryPrefabs[i]);
                }
            }
            SpawnOnRoad(allowed.ToArray(), military, tiles, userLocation, playerPos);
        }
        if (spawnHelicopters && threatLevel >= helicopterThreat && helicopters.Count < maxHelicopters)
        {
            Helicopter h = Spawn(helicopterPrefabs[Random.Range(0, helicopterPrefabs.Length)], helicopters);
            Vector3 offset = Quaternion.Euler(0, Random.Range(0f, 360f), 0) * new Vector3(0, 0, 60f);
            h.SetStartHelicopterValues(playerPos + offset, playerPos);
        }
        if (spawnPumpkins)
        {
            PlacePumpkins(tiles);
        }

        for (int i = vehicles.Count - 1; i >= 0; i--)
        {
            Vehicle v = vehicles[i];
            Vector3 offset = v.transform.position - playerPos;
            offset.y = 0;
            MilitaryVehicle m = v as MilitaryVehicle;
            if (!v.MyUpdate(tiles, playerPos, playerTransform) || offset.magnitude > removeDistance || (m != null && m.stuckTime > stuckLimit))
            {
                Remove(v);
            }
        }
    }

    public void ClearAllCars()
    {
        for (int i = vehicles.Count - 1; i >= 0; i--)
        {
            Remove(vehicles[i]);
        }
    }

    // Puts a vehicle of a random prefab at a free road point near the player (not on the player's
    // tile); false if there is none.
    bool SpawnOnRoad<T>(T[] prefabs, List<Vehicle> kind, List<Tile> tiles, TileLocation userLocation, Vector3 playerPos) where T : Vehicle
    {
        if (prefabs.Length == 0)
        {
            return false;
        }
        List<RoadInfo> spots = new List<RoadInfo>();
        List<Tile> spotTiles = new List<Tile>();
        for (int i = 0; i < tiles.Count; i++)
        {
            Tile t = tiles[i];
            if (t.location.x == userLocation.x && t.location.z == userLocation.z)
            {
                continue;
            }
            for (int r = 0; r < t.roads.Count; r++)
            {
                RoadInfo road = t.roads[r];
                float dist = (road.location - playerPos).magnitude;
                if (dist >= minSpawnDistance && dist <= spawnDistance && !Physics.CheckSphere(road.location, 10f, VehicleMask))
                {
                    spots.Add(road);
                    spotTiles.Add(t);
                }
            }
        }
        if (spots.Count == 0)
        {
            return false;
        }
        int pick = Random.Range(0, spots.Count);
        T v = Spawn(prefabs[Random.Range(0, prefabs.Length)], kind);
        v.transform.position = spots[pick].location;
        v.SetStartValues(spots[pick], spotTiles[pick], tiles, playerPos);
        return true;
    }

    T Spawn<T>(T prefab, List<Vehicle> kind) where T : Vehicle
    {
        T v = Instantiate(prefab);
        v.transform.SetParent(transform, false);
        vehicles.Add(v);
        kind.Add(v);
        return v;
    }

    void Remove(Vehicle v)
    {
        vehicles.Remove(v);
        traffic.Remove(v);
        military.Remove(v);
        helicopters.Remove(v);
        Destroy(v.gameObject);
    }

    // Each laid tile gets a few pumpkins on its roads each time it is laid; they go back to
    // FXManager with the tile.
    void PlacePumpkins(List<Tile> tiles)
    {
        for (int i = 0; i < tiles.Count; i++)
        {
            Tile t = tiles[i];
            List<RoadInfo> placed;
            if (t.roads.Count == 0 || (pumpkinTiles.TryGetValue(t, out placed) && placed == t.roads))
            {
                continue;
            }
            pumpkinTiles[t] = t.roads;
            for (int p = 0; p < pumpkinsPerTile; p++)
            {
                Pumpkin pumpkin = FXManager.Instance.GetPumpkin();
                pumpkin.transform.parent = t.transform;
                pumpkin.transform.position = OnRoad(t.roads[Random.Range(0, t.roads.Count)]);
            }
        }
    }

    // A point on the road line up to 30 along one of the road point's exits.
    Vector3 OnRoad(RoadInfo road)
    {
        List<Vector3> exits = new List<Vector3>();
        if (road.north) exits.Add(Vector3.forward);
        if (road.south) exits.Add(Vector3.back);
        if (road.east) exits.Add(Vector3.right);
        if (road.west) exits.Add(Vector3.left);
        return road.location + exits[Random.Range(0, exits.Count)] * Random.Range(0f, 30f) + new Vector3(0, 1f, 0);
    }
}
