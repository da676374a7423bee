using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of every vehicle driven by the VehicleManager: road look-ups, sensing ahead and around,
/// and the explosion when the monster touches it. Vehicles drive along their local -z.
/// </summary>
public abstract class Vehicle : MonoBehaviour
{
    public float speed;
    public BoxCollider boxCollider;

    public bool hasExploded;
    public float deathTime;
    public bool turning;
    public RoadInfo.Direction currentDirection;
    public RoadInfo.Direction prevDirection;
    public RoadInfo targetJunction;
    public RoadInfo previousJunction;

    // Traffic, helicopters and both military layers.
    const int VehicleMask = (1 << GameData.TrafficLayer) | (1 << GameData.HelicopterLayer) | (1 << GameData.TargetingMilitaryLayer) | (1 << GameData.PatrolMilitaryLayer);
    const int BuildingMask = 1 << GameData.BuildingLayer;
    const int PlayerMask = 1 << GameData.PlayerLayer;

    public abstract void SetStartValues(RoadInfo spawnSpot, Tile StartTile, List<Tile> tiles, Vector3 playerLocation);

    /// <summary>
    /// Returns false once the vehicle should be removed.
    /// </summary>
    public abstract bool MyUpdate(List<Tile> tiles, Vector3 playerLocation, Transform playerTransform);

    /// <summary>
    /// True when the vehicle touches the player during a run; a rampage widens the reach.
    /// </summary>
    public bool ShouldExplode()
    {
        if (!MenuManager.Instance.IsInGame())
        {
            return false;
        }
        Bounds bounds = boxCollider.bounds;
        Vector3 reach = GameData.inRampage ? new Vector3(6f, 6f, 6f) : Vector3.zero;
        return Physics.CheckBox(bounds.center, bounds.extents + reach, Quaternion.identity, PlayerMask);
    }

    /// <summary>
    /// Scores the hit, shows the explosion and throws the wreck away from the player and upward.
    /// </summary>
    public void Explode(Vector3 playerLocation)
    {
        GameData.score += 2500;
        GameData.rampageValue += 20000;
        GameData.threatLevel = Mathf.Min(10, GameData.threatLevel + 0.2f);

        GameObject explosion = FXManager.Instance.GetBigExplosion();
        explosion.transform.position = transform.position + new Vector3(0, boxCollider.size.y / 2, 0);

        Vector3 away = transform.position - playerLocation;
        away.y = 0;
        Rigidbody body = GetComponent<Rigidbody>();
        body.isKinematic = false;
        body.AddForce(away.normalized * 300f + Vector3.up * 400f);
        StartCoroutine(Land(body));
    }

    // The ground has no collider to stop the wreck, so it is stopped where it comes back down.
    IEnumerator Land(Rigidbody body)
    {
        yield return null;
        while (transform.position.y > 0f || body.velocity.y > 0f)
        {
            yield return null;
        }
        body.isKinematic = true;
        body.velocity = Vector3.zero;
        transform.position = new Vector3(transform.position.x, 0f, transform.position.z);
    }

    /// <summary>
    /// Other vehicles or buildings within distance of the nose; the player counts too unless
    /// ignorePlayer (a chaser means to ram it).
    /// </summary>
    public bool IsSomethingInFront(bool ignorePlayer, float distance)
    {
        int mask = VehicleMask | BuildingMask | (ignorePlayer ? 0 : PlayerMask);
        return IsInBox(new Vector3(0, 0, -(boxCollider.size.z + distance) / 2), new Vector3(boxCollider.size.x, boxCollider.size.y, distance) / 2, mask);
    }

    /// <summary>
    /// Another vehicle within 4 of the nose in the vehicle's own lane.
    /// </summary>
    public bool IsVehicleInFront()
    {
        return IsInBox(new Vector3(0, 0, -boxCollider.size.z / 2 - 2f), new Vector3(boxCollider.size.x * 0.4f, boxCollider.size.y / 2, 2f), VehicleMask);
    }

    /// <summary>
    /// Something beside the vehicle on its local -x, the side Helicopter strafes to.
    /// </summary>
    public bool IsSomethingToLeft()
    {
        return IsInBox(new Vector3(-boxCollider.size.x / 2 - 2f, 0, 0), new Vector3(2f, boxCollider.size.y / 2, boxCollider.size.z / 2), VehicleMask | BuildingMask);
    }

    /// <summary>
    /// Something within 10 ahead on the driver's left half (local +x) and a width beyond;
    /// Helicopter turns away from it. The two halves cover the box of IsSomethingInFront.
    /// </summary>
    public bool IsSomethingInFrontLeft()
    {
        return IsInBox(new Vector3(boxCollider.size.x / 2, 0, -boxCollider.size.z / 2 - 5f), new Vector3(boxCollider.size.x, boxCollider.size.y, 10f) / 2, VehicleMask | BuildingMask);
    }

    /// <summary>
    /// The same on the driver's right half (local -x).
    /// </summary>
    public bool IsSomethingInFrontRight()
    {
        return IsInBox(new Vector3(-boxCollider.size.x / 2, 0, -boxCollider.size.z / 2 - 5f), new Vector3(boxCollider.size.x, boxCollider.size.y, 10f) / 2, VehicleMask | BuildingMask);
    }

    /// <summary>
    /// Another vehicle inside the crossing of the junction (its lanes, not the roads leading in).
    /// </summary>
    public bool IsSomethingInIntersection(RoadInfo junction)
    {
        Collider[] cols = Physics.OverlapBox(junction.location + new Vector3(0, 1f, 0), new Vector3(4.5f, 2f, 4.5f), Quaternion.identity, VehicleMask);
        return HasOther(cols);
    }

    /// <summary>
    /// No building stands between the vehicle and the player.
    /// </summary>
    public bool CanSeePlayer(Vector3 playerLocation)
    {
        Vector3 up = new Vector3(0, 1f, 0);
        return !Physics.Linecast(transform.position + up, playerLocation + up, BuildingMask);
    }

    /// <summary>
    /// The nearest road point ahead of `from` in the direction on the same road line, on this
    /// tile or the laid tile next to it that way; null if there is none.
    /// </summary>
    public RoadInfo GetTargetJunction(RoadInfo.Direction direction, RoadInfo from, Tile tile, List<Tile> tiles)
    {
        if (tile == null)
        {
            return null;
        }
        int nextX = tile.location.x;
        int nextZ = tile.location.z;
        switch (direction)
        {
            case RoadInfo.Direction.NORTH: nextZ++; break;
            case RoadInfo.Direction.SOUTH: nextZ--; break;
            case RoadInfo.Direction.EAST: nextX++; break;
            case RoadInfo.Direction.WEST: nextX--; break;
        }

        RoadInfo best = null;
        float bestDist = Mathf.Infinity;
        for (int i = 0; i < tiles.Count; i++)
        {
            Tile t = tiles[i];
            if (t != tile && (t.location.x != nextX || t.location.z != nextZ))
            {
                continue;
            }
            for (int r = 0; r < t.roads.Count; r++)
            {
                Vector3 offset = t.roads[r].location - from.location;
                float ahead = 0;
                float aside = 0;
                switch (direction)
                {
                    case RoadInfo.Direction.NORTH: ahead = offset.z; aside = offset.x; break;
                    case RoadInfo.Direction.SOUTH: ahead = -offset.z; aside = offset.x; break;
                    case RoadInfo.Direction.EAST: ahead = offset.x; aside = offset.z; break;
                    case RoadInfo.Direction.WEST: ahead = -offset.x; aside = offset.z; break;
                }
                if (ahead > 0.5f && Mathf.Abs(aside) < 1f && ahead < bestDist)
                {
                    best = t.roads[r];
                    bestDist = ahead;
                }
            }
        }
        return best;
    }

    /// <summary>
    /// The laid tile whose square holds the vehicle, or null.
    /// </summary>
    public Tile GetCurrentTile(List<Tile> tiles)
    {
        Vector3 pos = transform.position;
        for (int i = 0; i < tiles.Count; i++)
        {
            Tile t = tiles[i];
            if (Mathf.Abs(pos.x - t.location.x * Tile.Size) <= Tile.Size / 2 && Mathf.Abs(pos.z - t.location.z * Tile.Size) <= Tile.Size / 2)
            {
                return t;
            }
        }
        return null;
    }

    public Vector3 GetBezier(Vector3 start, Vector3 mid, Vector3 end, float perc)
    {
        return Vector3.Lerp(Vector3.Lerp(start, mid, perc), Vector3.Lerp(mid, end, perc), perc);
    }

    // A box in the vehicle's own axes, centred on localCenter from the middle of its collider.
    bool IsInBox(Vector3 localCenter, Vector3 halfExtents, int mask)
    {
        Vector3 center = transform.TransformPoint(boxCollider.center + localCenter);
        return HasOther(Physics.OverlapBox(center, halfExtents, transform.rotation, mask));
    }

    // A vehicle never senses itself.
    bool HasOther(Collider[] cols)
    {
        for (int i = 0; i < cols.Length; i++)
        {
            if (cols[i].GetComponentInParent<Vehicle>() != this)
            {
                return true;
            }
        }
        return false;
    }
}
