/*
 * Drives a flying attacker each frame through MyUpdate. It spins the rotor and checks for
 * destruction, then either strafes near the player while firing missiles or travels toward the
 * player while steering round obstacles. SetStartValues is empty, so placement and heading come
 * only from SetStartHelicopterValues. Missiles come from the FXManager pool, get their damage and
 * a scattered target, and are played 0.1 seconds later by a coroutine. Every turn lerps the Euler
 * yaw by Time.deltaTime * turnSpeed toward a goal angle that is first wrapped to within 180
 * degrees of the current yaw.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Helicopter : Vehicle
{
    public GameObject rotor;
    /// <summary>
    /// Scales the per-frame lerp fraction of every turn, so higher values close the gap to the goal
    /// heading faster.
    /// </summary>
    public float turnSpeed;
    /// <summary>
    /// Inside this distance the helicopter strafes and fires; outside it, it flies forward toward
    /// the player.
    /// </summary>
    public float range;
    public GameObject spawnPoint;

    public float shotInterval;
    /// <summary>
    /// Countdown to the next missile; as a field it starts at 0, so the first frame in range fires
    /// at once.
    /// </summary>
    float shotTime;
    public float missileDamage;

    /// <summary>
    /// Intentionally does nothing for this vehicle; the spawner's road-based placement is replaced
    /// by SetStartHelicopterValues.
    /// </summary>
    public override void SetStartValues(RoadInfo spawnSpot, Tile StartTile, List<Tile> tiles, Vector3 playerLocation)
    {
    }



    public void SetStartHelicopterValues(Vector3 location, Vector3 playerLocation)
    {
        // Whatever height is passed in, the helicopter is placed at y = 20.
        location.y = 20;
        transform.position = location;
        // rotate to face player
        Vector3 targetRotation = new Vector3(0, Mathf.Atan2(location.x - playerLocation.x, location.z - playerLocation.z) * 180 / Mathf.PI, 0);
        transform.localRotation = Quaternion.Euler(targetRotation);
    }

    private void ShootMissile(Vector3 playerLocation)
    {
        Missile m = FXManager.Instance.GetMissile();
        // The coroutine is started before the setters, but it waits 0.1 s before Play, so damage
        // and target are already set when the missile launches.
        StartCoroutine(StartMissile(m));
        m.SetDamage(missileDamage);
        // Launches from spawnPoint toward a point scattered around the player, not at the player
        // exactly.
        m.SetTarget(spawnPoint.transform.position, GetTarget(playerLocation));
    }

    IEnumerator StartMissile(Missile m)
    {

        yield return new WaitForSeconds(0.1f);

        m.Play();

    }

    private Vector3 GetTarget(Vector3 playerLocation)
    {
        // With integer arguments Random.Range excludes the maximum, so each offset is a whole
        // number from -10 to 9.
        return playerLocation + new Vector3(Random.Range(-10, 10), 0, Random.Range(-10, 10));
    }

    public override bool MyUpdate(List<Tile> tiles, Vector3 playerLocation, Transform playerTransform)
    {
        // Once exploded, nothing here runs again, but the method still returns true every frame.
        if (!hasExploded)
        {
            // rotor spin
            rotor.transform.Rotate(0, Time.deltaTime * 1080, 0);

            // check if vehicle has been destroyed
            hasExploded = ShouldExplode();
            // Returns straight after exploding so the wreck is not moved this frame.
            if (hasExploded) { Explode(playerLocation); return true; }

            // set distance to player
            float dist = (playerLocation - transform.position).magnitude;

            if (dist < range)
            // if player within helicopter range of damage
            {
                if (!IsSomethingToLeft())
                {
                    // Strafes along local -x while RotateTowardsPlayer keeps turning it, unless
                    // something blocks that side.
                    transform.Translate(new Vector3(-speed * Time.deltaTime, 0, 0));
                }
                RotateTowardsPlayer(playerLocation);


                shotTime -= Time.deltaTime;
                if (shotTime <= 0f)
                {
                    shotTime = shotInterval;
                    ShootMissile(playerLocation);
                    
                }

            }
            else
            {
                bool translate = false;
                bool FL = IsSomethingInFrontLeft();
                bool FR = IsSomethingInFrontRight();

                // With an obstacle within 10 ahead, translate stays false, so the helicopter only
                // turns this frame. The turn is a fraction of 8 degrees, chosen by which front
                // side is blocked; with both sides or neither (the player ahead), it turns away.
                if (IsSomethingInFront(false, 10f))
                {
                    if (FL && !FR)
                    {
                        transform.localRotation = Quaternion.Euler(Vector3.Lerp(transform.localEulerAngles, transform.localEulerAngles + new Vector3(0, 8, 0), Time.deltaTime * turnSpeed));

                    }
                    else if (FR && !FL)
                    {
                        transform.localRotation = Quaternion.Euler(Vector3.Lerp(transform.localEulerAngles, transform.localEulerAngles - new Vector3(0, 8, 0), Time.deltaTime * turnSpeed));
                    }
                    else
                    {

                        Vector3 pos = transform.position;
                        // The heading away from the player, wrapped to the short way round.
                        Vector3 newRot = new Vector3(0, Mathf.Atan2(pos.x - playerLocation.x, pos.z - playerLocation.z) * 180 / Mathf.PI + 180, 0);
                        float yRot = transform.localEulerAngles.y;
                        if ((newRot.y - yRot) > 180) { newRot.y -= 360; }
                        if ((newRot.y - yRot) < -180) { newRot.y += 360; }
                        transform.localRotation = Quaternion.Euler(Vector3.Lerp(transform.localEulerAngles, newRot, Time.deltaTime * turnSpeed));
                    }
                }
                else
                {
                    translate = true;
                    if (!FL && !FR)
                    {
                        RotateTowardsPlayer(playerLocation);
                    }
                    
                }
                if (translate) { 
                    // Forward for every vehicle here is local -z, matching the yaw computed from
                    // the offset away from the player.
                    transform.Translate(new Vector3(0, 0, -speed * Time.deltaTime));
                }
                
            }
            
        }

        return true;
    }

    /// <summary>
    /// Example: yaw 350 and goal 10 gives a difference of -340, so the goal becomes 370 and the
    /// lerp turns +20 degrees instead of -340.
    /// </summary>
    private void RotateTowardsPlayer(Vector3 playerLocation)
    {
        Vector3 pos = transform.position;
        Vector3 newRot = new Vector3(0, Mathf.Atan2(pos.x - playerLocation.x, pos.z - playerLocation.z) * 180 / Mathf.PI, 0);
        float yRot = transform.localEulerAngles.y;
        if ((newRot.y - yRot) > 180) { newRot.y -= 360; }
        if ((newRot.y - yRot) < -180) { newRot.y += 360; }
        transform.localRotation = Quaternion.Euler(Vector3.Lerp(transform.localEulerAngles, newRot, Time.deltaTime * turnSpeed));
    }

}
