/*
 * Builds the selected level at scene start. It reads the LevelData entry at Globals.levelToLoad,
 * places the player, camera and launch site on the terrain, spawns targets, props and mine lines,
 * and starts the timer. It also listens for the missile launch and then destroys every mine after
 * two seconds. The scene needs a Terrain, a LevelData on this object, a Player-tagged object, an
 * AutoCam, a LaunchSite, a Timer and a ScudWeaponryController.
 */
using UnityEngine;

public class LevelMaker : MonoBehaviour {

	// Use this for initialization
	void Start () {

        AssembleLevel();

        FindObjectOfType<ScudWeaponryController>().OnMissileLaunched.AddListener(OnMissileLaunch);

    }

    private void AssembleLevel()
    {
        Terrain terrain = FindObjectOfType<Terrain>();

        //Adding Player
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        // Globals.levelToLoad is used directly as the array index, so level i reads element i.
        LevelData.LevelDataStruct level = GetComponent<LevelData>().levelDataArray[Globals.levelToLoad];
        // The stored y is ignored; the player is put 2 units above the terrain height at the
        // stored x and z.
        player.transform.position = new Vector3(level.playerPosRot.Position.x , terrain.SampleHeight(level.playerPosRot.Position) + 2 , level.playerPosRot.Position.z);
        player.transform.rotation = Quaternion.Euler(level.playerPosRot.RotationEuler);

        //Adding Camera
        Transform autoCam = FindObjectOfType<UnityStandardAssets.Cameras.AutoCam>().transform;
        autoCam.position = player.transform.position;
        autoCam.rotation = Quaternion.Euler(level.playerPosRot.RotationEuler);
        
        //Adding Launchsite
        GameObject launchSite = FindObjectOfType<LaunchSite>().gameObject;
        // The launch site sits at terrain height with no offset.
        launchSite.transform.position = new Vector3(level.LaunchSitePosRot.Position.x, terrain.SampleHeight(level.LaunchSitePosRot.Position), level.LaunchSitePosRot.Position.z);
        launchSite.transform.rotation = Quaternion.Euler(level.LaunchSitePosRot.RotationEuler);

        //Adding Targets
        for (int i = 0; i < level.targetPosRot.Length; i++)
        {
            if (level.targetPosRot[i].item)
            {
                GameObject target = Instantiate(level.targetPosRot[i].item , new Vector3(level.targetPosRot[i].Position.x, terrain.SampleHeight(level.targetPosRot[i].Position), level.targetPosRot[i].Position.z), Quaternion.Euler(level.targetPosRot[i].RotationEuler));
                // The "target" tag lets Compass find the goal after launch.
                target.tag = "target";
            }
            else
            {
                // Without a prefab, an empty object with a sphere collider marks the target at its
                // raw stored position, not snapped to the terrain.
                GameObject x = new GameObject();
                x.tag = "target";
                x.AddComponent<SphereCollider>();
                x.transform.position = level.targetPosRot[i].Position;
                x.transform.rotation = Quaternion.Euler(level.targetPosRot[i].RotationEuler);
            }
            
        }

        //Additional Props
        for (int i = 0; i < level.PropPosRot.Length; i++)
        {
            Instantiate(level.PropPosRot[i].item , level.PropPosRot[i].Position , Quaternion.Euler(level.PropPosRot[i].RotationEuler));
        }

        //Mine Fields
        for (int i = 0; i < level.miefields.Length; i++)
        {
            // numOff is how many spacings fit on the line; e.g. a 100-unit line with distance 15
            // gives 6.67, so j runs 0 to 5 and mines sit every 15 units, the last at 75.
            float numOff = (Vector3.Distance(level.miefields[i].startPoint,level.miefields[i].endPoint) / level.miefields[i].distance );

            for (int j = 0; j < (int)numOff; j++)
            {
                Vector3 pos = Vector3.Lerp(level.miefields[i].startPoint, level.miefields[i].endPoint, j / numOff);
                // The terrain height at the unjittered point is added to the line's interpolated
                // y, then x and z each move by up to deviation either way.
                pos += new Vector3(Random.Range(-level.miefields[i].deviation , level.miefields[i].deviation) , terrain.SampleHeight(pos) , Random.Range(-level.miefields[i].deviation, level.miefields[i].deviation));
                Instantiate(level.mine ,pos , Quaternion.identity);
            }           

        }

        FindObjectOfType<Timer>().SetTimer(level.Time);

    }

    private void OnMissileLaunch()
    {
        Mine[] mines = FindObjectsOfType<Mine>();
        for(int i = 0; i < mines.Length; i++)
        {
            Destroy(mines[i].gameObject, 2.0f);
        }
    }


}
