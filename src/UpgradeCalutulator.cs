using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Recomputes every frame while OnStart is set whether the total can cover the next upgrade,
/// starting from the values captured in Start.
/// </summary>
public class UpgradeCalutulator : MonoBehaviour
{
    public MoneyUnitHandler moneyHandler;
    public Button upBtn;
    public TextMeshProUGUI upText;
    public double temptotalMoney;
    public double upgradeAmount;
    public double percentUpgrade;
    public double moneyNeed;
    public int multiplier;
    public int level;
    public bool OnStart;
    double temptotalMoneyHolder, upgradeAmountHolder, percentUpgradeHolder;
    int tempMultiplier;
    /// <summary>
    /// The holders keep the inspector values so each frame starts fresh instead of compounding.
    /// </summary>
    void Start()
    {
        temptotalMoneyHolder = temptotalMoney;
        upgradeAmountHolder = upgradeAmount;
        percentUpgradeHolder = percentUpgrade;
        upBtn.interactable = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (OnStart)
        {
            temptotalMoney = temptotalMoneyHolder;
            upgradeAmount = upgradeAmountHolder;
            percentUpgrade = percentUpgradeHolder;
            tempMultiplier = 0;
            if (multiplier == 1)//x1
            {
                print("multiplier for x1 ");
                upgradeAmount *= percentUpgrade;
                tempMultiplier = 1;
               
            }
            else
            {
                bool keep = true;
                // Cost of the first extra level, for example 100 + 100 * 0.1 = 110.
                double tempval  = upgradeAmountHolder + (upgradeAmountHolder * percentUpgrade);
                double multipval = 1;
                // Counts how many successive levels the total can afford, each costing
                // percentUpgrade more than the last; with 300 at 10%: 110, 121 affordable, so
                // tempMultiplier is 2.
                do
                {
                    if (temptotalMoney >= tempval)
                    {
                        multipval = percentUpgrade;
                        double tempDes = tempval * multipval;
                        print("New 1 " + tempDes);
                        tempval += tempDes;
                        print("New 2 " + tempval);
                        tempMultiplier++;
                    }
                    else
                    {
                        keep = false;
                    }
                } while (keep);

                // With no affordable level and multiplier 0, the cost shown is a single next
                // level.
                if(tempMultiplier == 0 && multiplier == 0)//not enough money
                {
                    upgradeAmount += upgradeAmount * percentUpgrade;
                }
                else//enough money for multiplier
                {
                    // x10 and x100 use the fixed count plus one, ignoring what can be afforded.
                    if (multiplier == 10 || multiplier == 100)
                    {
                        tempMultiplier = multiplier + 1;
                    }

                    upgradeAmount += upgradeAmount * percentUpgrade;
                    multipval = 1;
                    double tempx = 0;
                    // Starts at 1 because the line above already applied the first level's
                    // increase.
                    for (int i = 1; i < tempMultiplier; i++)
                    {
                        multipval = percentUpgrade;
                        double tempDes = upgradeAmount * multipval;
                        upgradeAmount += tempDes;
                        tempx += upgradeAmount;
                    }
                }

            }
          
            
            if (temptotalMoney >= upgradeAmount)
            {
                print("can buy");
                upBtn.interactable = true;
            }
            else
            {
                print("cant buy");
                upBtn.interactable = false;
            }
            upText.text = "$" + moneyHandler.GetStringForValue(upgradeAmount);
        }
    }

    /// <summary>
    /// Deducts the displayed cost and scales the stored cost, but Update overwrites both from the
    /// holders on its next pass while OnStart is set.
    /// </summary>
    public void OnReduce()
    {
        temptotalMoney -= upgradeAmount;
        upgradeAmount *= percentUpgrade;
    }
}
