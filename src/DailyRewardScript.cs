/*
 * Runs a daily login reward streak stored with ES2 under "PlayDate" and "numReward", driving
 * landscape and portrait copies of the collect button and per-day covers. Awake fills the gold
 * labels and calls OnCheckReward, which compares the stored date with now: exactly one whole day
 * keeps the streak, more restarts it at slot 0, less hides the buttons. OnCollectReward pays
 * rewardNum[numReward] via an "OnIncrementGold" message, advances the index and stamps the date.
 * Each resume after a pause reruns the check.
 */
using com.ootii.Messages;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using System;

public class DailyRewardScript : MonoBehaviour
{
    public GameObject dailyRewardbtn;
    public GameObject dailyRewardbtnPort;

    public TextMeshProUGUI[] rewardText;
    public TextMeshProUGUI[] rewardTextPort;
    public GameObject[] coverReward;
    public GameObject[] coverRewardPort;
    public int[] rewardNum;

    bool onloadDay;
    private int numReward;
    public bool hasDailyReward;

    void Awake()
    {
        
        dailyRewardbtn.SetActive(false);
        dailyRewardbtnPort.SetActive(false);
        onloadDay = true;
        hasDailyReward = false;

        // The loop is bounded by rewardText, so rewardTextPort and rewardNum need at least as many
        // entries.
        for (int i = 0; i < rewardText.Length; i++)
        {
            rewardText[i].text = rewardNum[i].ToString()+" Gold";
            rewardTextPort[i].text = rewardNum[i].ToString() + " Gold";
        }
        OnCheckReward();
    }


    void OnCheckReward()
    {
        if (ES2.Exists("PlayDate"))
        {
            DateTime LastDay = Convert.ToDateTime(ES2.Load<string>("PlayDate"));
            DateTime CurrDay = DateTime.Now;
            Debug.Log("LastDay: " + LastDay);
            Debug.Log("CurrDay: " + CurrDay);
            numReward = ES2.Load<int>("numReward");
            // Only slots above the stored index stay covered: with numReward 2, slots 0 to 2 are
            // uncovered and 3 onward covered.
            for (int i = 0; i < coverReward.Length;i++)
            {
                if (numReward < i)
                {
                    coverReward[i].SetActive(true);
                    coverRewardPort[i].SetActive(true);
                }
                else
                {
                    coverReward[i].SetActive(false);
                    coverRewardPort[i].SetActive(false);
                }
            }
                
            // Days is the whole-day part of the elapsed time, so 30 or 47 hours both give 1, while
            // 23 hours gives 0 even across midnight.
            TimeSpan Days = CurrDay.Subtract(LastDay);
            if (Days.Days == 1)
            {
                Debug.Log("New Reward!");
                coverReward[numReward].SetActive(false);
                coverRewardPort[numReward].SetActive(false);
                dailyRewardbtn.SetActive(true);
                dailyRewardbtnPort.SetActive(true);
                hasDailyReward = true;
            }
            else if(Days.Days > 1)
            {
                print("more than 1 day");
                numReward = 0;
                ES2.Save(numReward, "numReward");
                numReward = ES2.Load<int>("numReward");
                for (int i = 0; i < coverReward.Length;i++)
                {
                    coverReward[i].SetActive(true);
                    coverRewardPort[i].SetActive(true);
                }
                    
                coverReward[numReward].SetActive(false);
                coverRewardPort[numReward].SetActive(false);
                dailyRewardbtn.SetActive(true);
                dailyRewardbtnPort.SetActive(true);
                hasDailyReward = true;

                // After one second, hides the RewardManager buttons while this daily reward is
                // pending, if that object exists and has a reward.
                StartCoroutine(OnCheckFreeReward());
            }
            else
            {
                hasDailyReward = false;
                dailyRewardbtn.SetActive(false);
                dailyRewardbtnPort.SetActive(false);
            }
        }
        else
        {
            // On first run numReward is still 0 and today becomes the stored date, so no reward
            // appears until a later day.
            ES2.Save(numReward, "numReward");
            ES2.Save(Convert.ToString(DateTime.Now), "PlayDate");
            for (int i = 0; i < coverReward.Length; i++)
            {
                coverReward[i].SetActive(true);
                coverRewardPort[i].SetActive(true);
            }
                
        }
    }

    IEnumerator OnCheckFreeReward()
    {
        yield return new WaitForSeconds(1);
        if (GameObject.Find("RewardManager") != null)
        {
            if (GameObject.Find("RewardManager").GetComponent<RewardManager>().hasReward)
            {
                GameObject.Find("RewardManager").GetComponent<RewardManager>().rewardbtn.SetActive(false);
                GameObject.Find("RewardManager").GetComponent<RewardManager>().rewardbtnPort.SetActive(false);
            }
        }
    }

    void OnApplicationQuit()
    {
    }

    public void OnCollectReward()
    {
        MessageDispatcher.SendMessage(this, "PopButton", 1, 0);

        hasDailyReward = false;
        MessageDispatcher.SendMessage(this, "OnIncrementGold", (double)rewardNum[numReward], 0);
        numReward++;
        DateTime currday = DateTime.Now;

        // Restores the RewardManager buttons that OnCheckFreeReward may have hidden.
        if(GameObject.Find("RewardManager").GetComponent<RewardManager>().hasReward)
        {
            GameObject.Find("RewardManager").GetComponent<RewardManager>().rewardbtn.SetActive(true);
            GameObject.Find("RewardManager").GetComponent<RewardManager>().rewardbtnPort.SetActive(true);
        }

        // Wrapping after six collections keeps the index in 0 to 5, so rewardNum and both cover
        // arrays need six entries.
        if (numReward == 6)
        {
            numReward = 0;
        }
        ES2.Save(numReward, "numReward");
        // Stamping the collection time makes the next check measure from now, so the next reward
        // needs another whole day.
        ES2.Save(Convert.ToString(currday), "PlayDate");
        dailyRewardbtn.SetActive(false);
        dailyRewardbtnPort.SetActive(false);
    }
    void OnApplicationPause(bool pauseStatus)
    {
        // onloadDay skips the resume call that comes at startup before any pause; once a pause
        // clears it, every resume rechecks.
        if (pauseStatus == false && onloadDay == false)
        {
            OnCheckReward();
        }
        else if(pauseStatus == true)
        {
            onloadDay = false;
        }
        
    }
}
