/*
 * Animates a radial health image toward each value sent by ScudHealth's damage event, scaling
 * 0–100 to a 0–1 fill.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HealthUI : MonoBehaviour {

    Image healthPi;
    Coroutine healthPiLerper;
	// Use this for initialization
	void Start () {
        healthPi = GetComponent<Image>();
        FindObjectOfType<ScudHealth>().OnDamage.AddListener(Damage);

	}

    private void Damage(float val)
    {
        val *= 0.01f;
        // Stops any running animation first, so only one coroutine writes the fill amount.
        if (healthPiLerper != null)
        {
            StopCoroutine(healthPiLerper);
        }
        healthPiLerper = StartCoroutine("LerpHealthPi", val);
    }

    IEnumerator LerpHealthPi(float val)
    {
        while(healthPi.fillAmount != val)
        {
            // Lerping by deltaTime closes a fraction of the remaining gap each frame, so the fill
            // eases toward the target.
            healthPi.fillAmount = Mathf.Lerp(healthPi.fillAmount, val , Time.deltaTime);
            yield return null;
        }
    }

	// Update is called once per frame
	void Update () {
		
	}
}
