/*
 * Runs a timed reward: after a countdown of rewardTime seconds a reward becomes claimable, the
 * player opens a popup showing a randomly picked gold amount, and closing it restarts the
 * countdown. The remaining time is saved with ES2 under "rewardtimeleft" on pause and quit. On
 * load or resume it is reduced by the offline seconds reported by TimerSingleton, so time away
 * counts toward the wait. Landscape and portrait copies of every popup, button and shop item are
 * switched together. The reward button is held back while the DailyRewardManager object reports a
 * pending daily reward, and that daily button is shown instead when this popup closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class RewardManager : MonoBehaviour
{
    public GameObject shoprewardLand;
    public GameObject shoprewardPort;

    public GameObject shoprewardLandDis;
    public GameObject shoprewardPortDis;

    public GameObject rewardPopup;
    public GameObject rewardPopupClaim;

    public GameObject rewardPopupPort;
    public GameObject rewardPopupClaimPort;

    public GameObject rewardbtn;
    public GameObject rewardbtnPort;

    /// <summary>
    /// Countdown length in seconds, used each time a closed reward popup restarts the wait.
    /// </summary>
    public float rewardTime;

    public TextMeshProUGUI rewardText;
    public TextMeshProUGUI rewardTextClaim;

    public TextMeshProUGUI rewardTextPort;
    public TextMeshProUGUI rewardTextClaimPort;

    public string[] rewardName;
    public int[] rewardNum;

    public bool timeStart;
    /// <summary>
    /// Cleared on the first pause that saves a running countdown; after that every resume reruns
    /// the loader so the paused time is subtracted.
    /// </summary>
    bool onload;
    float timeLeft;
    public bool hasReward;

    /// <summary>
    /// Index into rewardName and rewardNum, chosen when the popup opens and read again when the
    /// claim popup closes.
    /// </summary>
    int rewardSelect;
    void Awake()
    {
        onload = true;
        hasReward = false;
        rewardPopup.SetActive(false);
        rewardPopupClaim.SetActive(false);
        rewardPopupPort.SetActive(false);
        rewardPopupClaimPort.SetActive(false);
        rewardbtn.SetActive(false);
        rewardbtnPort.SetActive(false);
        // The loader waits 1.5 seconds before it reads any saved state.
        StartCoroutine(OnloadRewardTime());

        com.ootii.Messages.MessageDispatcher.AddListener("OnShowReward", OnShowReward, true);
    }
    void OnDisable()
    {
        com.ootii.Messages.MessageDispatcher.RemoveListener("OnShowReward", OnShowReward, true);
    }
    void OnShowReward(com.ootii.Messages.IMessage rMessage)
    {
        rewardPopupClaim.SetActive(true);
        rewardPopupClaimPort.SetActive(true);
    }

    IEnumerator OnloadRewardTime()
    {
        yield return new WaitForSeconds(1.5f);
        // Only the presence of "hasReward" is checked here; "rewardtimeleft" holds 0 when the
        // reward is ready.
        if (ES2.Exists("hasReward"))
        {
            timeLeft = ES2.Load<float>("rewardtimeleft");
            if (timeLeft == 0.0f)
            {
                timeStart = false;
                hasReward = true;
                // The comparison with true holds only when the object exists; a pending daily
                // reward keeps both reward buttons hidden.
                if((GameObject.Find("DailyRewardManager"))==true)
                {
                    if (!GameObject.Find("DailyRewardManager").GetComponent<DailyRewardScript>().hasDailyReward)
                    {
                        rewardbtn.SetActive(true);
                        rewardbtnPort.SetActive(true);
                    }
                }
                shoprewardLand.SetActive(true);
                shoprewardPort.SetActive(true);

                shoprewardLandDis.SetActive(false);
                shoprewardPortDis.SetActive(false);
            }
            else
            {
                // Example: with 300 seconds left and 120 seconds offline the countdown resumes at
                // 180; with 400 seconds offline the reward is ready and 0 is saved.
                float offlineTime = TimerSingleton.instance.getTimeOfflineSeconds();

                if (timeLeft < offlineTime)
                {
                    timeLeft = 0.0f;
                    ES2.Save(timeLeft, "rewardtimeleft");
                    timeStart = false;
                    hasReward = true;
                    if ((GameObject.Find("DailyRewardManager")) == true)
                    {
                        if (!GameObject.Find("DailyRewardManager").GetComponent<DailyRewardScript>().hasDailyReward)
                        {
                            rewardbtn.SetActive(true);
                            rewardbtnPort.SetActive(true);
                        }
                    }
                    shoprewardLand.SetActive(true);
                    shoprewardPort.SetActive(true);

                    shoprewardLandDis.SetActive(false);
                    shoprewardPortDis.SetActive(false);
                }
                else
                {
                    timeLeft = timeLeft - offlineTime;
                    timeStart = true;
                    rewardbtn.SetActive(false);
                    rewardbtnPort.SetActive(false);
                    hasReward = false;
                    shoprewardLand.SetActive(false);
                    shoprewardPort.SetActive(false);

                    shoprewardLandDis.SetActive(true);
                    shoprewardPortDis.SetActive(true);
                }
            }
        }
        else
        {
            // First run: a stopped timer with 0 left is saved, so this load shows no reward but
            // the next load finds 0 and shows it as ready.
            rewardbtn.SetActive(false);
            rewardbtnPort.SetActive(false);
            hasReward = false;
            shoprewardLand.SetActive(false);
            shoprewardPort.SetActive(false);

            shoprewardLandDis.SetActive(true);
            shoprewardPortDis.SetActive(true);
            timeStart = false;
            timeLeft = 0.0f;
            ES2.Save(timeStart, "hasReward");
            ES2.Save(timeLeft , "rewardtimeleft");
        }
    }

    void Update()
    {
        if (timeStart)
        {
            // When the countdown passes zero, 0 is saved and the loader reads it back after its
            // wait, so the reward shows as ready, as it does on the next load.
            timeLeft -= Time.deltaTime;
            if (timeLeft < 0.0f)
            {
                timeStart = false;
                ES2.Save(0.0f, "rewardtimeleft");
                timeLeft = rewardTime;
                StartCoroutine(OnloadRewardTime());
            }
        }
    }

    public void OnCloseClaimReward()
    {
        rewardPopupClaim.SetActive(false);
        rewardPopupClaimPort.SetActive(false);
        // Sends 1 to "PopButton", which the settings script maps to the first clip in its sound
        // list.
        com.ootii.Messages.MessageDispatcher.SendMessage(this, "PopButton", 1, 0);

        // Only a reward named "chips", in any letter case, credits gold, with the amount passed as
        // a double.
        if(rewardName[rewardSelect].ToLower() == "chips")
        {
            com.ootii.Messages.MessageDispatcher.SendMessage(this, "OnIncrementGold", (double)rewardNum[rewardSelect], 0);
        }
    }
    public void OnStartRewardTime()
    {
        OnSelectReward();
        rewardPopup.SetActive(true);
        rewardPopupPort.SetActive(true);
    }
    public void OncloseRewardPopup()
    {
        rewardPopup.SetActive(false);
        rewardbtn.SetActive(false);

        rewardPopupPort.SetActive(false);
        rewardbtnPort.SetActive(false);

        hasReward = false;

        // When a daily reward is pending, its buttons take the place of the reward buttons hidden
        // above.
        if (GameObject.Find("DailyRewardManager"))
        {
            if (GameObject.Find("DailyRewardManager").GetComponent<DailyRewardScript>().hasDailyReward)
            {
                GameObject.Find("DailyRewardManager").GetComponent<DailyRewardScript>().dailyRewardbtn.SetActive(true);
                GameObject.Find("DailyRewardManager").GetComponent<DailyRewardScript>().dailyRewardbtnPort.SetActive(true);
            }
        }

        shoprewardLand.SetActive(false);
        shoprewardPort.SetActive(false);

        shoprewardLandDis.SetActive(true);
        shoprewardPortDis.SetActive(true);
        // The new countdown lives only in memory until a pause or quit saves it.
        timeLeft = rewardTime;
        timeStart = true;
    }

    void OnSelectReward()
    {
        // Random.Range with int arguments excludes the upper bound, so the index runs from 0 to
        // rewardName.Length - 1; rewardNum needs at least as many entries.
        rewardSelect = UnityEngine.Random.Range(0, rewardName.Length);

        rewardText.text = rewardNum[rewardSelect].ToString() + " Golds";
        rewardTextClaim.text = rewardNum[rewardSelect].ToString() + " Golds";

        rewardTextPort.text = rewardNum[rewardSelect].ToString() + " Golds";
        rewardTextClaimPort.text = rewardNum[rewardSelect].ToString() + " Golds";
    }

    void OnApplicationQuit()
    {
        if (timeStart)
        {
            // Only a running countdown is saved; a ready reward keeps its saved 0.
            ES2.Save(timeLeft, "rewardtimeleft");
        }
    }
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            if (timeStart)
            {
                ES2.Save(timeLeft, "rewardtimeleft");
                onload = false;
            }
        }
        else
        {
            if (!onload)
            {
                // The loader reads the value saved at pause and subtracts the time spent away.
                StartCoroutine(OnloadRewardTime());
            }
        }
    }
}
