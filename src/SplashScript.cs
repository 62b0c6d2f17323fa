/*
 * Shows a landscape or portrait splash layout to match the device, then loads the scene named in
 * OnGotoScene after delaySceneLoad seconds. Start picks the layout and starts the load, except in
 * the splash scene named there; in that scene OnStartLoadNextScene must start it. Update keeps the
 * layout in step with rotation.
 */
using System.Collections;
using UnityEngine.Advertisements;
using UnityEngine;

public class SplashScript : MonoBehaviour {
	public string OnGotoScene;
	public float delaySceneLoad;
	public GameObject portrat;
	public GameObject landScape;
	private bool portraitcheck;
	private bool landscapecheck;
	void Start () {

		if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft || Input.deviceOrientation == DeviceOrientation.LandscapeRight)
		{
			landScape.SetActive(true);
			portrat.SetActive(false);
			landscapecheck = true;
			portraitcheck = false;
		}
		else if (Input.deviceOrientation == DeviceOrientation.Portrait || Input.deviceOrientation == DeviceOrientation.PortraitUpsideDown)
		{
			landScape.SetActive(false);
			portrat.SetActive(true);
			landscapecheck = false;
			portraitcheck = true;
		}
		else
		{
			if (Screen.width > Screen.height) {
				landScape.SetActive(true);
				portrat.SetActive(false);
				landscapecheck = true;
				portraitcheck = false;
			}
			else {
				landScape.SetActive(false);
				portrat.SetActive(true);
				landscapecheck = false;
				portraitcheck = true;
			}
		}


		if (Application.loadedLevelName != "sollatec_SplashScreen") {
			StartCoroutine (AsynchronousLoad (OnGotoScene));
		} 
	}
	public void OnStartLoadNextScene()
	{
		StartCoroutine (AsynchronousLoad (OnGotoScene));
	}

	/// <summary>
	/// An orientation that changes the layout returns early. In every other case, including an
	/// unchanged orientation, the screen-size test at the bottom runs each frame and resets both
	/// panels and flags.
	/// </summary>
	void Update () 
	{

		if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft || Input.deviceOrientation == DeviceOrientation.LandscapeRight)
		{
			if (!landscapecheck) {
				landscapecheck = true;
				portraitcheck = false;
				landScape.SetActive(true);
				portrat.SetActive(false);
				return;
			}
		}
		// FaceUp and FaceDown go to the screen-size test below, as in Start, so a device lying flat
		// keeps the layout its screen has.
		if (Input.deviceOrientation == DeviceOrientation.Portrait || Input.deviceOrientation == DeviceOrientation.PortraitUpsideDown)
		{
			if (!portraitcheck) {
				portraitcheck = true;
				landscapecheck = false;
				landScape.SetActive(false);
				portrat.SetActive(true);
				return;
			}
		}
		if (Screen.width > Screen.height) {
			landScape.SetActive(true);
			portrat.SetActive(false);
			landscapecheck = true;
			portraitcheck = false;
		}
		else {
			landScape.SetActive(false);
			portrat.SetActive(true);
			landscapecheck = false;
			portraitcheck = true;
		}
	}
	/// <summary>
	/// With activation held back, Unity stops progress at 0.9 once the scene has loaded. The loop
	/// then allows activation and runs a garbage collection before the scene switches.
	/// </summary>
	IEnumerator AsynchronousLoad (string scene)
	{
		yield return new WaitForSeconds(delaySceneLoad);

		AsyncOperation ao = Application.LoadLevelAsync(scene);
		ao.allowSceneActivation = false;
		Debug.Log("awake");
		while (!ao.isDone)
		{
			if (ao.progress == 0.9f)
			{
				ao.allowSceneActivation = true;
				System.GC.Collect();
			}
			yield return null;
		}

	}
}
