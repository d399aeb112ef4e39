/*
 * Drives the main camera rig through three phases: following the car, orbiting the player at the
 * launch site, and chasing the missile after launch. Start subscribes to the launch-site enter and
 * exit events and to the weapon controller's launch event, so the scene needs one LaunchSite and
 * one ScudWeaponryController. Each phase disables AutoCam before moving the rig itself, and the
 * exit and transition paths enable it again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.Cameras;

public class CameraHandler : MonoBehaviour {

    [SerializeField]
    GameObject mainCam;
    [SerializeField]
    GameObject missileT;
    [SerializeField]
    GameObject AfterBurner;

	// Use this for initialization
	void Start () {
        FindObjectOfType<ScudWeaponryController>().OnMissileLaunched.AddListener(MissileLaunched);
        LaunchSite ls = FindObjectOfType<LaunchSite>();

        ls.readyToLaunch.AddListener(EnteringLS);

        ls.notreadyToLaunch.AddListener(ExitingLS);
	}
	
    private void EnteringLS()
    {
        mainCam.GetComponent<AutoCam>().enabled = false;

        StartCoroutine("LerpRotation");
    }

    private IEnumerator LerpRotation()
    {
        // The integer overload excludes the upper bound, so the angle lies from -160 to 159; a
        // negative draw makes the loop below run zero times.
        int lerpAngle = Random.Range(-160, 160);

        Transform target = GameObject.FindGameObjectWithTag("Player").transform;

        for (int i = 0; i < lerpAngle; i++)
        {
            // Each frame the child camera moves back one more unit, clamped from -20 to -50, while
            // the rig stays on the player and turns one degree; e.g. after 40 frames z is -50 and
            // the rig has turned 40 degrees.
            mainCam.transform.GetChild(0).transform.localPosition = new Vector3(0, 5, Mathf.Clamp(-20 - i, -50, -20));
            mainCam.transform.position = target.position;
            mainCam.transform.Rotate(0, 1, 0);
            yield return null;
        }


    }

    private void ExitingLS()
    {
        // Stopping by name works because LerpRotation was started with its string name.
        StopCoroutine("LerpRotation");

        mainCam.GetComponent<AutoCam>().enabled =true;

        mainCam.transform.GetChild(0).transform.localPosition = new Vector3(0, 5, -20);
    }

    private void MissileLaunched()
    {
        mainCam.GetComponent<AutoCam>().enabled = false;

        mainCam.GetComponentInChildren<Camera>().gameObject.AddComponent<MissileWatcherCamera>().SetTarget(missileT.transform);

        AfterBurner.SetActive(true);
        StartCoroutine("Transition2");


    }

    IEnumerator Transition2()
    {
        yield return new WaitForSeconds(2);

        Destroy(mainCam.GetComponentInChildren<MissileWatcherCamera>());
        AutoCam TempAC = mainCam.GetComponent<AutoCam>();
        TempAC.enabled = true;
        yield return null;
        // The missile becomes AutoCam's target one frame after the component is re-enabled.
        TempAC.SetTarget(missileT.transform);
    }

}
