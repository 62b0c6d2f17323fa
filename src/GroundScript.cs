/*
 * Scrolls a looping strip of ground tiles upward while the characters walk, in both a landscape
 * and a portrait copy of the scene. "OnStartAnimWalk" and "OnStopAnimation" messages switch the
 * OnStartAnimation flag and play "Walk" or "Stop" on every active character Animator, and Update
 * moves tiles and spins the grass only while the flag is set. Tiles that pass above their parent
 * are moved below the current lowest tile, so a fixed set forms an endless road. When the device
 * turns between landscape and portrait mid-walk, Walk is replayed so newly shown characters
 * animate.
 */
using UnityEngine;
using com.ootii.Messages;

public class GroundScript : MonoBehaviour
{
    //Landscape View
    public Animator[] char_;
    public GameObject[] groundObjLandscape;
    public GameObject LeftGrass, RightGrass, ParentObj;

    //Portrait View
    public GameObject[] groundObjPort;
    public GameObject LeftGrassPort, RightGrassPort, ParentObjPort;

    public float RoadSpeed;
    public float GrassSpeed;

    private int lastRail;
    /// <summary>
    /// Gates all scrolling in Update; cleared on every enable, so motion waits for the next walk
    /// message.
    /// </summary>
    public bool OnStartAnimation;

    /// <summary>
    /// Hold the layout last seen, so Update reacts once per orientation change rather than every
    /// frame.
    /// </summary>
    private bool portraitcheck, landscapecheck;

    private void Start()
    {
        for (int i = 0; i < char_.Length; i++)
        {
            if (char_[i].gameObject.activeInHierarchy)
            {
                char_[i].Play("Stop");
            }
        }

        // numRail and numRailPort hold the lowest tile of each layout, the one a recycled tile is
        // placed under. They start at the last tile.
        numRail = groundObjLandscape.Length - 1;
        numRailPort = groundObjPort.Length - 1;
        landscapecheck = true;
        portraitcheck = false;

        // Face-up, face-down and unknown orientations keep the landscape default.
        if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft ||
            Input.deviceOrientation == DeviceOrientation.LandscapeRight)
        {
            landscapecheck = true;
            portraitcheck = false;
        }
        else if(Input.deviceOrientation == DeviceOrientation.Portrait ||
            Input.deviceOrientation == DeviceOrientation.PortraitUpsideDown)
        {
            portraitcheck = true;
            landscapecheck = false;
        }
    }

    private void OnEnable()
    {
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
    }

    private void OnStopAnimation(IMessage rMessage)
    {
        OnStartAnimation = false;

        for (int i = 0; i < char_.Length; i++)
        {
            if (char_[i].gameObject.activeInHierarchy)
            {
                char_[i].Play("Stop");
            }
        }
    }

    /// <summary>
    /// Replays Walk on characters active right now, so ones shown by a layout change join in; does
    /// nothing while stopped.
    /// </summary>
    private void OnCheckCharacter()
    {
        if(OnStartAnimation)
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

    /// <summary>
    /// The initial 1 is overwritten in Start.
    /// </summary>
    private int numRail = 1, numRailPort;

    private void Update()
    {
        if(OnStartAnimation)
        {
            //LANDSCAPE
            for (int i = 0; i < groundObjLandscape.Length; i++)
            {
                // A tile recycles once its y minus its height exceeds the parent's y by more than
                // 100; with height 300 and the parent at 0, that happens when y passes 400.
                if(groundObjLandscape[i].transform.localPosition.y - groundObjLandscape[i].GetComponent<RectTransform>().rect.height > ParentObj.transform.localPosition.y + 100f)
                {
                    // It is placed under the lowest tile with 50 units of overlap: lowest at -200
                    // and height 300 gives -200 - 250 = -450.
                    float newCoords = groundObjLandscape[numRail].transform.localPosition.y - (groundObjLandscape[i].GetComponent<RectTransform>().rect.height - 50f);
                    groundObjLandscape[i].transform.localPosition = new Vector3(groundObjLandscape[i].transform.localPosition.x, newCoords, groundObjLandscape[i].transform.localPosition.z);

                    // The moved tile becomes the lowest, so the next recycled tile stacks beneath
                    // it.
                    numRail = i;                   
                }
            }

            // Runs after the recycle pass, so a tile moved this frame also advances; positive
            // RoadSpeed moves tiles up by RoadSpeed units per second.
            for (int i = 0; i < groundObjLandscape.Length; i++)
            {
                groundObjLandscape[i].transform.localPosition = new Vector3(groundObjLandscape[i].transform.localPosition.x,
                (Time.deltaTime * RoadSpeed) + (groundObjLandscape[i].transform.localPosition.y), groundObjLandscape[i].transform.localPosition.z);
            }



            //PORTRAIT
            for (int i = 0; i < groundObjPort.Length; i++)
            {

                // Portrait tiles follow the same rule against ParentObjPort with their own lowest
                // index, and scroll in either orientation.
                if (groundObjPort[i].transform.localPosition.y - groundObjPort[i].GetComponent<RectTransform>().rect.height > ParentObjPort.transform.localPosition.y + 100f)
                {
                    float newCoords = groundObjPort[numRailPort].transform.localPosition.y - (groundObjPort[i].GetComponent<RectTransform>().rect.height - 50f);
                    groundObjPort[i].transform.localPosition = new Vector3(groundObjPort[i].transform.localPosition.x, newCoords, groundObjPort[i].transform.localPosition.z);


                    numRailPort = i;
                }
            }

            for (int i = 0; i < groundObjPort.Length; i++)
            {
                groundObjPort[i].transform.localPosition = new Vector3(groundObjPort[i].transform.localPosition.x,
                (Time.deltaTime * RoadSpeed) + (groundObjPort[i].transform.localPosition.y), groundObjPort[i].transform.localPosition.z);
            }



            //Grass
            LeftGrass.transform.Rotate(Vector3.back * (Time.deltaTime * GrassSpeed));
            // Right grass turns the opposite way to the left at the same GrassSpeed degrees per
            // second; the portrait grass repeats this.
            RightGrass.transform.Rotate(Vector3.forward * (Time.deltaTime * GrassSpeed));
            LeftGrassPort.transform.Rotate(Vector3.back * (Time.deltaTime * GrassSpeed));
            RightGrassPort.transform.Rotate(Vector3.forward * (Time.deltaTime * GrassSpeed));

        }


        if (OnStartAnimation)
        {
            // Checked only while walking; orientations other than the four named leave both flags
            // unchanged.
            if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft ||
            Input.deviceOrientation == DeviceOrientation.LandscapeRight)
            {
                if(!landscapecheck)
                {
                    OnCheckCharacter();
                    landscapecheck = true;
                    portraitcheck = false;
                }
                
            }
            else if (Input.deviceOrientation == DeviceOrientation.Portrait ||
                Input.deviceOrientation == DeviceOrientation.PortraitUpsideDown)
            {
                if(!portraitcheck)
                {
                    OnCheckCharacter();
                    portraitcheck = true;
                    landscapecheck = false;
                }
            }
        }
    }
}
