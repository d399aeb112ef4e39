/*
 * Switches between the HUD and the pause, success and fail panels. It sets Time.timeScale to 0
 * while a panel is shown and resets it to 1 before any scene load. The success and fail screens
 * are coroutines, so callers must start them with StartCoroutine; each shows an interstitial,
 * waits two seconds of scaled time, then freezes play. Progress is kept in the PlayerPrefs key
 * "LevelsComplete" and in Globals.levelToLoad, which LevelMaker reads when building the level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class InGameMenus : MonoBehaviour {

    [SerializeField]
    GameObject InGameMenu;
    [SerializeField]
    GameObject PauseMenu;
    [SerializeField]
    GameObject SuccessMenu;
    [SerializeField]
    GameObject FailMenu;

    [SerializeField]
    GameObject NextLvlBtn;

    // Use this for initialization
    void Start () {
        PauseMenu.SetActive(false);
        SuccessMenu.SetActive(false);
        FailMenu.SetActive(false);
	}
	
    public void PauseGame(bool pause)
    {
        if(pause)
        {
            AdHandler.singleton.ShowInterstitial();
        }

        Time.timeScale = pause ? 0 : 1;
        PauseMenu.SetActive(pause);
        InGameMenu.SetActive(!pause);
    }

    public void ExitToMain()
    {
        Time.timeScale = 1;
        SceneManager.LoadSceneAsync(0);
    }

    public void RestartLevel()
    {
        Time.timeScale = 1;
        SceneManager.LoadSceneAsync(1);
    }

    public void NextLevel()
    {
        Time.timeScale = 1;
        // The clamp keeps the index between 0 and 10.
        Globals.levelToLoad = Mathf.Clamp(Globals.levelToLoad + 1 , 0 , 10);
        SceneManager.LoadSceneAsync(1);
    }

	public IEnumerator ShowSuccessMenu () {
        AdHandler.singleton.ShowInterstitial();

        yield return new WaitForSeconds(2.0f);
        

        Time.timeScale = 0;
        InGameMenu.SetActive(false);
        SuccessMenu.SetActive(true);
        
        // Saves the next level as unlocked only if that raises the stored value; e.g. finishing
        // level 3 saves 4 unless 4 or more is already saved.
        if (PlayerPrefs.GetInt("LevelsComplete" , 0) < Globals.levelToLoad +1)
        {
            PlayerPrefs.SetInt("LevelsComplete", Globals.levelToLoad + 1);
        }

        // A level above 9 is level 10, the highest the clamp allows, so the next-level button is
        // hidden.
        if(Globals.levelToLoad > 9)
        {
            NextLvlBtn.SetActive(false);
        }
    }

    public IEnumerator ShowFailedMenu()
    {
        AdHandler.singleton.ShowInterstitial();

        yield return new WaitForSeconds(2.0f);

        Time.timeScale = 0;
        InGameMenu.SetActive(false);
        FailMenu.SetActive(true);
    }
}
