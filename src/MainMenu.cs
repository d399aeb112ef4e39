/*
 * Runs the main menu. It toggles panels, opens store links and saves the sound setting. Before
 * loading scene 1 it sets Globals.levelToLoad, and it unlocks level buttons from the saved
 * "LevelsComplete" value.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour {

    [SerializeField]
    GameObject mainMenuGO;
    [SerializeField]
    GameObject LevelSelection;
    [SerializeField]
    GameObject Credits;
    [SerializeField]
    GameObject LoadingScreen;
    [SerializeField]
    string moregamesLink;
    [SerializeField]
    string thisGameLink;

    public Button[] LevelBtns;

    // Use this for initialization
    void Start () {
        for (int i = 0; i < LevelBtns.Length; i++)
        {
            LevelBtns[i].interactable = false;
        }

        // All buttons are locked first, then indices 0 through the saved value are unlocked,
        // capped at the array length; e.g. a saved 3 unlocks buttons 0 to 3.
        for (int Lvl = PlayerPrefs.GetInt("LevelsComplete",0), i = 0; i <= Lvl && i < LevelBtns.Length; i++)
        {
            LevelBtns[i].interactable = true;
        }
    }
	
    public void ActivateLevelScreen(bool activate)
    {
        LevelSelection.SetActive(activate);
        mainMenuGO.SetActive(!activate);
    }

    public void ActivateCredits(bool activate)
    {
        Credits.SetActive(activate);
        mainMenuGO.SetActive(!activate);
    }

    public void MoreGames()
    {
        Application.OpenURL(moregamesLink);
    }

    public void Rate()
    {
        Application.OpenURL(thisGameLink);
    }

    public void Quit()
    {
        Application.Quit();
    }

    public void LoadLevel(int i)
    {
        Globals.levelToLoad = i;

        LoadingScreen.SetActive(true);
        LevelSelection.SetActive(false);

        SceneManager.LoadSceneAsync(1);
    }

    public void SwitchSound(bool state)
    {
        // true means sound off: volume 0, 0 saved under "Sound", and Globals.sound false; false
        // does the reverse.
        int s = state ? 0 : 1;

        AudioListener.volume = s;

        PlayerPrefs.SetInt("Sound", s );

        Globals.sound = !state;
    }
}
