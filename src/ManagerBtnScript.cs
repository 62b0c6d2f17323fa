using UnityEngine;
using com.ootii.Messages;

/// <summary>
/// The managers, by business in the order of genNames_Code: their prices and names. The advisor hires
/// through here; the business itself checks and charges the price.
/// </summary>
public class ManagerBtnScript : MonoBehaviour {
	public double[] AmountManager;
	public string[] nameManagerString;

	void OnEnable () {
		MessageDispatcher.AddListener ("OnHiremanagerFromAdvisor", OnHiremanagerFromAdvisor, true);
	}

	void OnDisable () {
		MessageDispatcher.RemoveListener ("OnHiremanagerFromAdvisor", OnHiremanagerFromAdvisor, true);
	}

	// The data is the business's index.
	void OnHiremanagerFromAdvisor (IMessage rMessage) {
		string code = GameObject.Find ("Generators").GetComponent<MainGeneratorScript> ().genNames_Code [(int)rMessage.Data];
		MessageDispatcher.SendMessage (this, "On" + code, "HireManager", 0);
	}
}
