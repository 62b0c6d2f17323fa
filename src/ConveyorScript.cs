/*
 * Runs a timed gift-box event on a scrolling conveyor. After a countdown it spawns two copies of
 * one gift box, one under a landscape parent and one under a portrait parent, slides them toward
 * center points, and removes them if they are not tapped in time. Tapping either copy rolls a
 * weighted random reward: small rewards drop coins at once, while big ones open an offer popup
 * whose ad button goes to AdManagerScript, and whose results arrive through MessageDispatcher
 * listeners. The flags hasGift, hasActiveGift, OnActiveGift, countdownSpawn and StartMoving carry
 * state between Update, the button callbacks and the coroutines. Offered and RewardTogive carry
 * the chosen reward from the roll to the popups and coin drops.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;
using com.ootii.Messages;

public class ConveyorScript : MonoBehaviour
{

    /// <summary>
    /// Seconds between spawns; it counts down in Update and is restored from timeShowupTemp after
    /// each spawn.
    /// </summary>
    public float timeShowup = 150;
    /// <summary>
    /// Multiplied by the frame time to give the Lerp fraction, so larger values pull the boxes to
    /// their centers faster.
    /// </summary>
    public float giftboxSpeed = 30;
    /// <summary>
    /// Seconds an untapped gift stays before both copies are removed; it is reset from
    /// tempGiftLeft.
    /// </summary>
    public float TimeGiftLeft = 10;

    List<int> totalSushi = new List<int>();

    public GameObject giftBoxPrefab;
    public GameObject CashPrefab;
    public GameObject ParentContent;
    public GameObject ParentContent2;
    public GameObject refCoin;
    public GameObject refGold;
    public GameObject refCoinPort;
    public GameObject refGoldPort;

    public GameObject Pos_1Location;
    public GameObject Pos_2Location;
    public GameObject Pos_1Center;
    public GameObject Pos_2Center;

    public bool hasGift = false;

    public bool countdownSpawn;
    public bool StartMoving = false;

    public Sprite[] rewardIcons;

    float tempGiftLeft;
    float timeShowupTemp;
    Sprite HoldSprite; 
    Sprite HoldSprite1;
    Sprite IconToUsed;

    /// <summary>
    /// Reward type chosen by the last roll: "Cash", "RocketFuel", "Cash_Big" or "RocketFuel_Big".
    /// The popups and every coin drop read it later.
    /// </summary>
    public string Offered = "Cash";
    public GameObject[] OfferPopupReward;
    public GameObject[] OfferPopup;
    /// <summary>
    /// The four weights are compared cumulatively against a roll in OnTapShip. For example, weights
    /// 40, 30, 20 and 9 give rolls 1-40 cash, 41-70 fuel, 71-90 big cash offer and 91-99 big fuel
    /// offer.
    /// </summary>
    public float coinWeight;
    public float gensWeight;
    public float bigcoinWeight;
    public float gens15Weight;
    /// <summary>
    /// Amount shown in the offer and reward popups, set in OnGiveReward.
    /// </summary>
    double RewardTogive;
    /// <summary>
    /// Same array object as TutorialManager's, so later changes there are seen here; Update only
    /// runs the event when entry 10 or 11 is true.
    /// </summary>
    bool[] tutorialStats;
    /// <summary>
    /// True while spawned boxes wait to be tapped; it drives the TimeGiftLeft timeout.
    /// </summary>
    bool hasActiveGift = false;
    GameObject giftBox1;
    GameObject giftBox2;
    /// <summary>
    /// Set by OnGetGiftBox and cleared at once by OnTapShip; Update only slides the boxes while it
    /// is false.
    /// </summary>
    bool OnActiveGift;

    private void Start()
    {
        // Takes the inspector values once as the reset values used after each countdown.
        tempGiftLeft = TimeGiftLeft;
        timeShowupTemp = timeShowup;
        for(int i =0; i<OfferPopup.Length; i++)
        {
            // Child 5 of the popup panel declines the offer: the boxes are removed after a delay
            // and the event resumes.
            OfferPopup[i].transform.GetChild(0).GetChild(5).GetComponent<Button>().onClick.AddListener(delegate
            {
                this.StartCoroutine(DestroyGiftBox());
                OnCloseOfferPopup();
                StartMoving = true;
            });  


            // Child 4 hands the offer to AdManagerScript.OnWatchAd and closes the popup.
            // StartMoving stays false until a message handler or the reward popup resumes the
            // event.
            OfferPopup[i].transform.GetChild(0).GetChild(4).GetComponent<Button>().onClick.AddListener(delegate
            {
                GameObject.Find("Managers/AdManager").GetComponent<AdManagerScript>().OnWatchAd("WatchSpecialUfoOffer");

                OnCloseOfferPopup();
            });

            OfferPopup[i].SetActive(false);
        }
        for (int i = 0; i < OfferPopupReward.Length; i++)
        {
            OfferPopupReward[i].transform.GetChild(0).GetChild(4).GetComponent<Button>().onClick.AddListener(delegate
            {
                OnCloseRewardPopup();
            });  

            OfferPopupReward[i].SetActive(false);
        }
        // Read in Start, so TutorialManager must already exist under Managers when this runs.
        tutorialStats = GameObject.Find("Managers/TutorialManager").GetComponent<TutorialManager>().tutorialStats;
    }
    void OnEnable()
    {
        // Listeners are added on enable and removed on disable with the same arguments, so a
        // disabled conveyor handles no ad results.
        MessageDispatcher.AddListener ("OnDoneWatchSpecialUfoOffer", OnDoneWatchSpecialUfoOffer, true);
        MessageDispatcher.AddListener ("WatchSpecialUfoOffer_Fail", WatchSpecialUfoOffer_Fail, true);
    }
    void OnDisable()
    {
        MessageDispatcher.RemoveListener ("OnDoneWatchSpecialUfoOffer", OnDoneWatchSpecialUfoOffer, true);
        MessageDispatcher.RemoveListener ("WatchSpecialUfoOffer_Fail", WatchSpecialUfoOffer_Fail, true);
    }
    /// <summary>
    /// A failed ad drops the offer as if it were declined: the boxes go after 1 s and the event
    /// resumes.
    /// </summary>
    void WatchSpecialUfoOffer_Fail (IMessage rMessage)
    {
        this.StartCoroutine(DestroyGiftBox());
        StartMoving = true;
    }
    /// <summary>
    /// Fills the reward popup from RewardTogive and Offered, both set in OnGiveReward. For any
    /// other Offered value the icon is null and the text is empty.
    /// </summary>
    void OnDoneWatchSpecialUfoOffer(IMessage rMessage)
    {
        OnCloseOfferPopup();
        Sprite iconX = null;
        string reward = "";

        if (Offered == "RocketFuel_Big")
        {
            iconX = rewardIcons[1];
            reward = RewardTogive + " Gold";
        }
        else if (Offered == "Cash_Big")
        {
            iconX = rewardIcons[0];
            reward = GameObject.Find("Managers/MoneyManager").GetComponent<MoneyManager>().GetStringForValue(RewardTogive);
        }

        for (int i = 0; i < OfferPopupReward.Length; i++)
        {
            OfferPopupReward[i].transform.GetChild(0).GetChild(0).GetComponent<Image>().sprite = iconX;
            OfferPopupReward[i].transform.GetChild(0).GetChild(2).GetComponent<TextMeshProUGUI>().text = reward;
        }
        for (int i = 0; i < OfferPopupReward.Length; i++)
        {
            OfferPopupReward[i].SetActive(true);
        }
    }
    /// <summary>
    /// Closing the reward popup pays out 15 coin drops at the current screen orientation. Each is
    /// worth 1 gold for RocketFuel_Big, 15 in total to match RewardTogive, or totalMoney*2/15 for
    /// Cash_Big.
    /// </summary>
    void OnCloseRewardPopup()
    {
        OnOpenBox();
        this.StartCoroutine(DestroyGiftBox());
        // With totalMoney 1000 at drop time, each Cash_Big coin carries about 133.33, 2000 in all.
        for (int i = 0; i < 15; i++)
        {
            this.StartCoroutine(OnDropCash(OnShowScreen()));
        }
        for (int i = 0; i < OfferPopupReward.Length; i++)
        {
            OfferPopupReward[i].SetActive(false);
        }
        StartMoving = true;
    }
    void OnCloseOfferPopup()
    {
        for (int i = 0; i < OfferPopup.Length; i++)
        {
            OfferPopup[i].SetActive(false);
        }
    }

    void OnShowOfferPopup()
    {
        for (int i = 0; i < OfferPopup.Length; i++)
        {
            OfferPopup[i].SetActive(true);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Looked up every frame; the whole event pauses while total money is zero or less.
        double totalMoney = GameObject.Find("Managers/MoneyManager").GetComponent<MoneyManager>().totalMoney;

        if (StartMoving == true && totalMoney > 0)
        {
            if (tutorialStats[11] == true || tutorialStats[10] == true) 
            {
                if (countdownSpawn == true)
                {
                    // Counts only while countdownSpawn is true; it is cleared on spawn and set
                    // again after a tap or a timeout.
                    timeShowup -= Time.deltaTime;
                    if (timeShowup < 0)
                    {

                        OnSetRandomGiftBox();
                        timeShowup = timeShowupTemp;
                        countdownSpawn = false;
                    }
                }

                if (OnActiveGift == false)
                {
                    // Lerp clamps its fraction to 1. Speed 30 at 60 fps moves each box about half
                    // the remaining distance per frame, and at 30 fps or lower the box snaps
                    // straight to the center.
                    float step = giftboxSpeed * Time.deltaTime;

                    if (giftBox1 != null)
                    {
                        giftBox1.transform.localPosition = Vector3.Lerp(giftBox1.transform.localPosition, Pos_1Center.transform.localPosition, step);
                    }
                    if (giftBox2 != null)
                    {
                        giftBox2.transform.localPosition = Vector3.Lerp(giftBox2.transform.localPosition, Pos_2Center.transform.localPosition, step);
                    }
                }

                if (hasActiveGift == true)
                {
                    // Runs only while the boxes are untapped. On expiry both copies are removed
                    // and the spawn countdown restarts.
                    TimeGiftLeft -= Time.deltaTime;
                    if (TimeGiftLeft < 0)
                    {
                        TimeGiftLeft = tempGiftLeft;
                        this.StartCoroutine(DestroyGiftBox());
                        hasGift = false;
                        hasActiveGift = false;
                        OnActiveGift = false;
                        countdownSpawn = true;
                    }
                }
            }
        }
    }
    void OnSetRandomGiftBox()
    {
        // hasGift blocks a second pair while one exists.
        if (hasGift == false)
        {
            hasGift = true;
            hasActiveGift = true;

            // Instantiate treats the marker's local position as a world position, and SetParent
            // with false keeps those values as local ones, so the box starts at the marker's local
            // coordinates under ParentContent.
            giftBox1 = Instantiate(giftBoxPrefab, Pos_1Location.transform.localPosition, Quaternion.identity);
            giftBox1.transform.SetParent(ParentContent.transform, false);
            // Each copy passes its layout name so that its coins drop under the matching parent.
            giftBox1.GetComponent<Button>().onClick.AddListener(delegate
            {
                OnGetGiftBox("Landscape");
            });

            giftBox2 = Instantiate(giftBoxPrefab, Pos_2Location.transform.localPosition, Quaternion.identity);
            giftBox2.transform.SetParent(ParentContent2.transform, false);
            giftBox2.GetComponent<Button>().onClick.AddListener(delegate
            {
                OnGetGiftBox("Portrait");
            });

        }
    }
    void OnGetGiftBox(string Orientation)
    {
        // hasGift lets only the first tap on either copy count, and both buttons are disabled
        // right after.
        if(hasGift == true)
        {
            hasGift = false;
            OnActiveGift = true;
            hasActiveGift = false;

            giftBox1.transform.GetComponent<Button>().enabled = false;
            giftBox2.transform.GetComponent<Button>().enabled = false;
            // OnTapShip clears countdownSpawn, so setting it after the call restarts the spawn
            // countdown.
            OnTapShip(Orientation);
            countdownSpawn = true;
            Random.Range(1, 100);
        }
    }
    void OnTapShip(string Orientation)
    {
        Debug.Log("Tap Flying Bird");
        if (OnActiveGift == true)
        {
            OnActiveGift = false;
            countdownSpawn = false;

            // Random.Range with ints excludes the upper bound, so the roll is 1 to 99. A roll
            // above the summed weights matches no branch, and nothing is given.
            int randomIndex = Random.Range(1, 100);
            Offered = "";


            // Small cash drops 5 coins and small fuel drops 3, and the boxes open and are removed
            // right away.
            if (randomIndex <= coinWeight) // coin
            {
                IconToUsed = rewardIcons[0];
                Offered = "Cash";
                for (int i = 0; i < 5; i++)
                {
                    this.StartCoroutine(OnDropCash(Orientation));
                }

                OnOpenBox();
                this.StartCoroutine(DestroyGiftBox());
            }
            else if (randomIndex <= coinWeight + gensWeight) // gens
            {
                IconToUsed = rewardIcons[1];
                Offered = "RocketFuel";
                for (int i = 0; i < 3; i++)
                {
                    this.StartCoroutine(OnDropCash(Orientation));
                }

                OnOpenBox();
                this.StartCoroutine(DestroyGiftBox());
            }
            else if (randomIndex <= coinWeight + gensWeight + bigcoinWeight) // offer big coin
            {
                IconToUsed = rewardIcons[0];
                Offered = "Cash_Big";
                this.StartCoroutine(OnGiveReward());
            }
            else if (randomIndex <= coinWeight + gensWeight + bigcoinWeight + gens15Weight) // offer 15 gens
            {
                IconToUsed = rewardIcons[1];
                Offered = "RocketFuel_Big";
                this.StartCoroutine(OnGiveReward());

            }

        }
    }
    /// <summary>
    /// Disables both buttons and, on each copy, hides child 1 and shows child 2.
    /// </summary>
    void OnOpenBox()
    {
        giftBox1.transform.GetComponent<Button>().enabled = false;
        giftBox2.transform.GetComponent<Button>().enabled = false;
        giftBox1.transform.GetChild(1).gameObject.SetActive(false);
        giftBox1.transform.GetChild(2).gameObject.SetActive(true);

        giftBox2.transform.GetChild(1).gameObject.SetActive(false);
        giftBox2.transform.GetChild(2).gameObject.SetActive(true);
    }
    /// <summary>
    /// Waits 0.3 s, then spawns one coin near the chosen copy and hands its amount and target to
    /// CoinScript.
    /// </summary>
    IEnumerator OnDropCash(string orientation)
    {
        yield return new WaitForSeconds(0.3f);

        GameObject coin;
        Vector3 giftBoxPos = Vector3.zero;
        Vector3 newPos = Vector3.zero;
        Transform giftBoxparent = null;
        Transform holderParent = null;
        Transform Golds = null;
        Transform Cash = null;

        if (orientation == "Landscape")
        {
            giftBoxPos = giftBox1.transform.localPosition;
            newPos = giftBox1.transform.localPosition;
            giftBoxparent = giftBox1.transform.parent.transform;
            holderParent = ParentContent.transform;
            Golds = refGold.transform;
            Cash = refCoin.transform;
        }
        else if (orientation == "Portrait")
        {
            giftBoxPos = giftBox2.transform.localPosition;
            newPos = giftBox2.transform.localPosition;
            giftBoxparent = giftBox2.transform.parent.transform;
            holderParent = ParentContent2.transform;
            Golds = refGoldPort.transform;
            Cash = refCoinPort.transform;

        }

        coin = Instantiate(CashPrefab, newPos, Quaternion.identity);
        coin.transform.SetParent(giftBoxparent, false);
        // Only y and z of the circle point are used, and x keeps the box's x. With radius 50 and
        // the +30 offset, the coin lands between 20 below and 80 above the box.
        Vector3 rndp = RandomCircle(giftBoxPos, 50);
        coin.transform.localPosition = new Vector3(coin.transform.localPosition.x, rndp.y + 30, rndp.z);
        coin.GetComponent<Image>().sprite = IconToUsed;
        coin.GetComponent<CoinScript>().nameIcon = Offered;
        coin.GetComponent<CoinScript>().Orientation = orientation;

        coin.transform.SetParent(holderParent);

        if (Offered == "Cash")
        {
            // The five small cash coins together pay 25% of total money; for example, 1000 gives
            // 50 per coin, 250 in all.
            double holdAdd = GameObject.Find("Managers/MoneyManager").GetComponent<MoneyManager>().totalMoney * 0.25 / 5;
            if(Application.loadedLevelName == "MainScene")
            {
                holdAdd = GameObject.Find("Managers/MoneyManager").GetComponent<MoneyManager>().totalMoney * 0.25 / 5;
            }
                
            coin.GetComponent<CoinScript>().CashAmout = holdAdd;
            coin.GetComponent<CoinScript>().GotoObj = Cash;
        }
        else if (Offered == "RocketFuel")
        {
            coin.GetComponent<CoinScript>().CashAmout = 1;
            coin.GetComponent<CoinScript>().GotoObj = Golds;
        }
        else if (Offered == "Cash_Big")
        {
            double holdAdd = GameObject.Find("Managers/MoneyManager").GetComponent<MoneyManager>().totalMoney * 2 / 15;
            coin.GetComponent<CoinScript>().CashAmout = holdAdd;
            coin.GetComponent<CoinScript>().GotoObj = Cash;
        }
        else if (Offered == "RocketFuel_Big")
        {
            coin.GetComponent<CoinScript>().CashAmout = 1;
            coin.GetComponent<CoinScript>().GotoObj = Golds;
        }

        // Enabled only after every field above has been set.
        coin.GetComponent<CoinScript>().enabled = true;
    }


    Vector3 RandomCircle(Vector3 center, float radius)
    {
        float ang = Random.value * 360;
        Vector3 pos;
        pos.x = center.x + radius * Mathf.Sin(ang * Mathf.Deg2Rad);
        pos.y = center.y + radius * Mathf.Cos(ang * Mathf.Deg2Rad);
        pos.z = center.z;

        return pos;
    }

    IEnumerator DestroyGiftBox()
    {
        // The 1 s wait outlasts the 0.3 s coin delays, which still read the positions of giftBox1
        // and giftBox2.
        yield return new WaitForSeconds(1f);
        TimeGiftLeft = tempGiftLeft;

        Destroy(giftBox1);
        Destroy(giftBox2);
    }

    IEnumerator OnGiveReward()
    {
        yield return new WaitForSeconds(0.3f);

        // Pauses the countdowns and box movement in Update while the offer popup is open.
        StartMoving = false;

        Sprite iconX = null;
        string desc = "";
        string reward = "";

        if (Offered == "Cash_Big")
        {
            // The offer shows twice the current money. The coins paid later are recomputed from
            // money at drop time, so the paid total follows any change in money in between.
            RewardTogive = GameObject.Find("Managers/MoneyManager").GetComponent<MoneyManager>().totalMoney*2;
            iconX = rewardIcons[0];
            desc = "Watch a short video and Gain Free Cash";
            reward = GameObject.Find("Managers/MoneyManager").GetComponent<MoneyManager>().GetStringForValue(RewardTogive);

        }
        else if (Offered == "RocketFuel_Big")
        {
            RewardTogive = 15;
            desc = "Watch a short video and Gain Free Gold";
            iconX = rewardIcons[1];
            reward = RewardTogive + " Gold";
        }

        for (int i = 0; i < OfferPopup.Length; i++)
        {
            OfferPopup[i].transform.GetChild(0).GetChild(0).GetComponent<Image>().sprite = iconX;
            OfferPopup[i].transform.GetChild(0).GetChild(1).GetComponent<TextMeshProUGUI>().text = desc;
            OfferPopup[i].transform.GetChild(0).GetChild(2).GetComponent<TextMeshProUGUI>().text = reward;
        }


        for (int i = 0; i < OfferPopup.Length; i++)
        {
            OfferPopup[i].SetActive(true);
        }
    }

    /// <summary>
    /// Uses the device orientation when it is a landscape or portrait one. For face up, face down
    /// or unknown it falls back to the screen shape, and a square screen counts as Portrait.
    /// </summary>
    string OnShowScreen()
    {
        string newText = "";

        if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft || Input.deviceOrientation == DeviceOrientation.LandscapeRight)
        {
            newText = "Landscape";
        }
        else if (Input.deviceOrientation == DeviceOrientation.Portrait || Input.deviceOrientation == DeviceOrientation.PortraitUpsideDown)
        {
            newText = "Portrait";
        }
        else
        {
            if (Screen.width > Screen.height)
            {
                newText = "Landscape";
            }
            else
            {
                newText = "Portrait";
            }
        }
        return newText;
    }
}
