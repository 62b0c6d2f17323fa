using UnityEngine;

public class FpQualitySettings : MonoBehaviour {
	
	/// <summary>
	/// Read from the Unity API in Awake, not during construction, which Unity rejects. Only
	/// levels 0 and 5 change shadows.
	/// </summary>
	public int qualityLevel;
	
	void Awake () {
		qualityLevel = QualitySettings.GetQualityLevel();
		// vSyncCount must be 0, or targetFrameRate is ignored.
		Application.targetFrameRate = 30;
		QualitySettings.vSyncCount = 0;
		QualitySettings.antiAliasing = 0;
		if ( qualityLevel == 0 )
		{
			QualitySettings.shadowCascades = 0;
			QualitySettings.shadowDistance = 15;
		}

		else if ( qualityLevel == 5 )
		{
			QualitySettings.shadowCascades = 2;
			QualitySettings.shadowDistance = 70;
		}
		// Keeps the screen on for the whole session.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

	}
}
