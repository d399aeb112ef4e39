/*
 * Handles firing. A Fire press latches launching, which eases the Aim animator value toward 90
 * each frame. Three seconds later it detaches the missile, gives it physics and steering, and
 * destroys this object after five seconds. It also clears the launch site's listeners and moves
 * and stretches the site onto the target.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityStandardAssets.CrossPlatformInput;

public class ScudWeaponryController : MonoBehaviour
{

    public GameObject missile;


    private Animator anim;

    private int aim;


    public UnityEvent OnMissileLaunched = new UnityEvent();

    private bool launched;

    void Start()
    {
        anim = GetComponent<Animator>();
        aim = Animator.StringToHash("Aim");
    }

    void Update()
    {
        if (CrossPlatformInputManager.GetButtonDown("Fire"))
            launched = true;
        if (launched)
            LaunchMissile();
    }

    public void LaunchMissile()
    {
        anim.SetFloat(aim, 90, 2, Time.deltaTime);
        // Stops repeated frames from scheduling more than one launch.
        if (!IsInvoking("LaunchD"))
            Invoke("LaunchD", 3);
    }
    void LaunchD()
    {
        print("launchd");
        Destroy(gameObject, 5);
        OnMissileLaunched.Invoke();
        missile.transform.parent = null;
        missile.AddComponent<RocketDiectionStter>();
        Rigidbody rb = missile.AddComponent<Rigidbody>();
        rb.angularDrag = 5;
        rb.AddRelativeForce(new Vector3(0, 0, 100), ForceMode.Impulse);

        launched = false;
        LaunchSite site = FindObjectOfType<LaunchSite>();
        site.notreadyToLaunch.RemoveAllListeners();
        site.readyToLaunch.RemoveAllListeners();
        site.transform.position = GameObject.FindGameObjectWithTag("target").transform.position;
        site.transform.localScale = new Vector3(10, 10, 800);

    }
}
