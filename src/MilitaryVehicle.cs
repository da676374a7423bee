/*
 * Runs a ground attacker that patrols the road grid junction by junction and switches to attacking
 * once the player is close. SetStartValues must run first: it sets the heading from the spawn
 * direction, resets speed and targeting, and picks the first target junction. MyUpdate returns
 * false when there is no target junction or once four seconds have passed after exploding, and
 * true otherwise. While patrolling, reaching a point 8.4 units short of the target junction asks
 * that junction for a new direction; a change starts TurnCar, which holds the shared turning flag
 * so patrol movement pauses until the turn ends. Once targeting, ranged units in range hold
 * position and fire pooled missiles, while others accelerate toward the player.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MilitaryVehicle : Vehicle
{
    [Tooltip("Level 1-> Used only for 3D Cops, 2-> For fast agro cops, 3-> Tanks and Tourists who take time to 'spot' the player and lock on to attack.")]
    public int threatLevel;
    [Tooltip("Final speed agro cops gain when chasing the player in free roam.")]
    public float attackSpeed;
    public float turnSpeed;
    /// <summary>
    /// Only used by ranged units while firing, to keep facing the player without moving.
    /// </summary>
    public bool canTurnOnSpot;
    public bool ranged;
    /// <summary>
    /// Chase speed, reset to speed on spawn and raised toward attackSpeed only while chasing.
    /// </summary>
    float currentSpeed;
    public bool shootsMissile;

    public GameObject spawnPoint;
    public float range;

    public float shotInterval;
    /// <summary>
    /// Starts at 0 as a field, so the first frame in firing range shoots immediately.
    /// </summary>
    float shotTime;
    public float missileDamage;
    /// <summary>
    /// Subtracted from player health when a non-ranged unit explodes under the condition checked in
    /// MyUpdate.
    /// </summary>
    public float ramDamage;

    private bool targetingPlayer = false;
    /// <summary>
    /// Reset to 0 on each clear patrol frame and accumulated while something blocks the way ahead.
    /// </summary>
    public float stuckTime;

    /// <summary>
    /// Used for calculating the spawn point of the vehicle through the Vehicle Spawner
    /// </summary>
    public override void SetStartValues(RoadInfo spawnSpot, Tile StartTile, List<Tile> tiles, Vector3 playerLocation)
    {
        // With forward along local -z, these yaws point NORTH to +z, EAST to +x, SOUTH to -z and
        // WEST to -x, which matches the position checks used at junctions.
        RoadInfo.Direction spawnDir = spawnSpot.GetStartDirection(playerLocation);

        switch (spawnDir)
        {
            case RoadInfo.Direction.NORTH:
                transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
                break;
            case RoadInfo.Direction.EAST:
                transform.localRotation = Quaternion.Euler(new Vector3(0, 270, 0));
                break;
            case RoadInfo.Direction.SOUTH:
                transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                break;
            case RoadInfo.Direction.WEST:
                transform.localRotation = Quaternion.Euler(new Vector3(0, 90, 0));
                break;
        }

        currentSpeed = speed;
        // Patrolling uses the patrol layer, and locking onto the player switches to the targeting
        // layer. Only this method clears targetingPlayer.
        targetingPlayer = false;
        currentDirection = spawnDir;
        // A null result makes MyUpdate return false on its first call.
        targetJunction = GetTargetJunction(currentDirection, spawnSpot, StartTile, tiles);
        gameObject.layer = GameData.PatrolMilitaryLayer;
    }

    public override bool MyUpdate(List<Tile> tiles, Vector3 playerLocation, Transform playerTransform)
    {

        // Checked before the explosion logic, so a vehicle without a junction is reported as
        // finished even if it is intact.
        if (targetJunction == null) { return false; }

        if (!hasExploded)
        {
            hasExploded = ShouldExplode();
            if (hasExploded) { 
                // Clearing turning makes a running TurnCar loop exit on its next check.
                turning = false;
                Explode(playerLocation);
                if (!ranged)
                {
                    // works as long as not overlapping player vehicle. 
                    if (playerTransform.InverseTransformPoint(transform.position).z < 0 || GameData.CanSpawnPumpkins)
                    {
                        // The ram also records where it happened for other code reading GameData.
                        GameData.playerHealth -= ramDamage;
                        GameData.lastCollisionPosition = transform.position;
                        GameData.HitFromBehind = true;
                    }
                    
                }
            }
        }

        if (hasExploded)
        {
            
            // The wreck stays for four seconds; the final explosion effect then appears at half
            // the collider height above the pivot, and false is returned.
            deathTime += Time.deltaTime;
            if (deathTime > 4f)
            {

                GameObject explosion = FXManager.Instance.GetCarExplosion(false);
                explosion.transform.position = transform.position + new Vector3(0, boxCollider.size.y / 2, 0);
                return false;
            }
            
        }
        else
       {
            if (targetingPlayer)
            {
                // set distance to player
                float dist = (playerLocation - transform.position).magnitude;

                // Example with range 40: at distance 35 the unit fires only if nothing is within 4
                // ahead, at 25 it always fires; otherwise it falls through to chasing.
                if (ranged && dist < range && (dist < range * 0.75 || !IsSomethingInFront(false, 4f)))
                // if player within range of damage
                {
                    shotTime -= Time.deltaTime;
                    if (shotTime <= 0f)
                    {
                        shotTime = shotInterval;
                        ShootMissile(playerLocation);
                    }
                    if (canTurnOnSpot)
                    {
                        Vector3 pos = transform.position;
                        Vector3 newRot = new Vector3(0, Mathf.Atan2(pos.x - playerLocation.x, pos.z - playerLocation.z) * 180 / Mathf.PI, 0);
                        float yRot = transform.localEulerAngles.y;
                        if ((newRot.y - yRot) > 180) { newRot.y -= 360; }
                        if ((newRot.y - yRot) < -180) { newRot.y += 360; }
                        transform.localRotation = Quaternion.Euler(Vector3.Lerp(transform.localEulerAngles, newRot, Time.deltaTime * turnSpeed));
                    }
                }
                else
                {
                    if (currentSpeed < attackSpeed)
                    {
                        currentSpeed += Time.deltaTime * 10;
                    }

                    // When something is within 4 ahead, the chaser neither turns nor moves this
                    // frame, though currentSpeed keeps rising.
                    if (!IsSomethingInFront(true, 4f))
                    {
                        Vector3 pos = transform.position;
                        Vector3 newRot = new Vector3(0, Mathf.Atan2(pos.x - playerLocation.x, pos.z - playerLocation.z) * 180 / Mathf.PI, 0);
                        float yRot = transform.localEulerAngles.y;
                        if ((newRot.y - yRot) > 180) { newRot.y -= 360; }
                        if ((newRot.y - yRot) < -180) { newRot.y += 360; }
                        transform.localRotation = Quaternion.Euler(Vector3.Lerp(transform.localEulerAngles, newRot, Time.deltaTime * turnSpeed));
                        transform.Translate(new Vector3(0, 0, -currentSpeed * Time.deltaTime));
                    }
                }
     
            }
            else { 
                // While TurnCar runs, it alone moves the vehicle, so the patrol logic is skipped.
                if (!turning)
                {
                    // set distance to player
                    float dist = (playerLocation - transform.position).magnitude;
                    bool somethingInFront = IsSomethingInFront(false, 4f);

                    // Ranged units lock on anywhere within range; non-ranged units also need
                    // CanSeePlayer. Both switch the physics layer.
                    if (ranged && dist < range)
                    {
                        targetingPlayer = true;
                        gameObject.layer = GameData.TargetingMilitaryLayer;
                    }
                    if (!ranged && dist < range)
                    {
                        if (ranged || CanSeePlayer(playerLocation))
                        {
                            targetingPlayer = true;
                            gameObject.layer = GameData.TargetingMilitaryLayer;
                        }
                    }



                    if (!somethingInFront) 
                        { 
                            stuckTime = 0;

                            // Patrol moves at the base speed, not at the chase speed.
                            transform.Translate(new Vector3(0, 0, -speed * Time.deltaTime)); 

                            // The old junction is kept because targetJunction is replaced below,
                            // while the turn must pivot around the junction just reached.
                            RoadInfo tempTargetJn = targetJunction;  

                            bool moveOn = false; 
                            if (targetJunction != null)  
                            { 
                                switch (currentDirection) 
                                { 
                                    case RoadInfo.Direction.NORTH: 
                                        // Example: heading NORTH to a junction at z = 100, once z
                                        // passes 91.6 a new direction is chosen; keeping NORTH
                                        // just retargets without a turn, and a null new junction
                                        // makes the next MyUpdate return false.
                                        if (transform.position.z > targetJunction.location.z - 8.4f) 
                                        {
                                            moveOn = true; 
                                            prevDirection = currentDirection; 
                                            currentDirection = targetJunction.GetNewHostileDirection(currentDirection, playerLocation); 
                                            targetJunction = GetTargetJunction(currentDirection, targetJunction, GetCurrentTile(tiles), tiles); 
                                        } 
                                        break; 
                                    case RoadInfo.Direction.EAST: 
                                        if (transform.position.x > targetJunction.location.x - 8.4f) 
                                        {
                                            moveOn = true; 
                                            prevDirection = currentDirection; 
                                            currentDirection = targetJunction.GetNewHostileDirection(currentDirection, playerLocation); 
                                            targetJunction = GetTargetJunction(currentDirection, targetJunction, GetCurrentTile(tiles), tiles); 
                                        } 
                                        break; 
                                    case RoadInfo.Direction.SOUTH: 
                                        if (transform.position.z < targetJunction.location.z + 8.4f) 
                                        {
                                            moveOn = true; 
                                            prevDirection = currentDirection; 
                                            currentDirection = targetJunction.GetNewHostileDirection(currentDirection, playerLocation); 
                                            targetJunction = GetTargetJunction(currentDirection, targetJunction, GetCurrentTile(tiles), tiles); 
                                        } 
                                        break; 
                                    case RoadInfo.Direction.WEST: 
                                        if (transform.position.x < targetJunction.location.x + 8.4f) 
                                        {
                                            moveOn = true; 
                                            prevDirection = currentDirection; 
                                            currentDirection = targetJunction.GetNewHostileDirection(currentDirection, playerLocation); 
                                            targetJunction = GetTargetJunction(currentDirection, targetJunction, GetCurrentTile(tiles), tiles); 
                                        } 
                                        break; 
                                } 
                            }
                            

                            // do slerp rotation if direction was changed 
                            if (moveOn && prevDirection != currentDirection)  
                            { 
                                // Set before the coroutine starts so the very next frame already
                                // skips patrol movement.
                                turning = true;  
                                StartCoroutine(TurnCar(tempTargetJn)); 
                            }

                           
                        
                    }
                    else { stuckTime += Time.deltaTime; }
                }
            }
        }
        return true;
    }

    private void ShootMissile(Vector3 playerLocation)
    {
        Missile m = FXManager.Instance.GetMissile();
        StartCoroutine(StartMissile(m));
        m.SetDamage(missileDamage);
        // Same launch sequence as the helicopter: fire from spawnPoint at a point scattered up to
        // 10 units around the player.
        m.SetTarget(spawnPoint.transform.position, GetTarget(playerLocation));
    }

    IEnumerator StartMissile(Missile m)
    {
        
        yield return new WaitForSeconds(0.1f);

        m.Play();
        
    }

    private Vector3 GetTarget(Vector3 playerLocation)
    {
        // Integer Random.Range excludes 10, so offsets run from -10 to 9.
        return playerLocation + new Vector3(Random.Range(-10, 10), 0, Random.Range(-10, 10));
    }



    /// <summary>
    /// Does a Slerp rotation from previous direction
    /// to current direction of traffic after moving onto next tile
    /// </summary>
    IEnumerator TurnCar(RoadInfo prevJunction)
    {
        // The end point is 8.4 units from the junction centre along the new direction, mirroring
        // the 8.4 trigger distance in MyUpdate. Each case gives way only on a left turn: east to
        // north, south to east, west to south or north to west.
        var targetPos = Vector3.zero;
        var targetRotation = Vector3.zero;

        // set target direction by current Direction
        bool giveWay = false;
        switch (currentDirection)
        {
            case RoadInfo.Direction.NORTH:
                targetPos = prevJunction.location + new Vector3(0, 0, 8.4f);
                targetRotation = new Vector3(0, 180, 0);
                if (prevDirection == RoadInfo.Direction.EAST) { giveWay = true; }
                break;
            case RoadInfo.Direction.EAST:
                targetPos = prevJunction.location + new Vector3(8.4f, 0, 0);
                targetRotation = new Vector3(0, 270, 0);
                if (prevDirection == RoadInfo.Direction.SOUTH) { giveWay = true; }
                break;
            case RoadInfo.Direction.SOUTH:
                targetPos = prevJunction.location + new Vector3(0, 0, -8.4f);
                targetRotation = new Vector3(0, 0, 0);
                if (prevDirection == RoadInfo.Direction.WEST) { giveWay = true; }
                break;
            case RoadInfo.Direction.WEST:
                targetPos = prevJunction.location + new Vector3(-8.4f, 0, 0);
                targetRotation = new Vector3(0, 90, 0);
                if (prevDirection == RoadInfo.Direction.NORTH) { giveWay = true; }
                break;
        }

        // Wraps the target yaw to within 180 degrees so the lerp takes the short way round.
        float rotationY = transform.localEulerAngles.y;
        if ((targetRotation.y - rotationY) > 180) { targetRotation.y -= 360; }
        if ((targetRotation.y - rotationY) < -180) { targetRotation.y += 360; }

        // Waits in 0.3 s steps while the intersection is occupied, but stops waiting if turning
        // was cleared, for example by an explosion.
        if (giveWay) { while (IsSomethingInIntersection(prevJunction) && turning) { yield return new WaitForSeconds(0.3f); } }

        float turnTime = 0f;
        Vector3 startPos = transform.position;
        Vector3 startRotation = transform.localEulerAngles;

        while (turning && turnTime < 1f)
        {
            if (!IsVehicleInFront())
            {
                // Progress grows by speed / 10 per second, so speed 5 finishes in two seconds; it
                // pauses while a vehicle is in front. Position moves in a straight line while the
                // yaw lerps.
                turnTime += Time.deltaTime * speed / 10;
                transform.position = Vector3.Lerp(startPos, targetPos, turnTime);
                transform.localRotation = Quaternion.Euler(Vector3.Lerp(startRotation, targetRotation, turnTime));
            }

            yield return new WaitForEndOfFrame();
        }

        // Releasing the flag lets MyUpdate resume patrol from the end point.
        turning = false;
    }    
   
}
