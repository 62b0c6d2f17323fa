/*
 * Drives the settings screen: a per-scene sound-effect on/off choice, the version label, link
 * buttons, and switching between settings and credits panels. The sound choice is saved with ES2
 * under "SoundCheck_1" plus the scene name, 1 for on and 2 for off, and mirrored in canAudio.
 * Other scripts send "PopButton" messages carrying a number from 1 to 8. OnPopButton loads the
 * matching clip from the AudioFiles component on the object named GameTimer and plays it on this
 * object's AudioSource, but only when sound is on and startOpen has been set.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class SettingScript : MonoBehaviour
{
    AudioSource audioPlayer;
    public string iOSRateMeLink;
    public string GplayRateMeLink;
    public GameObject[] buttonColor;
    public GameObject[] settingPane;
    public GameObject[] CreditPanel;
    public TextMeshProUGUI[] versionText;
    /// <summary>
    /// 1 when sound effects are on and 2 when off, matching the saved value.
    /// </summary>
    int musicNum;
    string nameScene;

    public bool canAudio;
    /// <summary>
    /// Gates playback; false until half a second after the first PopButton message, so sounds sent
    /// while the scene opens stay silent.
    /// </summary>
    public bool startOpen;
    // Start is called before the first frame update
    void Start()
    {
        startOpen = false;
        audioPlayer = gameObject.GetComponent<AudioSource>();
        canAudio = false;
        nameScene = Application.loadedLevelName;

        for (int i = 0; i < versionText.Length; i++)
        {
            // Application.version is the version string set in the player settings.
            versionText[i].text = "Ver " + Application.version;
        }
        // With no saved key sound starts on and 1 is saved, so the next load takes the first
        // branch.
        if (ES2.Exists("SoundCheck_1" + nameScene))
        {
            if (ES2.Load<int>("SoundCheck_1" + nameScene) == 1)
            {
                musicNum = 1;
                OnMusicBtnStatus(1);
                canAudio = true;
            }
            else if (ES2.Load<int>("SoundCheck_1" + nameScene) == 2)
            {
                musicNum = 2;
                OnMusicBtnStatus(0);
                canAudio = false;
            }
        }
        else
        {
            musicNum = 1;
            OnMusicBtnStatus(1);
            ES2.Save(1, "SoundCheck_1" + nameScene);
            canAudio = true;
        }
    }

    public void OnMusicController()
    {
        Debug.Log(musicNum);
        // Any value other than 1 falls through to the turn-on path.
        if (musicNum == 1)
        {
            musicNum = 2;
            ES2.Save(2, "SoundCheck_1" + nameScene);
            canAudio = false;
            OnMusicBtnStatus(0);
            return;
        }
        canAudio = true;
        OnMusicBtnStatus(1);
        musicNum = 1;
        ES2.Save(1, "SoundCheck_1" + nameScene);
    }

    private void OnMusicBtnStatus(int statsNum)
    {
        if (statsNum == 0)
        {
            // Each button needs children named IconOn and IconOff; 0 shows the off icon and 1 the
            // on icon.
            for (int i = 0; i < buttonColor.Length; i++)
            {
                buttonColor[i].transform.Find("IconOn").gameObject.SetActive(false);
                buttonColor[i].transform.Find("IconOff").gameObject.SetActive(true);
            }
        }
        else if (statsNum == 1)
        {
            for (int i = 0; i < buttonColor.Length; i++)
            {
                buttonColor[i].transform.Find("IconOn").gameObject.SetActive(true);
                buttonColor[i].transform.Find("IconOff").gameObject.SetActive(false);
            }
        }
    }

    void OnApplicationQuit()
    {
    }

    void OnEnable()
    {
        com.ootii.Messages.MessageDispatcher.AddListener("PopButton", OnPopButton, true);
    }
    void OnDisable()
    {
        com.ootii.Messages.MessageDispatcher.RemoveListener("PopButton", OnPopButton, true);
    }
    void OnPopButton(com.ootii.Messages.IMessage rMessage)
    {
        // A clip still playing is cut off so the new sound starts at once.
        if (audioPlayer.isPlaying)
        {
            audioPlayer.Stop();
        }
        // Data must be a boxed int; value n selects audioFiles[n - 1], so 3 selects index 2, and a
        // value outside 1 to 8 keeps the previous clip.
        if ((int)rMessage.Data == 1)
        {
            audioPlayer.clip = GameObject.Find("GameTimer").GetComponent<AudioFiles>().audioFiles[0];
        }
        else if ((int)rMessage.Data == 2)
        {
            audioPlayer.clip = GameObject.Find("GameTimer").GetComponent<AudioFiles>().audioFiles[1];
        }
        else if ((int)rMessage.Data == 3)
        {
            audioPlayer.clip = GameObject.Find("GameTimer").GetComponent<AudioFiles>().audioFiles[2];
        }
        else if ((int)rMessage.Data == 4)
        {
            audioPlayer.clip = GameObject.Find("GameTimer").GetComponent<AudioFiles>().audioFiles[3];
        }
        else if ((int)rMessage.Data == 5)
        {
            audioPlayer.clip = GameObject.Find("GameTimer").GetComponent<AudioFiles>().audioFiles[4];
        }
        else if ((int)rMessage.Data == 6)
        {
            audioPlayer.clip = GameObject.Find("GameTimer").GetComponent<AudioFiles>().audioFiles[5];
        }
        else if ((int)rMessage.Data == 7)
        {
            audioPlayer.clip = GameObject.Find("GameTimer").GetComponent<AudioFiles>().audioFiles[6];
        }
        else if ((int)rMessage.Data == 8)
        {
            audioPlayer.clip = GameObject.Find("GameTimer").GetComponent<AudioFiles>().audioFiles[7];
        }

        // A message that cannot play arms startOpen after 0.5 seconds, so the first message after
        // Start plays nothing even with sound on, while later ones play.
        if (canAudio && startOpen)
        {
            audioPlayer.Play();
        }
        else
        {
            StartCoroutine(canTapAudio());
        }
    }

    IEnumerator canTapAudio()
    {
        yield return new WaitForSeconds(0.5f);
        startOpen = true;
    }

    public void BtnTapped(string btnName)
    {
        AudioManager.playPopButton();
        if (btnName == "likeus")
        {
            string urlStr = "";
            urlStr = "https://www.facebook.com/SampleStudioPage";
            Application.OpenURL(urlStr);
        }
        else if (btnName == "moregames")
        {
            string urlStr = "";
            urlStr = "https://play.google.com/store/apps/developer?id=Sample%20Studio&hl=en";
            Application.OpenURL(urlStr);
        }
        else if (btnName == "privacy")
        {
            string urlStr = "";
            urlStr = "http://samplestudio.example/privacy-policy/";
            Application.OpenURL(urlStr);
        }
        else if (btnName == "contactus")
        {
            string email = "support@samplestudio.example";
            // Subject and body are escaped so spaces and symbols survive inside the mailto link.
            string subject = MyEscapeURL("Feedback for " + Application.productName);
            string body = MyEscapeURL("message");
            Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
        }
        else if (btnName == "restore")
        {
            Debug.Log("restore");
        }
        else if (btnName == "rateme")
        {
            // The same rate link field is opened on every platform.
            Application.OpenURL(GplayRateMeLink);
        }
        else if (btnName == "closecredits")
        {
            // "closecredits" shows every settings pane and hides every credit panel; "credits"
            // does the reverse.
            for (int i = 0; i < settingPane.Length; i++)
            {
                settingPane[i].SetActive(true);
            }
            for (int i = 0; i < CreditPanel.Length; i++)
            {
                CreditPanel[i].SetActive(false);
            }
        }
        else if (btnName == "credits")
        {
            for (int i = 0; i < settingPane.Length; i++)
            {
                settingPane[i].SetActive(false);
            }
            for (int i = 0; i < CreditPanel.Length; i++)
            {
                CreditPanel[i].SetActive(true);
            }
        }
    }

    string MyEscapeURL(string url)
    {
        return WWW.EscapeURL(url).Replace("+", "%20");
    }
}
