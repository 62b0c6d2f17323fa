/*
 * Plays a sound effect from audioFiles whenever an "OnSoundFx" message arrives, using the message
 * data as the clip index and stopping any clip still playing first.
 */
using UnityEngine;
using com.ootii.Messages;

[System.Serializable]
public class AudioFiles : MonoBehaviour
{
    public AudioClip[] audioFiles;
    AudioSource audioPlayer;

    private void Start()
    {
        audioPlayer = gameObject.GetComponent<AudioSource>();
    }

    private void OnEnable()
    {
        MessageDispatcher.AddListener("OnSoundFx", OnSoundFx, true);
    }

    private void OnDisable()
    {
        MessageDispatcher.RemoveListener("OnSoundFx", OnSoundFx, true);
    }

    private void OnSoundFx(IMessage rMessage)
    {
        if (audioPlayer.isPlaying)
        {
            audioPlayer.Stop();
        }

        Debug.Log(audioFiles[(int)rMessage.Data].name);
        // The message data must be a boxed int within the bounds of audioFiles.
        audioPlayer.clip = audioFiles[(int)rMessage.Data];
        audioPlayer.Play();
    }
}
