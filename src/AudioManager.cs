/*
 * Plays the attached AudioSource whenever a "PopButton" message is dispatched, and keeps a single
 * instance alive across scene loads. Awake registers the listener and either claims the static
 * slot or destroys its own duplicate object; Start caches the AudioSource that OnPopButton plays;
 * OnDisable unregisters the listener.
 */
using com.ootii.Messages;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    private static AudioManager _instance;
    public static AudioManager instance
    {
        get
        {
            if (_instance == null)
            {
                // Lazily finds an instance already in the scene when the property is read before
                // any Awake has set the field.
                _instance = FindObjectOfType<AudioManager>();
                DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }

    AudioSource audioPlayer;

    void Awake()
    {
        MessageDispatcher.AddListener("PopButton", OnPopButton, true);
        

        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(this);
        }
        else
        {
            if (this != _instance)
            {
                Destroy(this.gameObject);
            }
        }

    }

    private void Start()
    {
        Debug.Log("AudioManager Started");
        audioPlayer = gameObject.GetComponent<AudioSource>();
    }
    private void OnDisable()
    {
        MessageDispatcher.RemoveListener("PopButton", OnPopButton, true);
    }

    void OnPopButton(IMessage rMessage)
    {
        audioPlayer.Play();
    }

    public static void playPopButton()
    {
    }
}
