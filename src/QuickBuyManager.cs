/*
 * Keeps two groups of quick-buy buttons, a plain group and an _Angle group, in step with
 * dispatcher messages. Enabling subscribes to five messages and at once shows or hides both
 * groups, depending on whether an unlock flag is saved for the current world; disabling removes
 * the same listeners. The _Buying handlers read an int payload and act only on 0, which shows a
 * price of 0, tints the button ColorNotAvail and disables it. The _Buy handlers read a double
 * pair, where a flag of 1 shows a formatted price and enables the button. The show message saves
 * the flag and reapplies visibility.
 */
using PayPal.MiniJSON;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using com.ootii.Messages;

public class QuickBuyManager : MonoBehaviour
{
    

    public MoneyManager mainMoney;
    /// <summary>
    /// The handlers index each button's children directly: child 1's child 1 must hold the
    /// TextMeshProUGUI price label, and child 2 must hold both an Image and a Button. Reordering
    /// this hierarchy makes the lookups return the wrong object or throw.
    /// </summary>
    public GameObject[] quickBuyBtn;
    public GameObject[] quickBuyBtn_Angle;

    public Color ColorAvail;
    public Color ColorNotAvail;


    void OnEnable()
    {
        // The same five names and third argument are passed to RemoveListener in OnDisable, so a
        // message added here must also be removed there.
        MessageDispatcher.AddListener("OnShowQuickBuyUpgrades", OnShowQuickBuyUpgrades, true);

        MessageDispatcher.AddListener("OnChangeStatusBuy", OnChangeStatusBuy, true);
        MessageDispatcher.AddListener("OnChangeStatusBuy_Angle", OnChangeStatusBuy_Angle, true);

        MessageDispatcher.AddListener("OnChangeStatusBuying", OnChangeStatusBuying, true);
        MessageDispatcher.AddListener("OnChangeStatusBuying_Angle", OnChangeStatusBuying_Angle, true);

        // Shows the buttons if quick-buy was unlocked before, and hides them otherwise.
        OnActiveQuickBuy();
    }
    void OnDisable()
    {
        MessageDispatcher.RemoveListener("OnShowQuickBuyUpgrades", OnShowQuickBuyUpgrades, true);

        MessageDispatcher.RemoveListener("OnChangeStatusBuy", OnChangeStatusBuy, true);
        MessageDispatcher.RemoveListener("OnChangeStatusBuying", OnChangeStatusBuying, true);

        MessageDispatcher.RemoveListener("OnChangeStatusBuy_Angle", OnChangeStatusBuy_Angle, true);
        MessageDispatcher.RemoveListener("OnChangeStatusBuying_Angle", OnChangeStatusBuying_Angle, true);
    }


    /// <summary>
    /// Data must be a boxed int, or the cast throws. Any value other than 0 leaves the buttons as
    /// they were.
    /// </summary>
    private void OnChangeStatusBuying(IMessage rMessage)
    {
        if ((int)rMessage.Data == 0)
        {
            for (int i = 0; i < quickBuyBtn.Length; i++)
            {
                quickBuyBtn[i].transform.GetChild(1).GetChild(1).GetComponent<TextMeshProUGUI>().text = 0.ToString();
                quickBuyBtn[i].transform.GetChild(2).GetComponent<Image>().color = ColorNotAvail;
                quickBuyBtn[i].transform.GetChild(2).GetComponent<Button>().interactable = false;
            }
        }
    }

 

    private void OnChangeStatusBuying_Angle(IMessage rMessage)
    {
        if ((int)rMessage.Data == 0)
        {
            for (int i = 0; i < quickBuyBtn_Angle.Length; i++)
            {

                quickBuyBtn_Angle[i].transform.GetChild(1).GetChild(1).GetComponent<TextMeshProUGUI>().text = 0.ToString();
                quickBuyBtn_Angle[i].transform.GetChild(2).GetComponent<Image>().color = ColorNotAvail;
                quickBuyBtn_Angle[i].transform.GetChild(2).GetComponent<Button>().interactable = false;
            }
        }
  
    }

    private void OnChangeStatusBuy_Angle(IMessage rMessage)
    {
        // Element 0 is a state flag and element 1 the price, which is read only when the flag is
        // 1. For example, {1, 2500} shows mainMoney's formatting of 2500 on every angle button and
        // enables them all. {0, x} zeroes and disables them, and any other flag changes nothing.
        double[] valueReceived = (double[])rMessage.Data;
        if (valueReceived[0] == 0)
        {
            for (int i = 0; i < quickBuyBtn_Angle.Length; i++)
            {
                quickBuyBtn_Angle[i].transform.GetChild(1).GetChild(1).GetComponent<TextMeshProUGUI>().text = 0.ToString();
                quickBuyBtn_Angle[i].transform.GetChild(2).GetComponent<Image>().color = ColorNotAvail;
                quickBuyBtn_Angle[i].transform.GetChild(2).GetComponent<Button>().interactable = false;
            }
        }
        else if (valueReceived[0] == 1)
        {
            for (int i = 0; i < quickBuyBtn_Angle.Length; i++)
            {
                quickBuyBtn_Angle[i].transform.GetChild(1).GetChild(1).GetComponent<TextMeshProUGUI>().text = mainMoney.GetStringForValueNumbers(valueReceived[1]);
                quickBuyBtn_Angle[i].transform.GetChild(2).GetComponent<Image>().color = ColorAvail;
                quickBuyBtn_Angle[i].transform.GetChild(2).GetComponent<Button>().interactable = true;
            }
        }
    }
    /// <summary>
    /// Does the same as OnChangeStatusBuy_Angle, but for the quickBuyBtn group.
    /// </summary>
    private void OnChangeStatusBuy(IMessage rMessage)
    {
        double[] valueReceived = (double[])rMessage.Data;
        if (valueReceived[0] == 0)
        {
            for (int i = 0; i < quickBuyBtn.Length; i++)
            {
                quickBuyBtn[i].transform.GetChild(1).GetChild(1).GetComponent<TextMeshProUGUI>().text = 0.ToString();
                quickBuyBtn[i].transform.GetChild(2).GetComponent<Image>().color = ColorNotAvail;
                quickBuyBtn[i].transform.GetChild(2).GetComponent<Button>().interactable = false;
            }
        }
        else if (valueReceived[0] == 1)
        {
            for (int i = 0; i < quickBuyBtn.Length; i++)
            {
                quickBuyBtn[i].transform.GetChild(1).GetChild(1).GetComponent<TextMeshProUGUI>().text = mainMoney.GetStringForValueNumbers(valueReceived[1]);
                quickBuyBtn[i].transform.GetChild(2).GetComponent<Image>().color = ColorAvail;
                quickBuyBtn[i].transform.GetChild(2).GetComponent<Button>().interactable = true;
            }
        }
    }




    private void OnShowQuickBuyUpgrades(IMessage rMessage)
    {
        Debug.Log("On Active Quick Buy");
        // The key includes the world name, so an unlock applies only to that world.
        // OnActiveQuickBuy checks only that the key exists, not the saved value of 1.
        ES2.Save(1, "OnShowQuickBuyUpgrades_" + mainMoney.worldName);
        OnActiveQuickBuy();
    }

    private void OnActiveQuickBuy()
    {
        // Only shows the buttons once the unlock is saved; price, tint and interactability come
        // from the status messages.
        bool unlocked = ES2.Exists("OnShowQuickBuyUpgrades_" + mainMoney.worldName);
        for (int i = 0; i < quickBuyBtn.Length; i++)
        {
            quickBuyBtn[i].SetActive(unlocked);
        }
        for (int i = 0; i < quickBuyBtn_Angle.Length; i++)
        {
            quickBuyBtn_Angle[i].SetActive(unlocked);
        }
    }

   

}
