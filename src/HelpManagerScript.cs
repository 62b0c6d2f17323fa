/*
 * Shows one indexed title and message in every help popup at once, and hides them all on close.
 */
using com.ootii.Messages;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HelpManagerScript : MonoBehaviour
{
	private void Start()
	{
		for (int i = 0; i < this.HelPopUp.Length; i++)
		{
			this.HelPopUp[i].SetActive(false);
		}
	}

	public void OnShow(int numMessage)
	{
		MessageDispatcher.SendMessage(this, "PopButton", 1, 0f);
		for (int i = 0; i < this.HelPopUp.Length; i++)
		{
			this.HelPopUp[i].SetActive(true);
			// numMessage indexes TitleOfMessage and helpMesssage, while i also indexes UI_Title
			// and UI_Message, which must be at least as long as HelPopUp.
			this.UI_Title[i].text = this.TitleOfMessage[numMessage];
			this.UI_Message[i].text = this.helpMesssage[numMessage];
		}
	}

	public void OnCloseAllHelp()
	{
		MessageDispatcher.SendMessage(this, "PopButton", 1, 0f);
		for (int i = 0; i < this.HelPopUp.Length; i++)
		{
			this.HelPopUp[i].SetActive(false);
		}
	}

	public GameObject[] HelPopUp;

	public TextMeshProUGUI[] UI_Title;

	public TextMeshProUGUI[] UI_Message;

	public string[] helpMesssage;

	public string[] TitleOfMessage;
}
