/*
 * Steers a launched missile. Five seconds after it starts, it gives its first child a trigger
 * collider and begins thrusting and turning from player input. Hitting a target-tagged object
 * destroys both objects and shows success. Any other non-trigger collider whose root is not tagged
 * Player destroys the missile and shows failure.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using UnityStandardAssets.Cameras;

public class RocketDiectionStter : MonoBehaviour
{

    private Rigidbody rb;
    private Transform[] target;
    private bool airborne;

    // Use this for initialization
    void Start()
    {
        rb = GetComponent<Rigidbody>();
        // Until MissileAirborne runs, FixedUpdate and OnTriggerEnter do nothing.
        Invoke("MissileAirborne", 5);
    }


    void MissileAirborne()
    {
        airborne = true;
        transform.GetChild(0).gameObject.AddComponent<BoxCollider>().isTrigger = true;
    }

    void FixedUpdate()
    {
        if (!airborne)
            return;
        Accelerate(30, 3);
        rb.AddTorque(0, CrossPlatformInputManager.GetAxis("Horizontal"), 0);
        // Pitches about the horizontal axis perpendicular to forward, and flips the input's sign
        // when the missile is upside down.
        rb.AddTorque(Vector3.Cross(transform.forward, Vector3.up).normalized * CrossPlatformInputManager.GetAxis("Vertical") * Mathf.Sign(Vector3.Dot(transform.up, Vector3.up)));
    }

    void Accelerate(float aAcceleration, float aSpeedMultiplier)
    {
        rb.AddForce(transform.forward * aAcceleration * aSpeedMultiplier);
        // With multiplier 3 the force is 90 and the speed is capped at 90.
        if (rb.velocity.magnitude > 30 * aSpeedMultiplier)
        {
            rb.velocity = rb.velocity.normalized * 30 * aSpeedMultiplier;
        }
    }


    void OnTriggerEnter(Collider other)
    {
        if (!airborne || other.isTrigger) return;

        if (other.CompareTag("target"))
        {
            AutoCam autocam = FindObjectOfType<AutoCam>();
            Destroy(autocam.GetComponent<Rigidbody>());
            Destroy(autocam);
            BombPool.instance.DropBomb(transform.position, Quaternion.identity);
            Destroy(other.gameObject);
            Destroy(this.gameObject);
            FindObjectOfType<InGameMenus>().StartCoroutine("ShowSuccessMenu");
        }
        else if (!other.transform.root.CompareTag("Player"))
        {
            Destroy(this.gameObject);
            BombPool.instance.DropBomb(transform.position, Quaternion.identity);
            FindObjectOfType<InGameMenus>().StartCoroutine("ShowFailedMenu");
        }
    }
   
}
