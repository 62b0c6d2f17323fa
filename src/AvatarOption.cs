/*
 * Forwards a scene name as the data of an "OnStartChangeScene" message, sent with zero delay, to
 * whichever listener performs the change; the image fields and avatarChange hold no logic.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using com.ootii.Messages;

public class AvatarOption : MonoBehaviour
{
    public Image avatartImageLand;
    public Image avatartImagePort;
    public Image profilePort;
    public Image ProfileLand;
    public Image adVisorLandScape;
    public Image adVisorPortrait;

    void Start()
    {
        
    }

    public void avatarChange(int i)
    {
        
    }
    public void OnChangeScene(string namestring)
    {
        MessageDispatcher.SendMessage(this, "OnStartChangeScene", namestring, 0);
    }
}
