/*
 * Holds parallel arrays of event buttons, flags and times; its methods are empty.
 */
using UnityEngine;

public class EventHandler : MonoBehaviour
{
    public GameObject[] eventBtn;
    public bool[] actvieEvent;
    public float[] eventTime;
    private void OnEnable()
    {
        
    }
    void Update()
    {
        
    }
}
