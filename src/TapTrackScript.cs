/*
 * Counts taps reported through "OnTapGA_Report" messages, saving the count as "numTapped" with ES2
 * and forwarding each tap's text as an "OnGA_Report_New" message. TapDateToTrack reloads the count
 * at startup and on each resume, clearing it when "TapDate" is over one whole day old.
 */
using System;
using UnityEngine;
using com.ootii.Messages;

public class TapTrackScript : MonoBehaviour
{
    public int numTap;

    void Awake()
    {
        TapDateToTrack();
    }

    void OnEnable()
    {
        MessageDispatcher.AddListener("OnTapGA_Report", OnReportTap, true);
    }

    private void OnDisable()
    {
        MessageDispatcher.RemoveListener("OnTapGA_Report", OnReportTap, true);
    }

    void OnReportTap(IMessage rMessage)
    {
        string messageTrack = ((string)rMessage.Data);
        numTap+=1;
        ES2.Save(numTap, "numTapped");
        // Sent as a two-element array, the fixed label first and the reported text second.
        string[] message = { "TrackingTap", messageTrack };
        MessageDispatcher.SendMessage(this, "OnGA_Report_New", message, 0);
    }

    void TapDateToTrack()
    {
        if (ES2.Exists("TapDate"))
        {
            DateTime LastDay = Convert.ToDateTime(ES2.Load<string>("TapDate"));
            DateTime CurrDay = DateTime.Now;

            numTap = ES2.Load<int>("numTapped");

            // Only a gap of two or more whole days resets; otherwise "TapDate" is left as it was.
            if (CurrDay.Subtract(LastDay).Days > 1)
            {
                numTap = 0;
                ES2.Save(numTap, "numTapped");
                numTap = ES2.Load<int>("numTapped");
                ES2.Save(Convert.ToString(DateTime.Now), "TapDate");
            }
        }
        else
        {
            ES2.Save(numTap, "numTapped");
            ES2.Save(Convert.ToString(DateTime.Now), "TapDate");
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus == true)
        {
            ES2.Save(numTap, "numTapped");
        }
        else if (pauseStatus == false)
        {
            TapDateToTrack();
        }
    }
}
