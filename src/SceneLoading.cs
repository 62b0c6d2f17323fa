/*
 * Shows either the landscape or the portrait layout root by device orientation, at start and on
 * each "OnStartChangeScene" message. For three seconds after enabling, Update also follows
 * rotation live; then the coroutine sets splashRemoved and hides both roots.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.ootii.Messages;

public class SceneLoading : MonoBehaviour
{
    public GameObject portrat;
    public GameObject landScape;
    /// <summary>
    /// These flags make Update switch the layout once per change of orientation rather than every
    /// frame.
    /// </summary>
    private bool portraitcheck;
    private bool landscapecheck;
    private bool splashRemoved;
    void OnEnable()
    {
        splashRemoved = false;
        StartCoroutine(OnRemoveSplashScreen());
        MessageDispatcher.AddListener("OnStartChangeScene", OnExitScene, true);
    }

    void OnDisable()
    {
        MessageDispatcher.RemoveListener("OnStartChangeScene", OnExitScene, true);

    }
    private void OnExitScene(IMessage rMessage)
    {
        // This also runs after the splash has hidden both roots, so a scene change brings one
        // layout back.
        OnShowScreen();
    }
    void Start()
    {
        splashRemoved = false;
        OnShowScreen();
    }
    void OnShowScreen()
    {
        // Only the four upright orientations are tested here; face-up, face-down or unknown
        // readings fall through to the screen-shape test.
        if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft || Input.deviceOrientation == DeviceOrientation.LandscapeRight)
        {
            landScape.SetActive(true);
            portrat.SetActive(false);
        }
        else if (Input.deviceOrientation == DeviceOrientation.Portrait || Input.deviceOrientation == DeviceOrientation.PortraitUpsideDown)
        {
            landScape.SetActive(false);
            portrat.SetActive(true);
        }
        else
        {
            // The test is strict: a 1920 by 1080 screen picks landscape, while a square screen
            // picks portrait.
            if (Screen.width > Screen.height)
            {
                landScape.SetActive(true);
                portrat.SetActive(false);
            }
            else
            {
                landScape.SetActive(false);
                portrat.SetActive(true);
            }
        }
    
    }
    // Update is called once per frame
    void Update()
    {
        // Once the coroutine sets splashRemoved, rotation is ignored until OnEnable or Start
        // clears it again.
        if (!splashRemoved)
        {
            if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft || Input.deviceOrientation == DeviceOrientation.LandscapeRight)
            {
                if (!landscapecheck)
                {
                    landscapecheck = true;
                    portraitcheck = false;
                    landScape.SetActive(true);
                    portrat.SetActive(false);
                }
            }
            // Unlike OnShowScreen, face-up and face-down count as portrait here, so laying the
            // device flat during the splash shows the portrait layout.
            if (Input.deviceOrientation == DeviceOrientation.Portrait || Input.deviceOrientation == DeviceOrientation.PortraitUpsideDown
                || Input.deviceOrientation == DeviceOrientation.FaceDown || Input.deviceOrientation == DeviceOrientation.FaceUp)
            {
                if (!portraitcheck)
                {
                    portraitcheck = true;
                    landscapecheck = false;
                    landScape.SetActive(false);
                    portrat.SetActive(true);
                }
            }

        }
    }
    /// <summary>
    /// Sets splashRemoved before hiding so Update cannot turn a layout back on afterwards.
    /// </summary>
    IEnumerator OnRemoveSplashScreen()
    {
        yield return new WaitForSeconds(3);
        splashRemoved = true;
        landScape.SetActive(false);
        portrat.SetActive(false);
    }
}
