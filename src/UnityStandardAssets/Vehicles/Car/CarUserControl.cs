using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

namespace UnityStandardAssets.Vehicles.Car
{
    public class CarUserControl : MonoBehaviour
    {
        [SerializeField]
        private float maxSpeed = 30;
        [SerializeField]
        private float acceleration = 10;
        [SerializeField]
        private float turnSpeed = 30;

        private Rigidbody rb;
        private bool atLaunchSite;

        private void Awake()
        {
            rb = GetComponent<Rigidbody>();
        }

        private void FixedUpdate()
        {
            if (atLaunchSite)
                return;

            // "Vertical" is the gas (+) and the brake (-), which slows to a stop; "Horizontal" turns,
            // right positive.
            float speed = Mathf.Clamp(Vector3.Dot(rb.velocity, transform.forward) + CrossPlatformInputManager.GetAxis("Vertical") * acceleration * Time.deltaTime, 0, maxSpeed);
            transform.Rotate(0, CrossPlatformInputManager.GetAxis("Horizontal") * turnSpeed * Time.deltaTime, 0);
            rb.velocity = transform.forward * speed;
        }

        public void AtLaunchSite()
        {
            // Halts and ignores input until OutALaunchSite.
            atLaunchSite = true;
            rb.velocity = Vector3.zero;
        }

        public void OutALaunchSite()
        {
            atLaunchSite = false;
        }
    }
}
