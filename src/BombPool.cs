using System.Collections.Generic;
using UnityEngine;

public class BombPool : MonoBehaviour {

    public static BombPool instance;

    [SerializeField]
    GameObject explosionPrefab;

    private List<GameObject> bombs = new List<GameObject>();

    private void Awake()
    {
        instance = this;
    }

    public void DropBomb(Vector3 position, Quaternion rotation)
    {
        // A spare explosion is one that ExplosionSound has turned off; a new one is made only when none
        // is free.
        for (int i = 0; i < bombs.Count; i++)
        {
            if (!bombs[i].activeSelf)
            {
                bombs[i].transform.position = position;
                bombs[i].transform.rotation = rotation;
                bombs[i].SetActive(true);
                return;
            }
        }

        bombs.Add(Instantiate(explosionPrefab, position, rotation));
    }
}
