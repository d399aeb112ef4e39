/*
 * Trigger volume at the launch site. It raises readyToLaunch when a collider whose root is tagged
 * "Player" enters, and notreadyToLaunch when a collider whose rigidbody is tagged "Player" leaves.
 * In both cases it also notifies the car controller.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityStandardAssets.Vehicles.Car;

public class LaunchSite : MonoBehaviour
{
    public UnityEvent readyToLaunch = new UnityEvent();
    public UnityEvent notreadyToLaunch = new UnityEvent();

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    private void OnTriggerEnter(Collider other)
    {
        if (other.transform.root.CompareTag("Player"))
        {
            readyToLaunch.Invoke();
            FindObjectOfType<CarUserControl>().AtLaunchSite();
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.attachedRigidbody.CompareTag("Player"))
        {
            notreadyToLaunch.Invoke();
            FindObjectOfType<CarUserControl>().OutALaunchSite();
        }
    }
}
