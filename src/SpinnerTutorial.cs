/*
 * Runs a step-by-step spinner tutorial that other code drives through the message dispatcher. A
 * "SpinnerTutorial" message carrying an int step index shows that step's landscape and portrait
 * objects with their text. A "SpinnerTutorialClose" message with the same index hides everything
 * and marks the step done. Completion flags live in tutorialActive, where a value of true means
 * the step is finished and will not be shown again. The list is saved with ES2 under the key
 * "SpinnerTutorial" whenever a step closes, and reloaded each time the component is enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using com.ootii.Messages;

public class SpinnerTutorial : MonoBehaviour
{
    public GameObject[] TutorialPanels;
    public string[] tutorialMessage;
    public GameObject[] TutorialObj;
    public GameObject[] TutorialObjPort;
    private int numTutorialShowing;
    /// <summary>
    /// One flag per step index, which must cover every index that is sent. Its Inspector values
    /// become the saved defaults on the first run.
    /// </summary>
    public List<bool> tutorialActive;

    void OnEnable()
    {

        // Hides all tutorial UI before the saved state is read, so no step stays visible from a
        // previous enable.
        OnCloseTutorialsPanel();
        OnCloseTutorials();
        if (ES2.Exists("SpinnerTutorial"))
        {
            tutorialActive = ES2.LoadList<bool>("SpinnerTutorial");
        }
        else
        {
            ES2.Save(tutorialActive, "SpinnerTutorial");
        }

        // The spinner tutorial only starts when element 3 of the saved exploration tutorial list
        // is true; step 0 is then requested after 0.5 s.
        if(ES2.Exists("ExplorationTutorial") && ES2.LoadList<bool>("ExplorationTutorial")[3])
        {
            MessageDispatcher.SendMessage(this, "SpinnerTutorial", 0, 0.5f);
        }
        
        MessageDispatcher.AddListener("SpinnerTutorial", OnShowTutorial, true);
        MessageDispatcher.AddListener("SpinnerTutorialClose", OnTutorialClose, true);
    }

    private void OnDisable()
    {
        MessageDispatcher.RemoveListener("SpinnerTutorial", OnShowTutorial, true);
        MessageDispatcher.RemoveListener("SpinnerTutorialClose", OnTutorialClose, true);

    }

    void OnShowTutorial(IMessage rMessage)
    {
        
        // The payload must be a boxed int, or the cast throws.
        int tutorialIndex = (int)rMessage.Data;

        bool checkableToOn = true;

        // Steps already marked done are ignored, so a repeated show request for a finished step
        // has no effect.
        if (tutorialActive[tutorialIndex] == false & checkableToOn) { 
            OnCloseTutorials();
            OnShowTutorialsPanel();
            TutorialObj[tutorialIndex].SetActive(true);
            // Child 2 of each tutorial object must contain a TextMeshProUGUI, which receives the
            // message for the same index.
            TutorialObj[tutorialIndex].transform.GetChild(2).GetComponentInChildren<TMPro.TextMeshProUGUI>().text = tutorialMessage[tutorialIndex];

            TutorialObjPort[tutorialIndex].SetActive(true);
            TutorialObjPort[tutorialIndex].transform.GetChild(2).GetComponentInChildren<TMPro.TextMeshProUGUI>().text = tutorialMessage[tutorialIndex];

            if (tutorialIndex == 0 || tutorialIndex == 1)
            {
                // Child 1 is an extra element used only by steps 0 and 1; OnCloseTutorials hides
                // it again.
                TutorialObj[tutorialIndex].transform.GetChild(1).gameObject.SetActive(true);
                TutorialObjPort[tutorialIndex].transform.GetChild(1).gameObject.SetActive(true);
            }
            else if (tutorialIndex == 3)
            {
                // Step 3 closes itself after 5 s through the same close message, which also marks
                // it done.
                MessageDispatcher.SendMessage(this, "SpinnerTutorialClose", 3, 5.0f);
            }
      

            //Analytic
            if (tutorialIndex == 0)
            {
                MessageDispatcher.SendMessage(this, "OnGA_Report", "SpinnerTutorial:ShowSpinner", 0f);
            }
            else if (tutorialIndex == 1)
            {
                MessageDispatcher.SendMessage(this, "OnGA_Report", "SpinnerTutorial:ShowSpinnerPopup", 0f);
            }
            else if(tutorialIndex == 2)
            {
                // Each step 2 object needs a direct child named "skipBtn", or Find returns null
                // and this line throws.
                TutorialObj[tutorialIndex].transform.Find("skipBtn").gameObject.SetActive(false);
                TutorialObjPort[tutorialIndex].transform.Find("skipBtn").gameObject.SetActive(false);

                MessageDispatcher.SendMessage(this, "OnGA_Report", "SpinnerTutorial:FinishTutorial", 0f);
            }
        }
    }

    /// <summary>
    /// Called with the step being skipped. Skipping step 1 closes it, then shows and closes step 2
    /// with zero delay, in that order. Step 2 still reports "FinishTutorial", and both steps end up
    /// saved as done.
    /// </summary>
    public void OnSkipTutorial(int numTutorial)
    {
        if(numTutorial == 1)
        {
            MessageDispatcher.SendMessage(this, "OnGA_Report", "SpinnerTutorial:SkipWatchAds", 0f);

            //Force to skip tutorial 2
            MessageDispatcher.SendMessage(this, "SpinnerTutorialClose", 1, 0);

            MessageDispatcher.SendMessage(this, "SpinnerTutorial", 2, 0);
            MessageDispatcher.SendMessage(this, "SpinnerTutorialClose", 2, 0);

        }
    }

    void OnTutorialClose(IMessage rMessage)
    {
        int tutorialIndex = (int)rMessage.Data;

        // The guard makes a second close of the same step do nothing, so the panels are not hidden
        // and the data is not re-saved.
        if (tutorialActive[tutorialIndex] == false) { 
            OnCloseTutorialsPanel();
            OnCloseTutorials();
            tutorialActive[tutorialIndex] = true;
            ES2.Save(tutorialActive, "SpinnerTutorial");
        }
    }

    void OnCloseTutorialsPanel()
    {
        for (int q = 0; q < TutorialPanels.Length; q++)
        {
            TutorialPanels[q].SetActive(false);
        }
    }
    void OnShowTutorialsPanel()
    {
        for (int q = 0; q < TutorialPanels.Length; q++)
        {
            TutorialPanels[q].SetActive(true);
        }
    }
    void OnCloseTutorials()
    {
        for (int q = 0; q < TutorialPanels.Length; q++)
        {
            TutorialPanels[q].SetActive(false);
        }
        for (int i = 0; i < TutorialObj.Length; i++)
        {
            TutorialObj[i].SetActive(false);
            // Every object in both arrays must have at least two children, because child 1 is
            // reset here.
            TutorialObj[i].transform.GetChild(1).gameObject.SetActive(false);
        }
        for (int i = 0; i < TutorialObjPort.Length; i++)
        {
            TutorialObjPort[i].SetActive(false);
            TutorialObjPort[i].transform.GetChild(1).gameObject.SetActive(false);
        }
    }

}
