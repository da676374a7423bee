/*
 * Describes one point of the road network: its location, which of its four sides are open, and a
 * name. GetStartDirection and GetNewHostileDirection pick an open side by scoring how well it
 * points toward the player. GetNewDirection picks a random open side that does not reverse the
 * current heading. Rotate remaps the sides and location for a rotated tile.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

[System.Serializable]
public class RoadInfo
{
    /// <summary>
    /// Vehicles treat north as +Z and east as +X from this location.
    /// </summary>
    public Vector3 location;
    /// <summary>
    /// Each flag marks that side as open for travel; Rotate moves the flags between sides.
    /// </summary>
    public bool north;
    public bool south;
    public bool east;
    public bool west;

    public string name { get; set; }

    public enum Direction
    {
        NORTH,
        SOUTH,
        EAST,
        WEST
    }

    /// <summary>
    /// Each open side scores 1. It gains 1 more if the player is on that side's half of the plane
    /// (boundary included), and 1 more if the player is strictly inside that side's 90 degree
    /// wedge. For example, with the player at offset (2, 0, 10) and north and east open, north
    /// scores 3 and east scores 2, so the result is NORTH.
    /// </summary>
    public Direction GetStartDirection(Vector3 playerLocation)
    {
        // Only the x and z of this offset are used.
        Vector3 playerRelative = playerLocation - location;

        float northScore = 0;
        float eastScore = 0;
        float southScore = 0;
        float westScore = 0;

        if (north)
        {
            northScore += 1;
            if (playerRelative.z >= 0)
            {
                northScore += 1;
                if (Mathf.Abs(playerRelative.x) < playerRelative.z)
                {
                    northScore += 1;
                }
            }
        }
        if (south)
        {
            southScore += 1;
            if (playerRelative.z <= 0)
            {
                southScore += 1;
                if (Mathf.Abs(playerRelative.x) < -playerRelative.z)
                {
                    southScore += 1;
                }
            }
        }
        if (east)
        {
            eastScore += 1;
            if (playerRelative.x >= 0)
            {
                eastScore += 1;
                if (Mathf.Abs(playerRelative.z) < playerRelative.x)
                {
                    eastScore += 1;
                }
            }
        }
        if (west)
        {
            westScore += 1;
            if (playerRelative.x <= 0)
            {
                westScore += 1;
                if (Mathf.Abs(playerRelative.z) < -playerRelative.x)
                {
                    westScore += 1;
                }
            }
        }

        // Ties go to the first side in the order north, south, west, east. A score of 0 never
        // wins, so a closed side is not returned here.
        if (northScore > 0 && northScore >= eastScore && northScore >= westScore && northScore >= southScore)
        {
            return Direction.NORTH;
        }
        else if (southScore > 0 && southScore >= eastScore && southScore >= westScore && southScore >= northScore)
        {
            return Direction.SOUTH;
        }
        else if (westScore > 0 && westScore >= eastScore && westScore >= northScore && westScore >= southScore)
        {
            return Direction.WEST;
        }
        else if (eastScore > 0 && eastScore >= northScore && eastScore >= westScore && eastScore >= southScore)
        {
            return Direction.EAST;
        }
        else // Default to a random direction (should never be here since vehicle must start on a road)
        {
            List<Direction> directions = new List<Direction>();
            if (north)
            {
                directions.Add(Direction.NORTH);
            }
            if (south)
            {
                directions.Add(Direction.SOUTH);
            }
            if (east)
            {
                directions.Add(Direction.EAST);
            }
            if (west)
            {
                directions.Add(Direction.WEST);
            }

            return directions[Random.Range(0, directions.Count)];
        }
    }

    /// <summary>
    /// The candidates are the open sides except the reverse of currentDirection. Unity's integer
    /// Random.Range excludes its upper bound, so each candidate is equally likely. For example,
    /// heading north into a junction open to the north, east and south gives NORTH or EAST, never
    /// SOUTH.
    /// </summary>
    public Direction GetNewDirection(Direction currentDirection)
    {
        // Possible directions that arent where we came from (basically a 90deg turn, including no change case)
        List<Direction> possibleDirections = new List<Direction>();
        if (north && currentDirection != Direction.SOUTH)
        {
            possibleDirections.Add(Direction.NORTH);
        }
        if (south && currentDirection != Direction.NORTH)
        {
            possibleDirections.Add(Direction.SOUTH);
        }
        if (east && currentDirection != Direction.WEST)
        {
            possibleDirections.Add(Direction.EAST);
        }
        if (west && currentDirection != Direction.EAST)
        {
            possibleDirections.Add(Direction.WEST);
        }

        // return random direction out of all possible directions
        return possibleDirections[Random.Range(0, possibleDirections.Count)];
    }

    /// <summary>
    /// Scores the same way as GetStartDirection, except that the side reversing currentDirection
    /// stays at 0 and cannot win. Ties resolve in the same order.
    /// </summary>
    public Direction GetNewHostileDirection(Direction currentDirection, Vector3 playerLocation)
    {
        Vector3 playerRelative = playerLocation - location;

        // Possible directions that arent where we came from (basically a 90deg turn)
        float northScore = 0;
        float eastScore = 0;
        float southScore = 0;
        float westScore = 0;

        if (north && currentDirection != Direction.SOUTH)
        {
            northScore += 1;
            if (playerRelative.z >= 0)
            {
                northScore += 1;
                if (Mathf.Abs(playerRelative.x) < playerRelative.z)
                {
                    northScore += 1;
                }
            }
        }
        if (south && currentDirection != Direction.NORTH)
        {
            southScore += 1;
            if (playerRelative.z <= 0)
            {
                southScore += 1;
                if (Mathf.Abs(playerRelative.x) < -playerRelative.z)
                {
                    southScore += 1;
                }
            }
        }
        if (east && currentDirection != Direction.WEST)
        {
            eastScore += 1;
            if (playerRelative.x >= 0)
            {
                eastScore += 1;
                if (Mathf.Abs(playerRelative.z) < playerRelative.x)
                {
                    eastScore += 1;
                }
            }
        }
        if (west && currentDirection != Direction.EAST)
        {
            westScore += 1;
            if (playerRelative.x <= 0)
            {
                westScore += 1;
                if (Mathf.Abs(playerRelative.z) < -playerRelative.x)
                {
                    westScore += 1;
                }
            }
        }

        if (northScore > 0 && northScore >= eastScore && northScore >= westScore && northScore >= southScore)
        {
            return Direction.NORTH;
        }
        else if (southScore > 0 && southScore >= eastScore && southScore >= westScore && southScore >= northScore)
        {
            return Direction.SOUTH;
        }
        else if (westScore > 0 && westScore >= eastScore && westScore >= northScore && westScore >= southScore)
        {
            return Direction.WEST;
        }
        else if (eastScore > 0 && eastScore >= northScore && eastScore >= westScore && eastScore >= southScore)
        {
            return Direction.EAST;
        }

        // Default to forwards if no possible direction (should never be here)
        return Direction.NORTH;
    }

    /// <summary>
    /// Only location appears; the name and the open sides are left out.
    /// </summary>
    public override string ToString()
    {
        return "location = " + location.ToString();
    }

    /// <summary>
    /// Works from the current state, so repeated calls add up. Any value other than exactly 0, 90
    /// or 180 takes the last branch, which acts as 270. location.y is never changed.
    /// </summary>
    public void Rotate(float tileRotation)
    {
        bool prevNorth = north;
        bool prevEast = east;
        bool prevSouth = south;
        bool prevWest = west;
        float prevPosX = location.x;
        float prevPosZ = location.z;
        if (tileRotation == 0.0f)
        {
            north = prevNorth;
            east = prevEast;
            south = prevSouth;
            west = prevWest;
            location.x = prevPosX;
            location.z = prevPosZ;
        }
        else if (tileRotation == 90.0f)
        {
            // Turns each side clockwise (north to east, east to south) and maps (x, z) to (z, -x).
            // For example, a junction at (10, 0, 0) that is open to the north becomes (0, 0, -10)
            // and open to the east.
            east = prevNorth;
            south = prevEast;
            west = prevSouth;
            north = prevWest;
            location.x = prevPosZ;
            location.z = -prevPosX;
        }
        else if (tileRotation == 180.0f)
        {
            // Swaps opposite sides and negates both x and z.
            south = prevNorth;
            west = prevEast;
            north = prevSouth;
            east = prevWest;
            location.x = -prevPosX;
            location.z = -prevPosZ;
        }
        else
        {
            // Maps north to west and (x, z) to (-z, x), the reverse of the 90 degree case.
            west = prevNorth;
            north = prevEast;
            east = prevSouth;
            south = prevWest;
            location.x = -prevPosZ;
            location.z = prevPosX;
        }
    }
}
