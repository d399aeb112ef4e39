/*
 * A camera that looks at its assigned target every frame and jitters its own position for 60
 * frames after each SetTarget call.
 */
using UnityEngine;
using System.Collections;

public class MissileWatcherCamera : MonoBehaviour
{

    private Transform target;


    public void SetTarget(Transform target)
    {
        this.target = target;
        StartCoroutine("Shake");
    }


    IEnumerator Shake()
    {
        for (int i = 0; i < 60; i++)
        {
			// Offsets add up, so the camera can drift up to 30 units in all.
			transform.position += Random.insideUnitSphere * 0.5f;
            yield return null;
        }
    }
    void Update()
    {
        if(target)
			transform.LookAt(target);
    }

    void OnDestroy()
    {
        transform.localRotation = Quaternion.identity;
    }

}
