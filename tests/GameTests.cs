/*
 * The tests drive the game with the same text commands its input loop reads, through
 * Program.Command, and let time pass with "wait" commands. They then check the scene by looking up
 * active objects by name, tag or component in Engine.objects. PlayerPrefs, the virtual axes,
 * Time.timeScale and the engine's object list are static and outlive a single test. The assembly
 * attribute therefore turns off parallel runs, and each test resets that shared state before it
 * starts, first in the constructor and then in Level.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Cameras;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the example's scenes: taps and waits through the start's commands.
public class GameTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so this runs before every test. It clears the
    /// saved prefs and sets the "Vertical" axis back to 0 because CrossPlatformInputManager keeps
    /// its axes in a static dictionary that a previous test may have left non-zero.
    /// </summary>
    public GameTests()
    {
        PlayerPrefs.DeleteAll();
        CrossPlatformInputManager.SetAxis("Vertical", 0);
    }

    static GameObject Player => GameObject.FindGameObjectWithTag("Player");
    /// <summary>
    /// Only active objects match, so a hidden panel reads as not shown; gives null when no active
    /// object has that name.
    /// </summary>
    static GameObject Get(string name) => Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
    static bool Shown(string name) => Get(name) != null;
    /// <summary>
    /// Counts only active objects, so pooled ones that are switched off are left out.
    /// </summary>
    static int Count(string name) => Engine.objects.Count(g => g.name == name && g.activeInHierarchy);
    /// <summary>
    /// Needs the object to be shown: otherwise Get gives null and the GetComponent call throws a
    /// NullReferenceException.
    /// </summary>
    static float Fill(string name) => Get(name).GetComponent<Image>().fillAmount;

    static void Play(params string[] lines)
    {
        foreach (string line in lines)
            Program.Command(line);
    }

    /// <summary>
    /// Redirects Console.Out to a StringWriter while play runs, then puts back the previous writer
    /// and returns everything written meanwhile.
    /// </summary>
    static string Output(Action play)
    {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        play();
        Console.SetOut(console);
        return output.ToString();
    }

    /// <summary>
    /// Unless firstTime, FirstTime is saved as 0, the value TutorialsFreezeTimeUntilHidden finds
    /// once both tutorials have been seen, so other tests start without tutorial panels; timeScale
    /// is reset because pausing and the end menus leave it at 0.
    /// </summary>
    static void Level(int i, bool firstTime = false)
    {
        if (!firstTime)
            PlayerPrefs.SetInt("FirstTime", 0);
        Time.timeScale = 1;
        Program.Start();
        Play("MainMenu.LoadLevel " + i);
    }

    // Level 0's route runs straight into the launch site.
    static void ToSite() => Play("CrossPlatformScudController.VerticalInput 1", "wait 6", "CrossPlatformScudController.VerticalInput 0");

    /// <summary>
    /// Fires, then waits the given seconds; callers pick the wait to land just before or after a
    /// moment in the flight.
    /// </summary>
    static void Launch(float seconds) => Play("CrossPlatformScudController.LaunchMissile", "wait " + seconds);

    /// <summary>
    /// A unit BoxCollider scaled by size, so a size of 10 spans 10 units on each axis. Without a
    /// rigidbody the wall only meets colliders that have one, since Physics.Step skips pairs whose
    /// attachedRigidbody values are equal, two nulls included.
    /// </summary>
    static GameObject Wall(Vector3 position, float size, bool rigidbody = false)
    {
        var wall = new GameObject("Wall");
        wall.AddComponent<BoxCollider>();
        wall.transform.position = position;
        wall.transform.localScale = Vector3.one * size;
        if (rigidbody)
            wall.AddComponent<Rigidbody>();
        return wall;
    }

    [Fact]
    public void LevelButtonsOpenUpToTheSavedProgressAndNoFurther()
    {
        PlayerPrefs.SetInt("LevelsComplete", 3);
        Program.Start();
        // Range(0, 11) stands for the buttons of levels 0 to 10; with 3 levels complete the first
        // four (0 to 3) are expected interactable and the other seven not.
        Assert.Equal(Enumerable.Range(0, 11).Select(i => i <= 3), Object.FindObjectOfType<MainMenu>().LevelBtns.Select(b => b.interactable));
    }

    [Fact]
    public void LevelSelectionAndCreditsOpenAndClose()
    {
        Program.Start();
        Play("MainMenu.ActivateLevelScreen true");
        Assert.True(Shown("LevelSelection") && !Shown("MainPanel"));
        Play("MainMenu.ActivateLevelScreen false", "MainMenu.ActivateCredits true");
        Assert.True(Shown("Credits") && !Shown("LevelSelection") && !Shown("MainPanel"));
        Play("MainMenu.ActivateCredits false");
        Assert.True(Shown("MainPanel") && !Shown("Credits"));
    }

    [Fact]
    public void MoreGamesAndRateOpenTheirLinks()
    {
        Program.Start();
        // Both URLs are expected in the order of the commands, each on its own line.
        Assert.Equal("OpenURL https://example.com/more-games\nOpenURL https://example.com/rate\n", Output(() => Play("MainMenu.MoreGames", "MainMenu.Rate")));
    }

    [Fact]
    public void QuitEndsTheInput()
    {
        // Program.Main reads commands from standard input; once Quit is handled, the second line
        // must not run, so Credits stays hidden.
        Console.SetIn(new StringReader("MainMenu.Quit\nMainMenu.ActivateCredits true\n"));
        Program.Main();
        Assert.True(Application.hasQuit);
        Assert.False(Shown("Credits"));
    }

    [Fact]
    public void SoundSwitchesOffAndOn()
    {
        Program.Start();
        Play("MainMenu.SwitchSound true");
        // Passing true turns sound off: volume 0, a saved 0 and the flag false; the tuple compares
        // all three in one assertion.
        Assert.Equal((0f, 0, false), (AudioListener.volume, PlayerPrefs.GetInt("Sound"), Globals.sound));
        Play("MainMenu.SwitchSound false");
        Assert.Equal((1f, 1, true), (AudioListener.volume, PlayerPrefs.GetInt("Sound"), Globals.sound));
    }

    [Fact]
    public void LoadLevelShowsTheLoadingPanelAndBuildsThatLevel()
    {
        Program.Start();
        // LoadLevel is called directly, not through a command. Loading shows at once, but the
        // level is only built after one RunFrame, since LoadSceneAsync just records the pending
        // scene.
        Object.FindObjectOfType<MainMenu>().LoadLevel(3);
        Assert.True(Shown("Loading"));
        Engine.RunFrame();
        Assert.Equal(new Vector3(0, 0, 600), Get("LaunchSite").transform.position);
    }

    [Fact]
    public void LevelIsAssembledFromItsData()
    {
        Level(2);
        Assert.Equal(new Vector3(0, 2, 0), Player.transform.position);
        Assert.Equal(Player.transform.position, Get("CameraRig").transform.position);
        Assert.Equal(new Vector3(0, 0, 550), Get("LaunchSite").transform.position);
        Assert.Equal(new Vector3(0, 0, 1250), GameObject.FindGameObjectWithTag("target").transform.position);
        Assert.Equal(new Vector3(150, 30, 100), Get("Helicopter").transform.position);
        Assert.Equal(18, Object.FindObjectsOfType<Mine>().Length);
        Assert.Equal(94f / 95, Fill("Timer"));
        // A second Level call in the same test rebuilds the scene; level 1's target is expected to
        // carry a SphereCollider.
        Level(1);
        GameObject target = GameObject.FindGameObjectWithTag("target");
        Assert.Equal(new Vector3(0, 3, 1200), target.transform.position);
        Assert.NotNull(target.GetComponent<SphereCollider>());
    }

    [Fact]
    public void TutorialsFreezeTimeUntilHidden()
    {
        // PlayerPrefs was cleared in the constructor and Level does not set FirstTime here, so the
        // basic tutorial shows and time stands still.
        Level(0, firstTime: true);
        Assert.True(Shown("BasicTutorial"));
        Assert.Equal(0, Time.timeScale);
        Play("CrossPlatformScudController.HideTutorial");
        Assert.Equal(1, Time.timeScale);
        ToSite();
        Assert.True(Shown("MissileTutorial") && !Shown("BasicTutorial"));
        // GetInt's default of 1 means the 0 read here was saved during the tutorials.
        Assert.Equal((0f, 0), (Time.timeScale, PlayerPrefs.GetInt("FirstTime", 1)));
        Play("CrossPlatformScudController.HideTutorial");
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void GasTurnAndBrakeDriveTheLauncher()
    {
        Level(0);
        Play("CrossPlatformScudController.VerticalInput 1", "wait 1");
        Assert.InRange(Player.transform.position.z, 4, 6);
        Play("CrossPlatformScudController.TurnLeft true", "wait 1");
        // After one second of turning, a forward.x near -0.5 means about 30 degrees to the left,
        // since sin 30° = 0.5.
        Assert.InRange(Player.transform.forward.x, -0.6f, -0.4f);
        Play("CrossPlatformScudController.TurnLeft false", "CrossPlatformScudController.VerticalInput -1", "wait 3");
        // Three seconds of reverse input must stop the launcher exactly, not just slow it.
        Assert.Equal(Vector3.zero, Player.GetComponent<Rigidbody>().velocity);
    }

    [Fact]
    public void LaunchSiteSwapsTheControlsAndLeavingItBeforeLaunchRestoresThem()
    {
        Level(0);
        ToSite();
        Assert.True(Shown("WeaponControls") && !Shown("MoveControls") && !Shown("Gas") && !Shown("Brake"));
        Assert.Equal(Vector3.zero, Player.GetComponent<Rigidbody>().velocity);
        Assert.False(Object.FindObjectOfType<AutoCam>().enabled);
        // Moves the launcher 30 units back along z, off the site, so that driving on counts as
        // leaving before a launch.
        Player.transform.position -= new Vector3(0, 0, 30);
        Play("CrossPlatformScudController.VerticalInput 1", "wait 1");
        Assert.True(Shown("MoveControls") && Shown("Gas") && Shown("Brake") && !Shown("WeaponControls"));
        Assert.True(Object.FindObjectOfType<AutoCam>().enabled && Player.GetComponent<Rigidbody>().velocity.z > 0);
    }

    [Fact]
    public void LaunchFreesTheMissileAndClearsTheWay()
    {
        Level(1);
        // Level 1's route needs 18 seconds of gas to reach its site.
        Play("CrossPlatformScudController.VerticalInput 1", "wait 18", "CrossPlatformScudController.VerticalInput 0");
        Launch(0.02f);
        // 0.02 seconds after the launch command the animator's Aim parameter must already be above
        // 0.
        Assert.True(Object.FindObjectOfType<Animator>().GetFloat(Animator.StringToHash("Aim")) > 0);
        Play("wait 3.1");
        GameObject missile = Get("Missile");
        // Compared to 3 decimal places.
        Assert.Equal(100, missile.GetComponent<Rigidbody>().velocity.z, 3);
        Assert.True(Get("Camera").GetComponent<MissileWatcherCamera>() && Shown("AfterBurner"));
        // Expects the launch site and the target at the same position once the missile is away.
        Assert.Equal(GameObject.FindGameObjectWithTag("target").transform.position, Get("LaunchSite").transform.position);
        Assert.False(Shown("MoveControls") || Shown("WeaponControls"));
        Play("wait 2.1");
        Assert.Equal(missile.transform.position, Get("CameraRig").transform.position);
        // By 5.2 seconds after launch no Mine component is left in the scene.
        Assert.Empty(Object.FindObjectsOfType<Mine>());
        Play("wait 3");
        Assert.False(Shown("MissileRack"));
    }

    [Fact]
    public void MissileThrustsAfterFiveSecondsAndTakesTheControls()
    {
        Level(0);
        ToSite();
        Launch(8.2f);
        Rigidbody missile = Get("Missile").GetComponent<Rigidbody>();
        // Launch(8.2f): 8.2 seconds after launch the missile's speed is expected to be 90.
        Assert.Equal(90, missile.velocity.magnitude, 3);
        Assert.True(Shown("MoveControls") && Shown("PitchUp") && Shown("PitchDown") && !Shown("Gas") && !Shown("Brake"));
        Play("CrossPlatformScudController.TurnRight true", "CrossPlatformScudController.VerticalInput 1", "wait 1");
        Assert.True(missile.transform.forward.x > 0.05f && missile.transform.forward.y > 0.05f);
        // InverseTransformPoint puts the target in the missile's own space, and Atan2(x, z) is its
        // bearing right of straight ahead. The compass is expected rolled by minus that bearing;
        // for a target 90° to the right, Euler(0, 0, -90).z is sin(-45°), about -0.707. Only that
        // quaternion component is compared, to 3 places.
        Vector3 target = missile.transform.InverseTransformPoint(GameObject.FindGameObjectWithTag("target").transform.position);
        Assert.Equal(Quaternion.Euler(0, 0, -Mathf.Atan2(target.x, target.z) * Mathf.Rad2Deg).z, Get("Compass").transform.rotation.z, 3);
    }

    [Fact]
    public void HittingTheTargetSucceedsAndAnythingElseSolidFails()
    {
        Level(0);
        ToSite();
        Launch(11);
        // Launch(11) is long enough to reach the target: at impact the explosion shows and the
        // target is gone, but the success menu comes only after two more seconds.
        Assert.True(Shown("Explosion") && !Shown("SuccessMenu") && !GameObject.FindGameObjectWithTag("target"));
        Play("wait 2");
        Assert.True(Shown("SuccessMenu") && Shown("NextLevel"));
        // Winning level 0 freezes time and saves LevelsComplete as 1.
        Assert.Equal((0f, 1), (Time.timeScale, PlayerPrefs.GetInt("LevelsComplete")));

        Level(0);
        ToSite();
        Launch(8.2f);
        // A 10-unit wall 30 units ahead of the missile on z; the missile has a rigidbody, so the
        // pair is checked even though the wall has none.
        Wall(Get("Missile").transform.position + new Vector3(0, 0, 30), 10);
        Play("wait 1");
        Assert.True(Shown("Explosion") && !Shown("Missile"));
        Play("wait 2");
        Assert.True(Shown("FailMenu") && !Shown("SuccessMenu"));
    }

    [Fact]
    public void CompassPointsToTheLaunchSite()
    {
        Level(0);
        Play("CrossPlatformScudController.TurnRight true", "wait 1");
        // One second of turning right is expected to roll the compass 30°, whose quaternion z is
        // sin(15°), about 0.259, compared to 2 places.
        Assert.Equal(Quaternion.Euler(0, 0, 30).z, Get("Compass").transform.rotation.z, 2);
    }

    [Fact]
    public void MineWoundsTheLauncherAndIgnoresTriggers()
    {
        Level(1);
        Play("wait 0.6");
        Mine mine = Object.FindObjectOfType<Mine>();
        Vector3 place = mine.transform.position;
        // A trigger with a rigidbody set on the mine: the mine must survive it, so only a solid
        // body sets it off.
        var probe = new GameObject();
        probe.AddComponent<Rigidbody>();
        probe.AddComponent<SphereCollider>().isTrigger = true;
        probe.transform.position = place;
        Play("wait 0.1");
        Assert.True(mine);
        Player.transform.position = place;
        Play("wait 0.02");
        // !mine relies on the engine's Object truth test, which is false once the mine has been
        // destroyed.
        Assert.True(!mine && Player.GetComponent<Rigidbody>().velocity.y > 0 && Fill("Health") < 1);
        Assert.Equal(place, Get("Explosion").transform.position);
    }

    [Fact]
    public void HelicopterFacesThePlayerAndFiresAtItsRateWhenTheLineIsClear()
    {
        Level(1);
        Play("wait 0.1");
        Transform helicopter = Get("Helicopter").transform;
        Assert.True(Vector3.Dot(helicopter.forward, (Player.transform.position - helicopter.position).normalized) > 0.95f);
        // A 10-unit wall halfway between helicopter and launcher blocks the line, so for 6 seconds
        // no shot may appear.
        GameObject wall = Wall(Vector3.Lerp(helicopter.position, Player.transform.position, 0.5f), 10);
        Play("wait 6");
        Assert.Equal(0, Count("HelicopterMissile"));
        Object.Destroy(wall);
        Play("wait 0.1");
        Rigidbody shot = Get("HelicopterMissile").GetComponent<Rigidbody>();
        Assert.True(Vector3.Dot(shot.velocity.normalized, (Player.transform.position - shot.transform.position).normalized) > 0.99f);
        // The first shot comes within 0.1 seconds of the wall going. At 4.8 to 4.9 seconds after
        // it there is still one shot, and at 5.1 to 5.2 seconds there are two, which bounds the
        // firing interval.
        Play("wait 4.8");
        Assert.Equal(1, Count("HelicopterMissile"));
        Play("wait 0.3");
        Assert.Equal(2, Count("HelicopterMissile"));
    }

    [Fact]
    public void LauncherHealthTakesHitsHalfASecondApartUntilDeath()
    {
        Level(0);
        Play("wait 0.6");
        ScudHealth health = Player.GetComponent<ScudHealth>();
        float left = 100;
        health.OnDamage.AddListener(v => left = v);
        // Two hits in the same instant: only the first counts, leaving 90, and the audio pitch is
        // expected at 2.
        health.Damage(10);
        health.Damage(10);
        Assert.Equal((90f, 2f), (left, Player.GetComponent<AudioSource>().pitch));
        // A wall with a rigidbody at z = 10 and a static one at z = 30 both lie on the route
        // ahead; three seconds of driving into them should leave health between 40 and 70.
        Wall(new Vector3(0, 2, 10), 2, rigidbody: true);
        Wall(new Vector3(0, 2, 30), 2);
        Play("CrossPlatformScudController.VerticalInput 1", "wait 3");
        Assert.InRange(left, 40, 70);
        Play("wait 0.5");
        // Damage(100) kills. The later Damage(10) must not change the reported health, the pitch
        // is expected at 0.8, and the Cab must have moved off its local position (0, 0, 3).
        health.Damage(100);
        float dead = left;
        Play("wait 1");
        health.Damage(10);
        Assert.Equal((dead, 0.8f), (left, Player.GetComponent<AudioSource>().pitch));
        Assert.NotEqual(new Vector3(0, 0, 3), Get("Cab").transform.localPosition);
        Play("wait 1.1");
        Assert.True(Shown("FailMenu"));
    }

    [Fact]
    public void HealthPieEasesToTheHealthLeft()
    {
        Level(0);
        Play("wait 0.6");
        Player.GetComponent<ScudHealth>().Damage(25);
        Play("wait 1");
        // After one second the pie is still easing down from 1; after five more it rests at 0.75
        // to 2 places, the 75 of 100 health left.
        Assert.InRange(Fill("Health"), 0.76f, 0.95f);
        Play("wait 5");
        Assert.Equal(0.75f, Fill("Health"), 2);
    }

    [Fact]
    public void TimerRunsOutIntoTheFailMenu()
    {
        Level(0);
        Play("wait 58.9");
        // Just before the time runs out the timer must read exactly 1/60; 2.2 seconds later it has
        // run out into the fail menu with time frozen.
        Assert.Equal(1f / 60, Fill("Timer"));
        Play("wait 2.2");
        Assert.True(Shown("FailMenu") && !Shown("InGameMenu"));
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void ExplosionsAreReusedFromThePool()
    {
        Level(0);
        BombPool.instance.DropBomb(Vector3.zero, Quaternion.identity);
        BombPool.instance.DropBomb(Vector3.one, Quaternion.identity);
        // Two drops give two active explosions; after 3.1 seconds both are switched off, and a
        // third drop shows one.
        Assert.Equal(2, Count("Explosion"));
        Play("wait 3.1");
        Assert.Equal(0, Count("Explosion"));
        BombPool.instance.DropBomb(Vector3.up, Quaternion.identity);
        Assert.Equal(1, Count("Explosion"));
        // Engine.objects also holds the inactive explosions, and the count expected over all of
        // them is three.
        Assert.Equal(3, Engine.objects.Count(g => g.name == "Explosion"));
    }

    [Fact]
    public void PauseFreezesAndResumes()
    {
        Level(0);
        Play("InGameMenus.PauseGame true");
        Assert.True(Shown("PauseMenu") && !Shown("InGameMenu") && Time.timeScale == 0);
        Play("InGameMenus.PauseGame false");
        Assert.True(Shown("InGameMenu") && !Shown("PauseMenu") && Time.timeScale == 1);
    }

    [Fact]
    public void RestartNextLevelUpToTenAndExitToMain()
    {
        Level(9);
        Play("InGameMenus.NextLevel");
        Assert.Equal(new Vector3(0, 0, 950), Get("LaunchSite").transform.position);
        // Starts the success coroutine by name, as if level 10 had been won; after 2.1 seconds the
        // menu must show without its NextLevel button.
        Object.FindObjectOfType<InGameMenus>().StartCoroutine("ShowSuccessMenu");
        Play("wait 2.1");
        Assert.True(Shown("SuccessMenu") && !Shown("NextLevel"));
        Play("InGameMenus.NextLevel");
        // NextLevel from level 10 is expected to leave levelToLoad at 10 and unfreeze time.
        Assert.Equal((10, 1f), (Globals.levelToLoad, Time.timeScale));
        Play("CrossPlatformScudController.VerticalInput 1", "wait 1", "CrossPlatformScudController.VerticalInput 0", "InGameMenus.RestartLevel");
        // RestartLevel puts the launcher back at its start, (0, 2, 0).
        Assert.Equal(new Vector3(0, 2, 0), Player.transform.position);
        Play("InGameMenus.ExitToMain");
        Assert.True(Shown("MainPanel"));
    }

    [Fact]
    public void InterstitialIsAskedForOnPauseSuccessAndFailure()
    {
        Level(0);
        string output = Output(() =>
        {
            Play("InGameMenus.PauseGame true", "InGameMenus.PauseGame false");
            ToSite();
            Launch(11);
            Player.GetComponent<ScudHealth>().Damage(100);
        });
        // Splitting on the phrase gives one more piece than it has matches, so 3 means one request
        // each for pause, success and failure.
        Assert.Equal(3, output.Split("Ad: interstitial").Length - 1);
    }
}
