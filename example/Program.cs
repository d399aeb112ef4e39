// The start: does the engine's part for the game's scripts. It builds scene 0 (the main menu) and scene 1
// (a level), runs frames, prints the screen and takes the player's taps from standard input, a line each:
//   Type.Method [arg]   what a tap on that button does, then one frame
//   wait S              runs frames for S seconds
//   show                prints the screen
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Object = UnityEngine.Object;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.Cameras;
using UnityStandardAssets.CrossPlatformInput;
using UnityStandardAssets.Vehicles.Car;

public static class Program
{
    public static void Main()
    {
        Start();
        for (string line; !Application.hasQuit && (line = Console.ReadLine()) != null;)
            Command(line);
    }

    public static void Start()
    {
        SceneManager.scenes[0] = MainMenuScene;
        SceneManager.scenes[1] = LevelScene;
        SceneManager.LoadSceneAsync(0);
        Engine.RunFrame();
    }

    public static void Command(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#"))
            return;
        if (words[0] == "show")
            Show();
        else if (words[0] == "wait")
            for (float frames = float.Parse(words[1], CultureInfo.InvariantCulture) / Engine.FrameTime; frames > 0.5f; frames--)
                Engine.RunFrame();
        else
        {
            string[] call = words[0].Split('.');
            Component target = Object.FindObjectsOfType<Component>().FirstOrDefault(c => c.GetType().Name == call[0]);
            MethodInfo method = target?.GetType().GetMethod(call.Last());
            if (method == null)
            {
                Console.WriteLine("No active " + words[0]);
                return;
            }
            method.Invoke(target, method.GetParameters().Select(p => Convert.ChangeType(words[1], p.ParameterType, CultureInfo.InvariantCulture)).ToArray());
            Engine.RunFrame();
        }
    }

    static void Show()
    {
        Console.WriteLine(FormattableString.Invariant($"time {Time.time:0.00} timeScale {Time.timeScale} volume {AudioListener.volume}"));
        foreach (GameObject g in Engine.objects.Where(g => !g.transform.parent))
            Show(g.transform, "");
    }

    static void Show(Transform t, string indent)
    {
        if (!t.gameObject.activeSelf)
            return;
        Image image = t.GetComponent<Image>();
        Button button = t.GetComponent<Button>();
        Console.WriteLine(indent + t.gameObject.name + " " + t.position + " " + t.rotation
            + (image ? FormattableString.Invariant($" fill {image.fillAmount:0.00}") : "") + (button && !button.interactable ? " locked" : ""));
        for (int i = 0; i < t.childCount; i++)
            Show(t.GetChild(i), indent + "  ");
    }

    static GameObject Make(string name, GameObject parent = null, Vector3 position = default, bool active = true)
    {
        var g = new GameObject(name);
        g.transform.parent = parent ? parent.transform : null;
        g.transform.localPosition = position;
        g.SetActive(active);
        return g;
    }

    static GameObject Prefab(string name, float scale)
    {
        GameObject g = Make(name, null, default, false);
        g.transform.localScale = Vector3.one * scale;
        return g;
    }

    // Adds a component and sets its serialized fields by name, as the engine does.
    static T Add<T>(GameObject g, params object[] fields) where T : Component, new()
    {
        T c = g.AddComponent<T>();
        for (int i = 0; i < fields.Length; i += 2)
            typeof(T).GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(c, fields[i + 1]);
        return c;
    }

    static void MainMenuScene()
    {
        GameObject menu = Make("MainMenu"), main = Make("MainPanel", menu), levels = Make("LevelSelection", menu, default, false);
        Add<MainMenu>(menu, "mainMenuGO", main, "LevelSelection", levels, "Credits", Make("Credits", menu, default, false),
            "LoadingScreen", Make("Loading", menu, default, false), "moregamesLink", "https://example.com/more-games",
            "thisGameLink", "https://example.com/rate",
            "LevelBtns", Enumerable.Range(0, 11).Select(i => Make("Level" + i, levels).AddComponent<Button>()).ToArray());
    }

    static void LevelScene()
    {
        Make("Terrain").AddComponent<Terrain>();

        GameObject mine = Prefab("Mine", 4), target = Prefab("Target", 20), helicopter = Prefab("Helicopter", 1);
        GameObject rocket = Prefab("HelicopterMissile", 1), explosion = Prefab("Explosion", 1);
        Add<SphereCollider>(mine, "isTrigger", true);
        mine.AddComponent<Mine>();
        target.AddComponent<SphereCollider>();
        Add<Rigidbody>(rocket, "mass", 10f);
        Add<SphereCollider>(rocket, "isTrigger", true);
        rocket.AddComponent<Mine>();
        Add<Helicopter>(helicopter, "MissileRB", rocket.GetComponent<Rigidbody>(), "firingRate", 0.2f);
        explosion.AddComponent<AudioSource>();
        explosion.AddComponent<ExplosionSound>();
        Make("Particles", explosion).AddComponent<ParticleSystem>();

        GameObject level = Make("Level");
        Add<LevelData>(level, "levelDataArray", Levels(mine, target, helicopter));
        level.AddComponent<LevelMaker>();

        GameObject launcher = Make("Launcher");
        launcher.tag = "Player";
        Add<Rigidbody>(launcher, "mass", 1000f);
        Add<BoxCollider>(launcher, "size", new Vector3(3, 2, 8));
        launcher.AddComponent<CarUserControl>();
        Add<ScudHealth>(launcher, "Parts", new[] { Make("Cab", launcher, new Vector3(0, 0, 3)), Make("Wheels", launcher, new Vector3(0, -1, 0)) },
            "damageClip", new AudioClip());
        GameObject rack = Make("MissileRack", launcher), missile = Make("Missile", rack, new Vector3(0, 1, 0));
        Make("Body", missile).transform.localScale = new Vector3(2, 2, 6);
        GameObject afterBurner = Make("AfterBurner", missile, new Vector3(0, 0, -3), false);
        rack.AddComponent<Animator>();
        Add<ScudWeaponryController>(rack, "missile", missile);

        GameObject rig = Make("CameraRig");
        rig.AddComponent<Rigidbody>();
        rig.AddComponent<AutoCam>().SetTarget(launcher.transform);
        Make("Camera", rig, new Vector3(0, 5, -20)).AddComponent<Camera>();

        GameObject site = Make("LaunchSite");
        site.transform.localScale = new Vector3(20, 10, 20);
        Add<BoxCollider>(site, "isTrigger", true);
        site.AddComponent<LaunchSite>();
        Add<CameraHandler>(Make("CameraHandler"), "mainCam", rig, "missileT", missile, "AfterBurner", afterBurner);

        GameObject hud = Make("HUD"), inGame = Make("InGameMenu", hud), success = Make("SuccessMenu", hud);
        Add<InGameMenus>(hud, "InGameMenu", inGame, "PauseMenu", Make("PauseMenu", hud), "SuccessMenu", success,
            "FailMenu", Make("FailMenu", hud), "NextLvlBtn", Make("NextLevel", success));
        Add<CrossPlatformScudController>(hud, "moveControls", Make("MoveControls", inGame), "GasImage", Make("Gas", inGame),
            "BrakeImage", Make("Brake", inGame), "WeaponControls", Make("WeaponControls", inGame, default, false),
            "PitchUpImage", Make("PitchUp", inGame), "PitchDownImage", Make("PitchDown", inGame),
            "BasicTutorialImg", Make("BasicTutorial", inGame), "MissileTutorialImg", Make("MissileTutorial", inGame));
        GameObject health = Make("Health", inGame), timer = Make("Timer", inGame), needle = new GameObject("Compass");
        health.AddComponent<Image>();
        health.AddComponent<HealthUI>();
        timer.AddComponent<Image>();
        timer.AddComponent<Timer>();
        needle.AddComponent<RectTransform>();
        needle.transform.parent = inGame.transform;
        needle.AddComponent<Compass>();

        Add<BombPool>(Make("BombPool"), "explosionPrefab", explosion);
    }

    // Each level: launch site z, target z, mine spacing (0: no minefield), helicopter z (0: none), seconds.
    // The route runs straight along z from the origin; minefields and helicopters stand beside it.
    static readonly int[,] table =
    {
        { 100, 800, 0, 0, 60 },
        { 500, 1200, 25, 100, 90 },
        { 550, 1250, 25, 100, 95 },
        { 600, 1300, 20, 150, 100 },
        { 650, 1350, 20, 150, 105 },
        { 700, 1400, 15, 200, 110 },
        { 750, 1450, 15, 200, 115 },
        { 800, 1500, 12, 250, 120 },
        { 850, 1550, 12, 250, 125 },
        { 900, 1600, 10, 300, 130 },
        { 950, 1650, 10, 300, 140 },
    };

    // Targets alternate between the prefab (even levels) and none, which LevelMaker marks with a collider
    // at the missile's height.
    static LevelData.LevelDataStruct[] Levels(GameObject mine, GameObject target, GameObject helicopter) =>
        Enumerable.Range(0, table.GetLength(0)).Select(i => new LevelData.LevelDataStruct
        {
            playerPosRot = new LevelData.PositionRotation(),
            LaunchSitePosRot = new LevelData.PositionRotation { Position = new Vector3(0, 0, table[i, 0]) },
            targetPosRot = new[] { new LevelData.PositionRotation { item = i % 2 == 0 ? target : null, Position = new Vector3(0, 3, table[i, 1]) } },
            PropPosRot = table[i, 3] == 0 ? new LevelData.PositionRotation[0]
                : new[] { new LevelData.PositionRotation { item = helicopter, Position = new Vector3(150, 30, table[i, 3]) } },
            miefields = table[i, 2] == 0 ? new LevelData.MineField[0]
                : new[] { new LevelData.MineField { startPoint = new Vector3(25, 0, 50), endPoint = new Vector3(25, 0, table[i, 0] - 50), distance = table[i, 2], deviation = 3 } },
            mine = mine,
            Time = table[i, 4],
        }).ToArray();
}
