/*
 * Each frame holds the UFO's yaw against its parent's and tilts the tilter and beam by 20 degrees
 * according to the parent's heading. Once player health reaches zero, it hides the beam, stops
 * updating and sets the rigidbody spinning.
 */
using UnityEngine;

public class UFOController : MonoBehaviour
{
    public GameObject beam;
    public GameObject saucer;
    public GameObject tilter;
    public Rigidbody physicsBody;

    void Update()
    {
        if (GameData.playerHealth <= 0f)
        {
            beam.SetActive(false);
            // Disabling the component makes the death branch run only once.
            enabled = false;
            physicsBody.angularVelocity = new Vector3(0, 180000, 0);
            Debug.Log("set angle velocity");
        }

        else
        {
            // Cancels the parent's local yaw, so this object keeps a fixed heading as the parent
            // turns.
            transform.localRotation = Quaternion.Euler(0, -transform.parent.localEulerAngles.y, 0);
            // Example: parent yaw 0 gives x = 20 and z = 0, and yaw 90 gives x ≈ 0 and z = -20.
            float x = Mathf.Cos(-Mathf.Deg2Rad * transform.parent.localEulerAngles.y) * 20f;
            float z = Mathf.Sin(-Mathf.Deg2Rad * transform.parent.localEulerAngles.y) * 20f;

            tilter.transform.localRotation = Quaternion.Euler(x, 0, z);
            if (GameData.inRampage)
            {
                // During rampage the saucer spins at 360 degrees per second, twice the normal 180.
                saucer.transform.Rotate(0, Time.deltaTime * 360, 0);
            }
            else
            {
                saucer.transform.Rotate(0, Time.deltaTime * 180, 0);
            }
            
            // The opposite tilt undoes the tilter's lean.
            beam.transform.localRotation = Quaternion.Euler(-x, 0, -z);
        }
        
    }
}
