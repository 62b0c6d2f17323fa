/*
 * Runs a prize wheel whose slots grant a timed earnings multiplier, gold, or hours of time-warp
 * income. An ad message turns every wheel copy to a random slot and, three seconds later, sends
 * that slot to OnSpinnerGiveReward, which saves or dispatches the prize. The multiplier and its
 * remaining seconds are stored with ES2 under keys ending in the level name and counted down in
 * Update. They are saved on pause, quit and disable, and restored through CalculateTime, which
 * subtracts the real time elapsed since a stored timestamp. Rewards, giveRewards and givetimeEvent
 * are parallel per-slot arrays.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using com.ootii.Messages;
using DG.Tweening;

public class SpinHandler : MonoBehaviour
{
    /// <summary>
    /// Copies of the wheel panel that are opened, closed and updated together; each needs an
    /// ExitBtn, a DefaultPanel/Time-x path, and a child 7 holding okaybtn, RewardIcon and
    /// RewardText.
    /// </summary>
    public GameObject[] SpinWheelPanel;


    /// <summary>
    /// Wheels turned together; child i of each wheel is slot i and reads Rewards[i], giveRewards[i]
    /// and givetimeEvent[i].
    /// </summary>
    public GameObject[] wheelObj;
    public GameObject[] freespinBtn;
    /// <summary>
    /// Reward kind for each slot; OnSpinnerGiveReward branches on Multiplier, Cash, Chips and
    /// TimeWarp.
    /// </summary>
    public string[] Rewards;
    /// <summary>
    /// Amount for each slot: the multiplier value, the gold count, or the hours of time-warp.
    /// </summary>
    public double[] giveRewards;
    /// <summary>
    /// Icons by reward kind: 0 for multiplier, 1 for gold, 2 for time-warp.
    /// </summary>
    public Sprite[] rewardIcons;

    /// <summary>
    /// Active spin multiplier, set to 0 when its timer runs out and stored under SpinMultiplier
    /// plus the level name.
    /// </summary>
    public double TotalMultiplier;

    /// <summary>
    /// Seconds that a multiplier slot lasts, indexed like Rewards.
    /// </summary>
    public float[] givetimeEvent;

    /// <summary>
    /// Seconds left on the active multiplier, counted down in Update and stored under
    /// SpinMultiplierTime plus the level name.
    /// </summary>
    float timeEventHolder;

    /// <summary>
    /// True while a multiplier timer runs; it gates the countdown and the saves on pause, quit and
    /// disable.
    /// </summary>
    public bool startSpinner;
    bool canSpin;

    void OnEnable()
    {
        for (int a = 0; a < freespinBtn.Length; a++)
        {
            freespinBtn[a].SetActive(false);
        }

        // This runs before CalculateTime, so the timer labels first show whatever timeEventHolder
        // currently holds (00:00:00 on first enable) until the stored time is restored.
        UpdateTime();

        for (int a = 0; a < SpinWheelPanel.Length; a++)
        {
            SpinWheelPanel[a].SetActive(false);
            // Button listeners are added on every enable and cleared in OnDisable with
            // RemoveAllListeners, so they do not stack up.
            SpinWheelPanel[a].transform.Find("ExitBtn").GetComponent<Button>().onClick.AddListener(OnCloseSpinner);
            SpinWheelPanel[a].transform.GetChild(6).gameObject.SetActive(true);
            SpinWheelPanel[a].transform.GetChild(7).Find("okaybtn").GetComponent<Button>().onClick.AddListener(OnGreatButton);
            SpinWheelPanel[a].transform.GetChild(7).gameObject.SetActive(false);
        }

        // When no multiplier is stored yet, the Inspector value is saved as the starting one.
        if (ES2.Exists("SpinMultiplier" + Application.loadedLevelName))
        {
            TotalMultiplier = ES2.Load<double>("SpinMultiplier" + Application.loadedLevelName);
        }
        else
        {
            ES2.Save<double>(TotalMultiplier, "SpinMultiplier" + Application.loadedLevelName);
        }

        OnUpdateTotalMultiplier();

        MessageDispatcher.AddListener("OnSpinnerGiveReward", OnSpinnerGiveReward, true);
        MessageDispatcher.AddListener("OnStartSpinBtn", OnStartSpinBtn, true);
        MessageDispatcher.AddListener("OnWatchAndSpin", OnWatchAndSpin, true);
        MessageDispatcher.AddListener("OnWatchAndSpinAddTime", OnWatchAndSpinAddTime, true);


        // Each slot has four children: 0 is the time-warp text, 1 the multiplier text, 2 the gold
        // text and 3 the icon. All are reset first, then the text for the slot's kind is shown.
        // Multiplier slots show only their text and hide the icon. Rewards must have at least as
        // many entries as each wheel has children.
        for (int y = 0; y < wheelObj.Length; y++)
        {
            int childCount = wheelObj[y].transform.childCount;
            for (int a = 0; a < childCount; a++)
            {
                wheelObj[y].transform.GetChild(a).GetChild(0).gameObject.SetActive(false);
                wheelObj[y].transform.GetChild(a).GetChild(1).gameObject.SetActive(false);
                wheelObj[y].transform.GetChild(a).GetChild(2).gameObject.SetActive(false);
                wheelObj[y].transform.GetChild(a).GetChild(3).gameObject.SetActive(true);
                if (Rewards[a] == "Multiplier")
                {
                    wheelObj[y].transform.GetChild(a).GetChild(1).gameObject.SetActive(true);
                    wheelObj[y].transform.GetChild(a).GetChild(1).GetComponent<TextMeshProUGUI>().text = "x" + giveRewards[a].ToString();
                    wheelObj[y].transform.GetChild(a).GetChild(3).GetComponent<Image>().sprite = rewardIcons[0];
                    wheelObj[y].transform.GetChild(a).GetChild(3).gameObject.SetActive(false);
                }
                else if (Rewards[a] == "Chips")
                {
                    wheelObj[y].transform.GetChild(a).GetChild(2).gameObject.SetActive(true);
                    wheelObj[y].transform.GetChild(a).GetChild(2).GetComponent<TextMeshProUGUI>().text = giveRewards[a].ToString() + " Gold";
                    wheelObj[y].transform.GetChild(a).GetChild(3).GetComponent<Image>().sprite = rewardIcons[1];
                }
                else if (Rewards[a] == "TimeWarp")
                {
                    wheelObj[y].transform.GetChild(a).GetChild(0).gameObject.SetActive(true);
                    wheelObj[y].transform.GetChild(a).GetChild(0).GetComponent<TextMeshProUGUI>().text = giveRewards[a].ToString() + " Hours Time-Warp";
                    wheelObj[y].transform.GetChild(a).GetChild(3).GetComponent<Image>().sprite = rewardIcons[2];
                }
            }
        }


        CalculateTime();

    }

    private void OnDisable()
    {
        MessageDispatcher.RemoveListener("OnSpinnerGiveReward", OnSpinnerGiveReward, true);
        MessageDispatcher.RemoveListener("OnStartSpinBtn", OnStartSpinBtn, true);
        MessageDispatcher.RemoveListener("OnWatchAndSpin", OnWatchAndSpin, true);
        MessageDispatcher.RemoveListener("OnWatchAndSpinAddTime", OnWatchAndSpinAddTime, true);

        for (int a = 0; a < SpinWheelPanel.Length; a++)
        {
            // Skips panels that are already destroyed or have no ExitBtn child.
            if (SpinWheelPanel[a] && SpinWheelPanel[a].transform.Find("ExitBtn"))
            {
                SpinWheelPanel[a].transform.Find("ExitBtn").GetComponent<Button>().onClick.RemoveAllListeners();
                SpinWheelPanel[a].transform.GetChild(7).Find("okaybtn").GetComponent<Button>().onClick.RemoveAllListeners();
            }
        }

        // Only a running timer is saved; an expired timer was already stored as 0.
        if (startSpinner)
        {
            ES2.Save<float>(timeEventHolder, "SpinMultiplierTime" + Application.loadedLevelName);
        }
    }


    /// <summary>
    /// Formats the time as hours:minutes:seconds, taking hours from TotalHours, so 5400 seconds
    /// shows 01:30:00 and 93600 shows 26:00:00.
    /// </summary>
    void UpdateTime()
    {
        System.TimeSpan t = System.TimeSpan.FromSeconds(timeEventHolder);

        for (int x = 0; x < freespinBtn.Length; x++)
        {
            freespinBtn[x].GetComponentInChildren<TextMeshProUGUI>().text = ((int)t.TotalHours).ToString("d2") + ":"
                + t.Minutes.ToString("d2") + ":"
                + t.Seconds.ToString("d2");
        }

        for (int b = 0; b < SpinWheelPanel.Length; b++)
        {
            SpinWheelPanel[b].transform.Find("DefaultPanel/Time-x/Time").GetComponent<TextMeshProUGUI>().text = ((int)t.TotalHours).ToString("d2") + ":"
            + t.Minutes.ToString("d2") + ":"
            + t.Seconds.ToString("d2");
         }

    }

    void OnUpdateTotalMultiplier()
    {
        for (int b = 0; b < SpinWheelPanel.Length; b++)
        {

            SpinWheelPanel[b].transform.Find("DefaultPanel/Time-x/Multiplier").GetComponent<TextMeshProUGUI>().text = "x" + TotalMultiplier.ToString();
        }
    }

    DateTime currentDate;
    DateTime oldDate;
    /// <summary>
    /// Restores the multiplier timer after time away. It needs both the stored remaining time and a
    /// sysString_ timestamp for the active scene; without either, nothing changes. The timestamp
    /// string is parsed as a long, turned back into a DateTime with DateTime.FromBinary, and the
    /// elapsed real time is set against the stored seconds.
    /// </summary>
    void CalculateTime()
    {
        string activeScene = GameObject.Find("GameTimer").GetComponent<TimerSingleton>().ActiveScene;

        if (ES2.Exists("SpinMultiplierTime" + Application.loadedLevelName) && ES2.Exists("sysString_" + activeScene))
        {
            currentDate = System.DateTime.Now;
            long leftAtBinary = 0;

            if (ES2.Exists("sysString_" + activeScene))
            {

               leftAtBinary = Convert.ToInt64(ES2.Load<string>("sysString_" + activeScene));

            }

            DateTime oldDate = DateTime.FromBinary(leftAtBinary);

            TimeSpan difference = currentDate.Subtract(oldDate);

            int passTimeInSeconds = Convert.ToInt32(difference.TotalSeconds);

            
            float saveMultiplierTime = ES2.Load<float> ("SpinMultiplierTime" + Application.loadedLevelName);
            float newMultiplierTime = 0f;
            
                
            // For example, 600 stored seconds with 240 elapsed leave 360, while 700 elapsed clears
            // the multiplier, saves 0 for both values and asks generators to refresh. Equal values
            // keep the timer at 0 with startSpinner true, and Update ends it on the next frame.
            if (saveMultiplierTime < difference.TotalSeconds)
            {
                newMultiplierTime = 0f;
                TotalMultiplier = 0f;
                timeEventHolder = 0;
                ES2.Save<double>(TotalMultiplier, "SpinMultiplier" + Application.loadedLevelName);
                ES2.Save<float>(timeEventHolder, "SpinMultiplierTime" + Application.loadedLevelName);
                MessageDispatcher.SendMessage(this, "OnRefreshGeneratorMoney", 0, 0);
                startSpinner = false;
            }
            else
            {
                newMultiplierTime = saveMultiplierTime -(float) difference.TotalSeconds;
                startSpinner = true;
            }


            OnUpdateTotalMultiplier();
            timeEventHolder = newMultiplierTime;
            UpdateTime();
        }

    }

    /// <summary>
    /// Hides every panel copy; a running multiplier timer keeps counting.
    /// </summary>
    void OnCloseSpinner()
    {
        for (int a = 0; a < SpinWheelPanel.Length; a++)
        {
            SpinWheelPanel[a].SetActive(false);
        }
    }

    /// <summary>
    /// Opens every panel copy in its default state (child 6 shown, result child 7 hidden), then
    /// closes one spinner tutorial step and sends step 1.
    /// </summary>
    public void OnShowSpinner()
    {
        MessageDispatcher.SendMessage(this, "OnGA_Report", "Spinner:Press Free Sprin Button", 0);

        for (int a = 0; a < SpinWheelPanel.Length; a++)
        {
            SpinWheelPanel[a].SetActive(true);
            SpinWheelPanel[a].transform.GetChild(6).gameObject.SetActive(true);
            SpinWheelPanel[a].transform.GetChild(7).gameObject.SetActive(false);
        }

        MessageDispatcher.SendMessage(this, "SpinnerTutorialClose", 0, 0);
        MessageDispatcher.SendMessage(this, "SpinnerTutorial", 1, 0);


    }

    /// <summary>
    /// okaybtn on the result view calls this, so dismissing a result returns to the default state
    /// and sends the analytics report again.
    /// </summary>
    public void OnGreatButton()
    {
        OnShowSpinner();
    }

    /// <summary>
    /// Shows the free-spin buttons and sends spinner tutorial step 0.
    /// </summary>
    void OnStartSpinBtn (IMessage rMessage)
    {
        for (int a =0; a< freespinBtn.Length; a++)
        {
            freespinBtn[a].SetActive(true);
        }

        MessageDispatcher.SendMessage(this, "SpinnerTutorial", 0, 0);
    }

    /// <summary>
    /// The watch-and-spin ad: the wheel turns three times and on to a random slot, which is then paid.
    /// </summary>
    void OnWatchAndSpin(IMessage rMessage)
    {
        // Random.Range with ints excludes its upper bound, so slot runs from 0 to the first
        // wheel's child count minus 1; the same slot indexes every wheel, so each needs at least
        // that many children.
        int slot = UnityEngine.Random.Range(0, wheelObj[0].transform.childCount);
        for (int y = 0; y < wheelObj.Length; y++)
        {
            // 1080 degrees are three full turns, plus the slot's share of a circle: with 8 slots,
            // slot 3 gives 1080 + 135 = 1215 degrees over 3 seconds. FastBeyond360 keeps the tween
            // from taking the short way round.
            wheelObj[y].transform.DOLocalRotate(new Vector3(0, 0, 1080 + slot * 360f / wheelObj[y].transform.childCount), 3f, RotateMode.FastBeyond360);
        }
        // The 3-second delay matches the tween, so the reward is given as the wheel stops.
        MessageDispatcher.SendMessage(this, "OnSpinnerGiveReward", slot, 3f);
    }

    /// <summary>
    /// The add-time ad: the running multiplier gets the time of its slot once more.
    /// </summary>
    void OnWatchAndSpinAddTime(IMessage rMessage)
    {
        for (int a = 0; a < Rewards.Length; a++)
        {
            // Only the first Multiplier slot whose amount equals the active multiplier adds time;
            // with no running timer or no matching slot, nothing changes.
            if (startSpinner && Rewards[a] == "Multiplier" && giveRewards[a] == TotalMultiplier)
            {
                timeEventHolder += givetimeEvent[a];
                ES2.Save<float>(timeEventHolder, "SpinMultiplierTime" + Application.loadedLevelName);
                break;
            }
        }
    }

    void OnSpinnerGiveReward (IMessage rMessage)
    {
        // Data is the slot index sent by OnWatchAndSpin.
        int slot = (int) rMessage.Data;
        if (Rewards[slot] == "Multiplier")
        {
            // A multiplier replaces the current one rather than stacking, and the timer is set to
            // the slot's seconds rather than added to them.
            TotalMultiplier = giveRewards[slot];

            ES2.Save<double>(TotalMultiplier, "SpinMultiplier" + Application.loadedLevelName);

            OnUpdateMultiplierText();


            timeEventHolder = givetimeEvent[slot];

            ES2.Save<float>(timeEventHolder, "SpinMultiplierTime" + Application.loadedLevelName);

            startSpinner = true;

            // Panels stay in the default state so the new multiplier and its countdown are shown.
            for (int a = 0; a < SpinWheelPanel.Length; a++)
            {
                SpinWheelPanel[a].SetActive(true);
                SpinWheelPanel[a].transform.GetChild(6).gameObject.SetActive(true);
                SpinWheelPanel[a].transform.GetChild(7).gameObject.SetActive(false);
            }

            MessageDispatcher.SendMessage(this, "OnGA_Report", "Spinner:x"+giveRewards[slot]+ " Multiplier", 0);
        }
        else if (Rewards[slot] == "Cash")
        {
            
        }
        else if (Rewards[slot] == "Chips" || Rewards[slot] == "TimeWarp")
        {

            // Gold and time-warp slots switch the panels to the result view with an icon and text.
            // Gold goes out as OnIncrementGold; hours go out as OnDealsTimeWarpInHour with the
            // amount truncated to int, which ShopManager pays as hours of managed-generator
            // income.
            Sprite rewardIcon = rewardIcons[1];
            string rewardText = "";

            if (Rewards[slot] == "Chips")
            {
                rewardIcon = rewardIcons[1];
                rewardText = giveRewards[slot].ToString() + " Gold";
                MessageDispatcher.SendMessage(this, "OnIncrementGold", giveRewards[slot], 0);

                MessageDispatcher.SendMessage(this, "OnGA_Report", "Spinner:"+giveRewards[slot]+" Gold", 0);
            }
            else if (Rewards[slot] == "TimeWarp")
            {
                rewardIcon = rewardIcons[2];
                rewardText = giveRewards[slot].ToString() + " Hours Time-Warp";
                MessageDispatcher.SendMessage(this, "OnDealsTimeWarpInHour", (int)giveRewards[slot], 0);

                MessageDispatcher.SendMessage(this, "OnGA_Report", "Spinner:"+giveRewards[slot]+" Hours Time-Warp", 0);
            }

            for (int a = 0; a < SpinWheelPanel.Length; a++)
            {
                SpinWheelPanel[a].SetActive(true);
                SpinWheelPanel[a].transform.GetChild(6).gameObject.SetActive(false);
                SpinWheelPanel[a].transform.GetChild(7).gameObject.SetActive(true);
                SpinWheelPanel[a].transform.GetChild(7).Find("RewardIcon").GetComponent<Image>().sprite = rewardIcon;
                SpinWheelPanel[a].transform.GetChild(7).Find("RewardText").GetComponent<TextMeshProUGUI>().text = rewardText;
            }
        }

        // Sent for every slot kind, including a kind that no branch matches.
        MessageDispatcher.SendMessage(this, "OnRefreshGeneratorMoney", 0, 0);


    }

    /// <summary>
    /// Counts the timer down by frame time while startSpinner is set, and redraws both time
    /// displays every frame.
    /// </summary>
    private void Update()
    {
        if (startSpinner)
        {
            timeEventHolder -= Time.deltaTime;

            // On expiry, the multiplier and timer are stored as 0 and generators are told to
            // refresh. If a WeekendDealsHandler object is found, it starts its deal. The timer is
            // then set to 0, so this frame shows 00:00:00.
            if (timeEventHolder< 0)
            {
                startSpinner = false;
                TotalMultiplier = 0f;
                ES2.Save<float>(0, "SpinMultiplierTime" + Application.loadedLevelName);
                ES2.Save<double>(TotalMultiplier, "SpinMultiplier" + Application.loadedLevelName);
                MessageDispatcher.SendMessage(this, "OnRefreshGeneratorMoney", 0, 0);

                if (GameObject.Find("WeekendDealsHandler"))
                {
                    GameObject.Find("WeekendDealsHandler").GetComponent<WeekendDealsHandler>().OnStartWeekendDeal();
                }
                OnUpdateTotalMultiplier();
                timeEventHolder = 0;
            }

            System.TimeSpan t = System.TimeSpan.FromSeconds(timeEventHolder);


            for (int a = 0; a < SpinWheelPanel.Length; a++)
            {
                SpinWheelPanel[a].transform.Find("DefaultPanel/Time-x/Time").GetComponent<TextMeshProUGUI>().text = ((int)t.TotalHours).ToString("d2") + ":"
                                                                                             + t.Minutes.ToString("d2") + ":"
                                                                                             + t.Seconds.ToString("d2");
            }

            for (int a = 0; a < freespinBtn.Length; a++)
            {
                freespinBtn[a].GetComponentInChildren<TextMeshProUGUI>().text = ((int)t.TotalHours).ToString("d2") + ":"
                                                                              + t.Minutes.ToString("d2") + ":"
                                                                              + t.Seconds.ToString("d2");
            }
        }
    }

    void OnUpdateMultiplierText()
    {
        for (int a = 0; a < SpinWheelPanel.Length; a++)
        {
            SpinWheelPanel[a].transform.Find("DefaultPanel/Time-x/Multiplier").GetComponent<TextMeshProUGUI>().text = "x" + TotalMultiplier.ToString();
        }
    }

    /// <summary>
    /// Stores the remaining seconds on quit so that CalculateTime can deduct the time away on the
    /// next enable.
    /// </summary>
    private void OnApplicationQuit()
    {
        if (startSpinner)
        {
            ES2.Save<float>(timeEventHolder, "SpinMultiplierTime" + Application.loadedLevelName);
        }
    }

    /// <summary>
    /// Saves the remaining seconds on pause; on resume, CalculateTime subtracts the time since the
    /// sysString_ timestamp from those stored seconds.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            if (startSpinner)
            {
                ES2.Save<float>(timeEventHolder, "SpinMultiplierTime" + Application.loadedLevelName);
            }

        }
        else if (!pauseStatus)
        {
            if (startSpinner)
            {
                CalculateTime();
            }
        }
    }

}
