/*
 * Drives the shop panel: it shows the stored gold balance, the per-minute income of managed
 * generators and the in-app purchase prices, and it runs a two-step gold purchase. A buy method
 * checks MoneyManagerObj.TotalGold and records the pending purchase in buyname, goldtoSpent and
 * timewarpEarned. It then opens both copies of the confirmation popup, or both not-enough-gold
 * popups. OnConfirmBuyWarp later reads those fields and dispatches the reward and then the gold
 * deduction. Message listeners let other components open the same offers, or pay time-warp income
 * directly with no gold cost.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using com.ootii.Messages;

public class ShopManager : MonoBehaviour
{
    /// <summary>
    /// Generators whose earnings feed the per-minute display and every time-warp payout; only those
    /// with hasManagerGen true are counted, and each one's earnings per cycle are divided by its
    /// tempTime.
    /// </summary>
    public GeneratorScript[] generatorsObj;
    public MainGeneratorScript mainGen;
    public MoneyManager       MoneyManagerObj;
    /// <summary>
    /// Gold price of each time-warp tier; index i pairs with timeWarpNumDays[i], so tier 1 costs 25
    /// gold for 7 days of income.
    /// </summary>
    public double[] timeWarpGold = new double[]{10d,25d,40d};
    /// <summary>
    /// Days of income per time-warp tier, multiplied by 24 to get the hours that are paid out.
    /// </summary>
    double[] timeWarpNumDays = new double[] {1d,7d,14d};
    public int[] numDays = new int[] {1,7,24};
    public TextMeshProUGUI goldNumberText;
    public TextMeshProUGUI goldNumberTextPort;
    public TextMeshProUGUI numberEarnText;
    public TextMeshProUGUI numberEarnTextLand;

    public GameObject onConfimationPopup;
    public GameObject OnDonthaveGold;

    public GameObject onConfimationPopupLand;
    public GameObject OnDonthaveGoldLand;

    string[] nameString;
    double goldNumTotal;
    /// <summary>
    /// Pending purchase kind, set by a buy method only after its gold check passes and read by
    /// OnConfirmBuyWarp; an empty string means there is nothing to confirm.
    /// </summary>
    string buyname = "";

    int numWarp;

    /// <summary>
    /// Time-warp payout worked out by buytimeWarp and sent on confirmation; the two deal handlers
    /// reset and reuse it for their direct payouts.
    /// </summary>
    double timewarpEarned;
    /// <summary>
    /// Price of the pending purchase, sent with OnDicrementGold when the purchase is confirmed.
    /// </summary>
    double goldtoSpent;

    /// <summary>
    /// Multiplier offered by the ad-multiplier purchase; OnAddPermanentMultiplierShop replaces it
    /// before opening that offer.
    /// </summary>
    double multiplier_Num = 2d;

    public TextMeshProUGUI TestTextPreMinute;

 

    public GameObject[] iapBtns;
    public GameObject[] iapBtnsPort;

    public GameObject[] specialBtn;

    /// <summary>
    /// Every listener added here is removed in OnDisable, so each enable cycle holds one
    /// subscription per message; all four popups start hidden.
    /// </summary>
    private void OnEnable()
    {
        nameString = mainGen.genNames_Code;
        goldtoSpent = 0f;
        MessageDispatcher.AddListener("OnTimeWarpGoldUpgrade",OnTimeWarpGoldUpgrade, true);
        MessageDispatcher.AddListener("OnAddPermanentMultiplierShop", OnAddPermanentMultiplierShop, true);
        MessageDispatcher.AddListener("OnDealsTimeWarp", OnDealsTimeWarp, true);
        MessageDispatcher.AddListener("OnDealsTimeWarpInHour", OnDealsTimeWarpInHour, true);
        onConfimationPopup.SetActive(false);
        OnDonthaveGold.SetActive(false);

        onConfimationPopupLand.SetActive(false);
        OnDonthaveGoldLand.SetActive(false);

        // The price labels are filled once by the first coroutine, while the second keeps the gold
        // labels current.
        StartCoroutine(OnCheckCurrencyShop());

        StartCoroutine(OnTotalGoldUpdater());

        Debug.Log(GameObject.Find("GameTimer").GetComponent<IAP_Script>().StringtempCurrency.Length);
    }

    private void OnDisable()
    {
        MessageDispatcher.RemoveListener("OnAddPermanentMultiplierShop", OnAddPermanentMultiplierShop, true);
        MessageDispatcher.RemoveListener("OnTimeWarpGoldUpgrade", OnTimeWarpGoldUpgrade, true);
        MessageDispatcher.RemoveListener("OnDealsTimeWarp", OnDealsTimeWarp, true);
        MessageDispatcher.RemoveListener("OnDealsTimeWarpInHour", OnDealsTimeWarpInHour, true);
    }


    /// <summary>
    /// Polls every 2 seconds until the IAP currency array holds 8 strings, then writes the prices
    /// once and ends. The length is read before the wait, so each check sees the value from 2
    /// seconds earlier.
    /// </summary>
    IEnumerator OnCheckCurrencyShop()
    {
        bool OnCheckCurreny = true;
        int numIapCurrency = GameObject.Find("GameTimer").GetComponent<IAP_Script>().StringtempCurrency.Length;

        while (OnCheckCurreny)
        {
             numIapCurrency = GameObject.Find("GameTimer").GetComponent<IAP_Script>().StringtempCurrency.Length;
            yield return new WaitForSeconds(2f);
            Debug.Log(numIapCurrency + " Currency Count");
            if (numIapCurrency == 8)
            {
                OnCheckCurreny = false;
                OnUpdateCurreny();
            }
        }
    }

    /// <summary>
    /// Copies StringtempCurrency[a] to the a-th entry of both button arrays, so iapBtnsPort must be
    /// at least as long as iapBtns and the currency array must cover both; every special button
    /// gets entry 6.
    /// </summary>
    void OnUpdateCurreny ()
    {
        int numIapCurrency = GameObject.Find("GameTimer").GetComponent<IAP_Script>().StringtempCurrency.Length;


        for (int a =0;a< iapBtns.Length;a++)
        {
            iapBtns[a].GetComponent<TextMeshProUGUI>().text = GameObject.Find("GameTimer").GetComponent<IAP_Script>().StringtempCurrency[a];
            iapBtnsPort[a].GetComponent<TextMeshProUGUI>().text = GameObject.Find("GameTimer").GetComponent<IAP_Script>().StringtempCurrency[a];
        }

        for (int a = 0; a < specialBtn.Length; a++)
        {
            specialBtn[a].GetComponent<TextMeshProUGUI>().text = GameObject.Find("GameTimer").GetComponent<IAP_Script>().StringtempCurrency[6];
        }

    }

    /// <summary>
    /// Reloads TotalGold from ES2 storage every 0.3 seconds and writes it to both gold labels;
    /// yielding true adds one more frame of waiting per pass.
    /// </summary>
    IEnumerator OnTotalGoldUpdater ()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.3f);
            goldNumTotal = ES2.Load<double>("TotalGold");
            goldNumberText.text = goldNumTotal.ToString();
            goldNumberTextPort.text = goldNumTotal.ToString();
            yield return true;
        }
    }

    /// <summary>
    /// numGold is a tier index into timeWarpGold and timeWarpNumDays, not a gold amount; an index
    /// above 2 throws IndexOutOfRangeException.
    /// </summary>
    public void buytimeWarp (int numGold)
    {
        MessageDispatcher.SendMessage(this, "PopButton", 1, 0);
        timewarpEarned = 0f;
        numWarp = numGold;
        Debug.Log(numWarp);

       goldtoSpent = timeWarpGold[numWarp];

       // Clearing buyname before the check means a failed check leaves no earlier purchase for
       // OnConfirmBuyWarp to complete.
       buyname = "";


        if ( MoneyManagerObj.TotalGold >= goldtoSpent)
        {
            onConfimationPopup.SetActive(true);
            onConfimationPopupLand.SetActive(true);
            buyname = "TimeWarp";
            for (int a = 0; a < generatorsObj.Length; a++)
            {
                if (generatorsObj[a].hasManagerGen == true)
                {
                    double ear = generatorsObj[a].earningsPerCycle;
                    float gTime = generatorsObj[a].tempTime;

                    // Earnings per cycle divided by cycle time gives income per second, and
                    // multiplying by 3600 gives income per hour. For example, 50 per cycle every 5
                    // seconds is 36,000 per hour, and tier 1 (7 days, 168 hours) adds 6,048,000.
                    double earn = ear / gTime *60 *60;
                    timewarpEarned += earn * (24 * timeWarpNumDays[numGold]);
                }
            }
            numberEarnText.text = "Are you ready to spend " + goldtoSpent.ToString() + " Gold and gain $" + MoneyManagerObj.GetStringForValue(timewarpEarned) +"?";
            numberEarnTextLand.text = "Are you ready to spend " + goldtoSpent.ToString() + " Gold and gain $" + MoneyManagerObj.GetStringForValue(timewarpEarned) + "?";


        }
        else
        {
            // With too little gold, only the warning popups open and buyname stays empty.
            OnDonthaveGoldLand.SetActive(true);
            OnDonthaveGold.SetActive(true);
        }
    }


    /// <summary>
    /// Recomputes income per minute every frame from the managed generators; 50 per cycle every 5
    /// seconds gives 600 per minute.
    /// </summary>
    private void Update()
    {

        double CalculateEarnPermunites = 0;

        for (int a = 0; a < generatorsObj.Length; a++)
        {
            if (generatorsObj[a].hasManagerGen == true)
            {
                float gTime = generatorsObj[a].tempTime;
                double tempEarnPerCycle = generatorsObj[a].earningsPerCycle / gTime;

                CalculateEarnPermunites += tempEarnPerCycle * 60; 
            }
        }


        TestTextPreMinute.text = "$" + MoneyManagerObj.GetStringForValue(CalculateEarnPermunites) + " Per Minute";
    }

    /// <summary>
    /// Gold purchases go out as OnBuyChips with numGold as the data; no gold check or popup happens
    /// here.
    /// </summary>
    public void OnBuyGold(int numGold)
    {
        MessageDispatcher.SendMessage(this, "OnBuyChips", numGold, 0);
    }

    /// <summary>
    /// Follows the same confirm flow as buytimeWarp, but numberGold is the price itself and the
    /// offer text shows multiplier_Num.
    /// </summary>
    public void OnBuyAdd_AdMultiplier(int numberGold)
    {
        MessageDispatcher.SendMessage(this, "PopButton", 1, 0);

        goldtoSpent = numberGold;
        buyname = "";


         if (MoneyManagerObj.TotalGold >= goldtoSpent)
         {
            buyname = "add_adMultiplier";
            onConfimationPopup.SetActive(true);
            onConfimationPopupLand.SetActive(true);
            numberEarnText.text = "Are you ready to spend " + goldtoSpent.ToString() + " Gold and to add x"+multiplier_Num+ " to all profit?";
            numberEarnTextLand.text = "Are you ready to spend " + goldtoSpent.ToString() + " Gold and to add x" + multiplier_Num + " to all profit?";
         }
         else
         {
            OnDonthaveGoldLand.SetActive(true);
            OnDonthaveGold.SetActive(true);
        }
    }
    

    /// <summary>
    /// Offers the x2 ad boost for numberGold gold; confirming it sends OnBoostWithGold with 2.
    /// </summary>
    public void OnBoostGold(int numberGold)
    {
        MessageDispatcher.SendMessage(this, "PopButton", 1, 0);
        goldtoSpent = numberGold;
        buyname = "";

        if ( MoneyManagerObj.TotalGold >= goldtoSpent)
        {
            buyname = "Ad_Boost";
            onConfimationPopup.SetActive(true);
            onConfimationPopupLand.SetActive(true);
            numberEarnText.text = "Are you ready to spend " + goldtoSpent.ToString() + " Gold to add x2 to your ad Boost to all Business?";
            numberEarnTextLand.text = "Are you ready to spend " + goldtoSpent.ToString() + " Gold to add x2 to your ad Boost to all Business?";
        }
         else
        {
            OnDonthaveGoldLand.SetActive(true);
            OnDonthaveGold.SetActive(true);
        }
    }


    /// <summary>
    /// A num of 0 confirms the purchase; any other value only closes all four popups.
    /// </summary>
    public void OnConfirmBuyWarp (int num)
    {
        MessageDispatcher.SendMessage(this, "PopButton", 1, 0);

        onConfimationPopup.SetActive(false);
        OnDonthaveGold.SetActive(false);

        onConfimationPopupLand.SetActive(false);
        OnDonthaveGoldLand.SetActive(false);

        if (num == 0)
        {
            if (!string.IsNullOrEmpty(buyname))
            {

                if (buyname == "TimeWarp")
                {
                    MessageDispatcher.SendMessage(this, "OnIncrementMoney", timewarpEarned, 0);
                }
                else if (buyname == "add_adMultiplier")
                {
                    MessageDispatcher.SendMessage(this, "OnPermanentMultiplier", multiplier_Num, 0);
                }
                else if (buyname == "Ad_Boost")
                {
                    MessageDispatcher.SendMessage(this, "OnBoostWithGold", 2d, 0);
                }
                
                // Sent after the reward message, using the price stored when the offer opened.
                MessageDispatcher.SendMessage(this, "OnDicrementGold", goldtoSpent, 0);
            }
        }
    }

    /// <summary>
    /// Data must be a double array: element 0 becomes the offered multiplier, and element 1 is the
    /// price, truncated to int before the offer opens.
    /// </summary>
    void OnAddPermanentMultiplierShop(IMessage rMessage)
    {
        double [] givenum = (double[])rMessage.Data;       
        multiplier_Num   = givenum[0];


        OnBuyAdd_AdMultiplier((int)givenum[1]);
    }

    /// <summary>
    /// Data is a boxed double tier index truncated to int; unboxing any other type throws
    /// InvalidCastException.
    /// </summary>
    void OnTimeWarpGoldUpgrade(IMessage rMessage)
    {
        double num =  (double)rMessage.Data;
        buytimeWarp((int)num);
    }

    /// <summary>
    /// Pays num hours of managed-generator income at once, with no gold cost or popup; SpinHandler
    /// sends this message for time-warp slots.
    /// </summary>
    void  OnDealsTimeWarpInHour(IMessage rMessage)
    {
        int num = (int)rMessage.Data;

        timewarpEarned = 0d;
        for (int a = 0; a < generatorsObj.Length; a++)
        {
            if (generatorsObj[a].hasManagerGen == true)
            {
                double ear = generatorsObj[a].earningsPerCycle;
                float gTime = generatorsObj[a].tempTime;

                double earn = ear / gTime * 60 * 60;
                timewarpEarned += earn * num;
            }
        }


        MessageDispatcher.SendMessage(this, "OnIncrementMoney", timewarpEarned, 0);
    }

    /// <summary>
    /// Makes the same payout as OnDealsTimeWarpInHour, but num counts days; 2 days at 36,000 per
    /// hour pays 1,728,000.
    /// </summary>
    void OnDealsTimeWarp (IMessage rMessage)
    {

        int num = (int)rMessage.Data;

        timewarpEarned = 0d;
        for (int a = 0; a < generatorsObj.Length; a++)
        {
            if (generatorsObj[a].hasManagerGen == true)
            {
                double ear = generatorsObj[a].earningsPerCycle;
                float gTime = generatorsObj[a].tempTime;

                double earn = ear / gTime * 60 * 60;
                timewarpEarned += earn * (24 * num);
            }
        }

        MessageDispatcher.SendMessage(this, "OnIncrementMoney", timewarpEarned, 0);
    }

}
