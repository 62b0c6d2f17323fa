/*
 * Checks whether a "watch ad" request can go ahead: the AdController playback lock, the network
 * flag on the "Options" object, then ad readiness. When a check fails, it shows a no-ads panel in
 * both layouts. A coroutine started in Start runs the same checks every six seconds, keeping
 * ifHasAdsAvailable current and sending "OnAdUpdate". Each call finds the AdController on the
 * "GameTimer" object by name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using AppAdvisory.Ads;

using TMPro;

using com.ootii.Messages;

public class AdManagerScript : MonoBehaviour
{
    public GameObject NoAdsAvailable_LandScape;
    public GameObject NoAdsAvailable_PorTrait;
    /// <summary>
    /// Both arrays, like Tittle_text, are written at indexes 0 and 1, so each needs at least two
    /// entries.
    /// </summary>
    public TextMeshProUGUI[] Message_text;
    public TextMeshProUGUI[] Tittle_text;

    private string adNameUsed;

    /// <summary>
    /// Refreshed by every check. It stays false while an ad is playing or there is no connection.
    /// </summary>
    public bool ifHasAdsAvailable;

    void OnEnable()
    {
        NoAdsAvailable_LandScape.SetActive(false);
        NoAdsAvailable_PorTrait.SetActive(false);
    }
    // Use this for initialization
    void Start()
    {
        StartCoroutine(OnCheckAdsStatus());
    }

    /// <summary>
    /// The first lookup calls GetComponent on GameObject.Find("GameTimer") without a null test, so
    /// that object must be in the scene.
    /// </summary>
    bool isAvailableAds()
    {
        ifHasAdsAvailable = false;
        bool _hasConnection = false;

        bool isPlaying = GameObject.Find("GameTimer").GetComponent<AdController>().playingAds;
        if (!isPlaying)
        {
            // Unity's object test: a missing or destroyed "Options" object counts as no connection.
            if (GameObject.Find("Options"))
            {
                _hasConnection = GameObject.Find("Options").GetComponent<NetWorkCheck>().networkState;
            }


            if (_hasConnection && GameObject.Find("GameTimer") && !isPlaying)
            {
                // Besides returning readiness, OnCheckAds records which source AdController shows
                // next.
                ifHasAdsAvailable = GameObject.Find("GameTimer").GetComponent<AdController>().OnCheckAds();
            }

        }
        return ifHasAdsAvailable;

    }


    IEnumerator OnCheckAdsStatus()
    {
        while (true)
        {
            isAvailableAds();
            MessageDispatcher.SendMessage(this, "OnAdUpdate", 0, 0.15f);
            // Example: starting at 0 s, checks run at 0, 6 and 12 s, and each "OnAdUpdate" follows
            // its check by 0.15 s.
            yield return new WaitForSeconds(6f);
        }
    }

    public void OnCloseNoAdsAvail()
    {
        MessageDispatcher.SendMessage(this, "PopButton", 1, 0f);
        NoAdsAvailable_LandScape.SetActive(false);
        NoAdsAvailable_PorTrait.SetActive(false);
    }

    public string messageText = "Capitalism runs more smoothly when connected to the world wide web!";

    /// <summary>
    /// While an ad is playing, this only closes tutorial 10. Otherwise the connection check and
    /// then the readiness check run right before the pick, so the source recorded in AdController
    /// is current when OnShowingAds reads it.
    /// </summary>
    public void OnWatchAd(string adName)
    {
        MessageDispatcher.SendMessage(this, "OnCloseTutorial", 10, 0f);

        bool _hasConnection = false;

        bool isPlaying = GameObject.Find("GameTimer").GetComponent<AdController>().playingAds;
        if (!isPlaying)
        {
            if (GameObject.Find("Options"))
            {
                _hasConnection = GameObject.Find("Options").GetComponent<NetWorkCheck>().networkState;
            }
            if (!_hasConnection)
            {
                Debug.Log("No Connection");
                Tittle_text[0].text = "Not Connected";
                Tittle_text[1].text = "Not Connected";

                Message_text[0].text = messageText;
                Message_text[1].text = messageText;
                NoAdsAvailable_LandScape.SetActive(true);
                NoAdsAvailable_PorTrait.SetActive(true);
                MessageDispatcher.SendMessage(this, "PopButton", 1, 0f);
                return;
            }

            bool adReady = false;
            //if GameTimer on Scene?
            if (GameObject.Find("GameTimer"))
            {
                adReady = GameObject.Find("GameTimer").GetComponent<AdController>().OnCheckAds();
            }

            if (!adReady)
            {
                Tittle_text[0].text = "No Ads Available!";
                Tittle_text[1].text = "No Ads Available!";
                Message_text[0].text = "Sorry No Ads Available right now..Try again later";
                Message_text[1].text = "Sorry No Ads Available right now..Try again later";
                NoAdsAvailable_LandScape.SetActive(true);
                NoAdsAvailable_PorTrait.SetActive(true);
                MessageDispatcher.SendMessage(this, "PopButton", 1, 0f);
                return;

            }



            // adName becomes AdController.adNameUsed, which picks the reward once the video
            // completes.
            MessageDispatcher.SendMessage(this, "OnPickAdToShow", adName, 0f);
        }
    }
}
