/*
 * Static values kept across scene loads: the sound flag and the index of the level to build.
 */
using UnityEngine;

public static class  Globals  {

    public static bool sound = false;

    public static int levelToLoad = 1;

}
