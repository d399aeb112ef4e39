/*
 * On-screen controls for the car and the missile. Button presses feed the CrossPlatformInput
 * "Horizontal" and "Vertical" axes and a virtual "Fire" button. The control panels swap when the
 * player enters or leaves the launch site and once the missile is airborne. The "FirstTime"
 * PlayerPrefs key drives two tutorial images that pause play with timeScale 0 until HideTutorial
 * resumes it. The basic tutorial shows on each start while the key is 1; entering the launch site
 * clears the key and shows the missile tutorial.
 */
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput {
    public class CrossPlatformScudController : MonoBehaviour
    {

        private bool LeftPressed;
        private bool rightPressed;

        CrossPlatformInputManager.VirtualButton launchButton;

        public GameObject moveControls;
        public GameObject GasImage;
        public GameObject BrakeImage;
        public GameObject WeaponControls;
        public GameObject PitchUpImage;
        public GameObject PitchDownImage;

        public GameObject BasicTutorialImg;
        public GameObject MissileTutorialImg;


        private void Start()
        {
            LaunchSite launchsite = FindObjectOfType<LaunchSite>();
            launchsite.readyToLaunch.AddListener(OnEnterLaunchSite);
            launchsite.notreadyToLaunch.AddListener(OnExitLaunchSite);


           PitchUpImage.SetActive(false);
           PitchDownImage.SetActive(false);
           MissileTutorialImg.SetActive(false);

            if(PlayerPrefs.GetInt("FirstTime" , 1) == 1)
            {
                BasicTutorialImg.SetActive(true);
                Time.timeScale = 0.0f;
            }
            else
            {
                BasicTutorialImg.SetActive(false);
            }

        }

        private void OnEnable()
        {
            // Any existing "Fire" button is unregistered first, so a fresh one can be registered
            // under the same name when this is enabled again or the scene reloads.
            if (CrossPlatformInputManager.ButtonExists("Fire"))
            {
                CrossPlatformInputManager.UnRegisterVirtualButton("Fire");
            }

            launchButton = new CrossPlatformInputManager.VirtualButton("Fire");
            CrossPlatformInputManager.RegisterVirtualButton(launchButton);


        }

        private void OnDisable()
        {

        }

        // Update is called once per frame
        void Update()
        {
            // Right alone gives 1, left alone -1, and both or neither give 0.
            CrossPlatformInputManager.SetAxis("Horizontal", (rightPressed ? 1 : 0) - (LeftPressed ? 1 : 0));
        }

        public void VerticalInput(float dir)
        {
                // Vertical steering is passed on as the "Vertical" axis, which the car and the missile read.
                CrossPlatformInputManager.SetAxis("Vertical", dir);
        }

        public void TurnRight(bool rightPressed)
        {
            this.rightPressed = rightPressed;
        }

        public void TurnLeft(bool LeftPressed)
        {
            this.LeftPressed = LeftPressed;
        }

        public void LaunchMissile()
        {
            WeaponControls.SetActive(false);
            launchButton.Pressed();
        }

        public void OnEnterLaunchSite()
        {
            if (PlayerPrefs.GetInt("FirstTime", 1) == 1)
            {
                PlayerPrefs.SetInt("FirstTime", 0);
                MissileTutorialImg.SetActive(true);
                Time.timeScale = 0.0f;
            }
            

            moveControls.SetActive(false);
            GasImage.SetActive(false);
            BrakeImage.SetActive(false);

            WeaponControls.SetActive(true);
        }

        public void OnExitLaunchSite()
        {
            // Returns early when the weapon panel is already hidden, e.g. after LaunchMissile, so
            // leaving the trigger after a launch does not bring back the driving controls.
            if (!WeaponControls.activeInHierarchy)
                return;


            WeaponControls.SetActive(false);
            GasImage.SetActive(true);
            BrakeImage.SetActive(true);
            moveControls.SetActive(true);
        }

        public void OnMisileAirborne()
        {
            // Called by Compass after launch: shows the steering and pitch buttons but keeps gas
            // and brake hidden.
            moveControls.SetActive(true);
            GasImage.SetActive(false);
            BrakeImage.SetActive(false);
            PitchDownImage.SetActive(true);
            PitchUpImage.SetActive(true);
        }

        public void HideTutorial()
        {
            // Both tutorials share this dismiss path, which hides both images and restores normal
            // time.
            MissileTutorialImg.SetActive(false);
            BasicTutorialImg.SetActive(false);
            Time.timeScale = 1.0f; 

        }

    }
}
