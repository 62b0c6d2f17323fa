using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TMPro; // you must have this import
using UnityEngine.UI;
using com.ootii.Messages;

	/// <summary>
	/// Shows the intro bubbles and then the numbered tutorial steps in both orientations. Each
	/// landscape object has a portrait twin that is always switched together with it. It also
	/// offers the one-time choice between the local and the cloud save.
	/// </summary>
	public class TutorialManager : MonoBehaviour
	{
		public GameObject tutorialPanel; // this is main black panel to show have a focus when tutorial is showing
		public GameObject tutorialPanelPort; // this is main black panel to show have a focus when tutorial is showing
		public GameObject[] tutorialObj; //this is to contain all Tutorial space bubble in landecpa mode in order to show when the tutorial occur
		public GameObject[] tutorialObjPort; //this is to contain all Tutorial space bubble in portrait mode in order to show when the tutorial occur
		public GameObject IntoTutorialLand; //this is to show instanciate the list for intro tutorial in landscape mode
		public GameObject IntoTutorialPort; //this is to show instanciate the list for intro tutorial in portrait mode
		public GameObject[] forcenotTap; // this is foce properly show the tutorial like hit the tutorial button is not allows tao pot the screen
		public GameObject[] RestorGameSavePop; //this is restore data popup panem to contain land and port mode for restoring user from firebase
		public TextMeshProUGUI[] textLandScape; //this is contain list of text in landscape for tutoral text
		public TextMeshProUGUI[] textPortrait;  //this is contain list of text in Portrait for tutoral text
		public string[] tutorialTextMessage; // this is the main text tutorial that need to show to user once new profile have be created
		public string[] tutorialName; //this is the text that need to log on ga_report funtion this is menthion on the databe foloder
		public string[] IntroMessage; // this is the game introductor text message that need to show on first time the game that need to show to user
		public GameObject[] HideButtonsLand; //List of hide game land mode button at first time for tutorial To avoid button breking
		public GameObject[] HideButtonsPort;  //List of hide game land mode button at first time
		/// <summary>
		/// An index here is a tutorial number. It must line up with tutorialObj, tutorialObjPort
		/// and tutorialName.
		/// </summary>
		public bool[] tutorialStats; // each tutorial is equal to one array if you updated with more tutorial o int it mean array will increase from here.
		int numAnim; //mean for checking which tutorial text is show up to user , it like a flag
		public bool tutorialShowing; //tutorial is showing or close.
		public int numTutorialShowing; // numble of tutorial has be show from tutorialTextMessage this will convert to coresponding tutorialStats flage adn it will stope showing

		int numIntro; //number of intro message show up

		// Use this for initialization
		void Start ()
		{
      for (int i=0; i < HideButtonsLand.Length; i++) {
				HideButtonsLand[i].SetActive(false);
			}

      for (int i=0; i < HideButtonsPort.Length; i++) {
				HideButtonsPort[i].SetActive(false);
			}

			tutorialPanel.SetActive (false);
			tutorialPanelPort.SetActive (false);
			IntoTutorialLand.SetActive (false);
			IntoTutorialPort.SetActive (false);
			// textLandScape, textPortrait, tutorialTextMessage and tutorialObjPort are all indexed
			// by this loop, so each needs at least as many entries as tutorialObj.
			for(int i = 0; i < tutorialObj.Length; i++){
				textLandScape[i].text = tutorialTextMessage [i];
				textPortrait[i].text = tutorialTextMessage [i];
				tutorialObj [i].SetActive (false);
				tutorialObjPort [i].SetActive (false);
			}

			for (int i = 0; i < forcenotTap.Length; i++) {
				forcenotTap [i].SetActive (false);
			}

			for(int i=0 ; i <RestorGameSavePop.Length;i++){
				// The popup layout is fixed. Child 1 holds the panels, its child 1 is the
				// local-save panel and its child 2 is the cloud-save panel, and each panel has a
				// button named "okaybtn".
				RestorGameSavePop [i].transform.GetChild (1).GetChild (1).Find ("okaybtn").GetComponent<Button> ().onClick.AddListener(OnUseLocalData);
				RestorGameSavePop [i].transform.GetChild (1).GetChild (2).Find ("okaybtn").GetComponent<Button> ().onClick.AddListener(OnUseCloudData);
				RestorGameSavePop [i].SetActive (false);
			}

			if(ES2.Exists("TotalTutorial")){
				// A save from a version with fewer tutorials fills only the first flags; the rest
				// keep their inspector values.
				bool[] savedStats = ES2.LoadArray<bool> ("TotalTutorial");
				System.Array.Copy (savedStats, tutorialStats, System.Math.Min (savedStats.Length, tutorialStats.Length));
				// A false first flag means tutorial 0 has not been closed yet, so the intro
				// bubbles run again. The intro always ends by requesting tutorial 0, so step 0
				// marks the intro as done.
				if(!tutorialStats[0])
				{
					tutorialPanel.SetActive (true);
					tutorialPanelPort.SetActive (true);
					// The landscape hint uses a 60% font size and the portrait hint uses 40%. This
					// line and the portrait one are repeated in OnNextIntro, so both places have
					// to be changed together.
					IntoTutorialLand.transform.Find ("SpeechBubble/Text_1").GetComponent<TextMeshProUGUI> ().text = IntroMessage [numIntro] + "\n<size=60%>(Tap To Continue)";
					IntoTutorialLand.SetActive (true);
					IntoTutorialPort.transform.Find ("SpeechBubble/Text_1").GetComponent<TextMeshProUGUI> ().text = IntroMessage [numIntro] + "\n<size=40%>(Tap To Continue)";
					IntoTutorialPort.SetActive (true);
				}
			}else{
				// When nothing is saved yet, the inspector values of tutorialStats become the
				// stored starting state. The index checks below read this same array.
				ES2.Save (tutorialStats, "TotalTutorial");
				tutorialPanel.SetActive (true);
				tutorialPanelPort.SetActive (true);
				IntoTutorialLand.transform.Find ("SpeechBubble/Text_1").GetComponent<TextMeshProUGUI> ().text = IntroMessage [numIntro] +"\n<size=60%>(Tap To Continue)";
				IntoTutorialLand.SetActive (true);
				IntoTutorialPort.transform.Find ("SpeechBubble/Text_1").GetComponent<TextMeshProUGUI> ().text = IntroMessage [numIntro] + "\n<size=40%>(Tap To Continue)";
				IntoTutorialPort.SetActive (true);
			}

      //Hide all Button when game start
			if (tutorialStats [3]) {
				HideButtonsLand [0].SetActive (true);
				HideButtonsPort [0].SetActive (true);
			}

			if (tutorialStats [8]) {
				HideButtonsLand [5].SetActive (true);
				HideButtonsPort [5].SetActive (true);
			}

			if (tutorialStats [9]) {
				HideButtonsLand [6].SetActive (true);
				HideButtonsPort [6].SetActive (true);
			}

			// Steps 10 and 11 share one group of five buttons, so finishing either one activates
			// all five.
			if (tutorialStats [11] || tutorialStats [10]) {
				HideButtonsLand [1].SetActive (true);
				HideButtonsPort [1].SetActive (true);
				HideButtonsLand [2].SetActive (true);
				HideButtonsPort [2].SetActive (true);
				HideButtonsLand [3].SetActive (true);
				HideButtonsPort [3].SetActive (true);
				HideButtonsLand [7].SetActive (true);
				HideButtonsPort [7].SetActive (true);
				HideButtonsLand [8].SetActive (true);
				HideButtonsPort [8].SetActive (true);
			}

			if (tutorialStats [12]) {
				HideButtonsLand [4].SetActive (true);
				HideButtonsPort [4].SetActive (true);
			}
			//Hide all Button when game start
		}

		void OnEnable(){
			MessageDispatcher.AddListener("OnShowTutorial", OnShowTutorial, true);
			MessageDispatcher.AddListener ("OnCloseTutorial", OnCloseTutorial, true);
			MessageDispatcher.AddListener ("OnShowRestorDataPopup", OnShowRestorDataPopup, true);
		}

		void OnDisable(){
			MessageDispatcher.RemoveListener("OnShowTutorial", OnShowTutorial, true);
			MessageDispatcher.RemoveListener ("OnCloseTutorial", OnCloseTutorial, true);
			MessageDispatcher.RemoveListener ("OnShowRestorDataPopup", OnShowRestorDataPopup, true);
		}

		void OnShowRestorDataPopup(IMessage rMessage)
		{
			// The choice is only offered in MainScene, with a TimeTracker object present and its
			// sign-in component connected. Otherwise nothing happens and nothing is stored.
			if(GameObject.Find("TimeTracker") && Application.loadedLevelName == "MainScene" && GameObject.Find("TimeTracker").GetComponent<SignInOnClick>().isConnected) // its only restore and evalute when user is connected to firebase
			{
				if (GameObject.Find ("TimeTracker").GetComponent<FirebaseDataBaseScript> ().hasExistingData) {

					double TotalGold = 0;
					if (ES2.Exists ("TotalGold")) {
						TotalGold = ES2.Load<double> ("TotalGold");
					}

					double dataChips = GameObject.Find ("TimeTracker").GetComponent<FirebaseDataBaseScript> ().FirebaseDataChips ();
					double LocalTotalChips = GameObject.Find ("Managers/MoneyManager").GetComponent<MoneyManager> ().totalMoney;
					double dataCash = GameObject.Find ("TimeTracker").GetComponent<FirebaseDataBaseScript> ().FirebaseDataCash ();

					string FirebaseCashString = "$" + GameObject.Find ("Managers/MoneyManager").GetComponent<MoneyManager> ().GetStringForValue (dataCash);

					Debug.Log (dataChips + " Chips ");
					Debug.Log (FirebaseCashString + " Cash ");
					for (int i = 0; i < RestorGameSavePop.Length; i++) {
						RestorGameSavePop [i].SetActive (true);
						RestorGameSavePop [i].transform.GetChild (1).GetChild (1).GetChild (3).GetComponent<TextMeshProUGUI> ().text = "= " + TotalGold.ToString ();
						RestorGameSavePop [i].transform.GetChild (1).GetChild (1).GetChild (4).GetComponent<TextMeshProUGUI> ().text = "$" + GameObject.Find ("Managers/MoneyManager").GetComponent<MoneyManager> ().GetStringForValue (LocalTotalChips);
						RestorGameSavePop [i].transform.GetChild (1).GetChild (1).GetChild (5).GetComponent<TextMeshProUGUI> ().text = System.DateTime.Now.ToString ();

						RestorGameSavePop [i].transform.GetChild (1).GetChild (2).GetChild (3).GetComponent<TextMeshProUGUI> ().text = "= " + dataChips.ToString ();
						RestorGameSavePop [i].transform.GetChild (1).GetChild (2).GetChild (4).GetComponent<TextMeshProUGUI> ().text = FirebaseCashString;
						RestorGameSavePop [i].transform.GetChild (1).GetChild (2).GetChild (5).GetComponent<TextMeshProUGUI> ().text = GameObject.Find ("TimeTracker").GetComponent<FirebaseDataBaseScript> ().DataSave;
					}
				} else {
					// With no cloud data there is nothing to choose between, so the local data is
					// pushed up and the popup is marked as handled.
					ES2.Save (1, "OnShowRestorDataPopup");//Only if nothing hashpad and no data exist this is to be done
					OnLocalDataLoad ();
				}
			}
		}

		//use cloud data choosen by user
		public void OnUseCloudData(){
			string[] Params = {"RestoreData","UseCloudData"};
			MessageDispatcher.SendMessage(this, "OnGA_Report_New", Params, 0);
			OnCloseRestorePopup ();
			// The popup is closed before the cloud load is requested, so it cannot be used twice
			// during the load.
			MessageDispatcher.SendMessage(this, "OnLoadFirebaseDatabase", 0, 0f);
		}

		IEnumerator OnReloadScene(){
			yield return new WaitForSeconds (0.5f);
			Application.LoadLevel ("SplashScreen");
		}


		//use local data choosen by user
		public void OnUseLocalData(){
			string[] Params = {"RestoreData","UseLocalData"};
			MessageDispatcher.SendMessage(this, "OnGA_Report_New", Params, 0);
			OnLocalDataLoad ();
		}

		void OnLocalDataLoad(){
			OnCloseRestorePopup ();
			GameObject.Find ("TimeTracker").GetComponent<FirebaseDataBaseScript> ().OnSaveDataBase ();
			// Only the presence of this key is checked in OnRestorePopup, not its value. Once it
			// is written, the popup is never requested again.
			ES2.Save (1, "OnShowRestorDataPopup");//Only saving its done after it shows which is not show again
		}

		//close restore popup
		void OnCloseRestorePopup(){
			for(int i=0 ; i <RestorGameSavePop.Length;i++){
				RestorGameSavePop [i].SetActive (false);
			}
		}

		//show restore popup
		public void OnRestorePopup(){
			Debug.Log ("OnRestorePopup");
			// The popup message is sent with a 0.5 second delay.
			if(!ES2.Exists("OnShowRestorDataPopup")){
				MessageDispatcher.SendMessage(this, "OnShowRestorDataPopup", 0, 0.5f);
			}

		}

		// intro messages delay to show up on first time game launch when no user login
		IEnumerator IntroDelay(){
			// Three timed calls, 3 seconds apart, walk the intro through the same path as tapping.
			// Taps made in between also advance numIntro, so the bubbles can close earlier.
			yield return new WaitForSeconds (3.0f);
			OnNextIntro ();//Calling its first time since its skip one message to show eariler
			yield return new WaitForSeconds (3.0f);
			OnNextIntro ();//No Change from second intro message
			yield return new WaitForSeconds (3.0f);
			OnNextIntro ();//this is to close the intro messages
		}

		public void OnNextIntro(){
			numIntro++;
			// numIntro starts at 0, and Start already shows message 0. Calls one and two show
			// messages 1 and 2, and the third call (numIntro = 3) closes the bubbles and opens
			// tutorial 0. IntroMessage therefore needs at least three entries.
			if (numIntro < 3) {
				IntoTutorialLand.transform.Find ("SpeechBubble/Text_1").GetComponent<TextMeshProUGUI> ().text = IntroMessage [numIntro] + "\n<size=60%>(Tap To Continue)";
				IntoTutorialPort.transform.Find ("SpeechBubble/Text_1").GetComponent<TextMeshProUGUI> ().text = IntroMessage [numIntro] + "\n<size=40%>(Tap To Continue)";
			} else {
				IntoTutorialLand.SetActive (false);
				IntoTutorialPort.SetActive (false);

				MessageDispatcher.SendMessage(this, "OnShowTutorial", 0, 0f);
			}
		}

		//funtion to show tutorial using messge dispatch at the right time or trigger
		void OnShowTutorial(IMessage rMessage)
		{
			// Message data must be a boxed int. It is used directly as an index into tutorialStats
			// and both tutorial object arrays.
			int num = (int)rMessage.Data;

			if (Application.loadedLevelName == "MainScene") {
				// Only one tutorial can be open at a time. A request that arrives while another is
				// showing is dropped, not queued, and a finished step never shows again.
				if (!tutorialShowing && !tutorialStats [num])	// condition to check whether tutorial is show or not and whether tutorial is already done or nor
				{
					tutorialShowing = true;

					tutorialObj [num].SetActive (true);
					tutorialObjPort [num].SetActive (true);
					if (num == 1) {
						// Steps 1 and 2 each activate their own tap blocker. Every blocker is
						// turned off again when any step closes.
						forcenotTap [0].SetActive (true);
					} else if (num == 2) {
						forcenotTap [1].SetActive (true);
					}
					tutorialPanel.SetActive (true); //once all good black panel can show and rest of the
					tutorialPanelPort.SetActive (true);//once all good black panel can show and rest of the
					// This records the index of the open step, so it matches the tutorialStats
					// entry that closing will set.
					numTutorialShowing = num; //convert from flag to tutorialflag to close ( which is num to tutorialobject close )

					if (num == 3) { // this tutorial 3 for shop open button only to show up and hide all other button until tutorial done
						HideButtonsLand [0].SetActive (true);
						HideButtonsPort [0].SetActive (true);
					} else if (num == 8) { // this tutorial 8 for shop open cash for sell button only to show up and hide all other button until tutorial done
						HideButtonsLand [5].SetActive (true);
						HideButtonsPort [5].SetActive (true);
					} else if (num == 9) { // this tutorial 9 for shop open cashmachin button only to show up and hide all other button until tutorial done
						HideButtonsLand [6].SetActive (true);
						HideButtonsPort [6].SetActive (true);
					} else if (num == 11 || num == 10){ // Keep hiding tutorial 11 for shop open store button only to show up and hide all other button until tutorial done **** until store is open ****
						HideButtonsLand [1].SetActive (true);
						HideButtonsPort [1].SetActive (true);
						HideButtonsLand [2].SetActive (true);
						HideButtonsPort [2].SetActive (true);
						HideButtonsLand [3].SetActive (true);
						HideButtonsPort [3].SetActive (true);
						HideButtonsLand [7].SetActive (true);
						HideButtonsPort [7].SetActive (true);
						HideButtonsLand [8].SetActive (true);
						HideButtonsPort [8].SetActive (true);
					} else if (num == 12) { // this tutorial 12 for top 3 players displat only to show up and hide all other button until tutorial done
						HideButtonsLand [4].SetActive (true);
						HideButtonsPort [4].SetActive (true);
					}
				}
			}
		}

		//for event touch from the object when touch by user
		public void OnCloseTutorialUsingChar(int num){
			if (Application.loadedLevelName == "MainScene") {
				MessageDispatcher.SendMessage(this, "OnCloseTutorial", num, 0f);
				//after complete some tutorial open the consict tutorial when clicked on char
				if(num == 5){
					MessageDispatcher.SendMessage(this, "OnShowTutorial", 6, 0f);
				}else if(num == 6){
					MessageDispatcher.SendMessage(this, "OnShowTutorial", 7, 0f);
				}
			}
		}

		//for trigger tutoral from unity object
		public void OnTutorialShowEvent(int num){
			MessageDispatcher.SendMessage(this, "OnShowTutorial", num, 0f);
		}

		//close tutorial
		void OnCloseTutorial(IMessage rMessage)
		{
			if (Application.loadedLevelName == "MainScene") {
				int num = (int)rMessage.Data;
				// A second close for the same step is ignored because its flag is already true, so
				// analytics fire once per step.
				if (tutorialShowing && !tutorialStats [num]) {
					// This loop is bounded by the portrait array but also indexes tutorialObj, so
					// the two arrays are expected to have the same length.
					for (int i = 0; i < tutorialObjPort.Length; i++) {
						tutorialObj [i].SetActive (false);
						tutorialObjPort [i].SetActive (false);
					}
					for (int i = 0; i < forcenotTap.Length; i++) {
						forcenotTap [i].SetActive (false);
					}

					// The flag is saved before the analytics messages go out. A closed step then
					// stays done across restarts, whatever happens to the reports.
					tutorialStats [num] = true;
					ES2.Save (tutorialStats, "TotalTutorial");
					tutorialShowing = false;

					// tutorialName must have an entry for every step number that can be closed.
					string[] Params = { "OnDone", tutorialName [num] };
					MessageDispatcher.SendMessage (this, "OnSendAnalytics_Unity", Params, 0);

					MessageDispatcher.SendMessage (this, "OnGA_Report", (num.ToString () + ".Tutorial-" + tutorialName [num]), 0f);
				}
			}
		}

	}
