/*
 * Pulses the attached Image between origColor and blinkColor each frame, one blend per second.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorPulse : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
		this.gameObject.GetComponent<Image>().color = Color.Lerp(this.origColor, this.blinkColor, Mathf.PingPong(Time.time, 1f));
	}

	public Color origColor;

	public Color blinkColor;
}
