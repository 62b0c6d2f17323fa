/*
 * Keeps a per-scene background music on/off choice and applies it to this object's AudioSource and
 * to the icons on every button in buttonColor. The choice is saved with ES2 under "musicCheck_1"
 * plus the loaded scene name, with 1 meaning on and 2 meaning off. Start restores it,
 * OnMusicController flips it, and OnMusicSuspend stops or resumes playback on request without
 * changing the saved choice.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour
{
    public GameObject[] buttonColor;
    string nameScene;
    /// <summary>
    /// Mirrors the saved value, 1 for on and 2 for off; the suspend handler and the toggle both
    /// branch on it.
    /// </summary>
    int musicNum;
    // Use this for initialization
    void Start ()
    {
        nameScene            = Application.loadedLevelName;
        // With no saved key the scene starts with music on and saves 1, so the next load takes the
        // first branch.
        if (ES2.Exists("musicCheck_1" + nameScene))
        {
            if (ES2.Load<int>("musicCheck_1" + nameScene) == 1)
            {
                OnMusicBtnStatus(1);
                musicNum = 1;
                gameObject.GetComponent<AudioSource>().Play();
            }
            else if (ES2.Load<int>("musicCheck_1" + nameScene) == 2)
            {
                OnMusicBtnStatus(0);
                musicNum = 2;
                gameObject.GetComponent<AudioSource>().Stop();
            }
        }
        else
        {
            musicNum = 1;
            OnMusicBtnStatus(1);
            ES2.Save(1, "musicCheck_1" + nameScene);
            gameObject.GetComponent<AudioSource>().Play();
        }
        
    }
    
    void OnEnable()
    {
        com.ootii.Messages.MessageDispatcher.AddListener("OnMusicSuspend", OnMusicSuspend, true);
    }
    void OnDisable()
    {
        com.ootii.Messages.MessageDispatcher.RemoveListener("OnMusicSuspend", OnMusicSuspend, true);
    }
    void OnMusicSuspend(com.ootii.Messages.IMessage rMessage)
    {
        // Data must be a boxed int; 0 stops and 2 restarts playback, and both act only while music
        // is on, so an off setting stays silent after a resume.
        int intData = (int)rMessage.Data;
        if (intData == 0)
        {
            if (musicNum == 1)
            {
                gameObject.GetComponent<AudioSource>().Stop();
            }
        }
        else if (intData == 2)
        {
            if (musicNum == 1)
            {
                gameObject.GetComponent<AudioSource>().Play();
            }
            
        }
    }
    public void OnMusicController()
    {
        Debug.Log(musicNum);
        // Any value other than 1 falls through to the turn-on path.
        if(musicNum == 1)
        {
            musicNum = 2;
            ES2.Save(2, "musicCheck_1" + nameScene);
            gameObject.GetComponent<AudioSource>().Stop();
            OnMusicBtnStatus(0);
            return;
        }
        OnMusicBtnStatus(1);
        musicNum = 1;
        ES2.Save(1, "musicCheck_1" + nameScene);
        gameObject.GetComponent<AudioSource>().Play();
    }

    private void OnMusicBtnStatus(int statsNum)
    {
        // Each button needs children named IconOn and IconOff; 0 shows the off icon and 1 the on
        // icon.
        if (statsNum == 0)
        {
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
        Debug.Log("On Disable Music");
    }
}
