/*
 * Runs a per-world, time-limited starter pack offer. All save keys are suffixed with
 * mainMoney.worldName. On enable it picks one of three states: the offer is already done (buttons
 * hidden, weekend deal started), the offer has been shown (buttons visible, countdown running) or
 * the offer has not been shown (buttons hidden). Update counts timeEventHolder down while
 * startEventTime is set, and at zero it ends the offer and saves the done state. Pausing or
 * quitting saves the remaining seconds; CalculateTime later subtracts the wall-clock time that has
 * passed. A successful purchase grants money and zeroes the timer, which ends the offer on the
 * next frame.
 */
using System.Collections ;
using System.Collections.Generic ;
using System ;
using UnityEngine ;
using com.ootii.Messages;
using UnityEngine.UI;

public class StartPackScript : MonoBehaviour
{
    public MoneyManager mainMoney;
    public GameObject[] PackPopup;
    public GameObject[] starterPackBtns;
    public GameObject[] MoneyStrings;
    public GameObject[] TimerString;
    public GameObject[] TimerStringBtn;
    private DateTime currentDate;
    private DateTime oldDate;
    /// <summary>
    /// Length of the offer countdown in seconds, copied into timeEventHolder on enable.
    /// </summary>
    public float timeEvent;
    /// <summary>
    /// Remaining seconds of the offer. Update decrements it and the pause, quit and purchase
    /// handlers overwrite it.
    /// </summary>
    public float timeEventHolder;
    /// <summary>
    /// Gates the countdown in Update. It is set when the offer is first shown or restored, and
    /// cleared when the timer expires.
    /// </summary>
    public bool startEventTime;

    void OnEnable()
    {
        // A "DoneStarterPack" key means the offer has already expired or been bought for this
        // world.
        if (ES2.Exists("DoneStarterPack" + mainMoney.worldName))
        {
            //hide button
            for (int i = 0; i < starterPackBtns.Length; i++)
            {
                starterPackBtns[i].SetActive(false);
            }
            if (GameObject.Find("WeekendDealsHandler"))
            {
                GameObject.Find("WeekendDealsHandler").GetComponent<WeekendDealsHandler>().OnStartWeekendDeal();
            }

            MessageDispatcher.SendMessage(this, "OnShowExplorationBtn", 0, 0.5f);

        }
        else
        if (ES2.Exists("ShowStarterPackFirstTime"))
        {
            startEventTime = true;
            for (int i = 0; i < starterPackBtns.Length; i++)
            {
                starterPackBtns[i].SetActive(true);
            }

            MessageDispatcher.SendMessage(this, "OnShowExplorationBtn", 0, 0.5f);
        }
        else
        {
            for (int i = 0; i < starterPackBtns.Length; i++)
            {
                starterPackBtns[i].SetActive(false);
            }
        }

        StartCoroutine(OnCheckCurrencyShop());
        // The default duration is set before CalculateTime below, so a saved remaining time
        // overrides it.
        timeEventHolder = timeEvent;
        CloseScreen();

        MessageDispatcher.AddListener("OnCloseStarterPack", OnCloseStarterPack, true);
        MessageDispatcher.AddListener("OnSuccessBuyStarterPack", OnSuccessBuyStarterPack, true);
        MessageDispatcher.AddListener("OnStartStarterPackButton", OnStartStarterPackButton, true);

        // Only restores the remaining time if a remaining value was saved on an earlier pause or
        // quit.
        if (ES2.Exists("DoneStarterPackTime_1" + mainMoney.worldName))
        {
            CalculateTime();
        }

        

    }
    private void OnDisable()
    {
        MessageDispatcher.RemoveListener("OnCloseStarterPack", OnCloseStarterPack, true);
        MessageDispatcher.RemoveListener("OnSuccessBuyStarterPack", OnSuccessBuyStarterPack, true);
        MessageDispatcher.RemoveListener("OnStartStarterPackButton", OnStartStarterPackButton, true);
    }

    void OnStartStarterPackButton(IMessage rMessage)
    {
        
    }

    void OnSuccessBuyStarterPack(IMessage rMessage)
    {
        double rMoney = 1000000000;
        MessageDispatcher.SendMessage(this, "OnIncrementMoney", rMoney, 0);
        // With the holder at zero, the next Update tick drops it below zero and runs the same
        // expiry path as a natural timeout.
        timeEventHolder = 0;

    }

    void OnCloseStarterPack(IMessage rMessage)
    {
        CloseScreen();
    }

    public void OnShowPackPopup()
    {
        for (int i = 0; i < PackPopup.Length; i++)
        {
            PackPopup[i].SetActive(true);
        }
    }
    public void OnShowStarterPackFromUpgrade()
    {

        // Opens the offer only once, after tutorial stat 13 is true, and records the first showing
        // so later enables go straight to the countdown state.
        if (GameObject.Find("Managers/TutorialManager").GetComponent<TutorialManager>().tutorialStats.Length > 12 && GameObject.Find("Managers/TutorialManager").GetComponent<TutorialManager>().tutorialStats[13] && !ES2.Exists("ShowStarterPackFirstTime"))
        {
            ES2.Save(1, "ShowStarterPackFirstTime");
            MessageDispatcher.SendMessage(this, "OnShowExplorationBtn", 0, 0.5f);
            startEventTime = true;
            for (int i = 0; i < starterPackBtns.Length; i++)
            {
                starterPackBtns[i].SetActive(true);
            }
        }
        

    }
    public void OnClosePackPopup()
    {

        MessageDispatcher.SendMessage(this, "PopButton", 1, 0);
        CloseScreen();

    }

    void CloseScreen()
    {
        for (int i = 0; i < PackPopup.Length; i++)
        {
            PackPopup[i].SetActive(false);
        }
    }

    /// <summary>
    /// Polls the IAP component every 2 s and stops once its currency string array holds 8 entries.
    /// It then shows entry 7 as the pack price. The length read before the wait is the one tested
    /// after it.
    /// </summary>
    IEnumerator OnCheckCurrencyShop()
    {
        bool OnCheckCurreny = true;
        int numIapCurrency = GameObject.Find("GameTimer").GetComponent<IAP_Script>().StringtempCurrency.Length;

        while (OnCheckCurreny)
        {

            numIapCurrency = GameObject.Find("GameTimer").GetComponent<IAP_Script>().StringtempCurrency.Length;
            yield return new WaitForSeconds(2);
            if (numIapCurrency == 8)
            {
                OnCheckCurreny = false;
                OnUpdateCurreny();
            }
        }

    }
    void OnUpdateCurreny()
    {
        for(int i = 0; i < MoneyStrings.Length; i++)
        {
            // Requires the IAP array to have at least 8 entries, which the polling loop above
            // ensures.
            MoneyStrings[i].GetComponent<TMPro.TextMeshProUGUI>().text = GameObject.Find("GameTimer").GetComponent<IAP_Script>().StringtempCurrency[7];
        }
        
    }

    void Update()
    {
        if (startEventTime)
        {
            float t = Time.deltaTime;

            timeEventHolder -= t;
            if (timeEventHolder < 0)
            {
                // Clearing the flag first makes the expiry run once; the countdown code below
                // still runs this frame and shows 00:00:00.
                startEventTime = false;

                if (GameObject.Find("WeekendDealsHandler"))
                {
                    GameObject.Find("WeekendDealsHandler").GetComponent<WeekendDealsHandler>().OnStartWeekendDeal();
                }
                

                MessageDispatcher.SendMessage(this, "OnShowExplorationBtn", 0, 0.5f);

                for (int i = 0; i < starterPackBtns.Length; i++)
                {
                    starterPackBtns[i].SetActive(false);
                }
               
                ES2.Save(1, "DoneStarterPack" + mainMoney.worldName);
                // Saving a zero remaining time lets the resume branch of OnApplicationPause, which
                // needs both keys, start the weekend deal later.
                ES2.Save(0.0f, "DoneStarterPackTime_1" + mainMoney.worldName);
                timeEventHolder = 0;
            }
            // Formats whole hours without wrapping at 24; for example, 3725 s becomes "01:02:05".
            TimeSpan temp = TimeSpan.FromSeconds(timeEventHolder);

            for (int i = 0; i < MoneyStrings.Length; i++)
            {
                // Each TimerString and TimerStringBtn entry is indexed alongside MoneyStrings, so
                // the arrays are expected to have matching lengths.
                TimerString[i].GetComponent<TMPro.TextMeshProUGUI>().text = ((int)temp.TotalHours).ToString("d2") + ":" + temp.Minutes.ToString("d2") + ":" + temp.Seconds.ToString("d2");
                TimerStringBtn[i].GetComponent<TMPro.TextMeshProUGUI>().text = ((int)temp.TotalHours).ToString("d2") + ":" + temp.Minutes.ToString("d2") + ":" + temp.Seconds.ToString("d2");
            }

        }
    }

    /// <summary>
    /// Rebuilds the remaining time from the saved remaining seconds minus the time since the moment
    /// stored under "sysString_" plus the active scene. For example, 3600 s saved with 600 s
    /// elapsed leaves 3000. If more time has passed than was left, the result is 0 and Update
    /// expires the offer.
    /// </summary>
    void CalculateTime()
    {
        string worldNameLoad = GameObject.Find("GameTimer").GetComponent<TimerSingleton>().ActiveScene;

        if (ES2.Exists("DoneStarterPackTime_1" + mainMoney.worldName) && ES2.Exists("sysString_" + worldNameLoad))
        {
            currentDate = System.DateTime.Now;

            long temp = 0;
            if (ES2.Exists("sysString_" + worldNameLoad))
            {
                // The stored string is parsed as an Int64 and read back with DateTime.FromBinary,
                // so it must hold a DateTime binary value.
                temp = Convert.ToInt64(ES2.Load<String>("sysString_" + worldNameLoad));
            }



            DateTime oldDate = DateTime.FromBinary(temp);

            TimeSpan timeTotal = currentDate.Subtract(oldDate);

            int secondsMissed = Convert.ToInt32(timeTotal.TotalSeconds);


            float timeOldResets = ES2.Load<float>("DoneStarterPackTime_1" + mainMoney.worldName);
            float stringVal = 0;
            if (timeOldResets < timeTotal.TotalSeconds)
            {
                stringVal = 0;
            }
            else
            {
                stringVal = timeOldResets - (float)timeTotal.TotalSeconds;
            }

            timeEventHolder = stringVal;
        }
    }

    void OnApplicationQuit()
    {
        if (startEventTime)
        {
            ES2.Save(timeEventHolder, "DoneStarterPackTime_1" + mainMoney.worldName);

            String tempResult = "Hey champ! Your starter pack will be over soon. Grab them now and get 1 billion, 100 coins and x3 multiplier! Spend it soon to get it working for YOU!";
            // Schedules a reminder 1800 s (30 minutes) before expiry. For example, 5000 s left
            // gives 3200. If less than 1800 s remain, the full remaining time is used instead.
            float newTime = timeEventHolder - 1800;

            if (newTime < 0)
            {
                newTime = timeEventHolder;
            }

            // The notification handler receives the text and the delay in seconds as strings, in
            // that order.
            string[] rMessageArray = { tempResult, newTime.ToString() };
            MessageDispatcher.SendMessage(this, "OnSetupNotificationBusiness", rMessageArray, 0);
        }

    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {

            if (startEventTime)
            {
                ES2.Save(timeEventHolder, "DoneStarterPackTime_1" + mainMoney.worldName);

                String tempResult = "Hey champ! Your starter pack will be over soon. Grab them now and get 1 billion, 100 coins and x3 multiplier! Spend it soon to get it working for YOU!";
                float newTime = timeEventHolder - 1800;

                if (newTime < 0)
                {
                    // When pausing, a short remainder is halved instead; for example, 1000 s left
                    // schedules the reminder at 500 s.
                    newTime = timeEventHolder * 0.5f;
                }

                string[] rMessageArray = { tempResult, newTime.ToString() };
                MessageDispatcher.SendMessage(this, "OnSetupNotificationBusiness", rMessageArray, 0);

            }
        }
        else if (!pauseStatus)
        {
            

            if (startEventTime)
            {
                // On resume, the countdown is corrected for the time spent in the background.
                CalculateTime();
            }
            else
            {
                Debug.Log(ES2.Exists("DoneStarterPack" + mainMoney.worldName).ToString() + " " + ES2.Exists("DoneStarterPackTime_1" + mainMoney.worldName).ToString());
                // Both keys exist only after the timer has expired, so a finished offer starts the
                // weekend deal and shows the exploration button on resume.
                if (ES2.Exists("DoneStarterPack" + mainMoney.worldName) && ES2.Exists("DoneStarterPackTime_1" + mainMoney.worldName))
                {
                    if (GameObject.Find("WeekendDealsHandler"))
                    {
                        Debug.Log("WeekendDealsHandler Start");
                        GameObject.Find("WeekendDealsHandler").GetComponent<WeekendDealsHandler>().OnStartWeekendDeal();
                    }
                 

                    MessageDispatcher.SendMessage(this, "OnShowExplorationBtn", 0, 0.5f);
                }
                
            }
        }

    }
}
