/*
 * Scrolls two sets of conveyor tiles, one for landscape and one for portrait, to the right every
 * frame. Each tile that passes a fixed x is moved back behind the rearmost tile, giving an endless
 * belt.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConveyorScript2 : MonoBehaviour
{
    public GameObject[] LandScapeConveyor;
    public GameObject[] PortraitConveyor;
    public float ConveyorSpeed = 100;

    /// <summary>
    /// Index of the tile most recently sent to the back of each belt; Start sets it to the last
    /// element.
    /// </summary>
    int numRail1 = 1;
    int numRail2 = 2;
    // Start is called before the first frame update
    void Start()
    {
        numRail1 = LandScapeConveyor.Length-1;
        numRail2 = PortraitConveyor.Length-1;
    }

    // Update is called once per frame
    void Update()
    {
        for (int i = 0; i < LandScapeConveyor.Length; i++)
        {
            if (LandScapeConveyor[i].transform.localPosition.x >= 1250)
            {
                // The tile goes one width left of the current rear tile, then becomes the new rear
                // tile. For example, a rear tile at x -200 with width 300 puts it at -500.
                float xPos = LandScapeConveyor[numRail1].transform.localPosition.x - LandScapeConveyor[numRail1].GetComponent<RectTransform>().rect.width;
                LandScapeConveyor[i].transform.localPosition = new Vector3(xPos, LandScapeConveyor[i].transform.localPosition.y, LandScapeConveyor[i].transform.localPosition.z);
                numRail1 = i;
            }
        }

        // Moving after wrapping means a wrapped tile also advances this frame. At speed 100 and 60
        // fps each tile moves about 1.7 units.
        for (int i = 0; i < LandScapeConveyor.Length; i++)
        {
            LandScapeConveyor[i].transform.localPosition = new Vector3(Time.deltaTime * ConveyorSpeed + LandScapeConveyor[i].transform.localPosition.x, LandScapeConveyor[i].transform.localPosition.y, LandScapeConveyor[i].transform.localPosition.z);
        }

        for (int i = 0; i < PortraitConveyor.Length; i++)
        {
            // The portrait belt wraps at 1100 instead of 1250 but follows the same steps.
            if (PortraitConveyor[i].transform.localPosition.x >= 1100)
            {
                float xPos = PortraitConveyor[numRail2].transform.localPosition.x - PortraitConveyor[numRail2].GetComponent<RectTransform>().rect.width;
                PortraitConveyor[i].transform.localPosition = new Vector3(xPos, PortraitConveyor[i].transform.localPosition.y, PortraitConveyor[i].transform.localPosition.z);
                numRail2 = i;
            }
        }

        for (int i = 0; i < PortraitConveyor.Length; i++)
        {
            PortraitConveyor[i].transform.localPosition = new Vector3(Time.deltaTime * ConveyorSpeed + PortraitConveyor[i].transform.localPosition.x, PortraitConveyor[i].transform.localPosition.y, PortraitConveyor[i].transform.localPosition.z);
        }
    }
}
