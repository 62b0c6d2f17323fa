/*
 * Finds a purchase the player can afford right now, shows it as advice, and carries it out through
 * messages when the player accepts. Five cost methods each scan one kind of purchase: generator
 * level targets, locked generators, managers, the offline multiplier, and two gold upgrades. They
 * read generator state from ES2 saves and money from MoneyManager. Each one that finds a candidate
 * rewrites the shared advice text, typeUpgrade, genStringToUpgrade and numberOfUpgrade. OnShowTip
 * runs them and picks what the single panel shows, or fills one row per kind when
 * ActiveMultiplerAdvise is set. OnUpgrade then sends a MessageDispatcher message built from
 * whatever state the last successful cost method left, so the order of cost calls decides what
 * gets bought.
 */
using com.ootii.Helpers;
using com.ootii.Messages;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class AdvisorScript : MonoBehaviour
{
    /// <summary>
    /// Source of the generator save-key names and display names, copied into nameGen and
    /// nameGenString on enable.
    /// </summary>
    public MainGeneratorScript mainGen;
    /// <summary>
    /// Supplies totalMoney and TotalGold for the affordability checks, and formats cash amounts for
    /// the rows.
    /// </summary>
    public MoneyManager MoneyManager;
    /// <summary>
    /// Gold upgrade table; nameString, upgradeCost, nameUpgradeString and nameUpgradeStringDiscript
    /// are read with the same index.
    /// </summary>
    public GoldUpGradeScript GoldUpgrade;
    /// <summary>
    /// Indexed in parallel with nameGen. For each generator it gives OnDoneUnlock, the numLevels
    /// targets and the unlockMessage texts, both looked up by the saved Unlocked index.
    /// </summary>
    public UnlockSript[] genUnlocks_Levels;
    public GameObject[] tipPop;
    /// <summary>
    /// Both elements are shown, hidden and relabelled together as the single-suggestion advisor;
    /// each needs an "Advisor/okaybtn" child with a TextMeshProUGUI under it.
    /// </summary>
    public GameObject[] landScapeAdvisor;
    public GameObject[] NoAdVisorAvailble;
    /// <summary>
    /// Both entries always get the same message text.
    /// </summary>
    public TextMeshProUGUI[] textMessage;
    /// <summary>
    /// Two multi-row panels, used only when ActiveMultiplerAdvise is set, and toggled together.
    /// </summary>
    public GameObject[] multiplierAdvise;

    //Adviser stuff
    public GameObject[] adviseOkaybtn;
    /// <summary>
    /// Must be at least as long as adviseOkaybtn because both are indexed by the same loop. Row
    /// indices are fixed: 0 Upgrade, 1 Unlock, 2 HireManager, 3 UpgradeOffline, 4 UpgradeChips.
    /// Each row needs "Black/Text01", "Black/Text02", "Black/Text03", "HireBtn" and
    /// "HireBtn/Text01" children.
    /// </summary>
    public GameObject[] adviseOkaybtn_Port;

    /// <summary>
    /// ES2 key parts, parallel to nameGenString and genUnlocks_Levels; "btnName_" + entry is the
    /// saved generator's key.
    /// </summary>
    private string[] nameGen;
    private string[] nameGenString;
    /// <summary>
    /// Suffix appended to the OnAdvisorUnlock and OnAdvisorUpgrade message names so the message
    /// reaches the chosen generator.
    /// </summary>
    private string genStringToUpgrade;
    /// <summary>
    /// One of "Upgrade", "Unlock", "HireManager", "UpgradeOffline" or "UpgradeChips"; selects the
    /// branch in OnUpgrade.
    /// </summary>
    private string typeUpgrade;
    /// <summary>
    /// Its meaning depends on typeUpgrade: levels still to gain for Upgrade, 1 for Unlock, a
    /// generator index for HireManager, and a GoldUpgrade index for UpgradeChips.
    /// </summary>
    private double numberOfUpgrade;
    /// <summary>
    /// Count of cost methods that found something in the last multi-mode OnShowTip. It stays 0 in
    /// single mode.
    /// </summary>
    private int numAdvice;
    /// <summary>
    /// Switches between one suggestion in landScapeAdvisor and one row per purchase kind in
    /// multiplierAdvise.
    /// </summary>
    public bool ActiveMultiplerAdvise;


    /// <summary>
    /// Caches the name arrays before any cost method can run. Wires each multi-mode row's HireBtn
    /// to OnUpgradeMultipler with that row's type, then subscribes to OnShowAdvisor.
    /// </summary>
    private void OnEnable()
    {
        nameGen = mainGen.genNames_Code;
        nameGenString = mainGen.genNamesString;
        landScapeAdvisor[0].SetActive(false);
        landScapeAdvisor[1].SetActive(false);
        // Starts with the "nothing to advise" panels hidden; OnShowTip shows them again.
        for (int a = 0; a < NoAdVisorAvailble.Length; a++)
        {
            NoAdVisorAvailble[a].SetActive(false);
        }

        if (ActiveMultiplerAdvise)
        {
            multiplierAdvise[0].SetActive(false);
            multiplierAdvise[1].SetActive(false);

            // Each row starts hidden and only appears once its cost method finds an affordable
            // candidate.
            for (int a = 0; a < adviseOkaybtn.Length; a++)
            {
                adviseOkaybtn[a].SetActive(false);
                adviseOkaybtn_Port[a].SetActive(false);
                // Declared inside the loop, so each delegate captures its own copy of the type
                // string rather than the last one. Rows past index 4 get an empty string, which
                // OnUpgradeMultipler and OnUpgrade ignore.
                string tempString = "";
                if (a == 0)
                {
                    tempString = "Upgrade";
                }
                else if (a == 1)
                {
                    tempString = "Unlock";
                }
                else if (a == 2)
                {
                    tempString = "HireManager";
                }
                else if (a == 3)
                {
                    tempString = "UpgradeOffline";
                }
                else if (a == 4)
                {
                    tempString = "UpgradeChips";
                }
                adviseOkaybtn[a].SetActive(false);
                adviseOkaybtn[a].transform.Find("HireBtn").GetComponent<Button>().onClick.AddListener(delegate ()
                   {
                       OnUpgradeMultipler(tempString);
                   });

                adviseOkaybtn_Port[a].SetActive(false);
                adviseOkaybtn_Port[a].transform.Find("HireBtn").GetComponent<Button>().onClick.AddListener(delegate ()
                {
                    OnUpgradeMultipler(tempString);
                });
            }
        }
        landScapeAdvisor[0].SetActive(false);
        landScapeAdvisor[1].SetActive(false);


        if (ActiveMultiplerAdvise)
        {
            multiplierAdvise[0].SetActive(false);
            multiplierAdvise[1].SetActive(false);
        }
        // The listener is added on every enable and removed in OnDisable, so the two must stay
        // paired.
        MessageDispatcher.AddListener("OnShowAdvisor", OnShowAdvisor, true);
    }

    /// <summary>
    /// Undoes OnEnable so that re-enabling does not stack a second message handler or a second set
    /// of button delegates.
    /// </summary>
    private void OnDisable()
    {
        MessageDispatcher.RemoveListener("OnShowAdvisor", OnShowAdvisor, true);
        if (ActiveMultiplerAdvise)
        {
            for (int a = 0; a < adviseOkaybtn.Length; a++)
            {
                // Removes every runtime listener on these buttons, including ones attached by
                // other scripts, not only the delegates added in OnEnable.
                adviseOkaybtn[a].transform.Find("HireBtn").GetComponent<Button>().onClick.RemoveAllListeners();
                adviseOkaybtn_Port[a].transform.Find("HireBtn").GetComponent<Button>().onClick.RemoveAllListeners();
            }
        }
    }

    /// <summary>
    /// The multi-row panel opens only when more than one kind of advice was found. With one kind,
    /// or in single mode where numAdvice stays 0, the landscape panel opens. OnShowTip has to run
    /// first to set numAdvice.
    /// </summary>
    private void OnShowAdvisor(IMessage rMessage)
    {
        // Example: in multi mode, with only the offline upgrade affordable, numAdvice is 1, so the
        // landscape panel opens instead.
        if (ActiveMultiplerAdvise && numAdvice > 1)
        {
            multiplierAdvise[0].SetActive(true);
            multiplierAdvise[1].SetActive(true);
        }
        else
        {
            landScapeAdvisor[0].SetActive(true);
            landScapeAdvisor[1].SetActive(true);
        }
    }

    /// <summary>
    /// Among generators that are unlocked, have a next level target and can afford the whole climb
    /// to it, picks the one with the fewest levels still to go, not the cheapest. Returns that
    /// climb's cost, or 0 when nothing qualifies. On success it fills the shared text, row 0 and
    /// the upgrade state.
    /// </summary>
    double cost_To_Advise()
    {
        double cost = 0;
        double cost_least = 0;
        int generator_lease = 0;
        int checker = 0;
        int counterFound = 0;
        bool can_show = false;

        for (int i = 0; i < nameGen.Length; i++)
        {
            int unLock = 0;
            // Generators with no save entry are skipped entirely and never become candidates.
            if (ES2.Exists("btnName_" + nameGen[i]))
            {
                counterFound++;
                int generator_level = ES2.Load<int>("btnName_" + nameGen[i] + "?tag=Level");
                double principle_cost = ES2.Load<double>("btnName_" + nameGen[i] + "?tag=AmountUpgrade");
                double rate_percent = ES2.Load<double>("btnName_" + nameGen[i] + "?tag=percentIncrease");
                unLock = ES2.Load<int>("btnName_" + nameGen[i] + "?tag=Unlocked");
                int level_ToGo = 0;
                bool can_level = false;
                // When the unlock script reports OnDoneUnlock, no target is left: level_ToGo stays
                // 0, which makes cost_total return 0, and can_level keeps the generator out of the
                // choice.
                if (genUnlocks_Levels[i].OnDoneUnlock)
                {
                    level_ToGo = 0;
                    can_level = false;
                }
                else
                {
                    can_level = true;
                    // The saved Unlocked count is the index of the next target. It must stay below
                    // numLevels.Length while OnDoneUnlock is false.
                    level_ToGo = genUnlocks_Levels[i].numLevels[unLock];
                }

                // Price of every level from the current one up to the target, not just the next
                // level.
                cost = cost_total(generator_level, principle_cost, rate_percent, level_ToGo);
                // A level of 0 means the generator is still locked; those are handled by
                // cost_To_UnlockGenerator.
                if (MoneyManager.totalMoney - cost >= 0 && generator_level > 0)
                {
                    if (can_level)
                    {
                        can_show = true;
                        // checker counts accepted candidates; the first one seeds the comparison
                        // in numberOfUpgrade.
                        if (checker == 0)
                        {
                            cost_least = cost;
                            generator_lease = i;
                            // Example: A at level 20 with target 25 gives 5, and B at level 8 with
                            // target 10 gives 2; B wins even if its climb costs more. A tie keeps
                            // the earlier generator.
                            numberOfUpgrade = level_ToGo - generator_level;
                        }
                        else if (numberOfUpgrade > (level_ToGo - generator_level))
                        {
                            // numberOfUpgrade is both the running minimum for this loop and the
                            // payload OnUpgrade later sends.
                            cost_least = cost;
                            generator_lease = i;
                            numberOfUpgrade = level_ToGo - generator_level;
                        }
                        checker++;
                    }
                }
            }
            // The result is only written on the last index, after every generator has been
            // compared. With an empty nameGen, nothing runs and 0 is returned.
            if (i == nameGen.Length - 1 && can_show)
            {
                cost = cost_least;
                genStringToUpgrade = nameGen[generator_lease];
                // Reloads the Unlocked index for the winner, because unLock still holds the value
                // of the last generator scanned.
                unLock = ES2.Load<int>("btnName_" + nameGen[generator_lease] + "?tag=Unlocked");
                string mess = genUnlocks_Levels[generator_lease].unlockMessage[unLock];
                // Example text: "Upgrade your <name> to Level 25 and you get <unlockMessage>".
                textMessage[0].text = "Upgrade your " + nameGenString[generator_lease] + " to Level " + genUnlocks_Levels[generator_lease].numLevels[unLock].ToString() + " and you get " + mess;
                textMessage[1].text = "Upgrade your " + nameGenString[generator_lease] + " to Level " + genUnlocks_Levels[generator_lease].numLevels[unLock].ToString() + " and you get " + mess;

                // typeUpgrade is set only on success, so a failed scan leaves the previous
                // suggestion's type in place.
                typeUpgrade = "Upgrade";

                if (ActiveMultiplerAdvise)
                {
                    adviseOkaybtn[0].SetActive(true);
                    adviseOkaybtn[0].transform.Find("Black").transform.Find("Text01").GetComponent<TextMeshProUGUI>().text = "Upgrade " + nameGenString[generator_lease] + " to Level " + genUnlocks_Levels[generator_lease].numLevels[unLock].ToString();
                    adviseOkaybtn[0].transform.Find("Black").transform.Find("Text02").GetComponent<TextMeshProUGUI>().text = "$" + MoneyManager.GetStringForValue(cost);
                    adviseOkaybtn[0].transform.Find("Black").transform.Find("Text03").GetComponent<TextMeshProUGUI>().text = mess;
                    adviseOkaybtn[0].transform.Find("HireBtn/Text01").GetComponent<TextMeshProUGUI>().text = "UPGRADE";

                    adviseOkaybtn_Port[0].SetActive(true);
                    adviseOkaybtn_Port[0].transform.Find("Black").transform.Find("Text01").GetComponent<TextMeshProUGUI>().text = "Upgrade " + nameGenString[generator_lease] + " to Level " + genUnlocks_Levels[generator_lease].numLevels[unLock].ToString();
                    adviseOkaybtn_Port[0].transform.Find("Black").transform.Find("Text02").GetComponent<TextMeshProUGUI>().text = "$" + MoneyManager.GetStringForValue(cost);
                    adviseOkaybtn_Port[0].transform.Find("Black").transform.Find("Text03").GetComponent<TextMeshProUGUI>().text = mess;
                    adviseOkaybtn_Port[0].transform.Find("HireBtn/Text01").GetComponent<TextMeshProUGUI>().text = "UPGRADE";
                }

                landScapeAdvisor[0].transform.Find("Advisor/okaybtn").GetComponentInChildren<TextMeshProUGUI>().text = "UPGRADE";
                landScapeAdvisor[1].transform.Find("Advisor/okaybtn").GetComponentInChildren<TextMeshProUGUI>().text = "UPGRADE";
            }
            else
            if (i == (nameGen.Length - 1) && !can_show)
            {
                // Hides the Upgrade row when nothing is affordable. In single mode, returning 0 is
                // the only signal.
                if (ActiveMultiplerAdvise)
                {
                    adviseOkaybtn[0].SetActive(false);
                    adviseOkaybtn_Port[0].SetActive(false);
                }
                // Replaces the last scanned generator's cost, which may be non-zero, with 0 so
                // that callers see "nothing to advise".
                cost = 0;
            }
        }

        return cost;
    }

    /// <summary>
    /// Finds the cheapest locked generator (saved level 0) that the player can afford to unlock. It
    /// returns that price or 0, and on success writes the Unlock text, row 1 and shared state.
    /// </summary>
    double cost_To_UnlockGenerator()
    {
        double cost = 0;
        double cost_least = 0;
        bool can_show = false;
        int generator_lease = 0;
        for (int i = 0; i < nameGen.Length; i++)
        {
            if (ES2.Exists("btnName_" + nameGen[i]))
            {
                int generator_level = ES2.Load<int>("btnName_" + nameGen[i] + "?tag=Level");
                double principle_cost = ES2.Load<double>("btnName_" + nameGen[i] + "?tag=AmountUpgrade");
                double rate_percent = ES2.Load<double>("btnName_" + nameGen[i] + "?tag=percentIncrease");
                // Only generators with a save entry at level 0 count; unsaved ones are skipped.
                if (generator_level == 0)
                {
                    // With a current level of 0 and a target of 1, cost_total adds one term,
                    // principle × (1 + rate)^0, so the unlock cost equals the saved AmountUpgrade.
                    cost = cost_total(generator_level, principle_cost, rate_percent, 1);
                    if (MoneyManager.totalMoney - cost >= 0)
                    {
                        can_show = true;
                        // cost_least of 0 means "no candidate yet". The first affordable generator
                        // seeds it, and cheaper ones replace it; on a tie the earlier one is kept.
                        if (cost_least == 0)
                        {
                            cost_least = cost;
                            generator_lease = i;
                        }
                        else if (cost_least > cost)
                        {
                            cost_least = cost;
                            generator_lease = i;
                        }
                        // Unlocking is always a single level, and this is the payload for
                        // OnAdvisorUnlock.
                        numberOfUpgrade = 1.0f;
                    }
                }
            }
            if (i == nameGen.Length - 1 && can_show)
            {
                cost = cost_least;
                genStringToUpgrade = nameGen[generator_lease];
                // The same sentence feeds both message texts and the row's first line.
                string mess = "Unlock " + nameGenString[generator_lease] + " and earn more";
                textMessage[0].text = mess;
                textMessage[1].text = mess;

                // The landscape button reads "UPGRADE" here as well.
                typeUpgrade = "Unlock";
                landScapeAdvisor[0].transform.Find("Advisor/okaybtn").GetComponentInChildren<TextMeshProUGUI>().text = "UPGRADE";
                landScapeAdvisor[1].transform.Find("Advisor/okaybtn").GetComponentInChildren<TextMeshProUGUI>().text = "UPGRADE";

                if (ActiveMultiplerAdvise)
                {
                    adviseOkaybtn[1].SetActive(true);
                    adviseOkaybtn[1].transform.Find("Black").transform.Find("Text01").GetComponent<TextMeshProUGUI>().text = mess;
                    adviseOkaybtn[1].transform.Find("Black").transform.Find("Text02").GetComponent<TextMeshProUGUI>().text = "$" + MoneyManager.GetStringForValue(cost);
                    adviseOkaybtn[1].transform.Find("Black").transform.Find("Text03").GetComponent<TextMeshProUGUI>().text = "";
                    adviseOkaybtn[1].transform.Find("HireBtn/Text01").GetComponent<TextMeshProUGUI>().text = "UPGRADE";


                    adviseOkaybtn_Port[1].SetActive(true);
                    adviseOkaybtn_Port[1].transform.Find("Black").transform.Find("Text01").GetComponent<TextMeshProUGUI>().text = mess;
                    adviseOkaybtn_Port[1].transform.Find("Black").transform.Find("Text02").GetComponent<TextMeshProUGUI>().text = "$" + MoneyManager.GetStringForValue(cost);
                    adviseOkaybtn_Port[1].transform.Find("Black").transform.Find("Text03").GetComponent<TextMeshProUGUI>().text = "";
                    adviseOkaybtn_Port[1].transform.Find("HireBtn/Text01").GetComponent<TextMeshProUGUI>().text = "UPGRADE";
                }
            }
            else 
            if (i == (nameGen.Length - 1) && !can_show)
            {
                if (ActiveMultiplerAdvise)
                {
                    adviseOkaybtn[1].SetActive(false);
                    adviseOkaybtn_Port[1].SetActive(false);
                }
                cost = 0;
            }
        }

        return cost;
    }

    /// <summary>
    /// Finds the cheapest manager the player can afford, for an unlocked generator that has none
    /// yet. It returns that price or 0, and on success prepares row 2 and the HireManager state.
    /// </summary>
    double cost_To_HireManagerGenerator()
    {
        double cost = 0;
        double cost_least = 0;
        int generator_lease = 0;
        bool can_show = false;
        // Looked up by scene path on every call; the scene must contain "Managers/HireManager"
        // with a ManagerBtnScript, or the following reads fail.
        ManagerBtnScript managerHirer = GameObject.Find("Managers/HireManager").GetComponent<ManagerBtnScript>();

        for (int i = 0; i < nameGen.Length; i++)
        {
            // Requires a save entry, a level above 0 and a saved HasManager flag of false.
            if (ES2.Exists("btnName_" + nameGen[i]) && ES2.Load<int>("btnName_" + nameGen[i] + "?tag=Level") > 0 && !ES2.Load<bool>("btnName_" + nameGen[i] + "?tag=HasManager"))
            {
                // AmountManager and nameManagerString are indexed by the same generator index as
                // nameGen.
                cost = managerHirer.AmountManager[i];
                if (MoneyManager.totalMoney - cost >= 0)
                {
                    can_show = true;
                    // 0 acts as "no candidate yet"; strictly cheaper entries replace the current
                    // pick, so ties keep the earlier generator.
                    if (cost_least == 0)
                    {
                        cost_least = cost;
                        generator_lease = i;
                        numberOfUpgrade = i;
                    }
                    else if (cost_least > cost)
                    {
                        cost_least = cost;
                        generator_lease = i;
                    }
                }
            }

            if (i == nameGen.Length - 1 && can_show)
            {
                cost = cost_least;
                genStringToUpgrade = nameGen[generator_lease];
                string mess = "Hire " + managerHirer.nameManagerString[generator_lease] + " to manage " + nameGenString[generator_lease];
                // The payload is the generator index; OnUpgrade sends it as an int with
                // OnHiremanagerFromAdvisor.
                numberOfUpgrade = generator_lease;

                textMessage[0].text = mess;
                textMessage[1].text = mess;

                typeUpgrade = "HireManager";

                if (ActiveMultiplerAdvise)
                {
                    adviseOkaybtn[2].SetActive(true);
                    adviseOkaybtn[2].transform.Find("Black").transform.Find("Text01").GetComponent<TextMeshProUGUI>().text = nameGenString[generator_lease];
                    adviseOkaybtn[2].transform.Find("Black").transform.Find("Text02").GetComponent<TextMeshProUGUI>().text = "$" + MoneyManager.GetStringForValue(cost);
                    adviseOkaybtn[2].transform.Find("Black").transform.Find("Text03").GetComponent<TextMeshProUGUI>().text = "Hire " + managerHirer.nameManagerString[generator_lease];
                    adviseOkaybtn[2].transform.Find("HireBtn/Text01").GetComponent<TextMeshProUGUI>().text = "HIRE";


                    adviseOkaybtn_Port[2].SetActive(true);
                    adviseOkaybtn_Port[2].transform.Find("Black").transform.Find("Text01").GetComponent<TextMeshProUGUI>().text = nameGenString[generator_lease];
                    adviseOkaybtn_Port[2].transform.Find("Black").transform.Find("Text02").GetComponent<TextMeshProUGUI>().text = "$" + MoneyManager.GetStringForValue(cost);
                    adviseOkaybtn_Port[2].transform.Find("Black").transform.Find("Text03").GetComponent<TextMeshProUGUI>().text = "Hire " + managerHirer.nameManagerString[generator_lease];
                    adviseOkaybtn_Port[2].transform.Find("HireBtn/Text01").GetComponent<TextMeshProUGUI>().text = "HIRE";
                }

                landScapeAdvisor[0].transform.Find("Advisor/okaybtn").GetComponentInChildren<TextMeshProUGUI>().text = "HIRE";
                landScapeAdvisor[1].transform.Find("Advisor/okaybtn").GetComponentInChildren<TextMeshProUGUI>().text = "HIRE";
            }
            else
            if (i == (nameGen.Length - 1) && !can_show)
            {
                if (ActiveMultiplerAdvise)
                {
                    adviseOkaybtn[2].SetActive(false);
                    adviseOkaybtn_Port[2].SetActive(false);
                }
                cost = 0;
            }
        }
        return cost;
    }

    /// <summary>
    /// Offers the offline multiplier upgrade at a fixed 10 gold. It returns 10 when TotalGold
    /// covers it, otherwise 0, and on success prepares row 3.
    /// </summary>
    double cost_To_UpgradeOffline()
    {
        // The same 10 is hard-coded in the button labels and in OnUpgrade's OnDicrementGold
        // amount, so all of them must change together.
        int cost = 10;

        if (MoneyManager.TotalGold - cost >= 0)
        {
            string mess = "Would you like to increase your offline multiplier to x5 for " + cost + " Gold?";
            textMessage[0].text = mess;
            textMessage[1].text = mess;

            // genStringToUpgrade and numberOfUpgrade are left as they were; OnUpgrade does not use
            // them for this type.
            typeUpgrade = "UpgradeOffline";
            landScapeAdvisor[0].transform.Find("Advisor/okaybtn").GetComponentInChildren<TextMeshProUGUI>().text = "10 Gold";
            landScapeAdvisor[1].transform.Find("Advisor/okaybtn").GetComponentInChildren<TextMeshProUGUI>().text = "10 Gold";

            if (ActiveMultiplerAdvise)
            {
                adviseOkaybtn[3].SetActive(true);
                adviseOkaybtn[3].transform.Find("Black").transform.Find("Text01").GetComponent<TextMeshProUGUI>().text = "Increase your offline multiplier to x5";
                adviseOkaybtn[3].transform.Find("Black").transform.Find("Text02").GetComponent<TextMeshProUGUI>().text = cost + " Gold";
                adviseOkaybtn[3].transform.Find("Black").transform.Find("Text03").GetComponent<TextMeshProUGUI>().text = "";
                adviseOkaybtn[3].transform.Find("HireBtn/Text01").GetComponent<TextMeshProUGUI>().text = "10 Gold";


                adviseOkaybtn_Port[3].SetActive(true);
                adviseOkaybtn_Port[3].transform.Find("Black").transform.Find("Text01").GetComponent<TextMeshProUGUI>().text = "Increase your offline multiplier to x5";
                adviseOkaybtn_Port[3].transform.Find("Black").transform.Find("Text02").GetComponent<TextMeshProUGUI>().text = cost + " Gold";
                adviseOkaybtn_Port[3].transform.Find("Black").transform.Find("Text03").GetComponent<TextMeshProUGUI>().text = "";
                adviseOkaybtn_Port[3].transform.Find("HireBtn/Text01").GetComponent<TextMeshProUGUI>().text = "10 Gold";
            }
        }
        else
        {
            if (ActiveMultiplerAdvise)
            {
                adviseOkaybtn[3].SetActive(false);
                adviseOkaybtn_Port[3].SetActive(false);
            }
            // Returning 0 tells callers there is no offline advice.
            cost = 0;
        }
        return cost;
    }

    /// <summary>
    /// Scans GoldUpgrade for the cheapest affordable entry named "multiplier" or "TimeWarp" and
    /// pays in gold. It returns that cost or 0, and on success prepares row 4 and the UpgradeChips
    /// state.
    /// </summary>
    double cost_To_UpgradeChips()
    {
        double cost = 0;
        double cost_least = 0;
        int generator_lease = 0;
        bool can_show = false;
        for (int i = 0; i < GoldUpgrade.nameString.Length; i++)
        {
            // Every other gold upgrade is ignored by the advisor.
            if ((GoldUpgrade.nameString[i] == "multiplier" || GoldUpgrade.nameString[i] == "TimeWarp"))
            {
                // Compared against TotalGold, not cash.
                cost = GoldUpgrade.upgradeCost[i];
                if (MoneyManager.TotalGold - cost >= 0)
                {
                    can_show = true;
                    // 0 marks "no pick yet"; a strictly lower cost replaces the pick.
                    if (cost_least == 0)
                    {
                        cost_least = cost;
                        generator_lease = i;
                    }
                    else if (cost_least > cost)
                    {
                        cost_least = cost;
                        generator_lease = i;
                    }
                }
            }

            // The final write happens on GoldUpgrade's last index, because this loop runs over
            // GoldUpgrade.nameString, not nameGen.
            if (i == (GoldUpgrade.nameString.Length - 1) && can_show)
            {
                cost = cost_least;
                genStringToUpgrade = nameGen[generator_lease];
                string mess = "Upgrade " + GoldUpgrade.nameUpgradeString[generator_lease] + ", " + GoldUpgrade.nameUpgradeStringDiscript[generator_lease];
                // The payload is the GoldUpgrade index; OnUpgrade sends it as an int with
                // OnUpgradeAdviser.
                numberOfUpgrade = generator_lease;

                textMessage[0].text = mess;
                textMessage[1].text = mess;

                typeUpgrade = "UpgradeChips";
                // The landscape button shows the gold price itself, for example "25 Gold".
                landScapeAdvisor[0].transform.Find("Advisor/okaybtn").GetComponentInChildren<TextMeshProUGUI>().text = cost_least + " Gold";
                landScapeAdvisor[1].transform.Find("Advisor/okaybtn").GetComponentInChildren<TextMeshProUGUI>().text = cost_least + " Gold";


                if (ActiveMultiplerAdvise)
                {
                    adviseOkaybtn[4].SetActive(true);
                    adviseOkaybtn[4].transform.Find("Black").transform.Find("Text01").GetComponent<TextMeshProUGUI>().text = GoldUpgrade.nameUpgradeString[generator_lease];
                    adviseOkaybtn[4].transform.Find("Black").transform.Find("Text02").GetComponent<TextMeshProUGUI>().text = cost_least + " Gold";
                    adviseOkaybtn[4].transform.Find("Black").transform.Find("Text03").GetComponent<TextMeshProUGUI>().text = GoldUpgrade.nameUpgradeStringDiscript[generator_lease];
                    adviseOkaybtn[4].transform.Find("HireBtn/Text01").GetComponent<TextMeshProUGUI>().text = cost_least + " Gold";


                    adviseOkaybtn_Port[4].SetActive(true);
                    adviseOkaybtn_Port[4].transform.Find("Black").transform.Find("Text01").GetComponent<TextMeshProUGUI>().text = GoldUpgrade.nameUpgradeString[generator_lease];
                    adviseOkaybtn_Port[4].transform.Find("Black").transform.Find("Text02").GetComponent<TextMeshProUGUI>().text = cost_least + " Gold";
                    adviseOkaybtn_Port[4].transform.Find("Black").transform.Find("Text03").GetComponent<TextMeshProUGUI>().text = GoldUpgrade.nameUpgradeStringDiscript[generator_lease];
                    adviseOkaybtn_Port[4].transform.Find("HireBtn/Text01").GetComponent<TextMeshProUGUI>().text = cost_least + " Gold";
                }
            }
            else if (i == (GoldUpgrade.nameString.Length - 1) && !can_show)
            {
                cost = 0;
                if (ActiveMultiplerAdvise)
                {
                    adviseOkaybtn[4].SetActive(false);
                    adviseOkaybtn_Port[4].SetActive(false);
                }
            }
        }
        return cost;
    }


    /// <summary>
    /// Button entry point from the multi-advice rows. It runs the row's own cost method first, so
    /// OnUpgrade acts on that row's suggestion, not on the one the last cost method left.
    /// </summary>
    public void OnUpgradeMultipler(string stringName)
    {
        MessageDispatcher.SendMessage(this, "PopButton", 1, 0);
        if (stringName == "Upgrade") cost_To_Advise();
        else if (stringName == "Unlock") cost_To_UnlockGenerator();
        else if (stringName == "HireManager") cost_To_HireManagerGenerator();
        else if (stringName == "UpgradeOffline") cost_To_UpgradeOffline();
        else if (stringName == "UpgradeChips") cost_To_UpgradeChips();
        // Written after the cost call so that OnUpgrade branches on the pressed row's type,
        // whatever the cost method set.
        typeUpgrade = stringName;
        OnUpgrade();
    }

    /// <summary>
    /// Acts on the shared state left by the most recent cost method, so the suggestion must be
    /// prepared first, either by OnShowTip or by OnUpgradeMultipler. It then closes the advisor.
    /// </summary>
    public void OnUpgrade()
    {
        if (typeUpgrade == "Unlock")
        {
            // The message name carries the generator key, for example "OnAdvisorUnlock" + key, so
            // only that generator's listener reacts. The payload is sent as a double.
            MessageDispatcher.SendMessage(this, "OnAdvisorUnlock" + genStringToUpgrade, numberOfUpgrade, 0);
        }
        else if (typeUpgrade == "Upgrade")
        {
            MessageDispatcher.SendMessage(this, "OnAdvisorUpgrade" + genStringToUpgrade, numberOfUpgrade, 0);
        }
        else if (typeUpgrade == "HireManager")
        {
            // Cast to int because this payload is a generator index.
            MessageDispatcher.SendMessage(this, "OnHiremanagerFromAdvisor", (int)numberOfUpgrade, 0);
        }
        else if (typeUpgrade == "UpgradeOffline")
        {
            // Applies a x5 offline boost, then takes 10 gold, matching the price used in
            // cost_To_UpgradeOffline.
            MessageDispatcher.SendMessage(this, "OnBoostWithGold", 5d, 0);
            MessageDispatcher.SendMessage(this, "OnDicrementGold", 10d, 0);
        }
        else if (typeUpgrade == "UpgradeChips")
        {
            MessageDispatcher.SendMessage(this, "OnUpgradeAdviser", (int)numberOfUpgrade, 0);
        }
        // Closing here, and not in each branch, hides both advisor panels whatever the type; an
        // unknown type only closes them.
        OnCloseAdviser();
    }

    /// <summary>
    /// Hides every "no advice" panel that OnShowTip opened when nothing was affordable.
    /// </summary>
    public void OnCloseNoAdviserAvailable()
    {
        MessageDispatcher.SendMessage(this, "PopButton", 1, 0);
        for (int i = 0; i < NoAdVisorAvailble.Length; i++)
        {
            NoAdVisorAvailble[i].SetActive(false);
        }
    }

    /// <summary>
    /// Hides both single-suggestion panels, and also both multi-row panels in multi mode.
    /// </summary>
    public void OnCloseAdviser()
    {
        MessageDispatcher.SendMessage(this, "PopButton", 1, 0);
        landScapeAdvisor[0].SetActive(false);
        landScapeAdvisor[1].SetActive(false);
        if (ActiveMultiplerAdvise)
        {
            multiplierAdvise[0].SetActive(false);
            multiplierAdvise[1].SetActive(false);
        }
    }

    /// <summary>
    /// Hides the tip popups that OnShowTip opened when advice was found; unlike the other close
    /// handlers it sends no PopButton message.
    /// </summary>
    public void OnCloseTipPopup()
    {
        for (int i = 0; i < tipPop.Length; i++)
        {
            tipPop[i].SetActive(false);
        }
    }

    /// <summary>
    /// Works out whether any advice exists, leaves the chosen suggestion's text and state in place,
    /// and opens either the tip popups or the "no advice" panels.
    /// </summary>
    public void OnShowTip()
    {
        MessageDispatcher.SendMessage(this, "PopButton", 1, 0);
        // Clears the AdviserChecker flag, when that component is on the same object, because the
        // player is now viewing the advice.
        if (gameObject.GetComponent<AdviserChecker>())
        {
            gameObject.GetComponent<AdviserChecker>().hasAdvise = false;
        }
        bool can_Advise = false;
        // Reset on every call so that OnShowAdvisor sees a fresh count.
        numAdvice = 0;
        // Multi mode runs all five methods so each fills its own row. The shared single-panel
        // state ends up as that of the last method that succeeded, in the order Upgrade, Unlock,
        // HireManager, UpgradeOffline, UpgradeChips.
        if (ActiveMultiplerAdvise)
        {
            if (cost_To_Advise() != 0)
            {
                can_Advise = true;
                numAdvice++;
            }

            if (cost_To_UnlockGenerator() != 0)
            {
                can_Advise = true;
                numAdvice++;
            }

            if (cost_To_HireManagerGenerator() != 0)
            {
                can_Advise = true;
                numAdvice++;
            }

            if (cost_To_UpgradeOffline() != 0)
            {
                can_Advise = true;
                numAdvice++;
            }

            if (cost_To_UpgradeChips() != 0)
            {
                can_Advise = true;
                numAdvice++;
            }
        }
        else
        {
            // Single mode first considers the three cash-based kinds, each of which overwrites the
            // shared state as it runs.
            double[] cost = new double[3];
            cost[0] = cost_To_Advise();
            cost[1] = cost_To_UnlockGenerator();
            cost[2] = cost_To_HireManagerGenerator();

            // Picks an index by walking the three costs. Index 0 counts if non-zero; each later
            // index counts if its cost is larger than the one just before it. Example: [50, 0, 30]
            // gives index 0 first, skips 1 since 0 < 50, then picks 2 since 30 > 0.
            int checkStack = 0;
            for (int i = 0; i < cost.Length; i++)
            {
                if (i == 0)
                {
                    if (cost[i] != 0)
                    {
                        checkStack = i;
                        can_Advise = true;
                    }
                }
                else
                {
                    if (cost[i] > cost[i - 1])
                    {
                        checkStack = i;
                        can_Advise = true;
                    }
                }
            }

            // Gold purchases are offered only when none of the cash kinds qualified.
            if (!can_Advise)
            {
                double cost_Offline = cost_To_UpgradeOffline();
                double cost_chip = cost_To_UpgradeChips();

                // When both are affordable, the cheaper one is run again so that its text and
                // typeUpgrade are the ones left; on equal cost the chips upgrade wins.
                if (cost_Offline != 0 && cost_chip != 0)
                {
                    can_Advise = true;
                    if (cost_Offline < cost_chip)
                    {
                        cost_To_UpgradeOffline();
                    }
                    else
                    {
                        cost_To_UpgradeChips();
                    }
                }
                else
                if (cost_To_UpgradeChips() != 0)
                {
                    // Reached after the chips method, which was run again just above, found a
                    // candidate and left its state.
                    can_Advise = true;
                }
                else
                if (cost_To_UpgradeOffline() != 0)
                {
                    can_Advise = true;
                }
            }
            else
            {
                // The chosen method runs again because the later calls above overwrote the shared
                // text, typeUpgrade and targets; running it last makes OnUpgrade act on the chosen
                // suggestion.
                if (checkStack == 0)
                {
                    cost_To_Advise();
                }
                else if (checkStack == 1)
                {
                    cost_To_UnlockGenerator();
                }
                else if (checkStack == 2)
                {
                    cost_To_HireManagerGenerator();
                }
            }
        }
        // Only one of the two panel sets opens; both are closed by their own handlers.
        if (can_Advise)
        {
            for (int i = 0; i < tipPop.Length; i++)
            {
                tipPop[i].SetActive(true);
            }
        }
        else
        {
            for (int i = 0; i < NoAdVisorAvailble.Length; i++)
            {
                NoAdVisorAvailble[i].SetActive(true);
            }
        }
    }

    /// <summary>
    /// Returns true if any of the five kinds has an affordable candidate. All five always run,
    /// since there is no early exit, and each rewrites its row and the shared state as a side
    /// effect.
    /// </summary>
    public bool OnCheckCanAdvise()
    {
        bool can_Advise = false;
        if (cost_To_Advise() != 0)
        {
            can_Advise = true;
        }

        if (cost_To_UnlockGenerator() != 0)
        {
            can_Advise = true;
        }

        if (cost_To_HireManagerGenerator() != 0)
        {
            can_Advise = true;
        }

        if (cost_To_UpgradeOffline() != 0)
        {
            can_Advise = true;
        }

        if (cost_To_UpgradeChips() != 0)
        {
            can_Advise = true;
        }
        
        // The shared advice state afterwards is that of the last kind that succeeded.
        return can_Advise;
    }

    /// <summary>
    /// Cost of the single level that starts at level_: principle × (1 + rate)^level_. The factor is
    /// computed in single precision, so it keeps about seven significant digits and becomes
    /// infinity beyond float range.
    /// </summary>
    private double compound_amount(double principle, double rate_percent, int level_)
    {
        return principle * Mathf.Pow(1f + (float)rate_percent, level_);
    }

    /// <summary>
    /// Sums the per-level costs for levels currenLevel through level_togo − 1. Example: level 2 to
    /// 4 with principle 10 and rate 0.1 gives 10×1.1² + 10×1.1³ = 12.1 + 13.31 = 25.41. It returns
    /// 0 when level_togo ≤ currenLevel.
    /// </summary>
    private double cost_total(int currenLevel, double principle, double rate_percent, int level_togo)
    {
        double amount = 0;
        int level = currenLevel;

        for (int i = 0; i < (level_togo - currenLevel); i++)
        {
            amount += compound_amount(principle, rate_percent, level);
            level++;
        }

        return amount;
    }

    /// <summary>
    /// Counts how many levels after current_level the cash buys by adding per-level costs until the
    /// total reaches the cash. Example: principle 10, rate 0.1, level 0, cash 25; totals run 10,
    /// 21, 33.1 and stop at level 3, returning 3 − 1 − 0 = 2. Cash of 0 or less returns −1.
    /// </summary>
    private int highest_level(int current_level, double principle, double rate_percent, double current_cash)
    {
        double amount = 0;
        int level = current_level;

        while (amount < current_cash)
        {
            amount += compound_amount(principle, rate_percent, level);
            level++;
        }

        // The loop ends one level past the last affordable one, hence the − 1.
        return level - 1 - current_level;
    }
}
