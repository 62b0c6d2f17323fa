/*
 * Animates a parallax walking scene in a landscape and a portrait copy. While the OnStartAnimation
 * flag is set by "OnStartAnimWalk" (and cleared by "OnStopAnimation" or on enable), the ground and
 * building of the current layout rotate about Z at their own speeds. Clouds, an airplane and a UFO
 * drift sideways and wrap around every frame whenever that layout's airplane is active, walking or
 * not, and the UFO also bobs. The current layout comes from device orientation, or from screen
 * aspect when the orientation is flat or unknown, and each change mid-walk replays Walk on the
 * now-active characters.
 */
using UnityEngine;
using com.ootii.Messages;

public class GroundScriptParallax : MonoBehaviour
{
    //Landscape View
    public Animator[] char_;
    public GameObject groundObjLandscape;
    public GameObject[] CloudsLandscape;
    public GameObject UfoLandscape;
    public GameObject builingLandscape;
    public GameObject airplaneLandscape;

    //Portrait View
    public GameObject groundObjPort;
    public GameObject[] CloudsPort;
    public GameObject UfoPort;
    public GameObject builingPortrait;
    public GameObject airplanePortrait;

    public float RoadSpeed;
    public float CloudSpeed;
    public float buildingSpeed;
    public float UfoSpeed;
    public float airplaneSpeed;

    /// <summary>
    /// Base heights of each UFO, captured in Start; the bob is added on top of them.
    /// </summary>
    private float UfoLandY, UfoPortY;
    /// <summary>
    /// Bob height for both UFOs, in local units.
    /// </summary>
    public float pingpong;

    public bool OnStartAnimation;   //Check if animation is playing

    /// <summary>
    /// Exactly one is true at a time: every assignment sets one and clears the other, so only one
    /// layout's ground rotates.
    /// </summary>
    private bool portraitcheck, landscapecheck;

    private float[] groundPosXLand;
    private float[] groundPosXPort;
    private float[] buildingPosXLand;
    private float[] buildingPosXPort;

    private void Start()
    {
        for (int i = 0; i < char_.Length; i++)
        {
            if (char_[i].gameObject.activeInHierarchy)
            {
                char_[i].Play("Stop");
            }
        }

        landscapecheck = true;
        portraitcheck = false;
        UfoLandY = UfoLandscape.transform.localPosition.y;
        UfoPortY = UfoPort.transform.localPosition.y;

        if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft ||
            Input.deviceOrientation == DeviceOrientation.LandscapeRight)
        {
            landscapecheck = true;
            portraitcheck = false;
        }
        else if (Input.deviceOrientation == DeviceOrientation.Portrait ||
            Input.deviceOrientation == DeviceOrientation.PortraitUpsideDown)
        {
            portraitcheck = true;
            landscapecheck = false;
        }
        else
        {
            // A flat or unknown orientation falls back to aspect; a square screen counts as
            // portrait.
            if (Screen.width > Screen.height)
            {
                landscapecheck = true;
                portraitcheck = false;
            }
            else
            {
                portraitcheck = true;
                landscapecheck = false;
            }
        }
    }

    private void OnEnable()
    {
        // Rotation waits for the next walk message after each enable; the sky objects keep moving
        // regardless.
        OnStartAnimation = false;

        MessageDispatcher.AddListener("OnStartAnimWalk", OnStartAnimWalk, true);
        MessageDispatcher.AddListener("OnStopAnimation", OnStopAnimation, true);
    }

    private void OnDisable()
    {
        MessageDispatcher.RemoveListener("OnStartAnimWalk", OnStartAnimWalk, true);
        MessageDispatcher.RemoveListener("OnStopAnimation", OnStopAnimation, true);
    }

    private void OnStartAnimWalk(IMessage rMessage)
    {
        OnStartAnimation = true;

        for (int i = 0; i < char_.Length; i++)
        {
            if (char_[i].gameObject.activeInHierarchy)
            {
                char_[i].Play("Walk");
            }
        }

        OnCheckCharacter();
    }

    private void OnStopAnimation(IMessage rMessage)
    {
        OnStartAnimation = false;

        for(int i = 0; i < char_.Length; i ++)
        {
            if(char_[i].gameObject.activeInHierarchy)
            {
                char_[i].Play("Stop");
            }
        }

        OnCheckCharacter();
    }

    /// <summary>
    /// Replays Walk on currently active characters, letting ones shown by a layout switch pick up
    /// the walk; does nothing while stopped.
    /// </summary>
    private void OnCheckCharacter()
    {
        if (OnStartAnimation)
        {
            for (int i = 0; i < char_.Length; i++)
            {
                if (char_[i].gameObject.activeInHierarchy)
                {
                    char_[i].Play("Walk");
                }
            }
        }
    }

    private void Update()
    {
        // The screen width is the horizontal reset offset for the sky objects.
        float screenWidth = Screen.width;
        if (OnStartAnimation)
        {
            //Landscape Only
            if ((Input.deviceOrientation == DeviceOrientation.LandscapeLeft ||
                Input.deviceOrientation == DeviceOrientation.LandscapeRight) && !landscapecheck)
            {
                OnCheckCharacter();
                landscapecheck = true;
                portraitcheck = false;
            }
            //Portrait Only
            else if ((Input.deviceOrientation == DeviceOrientation.Portrait ||
                Input.deviceOrientation == DeviceOrientation.PortraitUpsideDown) && !portraitcheck)
            {
                OnCheckCharacter();
                portraitcheck = true;
                landscapecheck = false;
            }
            else
            {
                // Also reached when the device orientation already matches its flag, so screen
                // aspect is then checked too; a square screen changes nothing.
                if (Screen.width > Screen.height)
                {
                    if (!landscapecheck)
                    {
                        OnCheckCharacter();
                        landscapecheck = true;
                        portraitcheck = false;
                    }
                }
                else if (Screen.width < Screen.height)
                {
                    if (!portraitcheck)
                    {
                        OnCheckCharacter();
                        portraitcheck = true;
                        landscapecheck = false;
                    }
                }
            }

            if (landscapecheck)
            {
                // Ground and building turn about local Z at their own speeds in degrees per
                // second.
                groundObjLandscape.transform.Rotate(new Vector3(0, 0, 1) * Time.deltaTime * RoadSpeed);
                builingLandscape.transform.Rotate(new Vector3(0, 0, 1) * Time.deltaTime * buildingSpeed);
            }
            if (portraitcheck)
            {
                groundObjPort.transform.Rotate(new Vector3(0, 0, 1) * Time.deltaTime * RoadSpeed);
                builingPortrait.transform.Rotate(new Vector3(0, 0, 1) * Time.deltaTime * buildingSpeed);
            }
        }

        
        // The landscape airplane being active gates every landscape sky object, clouds and UFO
        // included.
        if (airplaneLandscape.activeInHierarchy)
        {
            //LANDSCAPE CLOUDS
            for (int i = 0; i < CloudsLandscape.Length; i++)
            {
                // A cloud wraps once its x is at most 40 minus the screen width, jumping to x =
                // screenWidth; with a 1080-wide screen it resets at -1040 and reappears at 1080,
                // which repeats only when CloudSpeed is negative.
                if (screenWidth + CloudsLandscape[i].transform.localPosition.x <= 40f)
                {
                    CloudsLandscape[i].transform.localPosition = new Vector3(screenWidth, CloudsLandscape[i].transform.localPosition.y, CloudsLandscape[i].transform.localPosition.z);
                }
            }
            // Movement follows the wrap pass, so a reset cloud advances in the same frame.
            for (int i = 0; i < CloudsLandscape.Length; i++)
            {
                CloudsLandscape[i].transform.localPosition = new Vector3(Time.deltaTime * CloudSpeed + CloudsLandscape[i].transform.localPosition.x,
                CloudsLandscape[i].transform.localPosition.y, CloudsLandscape[i].transform.localPosition.z);
            }

            //LANDSCAPE AIRPLANE
            if (screenWidth + airplaneLandscape.transform.localPosition.x >= 2200)
            {
                // The airplane resets once screenWidth plus its x reaches 2200; on a 1920-wide
                // screen that is x = 280, and it jumps back to -2200.
                airplaneLandscape.transform.localPosition = new Vector3(-2200, airplaneLandscape.transform.localPosition.y, airplaneLandscape.transform.localPosition.z);
            }
            // Moves at airplaneSpeed units per second; positive speed carries it right toward the
            // reset point.
            airplaneLandscape.transform.localPosition = new Vector3(Time.deltaTime * airplaneSpeed + airplaneLandscape.transform.localPosition.x,
                airplaneLandscape.transform.localPosition.y, airplaneLandscape.transform.localPosition.z);


            //LANDSCAPE UFO
            if (screenWidth + UfoLandscape.transform.localPosition.x >= 2200)
            {
                // The UFO wraps on the same 2200 threshold as the landscape airplane.
                UfoLandscape.transform.localPosition = new Vector3(-2200,
                    UfoLandscape.transform.localPosition.y, UfoLandscape.transform.localPosition.z);
            }
            // UfoSpeed sets both this drift and the bob rate below; y is rewritten each frame from
            // UfoLandY, so it does not accumulate.
            UfoLandscape.transform.localPosition = new Vector3(Time.deltaTime * UfoSpeed + UfoLandscape.transform.localPosition.x,
                UfoLandscape.transform.localPosition.y, UfoLandscape.transform.localPosition.z);
            // The bob goes from 0 to pingpong above the start height, at a rate of UfoSpeed.
            UfoLandscape.transform.localPosition = new Vector3(UfoLandscape.transform.localPosition.x, Mathf.PingPong(Time.time * UfoSpeed, pingpong) + UfoLandY, UfoLandscape.transform.localPosition.z);
        }
        


        //PORTRAIT VIEW
        if (airplanePortrait.activeInHierarchy)
        {
            //PORTRAIT CLOUDS
            for (int i = 0; i < CloudsPort.Length; i++)
            {
                // Portrait clouds use the same 40-unit wrap rule and the same screenWidth, in the
                // portrait object's local space.
                if (screenWidth + CloudsPort[i].transform.localPosition.x <= 40f)
                {
                    CloudsPort[i].transform.localPosition = new Vector3(screenWidth, CloudsPort[i].transform.localPosition.y, CloudsPort[i].transform.localPosition.z);
                }
            }
            for (int i = 0; i < CloudsPort.Length; i++)
            {
                CloudsPort[i].transform.localPosition = new Vector3(Time.deltaTime * CloudSpeed + CloudsPort[i].transform.localPosition.x,
                CloudsPort[i].transform.localPosition.y, CloudsPort[i].transform.localPosition.z);
            }


            //AIRPLANE
            if (screenWidth + airplanePortrait.transform.localPosition.x >= 1400)
            {
                // Portrait wraps use 1400 instead of 2200: on a 1080-wide screen the airplane
                // resets at x = 320, back to -1400.
                airplanePortrait.transform.localPosition = new Vector3(-1400, airplanePortrait.transform.localPosition.y, airplanePortrait.transform.localPosition.z);
            }
            airplanePortrait.transform.localPosition = new Vector3(Time.deltaTime * airplaneSpeed + airplanePortrait.transform.localPosition.x,
                airplanePortrait.transform.localPosition.y, airplanePortrait.transform.localPosition.z);


            //PORTRAIT UFO
            if (screenWidth + UfoPort.transform.localPosition.x >= 1400)
            {
                // Same 1400 threshold as the portrait airplane.
                UfoPort.transform.localPosition = new Vector3(-1400,
                    UfoPort.transform.localPosition.y, UfoPort.transform.localPosition.z);
            }
            UfoPort.transform.localPosition = new Vector3(Time.deltaTime * UfoSpeed + UfoPort.transform.localPosition.x,
                UfoPort.transform.localPosition.y, UfoPort.transform.localPosition.z);
            // With UfoSpeed 20 and pingpong 30, the offset is 20 at 1 s and PingPong(40, 30) gives
            // 20 again at 2 s on the way down, added to UfoPortY.
            UfoPort.transform.localPosition = new Vector3(UfoPort.transform.localPosition.x, Mathf.PingPong(Time.time * UfoSpeed, pingpong) + UfoPortY, UfoPort.transform.localPosition.z);
        }
    }
}
