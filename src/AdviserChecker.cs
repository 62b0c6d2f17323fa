/*
 * Polls the AdvisorScript on the same GameObject every five seconds and makes the tip buttons
 * blink while it has advice. The coroutine sets the hasAdvise flag, and Update blinks the buttons
 * from it each frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.ootii.Messages;
public class AdviserChecker : MonoBehaviour {
    public bool checkIfcanServe;
    public bool hasAdvise;
    public GameObject[] TipBtn;
	public Color origColor;
    public Color blinkColor;
	void Start () {
        hasAdvise = false;
        StartCoroutine(OnCheckingStatus5Gen());
	}

    IEnumerator OnCheckingStatus5Gen()
    {
        // The loop runs only if checkIfcanServe is already true, because Start never sets it.
        while (checkIfcanServe) {
            if (gameObject.GetComponent<AdvisorScript>().OnCheckCanAdvise())
            {
                hasAdvise = true;
            }
            else
            {
                // When there is no advice, Update stops recolouring the buttons, so they are reset
                // here.
                for (int btnCount = 0; btnCount < TipBtn.Length; btnCount++)
                {
                    TipBtn[btnCount].GetComponent<UnityEngine.UI.Image>().color = origColor;
                }
                hasAdvise = false;
            }
 

            yield return new WaitForSeconds(5f);
            yield return checkIfcanServe;

        }
    }
	void Update () {
        if (hasAdvise) {
			for (int btnCount = 0; btnCount < TipBtn.Length; btnCount++)
			{
				// PingPong over Time.time blinks on a two-second cycle; at 0.5 s or 1.5 s the
				// colour is halfway between origColor and blinkColor.
				TipBtn[btnCount].GetComponent<UnityEngine.UI.Image>().color = Color.Lerp(origColor,blinkColor, Mathf.PingPong(Time.time, 1f)) ;
			}
			
		}
	}
}
