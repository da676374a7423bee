/*
 * Drives a vehicle one junction at a time, picking a random onward direction at each.
 * SetStartValues must run first: it faces the vehicle along the start direction, shifts it
 * sideways and sets the first target junction. MyUpdate then runs once per frame. It moves the
 * vehicle forward and detects when it reaches the target junction. When the heading changes, it
 * starts the TurnCar coroutine. MyUpdate and TurnCar share the turning flag: MyUpdate does not
 * drive forward while it is set, and clearing it ends TurnCar's loops.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NonHostileVehicle : Vehicle
{
    public override void SetStartValues(RoadInfo spawnSpot, Tile StartTile, List<Tile> tiles, Vector3 playerLocation)
    {
        RoadInfo.Direction direction = spawnSpot.GetStartDirection(playerLocation);
        // Each yaw points the vehicle's local -Z axis, which MyUpdate drives along, toward the
        // heading: 180 gives north (+Z), 270 east (+X), 0 south and 90 west. TurnCar uses the same
        // yaws as its turn targets.
        switch (direction)
        {
            case RoadInfo.Direction.NORTH:
                this.transform.localRotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
                break;
            case RoadInfo.Direction.EAST:
                this.transform.localRotation = Quaternion.Euler(new Vector3(0f, 270f, 0f));
                break;
            case RoadInfo.Direction.SOUTH:
                this.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
                break;
            case RoadInfo.Direction.WEST:
                this.transform.localRotation = Quaternion.Euler(new Vector3(0f, 90f, 0f));
                break;
        }

        // Translate works in the vehicle's own space after the rotation, so -4.2 on x moves it 4.2
        // units to its right. This matches the 4.2 sideways offset in TurnCar's targets.
        transform.Translate(new Vector3(-4.2f, 0, 0.0f));
        currentDirection = direction;
        targetJunction = GetTargetJunction(currentDirection, spawnSpot, StartTile, tiles);
        previousJunction = null;
    }

    /// <summary>
    /// Returns false when there is no target junction or when the explosion has run for more than 4
    /// seconds, and true otherwise. An exploded vehicle never drives forward.
    /// </summary>
    public override bool MyUpdate(List<Tile> tiles, Vector3 playerLocation, Transform playerTransform)
    {
        //Vehicle destroyed self (or another vehicle) or twice?
        if (targetJunction == null)
        {
            return false;
        }

        // Check if vehicle should explode
        if (!hasExploded)
        {
            hasExploded = ShouldExplode();
            if (hasExploded)
            {
                // Clearing turning stops both loops of a running TurnCar at their next check.
                turning = false;
                Explode(playerLocation);
            }
        }

        if (hasExploded)
        {
            // deathTime adds up frame time from the explosion on. At 60 frames per second, about
            // 241 frames pass before it exceeds 4.
            deathTime += Time.deltaTime;
            // Check that the explosion time has passed
            if (deathTime > 4f)
            {
                GameObject explodeFX = FXManager.Instance.GetCarExplosion(false);
                // The effect is raised by half the box collider's height above the vehicle's
                // position.
                explodeFX.transform.position = transform.position + new Vector3(0.0f, boxCollider.size.y / 2, 0.0f);
                return false;
            }
        }
        else if (!turning && !IsVehicleInFront()) // Drive the car forwards
        {
            // A vehicle that is turning or has something in front does not move this frame.
            // Otherwise it moves along local -Z at speed units per second.
            transform.Translate(new Vector3(0, 0, -speed * Time.deltaTime));

            // The junction just reached is saved before targetJunction is replaced, because
            // TurnCar builds its path around that junction.
            RoadInfo prevJunction = targetJunction;
            bool changedDirection = false;

            // While we're driving, check if we've reached the next junction
            if (targetJunction != null)
            {
                switch (currentDirection)
                {
                    case RoadInfo.Direction.NORTH:
                        //If the vehicle has reached the target junction, pick a new direction
                        if (transform.position.z > targetJunction.location.z - 8.4f)
                        {
                            // Arrival fires 8.4 units before the junction along the heading. For
                            // example, heading north toward a junction at z = 100, it fires once z
                            // passes 91.6. The other cases mirror this on x or z.
                            changedDirection = true;
                            prevDirection = currentDirection;
                            currentDirection = targetJunction.GetNewDirection(currentDirection);
                            // GetNewDirection never returns the reverse heading, so the result is
                            // straight on or a 90 degree turn. The next target is looked up from
                            // this junction and the current tile.
                            targetJunction = GetTargetJunction(currentDirection, targetJunction, GetCurrentTile(tiles), tiles);
                        }
                        break;
                    case RoadInfo.Direction.EAST:
                        //If the vehicle has reached the target junction, pick a new direction
                        if (transform.position.x > targetJunction.location.x - 8.4f)
                        {
                            changedDirection = true;
                            prevDirection = currentDirection;
                            currentDirection = targetJunction.GetNewDirection(currentDirection);
                            targetJunction = GetTargetJunction(currentDirection, targetJunction, GetCurrentTile(tiles), tiles);
                        }
                        break;
                    case RoadInfo.Direction.SOUTH:
                        //If the vehicle has reached the target junction, pick a new direction
                        if (transform.position.z < targetJunction.location.z + 8.4f)
                        {
                            changedDirection = true;
                            prevDirection = currentDirection;
                            currentDirection = targetJunction.GetNewDirection(currentDirection);
                            targetJunction = GetTargetJunction(currentDirection, targetJunction, GetCurrentTile(tiles), tiles);
                        }
                        break;
                    case RoadInfo.Direction.WEST:
                        //If the vehicle has reached the target junction, pick a new direction
                        if (transform.position.x < targetJunction.location.x + 8.4f)
                        {
                            changedDirection = true;
                            prevDirection = currentDirection;
                            currentDirection = targetJunction.GetNewDirection(currentDirection);
                            targetJunction = GetTargetJunction(currentDirection, targetJunction, GetCurrentTile(tiles), tiles);
                        }
                        break;
                }
            }

            // If the vehicle reached the junction, check if we need to turn
            if (changedDirection && prevDirection != currentDirection)
            {
                // Going straight on leaves both directions equal, so the vehicle keeps driving.
                // For a turn, turning is set first so MyUpdate stops moving the vehicle while the
                // coroutine controls it.
                turning = true;
                StartCoroutine(TurnCar(prevJunction));
            }
        }

        return true;
    }

    // Turns the vehicle left or right
    IEnumerator TurnCar(RoadInfo prevJunction)
    {
        // Every turn ends 8.4 units past the junction along the new heading and 4.2 units to its
        // right. Only left turns (east to north, south to east, west to south, north to west) give
        // way and curve through a midpoint; right turns use a straight lerp.
        Vector3 midPoint = Vector3.zero;
        bool useMidPoint = false;

        Vector3 targetPos = Vector3.zero;
        Vector3 targetRotation = Vector3.zero;

        bool giveWay = false;
        switch (currentDirection)
        {
            case RoadInfo.Direction.NORTH:
                targetPos = prevJunction.location + new Vector3(4.2f, 0, 8.4f);
                targetRotation = new Vector3(0.0f, 180f, 0.0f);
                if (prevDirection == RoadInfo.Direction.EAST)
                {
                    giveWay = true;
                    // For example, an east-bound car turning north curves through the point 4.2
                    // south of the junction centre.
                    midPoint = prevJunction.location + new Vector3(0.0f, 0f, -4.2f);
                    useMidPoint = true;
                }
                break;
            case RoadInfo.Direction.EAST:
                targetPos = prevJunction.location + new Vector3(8.4f, 0, -4.2f);
                targetRotation = new Vector3(0.0f, 270f, 0.0f);
                if (prevDirection == RoadInfo.Direction.SOUTH)
                {
                    giveWay = true;
                    midPoint = prevJunction.location + new Vector3(-4.2f, 0f, 0f);
                    useMidPoint = true;
                }
                break;
            case RoadInfo.Direction.SOUTH:
                targetPos = prevJunction.location + new Vector3(-4.2f, 0, -8.4f);
                targetRotation = new Vector3(0.0f, 0.0f, 0.0f);
                if (prevDirection == RoadInfo.Direction.WEST)
                {
                    giveWay = true;
                    midPoint = prevJunction.location + new Vector3(0.0f, 0f, 4.2f);
                    useMidPoint = true;
                }
                break;
            case RoadInfo.Direction.WEST:
                targetPos = prevJunction.location + new Vector3(-8.4f, 0, 4.2f);
                targetRotation = new Vector3(0.0f, 90f, 0.0f);
                if (prevDirection == RoadInfo.Direction.NORTH)
                {
                    giveWay = true;
                    midPoint = prevJunction.location + new Vector3(4.2f, 0f, 0f);
                    useMidPoint = true;
                }

                break;
        }

        // These checks make the lerp take the short way round. Turning from south (yaw 0) to east
        // (yaw 270) gives a difference of 270, so the target becomes -90 and the vehicle turns 90
        // degrees instead of 270.
        float rotationY = transform.localEulerAngles.y;
        if (targetRotation.y - rotationY > 180f)
            targetRotation.y -= 360f;

        if (targetRotation.y - rotationY < -180f)
            targetRotation.y += 360f;


        // If we need to use the intersection wait until the previous car has gone through
        if (giveWay)
        {
            // The junction is polled every 0.3 seconds while IsSomethingInIntersection reports it
            // occupied. Clearing turning also ends the wait.
            while (IsSomethingInIntersection(prevJunction) && turning)
            {
                yield return new WaitForSeconds(0.3f);
            }
        }

        // Move the car forwards in a lerp
        float turnTime = 0;
        Vector3 startPos = transform.position;
        Vector3 startRotation = transform.localEulerAngles;
        while (turning && turnTime < 1.0f)
        {
            if (!IsVehicleInFront())
            {
                // Progress goes from 0 to 1 at speed / 10 per second, so speed 5 takes 2 seconds
                // of unblocked movement. While something is in front, position, rotation and
                // progress all hold still.
                turnTime += Time.deltaTime * speed / 10f;

                // Bezier type movement
                if (useMidPoint)
                {
                    transform.position = GetBezier(startPos, midPoint, targetPos, turnTime);
                }
                else
                {
                    transform.position = Vector3.Lerp(startPos, targetPos, turnTime);
                }

                // Rotation
                transform.localRotation = Quaternion.Euler(Vector3.Lerp(startRotation, targetRotation, turnTime));
            }
            yield return new WaitForEndOfFrame();
        }

        // MyUpdate resumes driving forward on the next frame, toward the junction chosen at
        // arrival.
        turning = false;
    }
}
