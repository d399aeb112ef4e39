/*
 * Each time the object is enabled, plays its sound and every child particle system, then
 * deactivates itself after three seconds so it can be enabled again.
 */
using UnityEngine;

public class ExplosionSound : MonoBehaviour {

    AudioSource sound;
    ParticleSystem[] particles;

    private void Awake()
    {
        sound = GetComponent<AudioSource>();
        particles = transform.GetComponentsInChildren<ParticleSystem>();
    }

    private void OnEnable()
    {
        sound.Play();

        for (int i = 0; i < particles.Length; i++)
        {
            particles[i].Play();
        }

        Invoke("Disable", 3);
    }

    void Disable()
    {
        gameObject.SetActive(false);
    }

    

}
