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
    /// The holders keep the inspector values, moved on only by OnReduce, so each frame starts fresh
    /// instead of compounding.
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
                upgradeAmount += upgradeAmount * percentUpgrade;
                tempMultiplier = 1;
               
            }
            else
            {
                bool keep = true;
                // Cost of the first extra level, for example 100 + 100 * 0.1 = 110.
                double tempval  = upgradeAmountHolder + (upgradeAmountHolder * percentUpgrade);
                double multipval = 1;
                double tempSpent = 0;
                // Counts how many successive levels the total can afford together, each costing
                // percentUpgrade more than the last; with 300 at 10%: 110 + 121 = 231 affordable,
                // so tempMultiplier is 2.
                do
                {
                    if (temptotalMoney >= tempSpent + tempval)
                    {
                        tempSpent += tempval;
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
                    // x10 and x100 use their fixed count, ignoring what can be afforded.
                    if (multiplier == 10 || multiplier == 100)
                    {
                        tempMultiplier = multiplier;
                    }

                    upgradeAmount += upgradeAmount * percentUpgrade;
                    multipval = 1;
                    double tempx = upgradeAmount;
                    // Starts at 1 because tempx already holds the first level's cost from the
                    // line above; the cost shown is the sum of all tempMultiplier levels.
                    for (int i = 1; i < tempMultiplier; i++)
                    {
                        multipval = percentUpgrade;
                        double tempDes = upgradeAmount * multipval;
                        upgradeAmount += tempDes;
                        tempx += upgradeAmount;
                    }
                    upgradeAmount = tempx;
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
    /// Deducts the displayed cost from the held total and moves the held cost past the levels
    /// bought, so Update starts from both on its next pass.
    /// </summary>
    public void OnReduce()
    {
        temptotalMoneyHolder -= upgradeAmount;
        upgradeAmountHolder *= System.Math.Pow(1 + percentUpgrade, tempMultiplier);
    }
}
