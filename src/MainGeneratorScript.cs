using UnityEngine;
using com.ootii.Messages;

/// <summary>
/// The businesses of the world, at most ten: their codes, the names shown to the player and their icons,
/// set in the scene. Child i of "LandScape" under this object runs business i. The investor reset brings
/// every business back to its start.
/// </summary>
public class MainGeneratorScript : MonoBehaviour {
	public string[] genNames_Code;
	public string[] genNamesString;
	public Sprite[] genIcons;

	void OnEnable () {
		MessageDispatcher.AddListener ("OnResetAllGenerator", OnResetAllGenerator, true);
	}

	void OnDisable () {
		MessageDispatcher.RemoveListener ("OnResetAllGenerator", OnResetAllGenerator, true);
	}

	// The data is the new investor bonus.
	void OnResetAllGenerator (IMessage rMessage) {
		for (int i = 0; i < genNames_Code.Length; i++) {
			transform.Find ("LandScape").GetChild (i).GetComponent<GeneratorScript> ().OnResetGen ((double)rMessage.Data);
		}
	}
}
