/*
 * Tracks a launcher vehicle's health. Mines, direct calls and collisions with colliders that have
 * no rigidbody lower it, raise OnDamage with the new value and play a clip. When health reaches
 * zero, it shows the failure menu and blasts each part away with an added rigidbody.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class OnDamageC : UnityEvent<float>
{

}


public class ScudHealth : MonoBehaviour
{


    [SerializeField]
    private float MaxHealth = 100;

    public OnDamageC OnDamage = new OnDamageC();
    private float currHealth;

    public GameObject[] Parts;

    public AudioClip damageClip;

    private AudioSource myAudio;

    private float damageTime;

    void Start()
    {

        myAudio = gameObject.AddComponent<AudioSource>();
        myAudio.playOnAwake = false;
        myAudio.clip = damageClip;
        currHealth = MaxHealth;
    }

    void Update()
    {
        damageTime += Time.deltaTime;
    }

    public void Damage(float val)
    {
        print("Damge before cond" + damageTime);
        // Damage is ignored after death and within 0.5 s of the last accepted hit.
        if (currHealth <= 0 || damageTime < 0.5f)
            return;
        print("Damage after cond");

        damageTime = 0;
        currHealth -= val;
        OnDamage.Invoke(currHealth);

        // Smaller hits play higher: 50 damage gives 0.4, clamped to 0.8, and 5 gives 4, clamped to
        // 2.
        myAudio.pitch = Mathf.Clamp(20 / val, 0.8f, 2);
        if (!myAudio.isPlaying || myAudio.time > 3)
        {
            print("Playing ckud");
            myAudio.time = 1.9f;
            myAudio.Play();
        }

        print("CurrHealth " + currHealth);
        if (currHealth <= 0)
        {
            FindObjectOfType<InGameMenus>().StartCoroutine("ShowFailedMenu");
            for (int i = 0; i < Parts.Length; i++)
            {
                Parts[i].AddComponent<Rigidbody>().AddExplosionForce(1000, Parts[i].transform.position + Random.insideUnitSphere * 20, 100);
            }
        }

    }

    void OnCollisionEnter(Collision coll)
    {
        if (!coll.rigidbody)
        {
            // For example, an impulse of 5000 deals 10 damage.
            Damage(coll.impulse.magnitude * 0.002f);
        }
    }
}
