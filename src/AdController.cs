/*
 * Keeps rewarded video ads available and shows them when another component asks through the
 * message dispatcher. OnCheckAds records which source is ready. A request then runs from
 * OnPickAdToShow through "OnUnityShowAds" to OnShowingAds, which shows that recorded source.
 * Completion comes from the Admob events, the AdsManager callback or the AppLovin handlers and
 * ends in OnAdDoneShow, which turns adNameUsed into the matching reward message and analytics.
 * playingAds works as a lock along this path: it is set when a request is accepted and cleared
 * when the ad completes, closes or cannot be shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using AppAdvisory.Ads;

using GoogleMobileAds.Api;
using com.ootii.Messages;

public class AdController : MonoBehaviour
{

    /// <summary>
    /// Shared instance from RewardBasedVideoAd.Instance. Handlers are added in OnEnable and removed
    /// in OnDisable, and the two lists must stay matched, or an enable/disable cycle leaves a
    /// handler attached twice.
    /// </summary>
    private RewardBasedVideoAd rewardBasedVideo;

    /// <summary>
    /// Source picked by the latest OnCheckAds, either "AdmobReward" or "simpleAds". OnShowingAds
    /// reads it and resets it to empty, so every show needs a fresh check, and empty means nothing
    /// is shown.
    /// </summary>
    private string nameAdAvailable = "";

    /// <summary>
    /// Key of the reward being watched, stored by OnPickAdToShow and read when the ad completes or
    /// fails. A key matching no branch takes the double multiplier path.
    /// </summary>
    public string adNameUsed;

    //Admob ID Key
    public string Admob_iOSAppID = "";
    public string Admob_androidAppID = "YOUR_ADMOB_REWARDED_AD_UNIT_ID";

    //Vungle ID Key
    public string Vungle_iOSAppID = "YOUR_VUNGLE_IOS_APP_ID";
    public string Vungle_androidAppID = "YOUR_VUNGLE_ANDROID_APP_ID";

    //Vungle Placement ID
    public string Vungle_iOSPlacement = "YOUR_VUNGLE_IOS_PLACEMENT";
    public string Vungle_androidPlacement = "YOUR_VUNGLE_ANDROID_PLACEMENT";


    private string appID = "";
    private string appPlacementID = "";
    private Dictionary<string, bool> placements;
    private List<string> placementIdList;

    /// <summary>
    /// True from the moment OnPickAdToShow accepts a request until the ad completes, closes or
    /// turns out unavailable. While it is true, new picks are dropped and AdManagerScript skips its
    /// checks.
    /// </summary>
    public bool playingAds = false;


    public string AppLovinSDKKey = "YOUR_APPLOVIN_SDK_KEY";

    private bool appLovinAvailable;
    /// <summary>
    /// Cleared just before an AppLovin show and set by RewardedVideoAdEndedEvent.
    /// RewardedVideoAdClosedEvent grants the reward only when it is set.
    /// </summary>
    private bool appLovinFinishAds;
    /// <summary>
    /// Set by the Admob reward event and read on close to tell a finished video from an early
    /// close. It is reset after each close, so it never carries over to the next video.
    /// </summary>
    private bool admobRewarded;

    void OnEnable()
    {
        playingAds = false;

        appID = Vungle_androidAppID;
        appPlacementID = Vungle_androidPlacement;

        // A single placement, keyed by the Android Vungle placement with a false flag.
        // placementIdList and placementIds are both built from its keys.
        placements = new Dictionary<string, bool> { { appPlacementID, false } };
        placementIdList = new List<string>(placements.Keys);

        rewardBasedVideo = RewardBasedVideoAd.Instance;

        // The handlers are attached before the first load below, so the result of that load
        // reaches them.
        rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
        rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
        rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
        rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;

        //Register function for listening to a video end
        AdsManager.OnVideoRewardedClosed += OnVideoInterstitialClosed;
        string[] placementIds = new string[placements.Keys.Count];
        placements.Keys.CopyTo(placementIds, 0);

        initializeEventHandlers();



        MessageDispatcher.AddListener("OnAdFailToShow", OnAdFailToShow, true);
        MessageDispatcher.AddListener("OnPickAdToShow", OnPickAdToShow, true);
        MessageDispatcher.AddListener("OnAdDoneShow", OnAdDoneShow, true);
        MessageDispatcher.AddListener("OnUnityShowAds", OnShowingAds, true);
        // First Admob load. Failures retry through OnRequestAdmob and every close requests the
        // next video, so a video is normally either loading or loaded.
        RequestRewardBasedVideo();

    }

    private void RequestRewardBasedVideo()
    {
        // The ad unit comes from Admob_androidAppID on every platform.
        string adUnitId = Admob_androidAppID;


        AdRequest request = new AdRequest.Builder().Build();
        this.rewardBasedVideo.LoadAd(request, adUnitId);
    }

    public void HandleRewardBasedVideoLoaded(object sender, System.EventArgs args)
    {
        print("Admob Reward Ads Loaded");
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.Log("Admob Reward Ads Not Fail to load: " + args.Message);

        // Each failure starts one retry. A retry that fails again re-enters this handler, which
        // gives a 10-second retry cycle.
        StartCoroutine(OnRequestAdmob());
    }

    IEnumerator OnRequestAdmob()
    {
        yield return new WaitForSeconds(10f);

        // Checking IsLoaded after the wait skips the request if a load finished in the meantime.
        if (!this.rewardBasedVideo.IsLoaded())
        {
            this.RequestRewardBasedVideo();
        }
    }


    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        // The reward is granted 0.5 s later by the "OnAdDoneShow" listener, using adNameUsed as it
        // is at that moment.
        MessageDispatcher.SendMessage(this, "OnAdDoneShow", 0, 0.5f);
        admobRewarded = true;

        MessageDispatcher.SendMessage(this, "OnGA_Report_Ads", "AdmobAdPlayed", 0f);
    }

    public void HandleRewardBasedVideoClosed(object sender, System.EventArgs args)
    {
        playingAds = false;
        // Closed before its reward, it takes the same path as an unfinished fallback video.
        if (!admobRewarded) OnFailToWatchAds();
        admobRewarded = false;
        // Loading the next video right after a close lets a later OnCheckAds find Admob ready
        // again.
        this.RequestRewardBasedVideo();
    }

    private void RewardedVideoAvailabilityChangedEvent(bool available)
    {
        Debug.Log("IronSource Reward Ads Status " + available);
    }

    void RewardedVideoAdClosedEvent()
    {
        playingAds = false;
        // Only a video that reached RewardedVideoAdEndedEvent since its show grants the reward. An
        // early close only releases the lock.
        if (appLovinFinishAds)
        {
            MessageDispatcher.SendMessage(this, "OnAdDoneShow", 0, 0.5f);
            
            MessageDispatcher.SendMessage(this, "OnGA_Report_Ads", "appLovinAdPlayed", 0f);
        }
    }
   
     void RewardedVideoAdEndedEvent(){
         appLovinFinishAds=true;
     }

    void OnDisable()
    {
        MessageDispatcher.RemoveListener("OnAdFailToShow", OnAdFailToShow, true);
        MessageDispatcher.RemoveListener("OnPickAdToShow", OnPickAdToShow, true);
        MessageDispatcher.RemoveListener("OnAdDoneShow", OnAdDoneShow, true);
        MessageDispatcher.RemoveListener("OnUnityShowAds", OnShowingAds, true);

        // unsubscribe for Admob
        rewardBasedVideo.OnAdLoaded -= HandleRewardBasedVideoLoaded;
        rewardBasedVideo.OnAdFailedToLoad -= HandleRewardBasedVideoFailedToLoad;
        rewardBasedVideo.OnAdRewarded -= HandleRewardBasedVideoRewarded;
        rewardBasedVideo.OnAdClosed -= HandleRewardBasedVideoClosed;
        AdsManager.OnVideoRewardedClosed -= OnVideoInterstitialClosed;
    }



    void OnVideoInterstitialClosed()
    {
        Debug.Log("OnVideoInterstitialClosed");
        // Releases the lock when the AdsManager video closes, whatever the outcome. The unfinished
        // path in OnSimpleAdsVideoEnded does not clear it itself.
        playingAds = false;
    }

    void OnRewardedUser(string itemids, int num)
    {
        Debug.Log("On Done reward ads");

        MessageDispatcher.SendMessage(this, "OnAdDoneShow", 0, 0f);

    }

    /// <summary>
    /// Runs the same reward dispatch by key as OnAdDoneShow, but with "OnDoneWatching" labels and a
    /// "Tap:" report on every branch. For "admultiplier" it sends "OnUseAdsLimit" and then falls
    /// into the final else, because no other key matches.
    /// </summary>
    public void OnSHowingADS()
    {
        //if on "Multiplier time X2" ads
        if (adNameUsed == "admultiplier")
        {
            MessageDispatcher.SendMessage(this, "OnUseAdsLimit", 0, 0f);

        }
        // Every branch of the chain, the final else included, assigns this, so it is always set
        // before the closing report.
        string[] _anaData;
        //if on "double earning offline" ads
        if (adNameUsed == "offline")
        {
            MessageDispatcher.SendMessage(this, "OnDoubleScreen", 0, 1f);

            _anaData = new string[] { "OnDoneWatching", "Double_Earining_Offline" };
            MessageDispatcher.SendMessage(this, "OnGA_Report_Ads", "Tap:doubleEarningOfflinebtn", 0f);
        }
        else
        //if on "reward" ads
        if (adNameUsed == "freeReward")
        {
            MessageDispatcher.SendMessage(this, "OnShowReward", 0, 1f);

            _anaData = new string[] { "OnDoneWatching", "Free_Reward" };
            MessageDispatcher.SendMessage(this, "OnGA_Report_Ads", "Tap:rewardbtn", 0f);
        }
        else
        //if on "Advisor" ads
        if (adNameUsed == "proTip")
        {
            MessageDispatcher.SendMessage(this, "OnShowAdvisor", 1, 1.5f);

            _anaData = new string[] { "OnDoneWatching", "Adviser" };
            MessageDispatcher.SendMessage(this, "OnGA_Report_Ads", "Tap:adviserbtn", 0f);
           

        }
        else
        //if on "startup" ads
        if (adNameUsed == "LauchAds")
        {
            MessageDispatcher.SendMessage(this, "OnLaunchAds", 0, 1f);

            _anaData = new string[] { "OnDoneWatching", "Business_Time_Reduce" };
            MessageDispatcher.SendMessage(this, "OnGA_Report_Ads", "Tap:launchbtn", 0f);
        }

        else
        //if on "Watch & Spin" ads
        if (adNameUsed == "WatchSpin")
        {
            MessageDispatcher.SendMessage(this, "OnWatchAndSpin", 0, 1f);

            _anaData = new string[] { "OnDoneWatching", "WatchandSpin" };
            MessageDispatcher.SendMessage(this, "OnGA_Report_Ads", "Tap:SpinBtn", 0f);
        }
        else
        //if on "Special Ufo offer" ads
        if (adNameUsed == "WatchSpecialUfoOffer")
        {
            MessageDispatcher.SendMessage(this, "OnDoneWatchSpecialUfoOffer", 0, 1f);

            _anaData = new string[] { "OnDoneWatching", "WatchSpecialUfoOffer" };
            MessageDispatcher.SendMessage(this, "OnGA_Report_Ads", "Tap:WatchSpecialUfoOffer", 0f);
        }
        else
        //if on "Watch & Spin+ addtime" ads
        if (adNameUsed == "WatchSpinAddtime")
        {
            MessageDispatcher.SendMessage(this, "OnWatchAndSpinAddTime", 0, 1f);

            _anaData = new string[] { "OnDoneWatching", "Watch Add spin Time" };
            MessageDispatcher.SendMessage(this, "OnGA_Report_Ads", "Tap:SpinTimeBtn", 0f);
        }
        else
        //if on "Boost Exploration" ads
        if (adNameUsed == "BoostExploration")
        {
            MessageDispatcher.SendMessage(this, "OnDoneWatchingBoost", 0, 1f);

            _anaData = new string[] { "OnDoneWatching", "WatchBoostEploration" };
            MessageDispatcher.SendMessage(this, "OnGA_Report_Ads", "Tap:BoostEploration", 0f);
        }


        else
        {
            // Fallback for any other key, including "admultiplier" and null. It starts multiplier
            // time and shows tutorial 11 at 0.5 s, then closes it at 5 s.
            MessageDispatcher.SendMessage(this, "OnStartAdMultiplierTime", 0, 1f);

            _anaData = new string[] { "OnDoneWatching", "DoubleMultiplier" };
            MessageDispatcher.SendMessage(this, "OnGA_Report_Ads", "Tap:x2btn", 0f);
            
            MessageDispatcher.SendMessage(this, "OnShowTutorial", 11, 0.5f);
            MessageDispatcher.SendMessage(this, "OnCloseTutorial", 11, 5f);
        }

        //Unsuspend on ads completed
        playingAds = false;
        MessageDispatcher.SendMessage(this, "OnMusicSuspend", 2, 1.5f);

        MessageDispatcher.SendMessage(this, "OnGA_Report_New", _anaData, 0f);



    }

    /// <summary>
    /// Listener for "OnAdDoneShow", which is sent after a completed video by the Admob reward
    /// handler, the AdsManager callback or the AppLovin paths. It sends one reward message chosen
    /// by adNameUsed, clears the lock and reports "FinishWatchingAds". The UFO offer branch also
    /// sends an "OnGA_Report_Ads" report.
    /// </summary>
    void OnAdDoneShow(IMessage rMessage)
    {
        string[] _anaData;
        if (adNameUsed == "offline")
        {
            MessageDispatcher.SendMessage(this, "OnDoubleScreen", 0, 1f);

            _anaData = new string[] { "FinishWatchingAds", "DoubleEarningOfflinebtn" };

        }
        else
        //if on "reward" ads
        if (adNameUsed == "freeReward")
        {
            MessageDispatcher.SendMessage(this, "OnShowReward", 0, 1f);

            _anaData = new string[] { "FinishWatchingAds", "FreeReward" };

        }
        else
        //if on "Advisor" ads
        if (adNameUsed == "proTip")
        {
            MessageDispatcher.SendMessage(this, "OnShowAdvisor", 1, 1.5f);

            _anaData = new string[] { "FinishWatchingAds", "Adviser" };

        }
        else
        //if on "startup" ads
        if (adNameUsed == "LauchAds")
        {
            MessageDispatcher.SendMessage(this, "OnLaunchAds", 0, 1f);

            _anaData = new string[] { "FinishWatchingAds", "BusinessTimeReduce" };

        }

        else
        //if on "Watch ANd Spin" ads
        if (adNameUsed == "WatchSpin")
        {
            MessageDispatcher.SendMessage(this, "OnWatchAndSpin", 0, 1f);

            _anaData = new string[] { "FinishWatchingAds", "OnWatchAndSpin" };
        }
        else
        //if on "Watch And Spin+ Add Time" ads
        if (adNameUsed == "WatchSpinAddtime")
        {
            MessageDispatcher.SendMessage(this, "OnWatchAndSpinAddTime", 0, 1f);

            _anaData = new string[] { "FinishWatchingAds", "WatchSpinAddtime" };
        }
        else
        //if on "Special Ufo offer" ads
        if (adNameUsed == "WatchSpecialUfoOffer")
        {
            MessageDispatcher.SendMessage(this, "OnDoneWatchSpecialUfoOffer", 0, 1f);

            _anaData = new string[] { "OnDoneWatching", "WatchSpecialUfoOffer" };
            // This is the only branch in this method that also sends an "OnGA_Report_Ads" report.
            MessageDispatcher.SendMessage(this, "OnGA_Report_Ads", "Tap:WatchSpecialUfoOffer", 0f);
        }
        else
        //if on "Play Boost Time" ads
        if (adNameUsed == "BoostExploration")
        {
            MessageDispatcher.SendMessage(this, "OnDoneWatchingBoost", 0, 1f);

            _anaData = new string[] { "FinishWatchingAds", "Boost_Eploration" };
        }
        else
        {
            MessageDispatcher.SendMessage(this, "OnStartAdMultiplierTime", 0, 1f);

            _anaData = new string[] { "FinishWatchingAds", "Double_Multiplier" };
            MessageDispatcher.SendMessage(this, "OnShowTutorial", 11, 0.5f);
            MessageDispatcher.SendMessage(this, "OnCloseTutorial", 11, 5f);
        }

        //Unsuspend on ads completed
        playingAds = false;
        MessageDispatcher.SendMessage(this, "OnMusicSuspend", 2, 1.5f);

        MessageDispatcher.SendMessage(this, "OnGA_Report_New", _anaData, 0f);
    }
    /// <summary>
    /// Example: data "freeReward" while idle sets the lock and the key, then "OnUnityShowAds" runs
    /// OnShowingAds. A second pick during playback is dropped, and its key is not stored.
    /// </summary>
    void OnPickAdToShow(IMessage rMessage)
    {
        if (!playingAds)
        {
            playingAds = true;
            // The cast needs the message data to be a string; other data throws
            // InvalidCastException.
            adNameUsed = (string)rMessage.Data;
            MessageDispatcher.SendMessage(this, "OnUnityShowAds", 0, 0f);
        }


    }
    /// <summary>
    /// Depends on an OnCheckAds call made just before. AdManagerScript.OnWatchAd makes that call
    /// right before it sends the pick.
    /// </summary>
    void OnShowingAds(IMessage rMessage)
    {
        //pick appropiate Ads
        if (!string.IsNullOrEmpty(nameAdAvailable))
        {
            // Music is suspended before any source is shown. The completion path and the failure
            // path each send "OnMusicSuspend" again.
            MessageDispatcher.SendMessage(this, "OnMusicSuspend", 0, 0f);

            //if on "Multiplier time X2" ads
            if (adNameUsed == "admultiplier")
            {
                MessageDispatcher.SendMessage(this, "OnUseAdsLimit", 0, 0f);

            }

            if (nameAdAvailable == "Vungle")
            {
                MessageDispatcher.SendMessage(this, "VungleRewardShow", 1, 0f);

            }
            else if (nameAdAvailable == "AppLovin")
            {                
                appLovinFinishAds=false;
                MessageDispatcher.SendMessage(this, "AdLovinRewardShow", 1, 0f);

            }
            else if (nameAdAvailable == "AdmobReward")//admob
            {
                rewardBasedVideo.Show();

            }
            else
            {
                MessageDispatcher.SendMessage(this, "OnWatchingAds", 0, 0f);
                // OnSimpleAdsVideoEnded runs when this video ends and decides between granting the reward
                // and the failure path.
                AdsManager.instance.ShowRewardedVideo(OnSimpleAdsVideoEnded);
                MessageDispatcher.SendMessage(this, "VerySimpleAdsRewardShow", 1, 0f);

            }
        }
        else
        {
            // Nothing is shown, so no close will clear the lock that OnPickAdToShow set.
            playingAds = false;
        }

        // Clearing the choice here forces a new OnCheckAds before the next show, so an old choice
        // is never reused.
        nameAdAvailable = "";
    }
    /// <summary>
    /// Called when an Admob video closes without its reward or a simple ad ends unfinished. It
    /// brings the music back at once and sends a failure message only for the UFO offer.
    /// </summary>
    void OnFailToWatchAds()
    {
        MessageDispatcher.SendMessage(this, "OnMusicSuspend", 2, 0f);
        if (adNameUsed == "WatchSpecialUfoOffer")
        {
            MessageDispatcher.SendMessage(this, "WatchSpecialUfoOffer_Fail", 0, 0f);
        }
    }

    /// <summary>
    /// A completed video gives the reward 0.5 seconds later through OnAdDoneShow. An unfinished one
    /// gives no reward, brings the music back and reports a failure only for the UFO offer.
    /// </summary>
    void OnSimpleAdsVideoEnded(bool success)
    {
        if (success)
        {
            Debug.Log("give a reward to the player ");

            MessageDispatcher.SendMessage(this, "OnAdDoneShow", 0, 0.5f);
        }
        else
        {
            Debug.Log("the player do not complete the video");
            // the player didnt complete the video 
            OnFailToWatchAds();
        }
    }

    /// <summary>
    /// Admob comes first: when its video is loaded, AdsManager is not asked. Example: Admob not
    /// loaded and AdsManager ready gives "simpleAds" and true; neither ready gives an empty name
    /// and false. AdManagerScript calls this every six seconds and before each watch.
    /// </summary>
    public bool OnCheckAds()
    {
        bool _status = false;
        // Reset first, so a failed check leaves no earlier source behind.
        nameAdAvailable="";
        if (rewardBasedVideo.IsLoaded()){

            //Admob
            nameAdAvailable = "AdmobReward";
            _status = true;
        }else
        if (AppAdvisory.Ads.AdsManager.instance.IsReadyRewardedVideo())
        {
            //Simple Ads
            nameAdAvailable = "simpleAds";
            _status = true;
        }
        else
        {
            UnityEngine.Debug.Log("No rewarded ad is available");
        }

        return _status;
    }

    void OnAdFailToShow(IMessage rMessage)
    {
        string pAdsName = (string)rMessage.Data;
    }
    void initializeEventHandlers()
    {

    }

    /// <summary>
    /// Matches by substring, in the order listed, and the first match wins. Only the
    /// reward-approved event grants a reward, 0.5 s later, along with an analytics report.
    /// </summary>
    void onAppLovinEventReceived(string ev)
    {
        // See if the event has any of the below strings.
        if (ev.Contains("REWARDAPPROVEDINFO"))
        {
              Debug.Log("Lovin REWARDAPPROVEDINFO");
			MessageDispatcher.SendMessage(this, "OnAdDoneShow", 0, 0.5f);
			
			MessageDispatcher.SendMessage(this, "OnGA_Report_Ads", "appLovinAdPlayed", 0f);
        }
        else if (ev.Contains("LOADEDREWARDED"))
        {
            Debug.Log("Lovin A rewarded video was successfully loaded.");
        }
        else if (ev.Contains("LOADREWARDEDFAILED"))
        {
            Debug.Log("Lovin A rewarded video failed to load.");
        }
        else if (ev.Contains("HIDDENREWARDED"))
        {
          
            Debug.Log("Lovin A rewarded video was closed.  Preload the next rewarded video.");
        }
    }


	void OnApplicationPause(bool pauseStatus) {
    }
}
