/*
 * Turns each "OnSendAnalytics_Unity" message into a Unity Analytics custom event named by joining
 * the first two strings of its string array with " - ", so {"A","B"} becomes "A - B".
 */
using com.ootii.Messages;
using UnityEngine;
using UnityEngine.Analytics;


public class UnityAnalyticsTracker : MonoBehaviour
{

    private void OnEnable()
    {
        MessageDispatcher.AddListener("OnSendAnalytics_Unity", OnSendAnalytics_Unity, true);
    }
    private void OnDisable()
    {
        MessageDispatcher.RemoveListener("OnSendAnalytics_Unity", OnSendAnalytics_Unity, true);
    }

    void OnSendAnalytics_Unity(IMessage rMessage)
    {
        string[] unityTrack = (string[])rMessage.Data;
        string infoTrackMsg= unityTrack[0];
        string infoTrackMsgTWO = unityTrack[1];

        Analytics.CustomEvent(infoTrackMsg+" - "+ infoTrackMsgTWO);
    }
}
