/*
 * Turns a UI needle to point from a reference object toward a goal. It starts with the player and
 * the launch site. Five seconds after a missile launch it switches to the missile and the object
 * tagged "target", and puts the on-screen controls into missile mode.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class Compass : MonoBehaviour {

    [SerializeField]
    private Transform referenceTransform;
    [SerializeField]
    private Transform directionTransform;
    private RectTransform theneedle;
    private float lastDirection;

	// Use this for initialization
    private void Start () {

        theneedle = this.GetComponent<RectTransform>();

        referenceTransform = GameObject.FindGameObjectWithTag("Player").transform;

        directionTransform = FindObjectOfType<LaunchSite>().transform;

        FindObjectOfType<ScudWeaponryController>().OnMissileLaunched.AddListener(OnMissileAirborne);

	}
	
	// Update is called once per frame
	void Update () {

		if(!referenceTransform || !directionTransform)
        {
            return;
        }

        Vector3 forwardDirection = referenceTransform.InverseTransformPoint(directionTransform.position);
        // Atan2 of the local x and z gives a signed bearing in degrees, 0 straight ahead and
        // positive to the right; the sign term mirrors it when the reference is upside down.
        float direction = Mathf.Atan2(forwardDirection.x, forwardDirection.z) * Mathf.Rad2Deg * Mathf.Sign(Vector3.Dot(referenceTransform.up, Vector3.up));

        if (lastDirection != direction)
        {
            // The needle turns only by the change since the last frame, so its rotation
            // accumulates; e.g. bearings of 30 then 45 rotate it by -15 degrees about z.
            theneedle.Rotate(new Vector3(0, 0, lastDirection - direction));
            lastDirection = direction;
        }

    }

    private void OnMissileAirborne()
    {
        Invoke("GetMissileRefernce", 5);
    }

    private void GetMissileRefernce()
    {
        referenceTransform = FindObjectOfType<RocketDiectionStter>().transform;

        directionTransform = GameObject.FindGameObjectWithTag("target").transform;

        FindObjectOfType<CrossPlatformScudController>().OnMisileAirborne();

    }
}
