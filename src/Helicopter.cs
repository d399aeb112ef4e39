/*
 * Enemy helicopter. While the player is within 400 units, it turns to face the player each frame.
 * It fires a missile prefab along the line to the player at most once per fireInterval seconds,
 * and only when a raycast finds nothing else in between.
 */
using UnityEngine;

public class Helicopter : MonoBehaviour
{

    Transform target;
    public Rigidbody MissileRB;

    private float fireInterval;
    private float lastFireTime;
    public float firingRate = 1.0f;

    // Use this for initialization
    void Start()
    {
        target = GameObject.FindGameObjectWithTag("Player").transform;
        // A firingRate of 1 gives one shot per second and 2 gives 0.5 s; a rate of 0 gives an
        // infinite interval, so it never fires.
        fireInterval = 1 / firingRate;
    }


    // Update is called once per frame
    void Update()
    {
        if (!target)
            return;

        lastFireTime += Time.deltaTime;

        if (Vector3.Distance(target.position , transform.position) < 400)
        {
            Vector3 forwardDirection = transform.InverseTransformPoint(target.position);
            float direction = Mathf.Atan2(forwardDirection.x, forwardDirection.z) * Mathf.Rad2Deg;
            // Rotating by the whole bearing turns the helicopter onto the player in a single
            // frame.
            transform.Rotate(0, direction, 0);


            if (lastFireTime > fireInterval)
            {
                RaycastHit hit;
                // If the ray hits something other than the player, the shot is skipped.
                // lastFireTime is not reset, so it tries again next frame. If the ray hits
                // nothing, it fires.
                if(Physics.Raycast(transform.position , target.position - transform.position , out hit))
                {
                    if(!hit.transform.CompareTag("Player"))
                        return;
                }


                Rigidbody missileClone = Instantiate(MissileRB, transform.position, Quaternion.LookRotation(target.position - transform.position));

                missileClone.AddRelativeForce(new Vector3(0, 0, 300), ForceMode.Impulse);

                lastFireTime = 0;

            }

        }

    }
}
