/*
 * Inspector-edited table of levels, one LevelDataStruct per index, which LevelMaker reads at
 * Globals.levelToLoad.
 */
using UnityEngine;

public class LevelData : MonoBehaviour {

    [System.Serializable]
    public struct PositionRotation
    {
        public GameObject item;
        public Vector3 Position;
        public Vector3 RotationEuler;

    }

    [System.Serializable]
    public struct MineField
    {
       public Vector3 startPoint;
       public Vector3 endPoint;

       /// <summary>
       /// distance is the spacing between mines along the start-to-end line; deviation is the
       /// largest random offset on x and z.
       /// </summary>
       public float distance;
       public float deviation;
    }


    [System.Serializable]
    public struct LevelDataStruct
    {
        public PositionRotation playerPosRot;
        public PositionRotation LaunchSitePosRot;
        public PositionRotation[] targetPosRot;
        public PositionRotation[] PropPosRot;
        public MineField[] miefields;
        public GameObject mine;
        /// <summary>
        /// Passed to Timer.SetTimer when the level is built.
        /// </summary>
        public int Time;
    }

    public LevelDataStruct[] levelDataArray;

}
