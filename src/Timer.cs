/*
 * Counts down once per second, shrinking the Image fill from full to empty, and shows the failure
 * menu when time runs out.
 */
using UnityEngine;
using UnityEngine.UI;

public class Timer : MonoBehaviour {

	int totalTime = 30;
	int currTime;
	Image myTimePi;
	
	void Start () {
		myTimePi = GetComponent<Image>();
		currTime = totalTime;
		InvokeRepeating("CountDown", 0, 1f);
	}

	public void SetTimer(int totalTime){
		this.totalTime = totalTime;
		currTime = totalTime;
	}
	
	void CountDown(){
		currTime--;
		myTimePi.fillAmount = (float)currTime/totalTime;
		if(currTime<= 0){
			CancelInvoke("CountDown");
			FindObjectOfType<InGameMenus>().StartCoroutine("ShowFailedMenu");
		}
	} 
}
