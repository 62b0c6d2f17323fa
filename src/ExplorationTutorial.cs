/*
 * Tracks which exploration tutorials have been seen in a bool list saved with ES2, and shows each
 * unseen one on request. An "ExplorationTutorial" message carrying an index shows every panel plus
 * that tutorial's landscape and portrait objects with its message text. An
 * "ExplorationTutorialClose" message with the same index hides everything, marks the tutorial seen
 * and saves. Enabling hides all tutorial objects, loads or first saves the list, and treats every
 * tutorial as seen once an "ActiveExploration" key exists.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using DG.Tweening;
using com.ootii.Messages;

public class ExplorationTutorial : MonoBehaviour
{
    public GameObject[] TutorialPanels;
    public string[] tutorialMessage;
    public GameObject[] TutorialObj, TutorialObjPort;

    private int numTutorialShowing;
    /// <summary>
    /// Entry i is true once tutorial i has been closed; indices sent in messages must be below its
    /// count, and the check in OnEnable needs at least four entries.
    /// </summary>
    [HideInInspector] public List<bool> tutorialActive;

    private void OnEnable()
    {
        OnCloseTutorialsPanel();
        OnCloseTutorials();

        if (ES2.Exists("ExplorationTutorial"))
        {
            tutorialActive = ES2.LoadList<bool>("ExplorationTutorial");
        }
        else
        {
            // On first run the list as set in the inspector becomes the saved starting state.
            ES2.Save(tutorialActive, "ExplorationTutorial");
        }
        if (ES2.Exists("ActiveExploration"))
        {
            for(int i = 0; i < tutorialActive.Count; i++)
            {
                tutorialActive[i] = true;
            }

            ES2.Save(tutorialActive, "ExplorationTutorial");
        }

        // When tutorial 3 is already done, "OnStartSpinBtn" is sent after half a second.
        if(tutorialActive[3])
        {
            MessageDispatcher.SendMessage(this, "OnStartSpinBtn", 0, 0.5f);
        }

        MessageDispatcher.AddListener("ExplorationTutorial", OnShowTutorial, true);
        MessageDispatcher.AddListener("ExplorationTutorialClose", OnTutorialClose, true);
    }

    private void OnDisable()
    {
        MessageDispatcher.RemoveListener("ExplorationTutorial", OnShowTutorial, true);
        MessageDispatcher.RemoveListener("ExplorationTutorialClose", OnTutorialClose, true);
    }

    private void OnShowTutorial(IMessage rMessage)
    {
        bool check = true;
        int tutorialIndex = (int)rMessage.Data;

        if (!tutorialActive[tutorialIndex] && check)
        {
            OnCloseTutorials();
            OnShowTutorialsPanel();
            TutorialObj[tutorialIndex].SetActive(true);
            // Child 2 of each tutorial object holds the text; child 1 is shown only for tutorials
            // 0 and 1.
            TutorialObj[tutorialIndex].transform.GetChild(2).GetComponentInChildren<TextMeshProUGUI>().text = tutorialMessage[tutorialIndex];
            TutorialObjPort[tutorialIndex].SetActive(true);
            TutorialObjPort[tutorialIndex].transform.GetChild(2).GetComponentInChildren<TextMeshProUGUI>().text = tutorialMessage[tutorialIndex];

            if (tutorialIndex == 0 || tutorialIndex == 1)
            {
                TutorialObj[tutorialIndex].transform.GetChild(1).gameObject.SetActive(true);
                TutorialObjPort[tutorialIndex].transform.GetChild(1).gameObject.SetActive(true);
            }
            else if (tutorialIndex == 3)
            {
                // Tutorial 3 closes itself after five seconds through the same close message.
                MessageDispatcher.SendMessage(this, "ExplorationTutorialClose", 3, 5f);
            }
        }
    }

    private void OnTutorialClose(IMessage rMessage)
    {
        int tutorialIndex = (int)rMessage.Data;

        // A repeated close for a seen tutorial does nothing, so the delayed close for 3 has no
        // effect if it was already closed.
        if (!tutorialActive[tutorialIndex])
        {
            OnCloseTutorialsPanel();
            OnCloseTutorials();
            tutorialActive[tutorialIndex] = true;
            ES2.Save(tutorialActive, "ExplorationTutorial");
        }
    }

    private void OnCloseTutorialsPanel()
    {
        for (int i = 0; i < TutorialPanels.Length; i++)
        {
            TutorialPanels[i].SetActive(false);
        }
    }

    private void OnShowTutorialsPanel()
    {
        for (int i = 0; i < TutorialPanels.Length; i++)
        {
            TutorialPanels[i].SetActive(true);
        }
    }

    private void OnCloseTutorials()
    {
        for(int i = 0; i < TutorialPanels.Length; i++)
        {
            TutorialPanels[i].SetActive(false);
        }

        for(int i = 0; i < TutorialObj.Length; i++)
        {
            TutorialObj[i].SetActive(false);
            TutorialObj[i].transform.GetChild(1).gameObject.SetActive(false);
        }

        for (int i = 0; i < TutorialObjPort.Length; i++)
        {
            TutorialObjPort[i].SetActive(false);
            TutorialObjPort[i].transform.GetChild(1).gameObject.SetActive(false);
        }
    }
}
