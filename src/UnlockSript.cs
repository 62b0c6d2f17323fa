/*
 * Tracks level milestones for one generator, picked by num_generator. Each milestone in numLevels
 * that the generator's saved level reaches is counted once and persisted through ES2, then
 * answered with speed or profit-multiplier messages, a particle burst and an unlock popup.
 * OnEnable reads the generator's code name and icon from mainGen, which fixes the message name and
 * save keys every other method uses, then restores counts and wires the gallery blocks. The
 * level-check message drives OnCheckLevelUnlocked, which advances the saved Unlocked count and
 * calls OnCheckLevelDoubleSpeed for each newly passed milestone. CheckGalleryUnlock redraws the
 * gallery from the saved level, and block clicks go to UnlockBtns.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using com.ootii.Messages;

public class UnlockSript : MonoBehaviour
{
    public UnlockMasterScripts masterScript;
    public MoneyManager moneymanager;
    public MainGeneratorScript mainGen;
    /// <summary>
    /// Index of this generator; selects its code name and icon in mainGen, its name list in
    /// masterScript, and its child under Generators/LandScape.
    /// </summary>
    public int num_generator;
    public Sprite iconSprite;
    public string nameString;
    /// <summary>
    /// Replaced in OnEnable by the masterScript list for generators 0 to 9; any other index keeps
    /// the Inspector value. Read by the same index as unlockMessage and numLevels.
    /// </summary>
    public string[] unlockName;
    public string[] unlockMessage;
    public TextMeshProUGUI labelMain;
    public TextMeshProUGUI labelMainPort;
    /// <summary>
    /// One block per milestone, index-aligned with numLevels and nameblocksPorts; each needs
    /// SmallCircle/Icon, Active/BigCircle and Deactivate/BigCircle, and its children 0 and 1 are
    /// the reached and not-reached states.
    /// </summary>
    public GameObject[] nameblocks;
    public GameObject[] nameblocksPorts;
    /// <summary>
    /// Milestone levels, expected in ascending order because OnCheckLevelUnlocked stops counting at
    /// the first entry above the current level.
    /// </summary>
    public int[] numLevels;
    public int[] numLevelDoubleSpeed;
    /// <summary>
    /// Entry j pairs with numProfitMultiplierAdd[j], the factor, and nameProfitToGive[j], the
    /// message suffix; matching to numLevels is by value.
    /// </summary>
    public int[] LevelProfitMultiplier;
    public double[] numProfitMultiplierAdd;
    public string[] nameProfitToGive;
    public TextMeshProUGUI textNumMultiplier;
    public TextMeshProUGUI textNumMultiplierPort;
    /// <summary>
    /// Count of milestones at or below the saved level, rebuilt by CheckGalleryUnlock and then used
    /// as the index of the next milestone.
    /// </summary>
    private int numLevelUnlocked;
    /// <summary>
    /// World-wide unlock count under TotalUnlocks_ plus the world name, so every instance of this
    /// script in that world adds to the same saved value.
    /// </summary>
    private int totalUnlocks;
    public Color IconColor_Active;
    public Color IconColor_Deactive;
    public GameObject mainUnlockBtn;
    public GameObject mainUnlockBtn_Port;
    public int TotalUnlockInGenerator;
    /// <summary>
    /// True once every milestone is unlocked; it hides both main unlock buttons and stops
    /// CheckGalleryUnlock from showing a next milestone.
    /// </summary>
    public bool OnDoneUnlock;

    void OnEnable()
    {
        // nameString must be set before the listener below, because it forms the message name and
        // every save key; OnDisable rebuilds the same name from it.
        nameString = mainGen.genNames_Code[num_generator];
        iconSprite = mainGen.genIcons[num_generator];

        MessageDispatcher.AddListener("On" + nameString + "CheckLevel", OnCheckLevelUnlocked, true);

        MessageDispatcher.AddListener("OnResetTotalMoney", OnResetTotalMoney, true);

        if (num_generator == 0)
        {
            unlockName = masterScript.Gen1Name;
        }
        else if (num_generator == 1)
        {
            unlockName = masterScript.Gen2Name;
        }
        else if (num_generator == 2)
        {
            unlockName = masterScript.Gen3Name;
        }
        else if (num_generator == 3)
        {
            unlockName = masterScript.Gen4Name;
        }
        else if (num_generator == 4)
        {
            unlockName = masterScript.Gen5Name;
        }
        else if (num_generator == 5)
        {
            unlockName = masterScript.Gen6Name;
        }
        else if (num_generator == 6)
        {
            unlockName = masterScript.Gen7Name;
        }
        else if (num_generator == 7)
        {
            unlockName = masterScript.Gen8Name;
        }
        else if (num_generator == 8)
        {
            unlockName = masterScript.Gen9Name;
        }
        else if (num_generator == 9)
        {
            unlockName = masterScript.Gen10Name;
        }

        // A missing world total is created as 0 and saved, so the later unchecked loads in
        // OnCheckLevelUnlocked find the key.
        if (ES2.Exists("TotalUnlocks_" + moneymanager.worldName))
        {
            totalUnlocks = ES2.Load<int>("TotalUnlocks_" + moneymanager.worldName);
        }
        else
        {
            totalUnlocks = 0;
            ES2.Save(totalUnlocks, "TotalUnlocks_" + moneymanager.worldName);
        }


        int NewValueLoad = 0;
        if (ES2.Exists("btnName_" + nameString + "?tag=Unlocked"))
        {
            NewValueLoad = ES2.Load<int>("btnName_" + nameString + "?tag=Unlocked");
        }
        else
        {
            NewValueLoad = 0;
        }

        TotalUnlockInGenerator = NewValueLoad;

        // The full count here is nameblocks.Length; when it is reached the main buttons start
        // hidden and the generator counts as finished.
        if(NewValueLoad == nameblocks.Length)
        {
            mainUnlockBtn.SetActive(false);
            mainUnlockBtn_Port.SetActive(false);
            OnDoneUnlock = true;
        }

        for (int i = 0; i < nameblocks.Length; i++)
        {
            // A C# for loop shares one variable across iterations, so lambdas capturing i directly
            // would all see nameblocks.Length; Temp gives each its own index.
            int Temp = i;
            // A Button is added when missing, so the click wiring below and the targetGraphic
            // changes in CheckGalleryUnlock always find one.
            if (!nameblocks[i].GetComponent<Button>())
            {
                nameblocks[i].AddComponent<Button>();
            }

            if (!nameblocksPorts[i].GetComponent<Button>())
            {
                nameblocksPorts[i].AddComponent<Button>();
            }

            // OnEnable runs again after a disable, so the listeners it added before are removed
            // first and each click reaches UnlockBtns once.
            nameblocks[i].GetComponent<Button>().onClick.RemoveAllListeners();
            nameblocksPorts[i].GetComponent<Button>().onClick.RemoveAllListeners();
            nameblocks[i].GetComponent<Button>().onClick.AddListener(() => UnlockBtns(Temp));
            nameblocksPorts[i].GetComponent<Button>().onClick.AddListener(() => UnlockBtns(Temp));

            nameblocks[i].transform.Find("SmallCircle/Icon").gameObject.GetComponent<Image>().sprite = iconSprite;
            nameblocksPorts[i].transform.Find("SmallCircle/Icon").gameObject.GetComponent<Image>().sprite = iconSprite;
        }
    }

    void OnDisable()
    {
        // Removes the listeners by the same names OnEnable built, so a re-enabled object does not
        // get each message twice.
        MessageDispatcher.RemoveListener("On" + nameString + "CheckLevel", OnCheckLevelUnlocked, true);

        MessageDispatcher.RemoveListener("OnResetTotalMoney", OnResetTotalMoney, true);
    }

    public void OnSimulateGen()
    {
        // Writes a preset state for this generator, with both flags set, level 25 and no
        // milestones unlocked, then sends a database message and a scene change to SplashScreen.
        ES2.Save(true, "btnName_" + nameString + "?tag=HasManager");
        ES2.Save(true, "btnName_" + nameString + "?tag=HasAccountant");
        ES2.Save(25, "btnName_" + nameString + "?tag=Level");
        ES2.Save(0, "btnName_" + nameString + "?tag=Unlocked");

        MessageDispatcher.SendMessage(this, "OnFirebaseDatabaseGenerator", 0, 0f);
        MessageDispatcher.SendMessage(this, "OnStartChangeScene", "SplashScreen", 0f);
    }

    void OnResetTotalMoney(IMessage rMessage)
    {
        // Only the buttons and done flag are reset; saved level and unlock counts are left as they
        // are.
        mainUnlockBtn.SetActive(true);
        mainUnlockBtn_Port.SetActive(true);
        OnDoneUnlock = false;
    }

    void OnCheckLevelUnlocked(IMessage rMessage)
    {
        // Nothing happens until both Level and Unlocked keys exist, and nothing once all numLevels
        // are unlocked.
        if (ES2.Exists("btnName_" + nameString + "?tag=Level"))
        {
            if (ES2.Exists("btnName_" + nameString + "?tag=Unlocked"))
            {
                int GetCheckUnlocked = ES2.Load<int>("btnName_" + nameString + "?tag=Unlocked");

                if (GetCheckUnlocked != numLevels.Length)
                {
                    int GetCheckLevel = ES2.Load<int>("btnName_" + nameString + "?tag=Level");

                    int unlockedBefore = GetCheckUnlocked;
                    bool onCheckDone = false;
                    // GetCheckUnlocked is below numLevels.Length here, so this is the next
                    // milestone still to reach.
                    int nextLevel = numLevels[GetCheckUnlocked];
                    // A level above the next milestone means several may have been passed at once.
                    // With numLevels {25, 50, 100}, level 60 and none unlocked, the loop steps to
                    // 1, then 2, and stops at 100, so rewards fire for indexes 0 and 1.
                    if (GetCheckLevel > nextLevel)
                    {
                        while (GetCheckLevel >= nextLevel && (onCheckDone == false))
                        {
                            GetCheckUnlocked++;
                            
                            // Stepping past the last milestone marks the generator finished and
                            // ends the loop before numLevels is indexed out of range.
                            if (GetCheckUnlocked >= numLevels.Length)
                            {
                                onCheckDone = true;
                                OnDoneUnlock = true;
                                break;
                            }
                            else
                            {
                                nextLevel = numLevels[GetCheckUnlocked];
                            }
                        }

                        // One catch-up pass adds every milestone it passed to the world's total
                        // unlocks, as the per-milestone rewards below fire once for each.
                        totalUnlocks = ES2.Load<int>("TotalUnlocks_" + moneymanager.worldName) + GetCheckUnlocked - unlockedBefore;
                        ES2.Save(totalUnlocks, "TotalUnlocks_" + moneymanager.worldName);

                        ES2.Save(GetCheckUnlocked, "btnName_" + nameString + "?tag=Unlocked");
                        for (int j = unlockedBefore; j < GetCheckUnlocked; j++)
                        {
                            OnCheckLevelDoubleSpeed(j);
                        }
                    }
                    else if (GetCheckLevel == nextLevel)
                    {
                        // An exact hit unlocks just that milestone, rewarding it by its index
                        // before the count moves on.
                        OnCheckLevelDoubleSpeed(GetCheckUnlocked);
                        GetCheckUnlocked++;
                        ES2.Save(GetCheckUnlocked, "btnName_" + nameString + "?tag=Unlocked");

                        if (GetCheckUnlocked >= numLevels.Length)
                        {
                            OnDoneUnlock = true;
                        }

                        totalUnlocks = ES2.Load<int>("TotalUnlocks_" + moneymanager.worldName) + 1;
                        ES2.Save(totalUnlocks, "TotalUnlocks_" + moneymanager.worldName);
                    }

                    // When the level is still below the next milestone nothing is saved, but the
                    // main buttons are still refreshed from OnDoneUnlock.
                    TotalUnlockInGenerator = GetCheckUnlocked;

                    if (OnDoneUnlock)
                    {
                        mainUnlockBtn.SetActive(false);
                        mainUnlockBtn_Port.SetActive(false);
                    }
                    else
                    {
                        mainUnlockBtn.SetActive(true);
                        mainUnlockBtn_Port.SetActive(true);
                        OnDoneUnlock = false;
                    }
                }
            }
        }
    }

    void OnCheckLevelDoubleSpeed(int numLevelGen)
    {
        // An index past the last milestone sends no speed or multiplier message.
        if (numLevelGen <= numLevels.Length -1)
        {
            for (int i = 0; i < numLevelDoubleSpeed.Length; i++)
            {
                // At most one speed message per milestone: the loop breaks on the first matching
                // entry.
                if (numLevels[numLevelGen] == numLevelDoubleSpeed[i])
                {
                    if (num_generator == 0)
                    {
                        Debug.Log("Double Speed " + nameString);
                    }
                    MessageDispatcher.SendMessage(this, "On_UpdateSpeed" + nameString, 0, 0f);
                    break;
                }
            }
        }

        if (numLevelGen <= numLevels.Length -1)
        {
            for (int j = 0; j < LevelProfitMultiplier.Length; j++)
            {
                if (numLevels[numLevelGen] == LevelProfitMultiplier[j])
                {
                    // The factor numProfitMultiplierAdd[j] is the message data, sent to the
                    // listener named by nameProfitToGive[j].
                    MessageDispatcher.SendMessage(this, "On_UnlockedMultiplier_" + nameProfitToGive[j], numProfitMultiplierAdd[j], 0f);
                    break;
                }
            }
        }

        string tempPath;
        
        tempPath = "Generators/LandScape";
        // Finds this generator's GeneratorScript as child num_generator of Generators/LandScape,
        // so child order there must match generator indexes.
        Vector3 tempParticlePos = GameObject.Find(tempPath).transform.GetChild(num_generator).GetComponent<GeneratorScript>().buyBtn.gameObject.transform.position;
        Vector3 tempParticlePorts = GameObject.Find(tempPath).transform.GetChild(num_generator).GetComponent<GeneratorScript>().buyBtnPort.gameObject.transform.position;

        // Particles go to whichever buy button is active, buyBtn first; with neither active no
        // particle message is sent.
        if (GameObject.Find(tempPath).transform.GetChild(num_generator).GetComponent<GeneratorScript>().buyBtn.gameObject.activeInHierarchy)
        {
            MessageDispatcher.SendMessage(this, "OnParticle", tempParticlePos, 0f);
        }
        else if (GameObject.Find(tempPath).transform.GetChild(num_generator).GetComponent<GeneratorScript>().buyBtnPort.gameObject.activeInHierarchy)
        {
            MessageDispatcher.SendMessage(this, "OnParticle", tempParticlePorts, 0f);
        }
       

        // The icon is sent before the popup text, which uses the name and message at the same
        // milestone index.
        MessageDispatcher.SendMessage(this, "OnShowPopupSetIcon", iconSprite, 0f);

        string[] Tempstring = new string[] { unlockName[numLevelGen], unlockMessage[numLevelGen] };
        MessageDispatcher.SendMessage(this, "OnShowPopupUnlocked", Tempstring, 0f);
    }

    public void CheckGalleryUnlock()
    {
        // Blocks follow the saved level directly, not the saved Unlocked count: every milestone at
        // or below it counts as reached.
        int GenCheckLevel = ES2.Load<int>("btnName_" + nameString + "?tag=Level");
        numLevelUnlocked = 0;

        for (int i = 0; i < nameblocks.Length; i++)
        {
            // Each block shows its milestone level and starts with both state children hidden;
            // child 0 is then shown for reached milestones, child 1 for the rest.
            nameblocks[i].GetComponentInChildren<TextMeshProUGUI>().text = numLevels[i].ToString();
            nameblocksPorts[i].GetComponentInChildren<TextMeshProUGUI>().text = numLevels[i].ToString();

            nameblocks[i].transform.GetChild(0).gameObject.SetActive(false);
            nameblocks[i].transform.GetChild(1).gameObject.SetActive(false);
            nameblocksPorts[i].transform.GetChild(0).gameObject.SetActive(false);
            nameblocksPorts[i].transform.GetChild(1).gameObject.SetActive(false);

            if (GenCheckLevel >= numLevels[i])
            {
                numLevelUnlocked++;
                // The button's highlight graphic switches to the Active or Deactivate circle so
                // press feedback matches the shown state.
                nameblocks[i].GetComponent<Button>().targetGraphic = nameblocks[i].transform.Find("Active/BigCircle").GetComponent<Image>();
                nameblocks[i].transform.Find("SmallCircle").gameObject.GetComponent<Image>().color = IconColor_Active;

                nameblocksPorts[i].GetComponent<Button>().targetGraphic = nameblocksPorts[i].transform.Find("Active/BigCircle").GetComponent<Image>();
                nameblocksPorts[i].transform.Find("SmallCircle").gameObject.GetComponent<Image>().color = IconColor_Active;
                nameblocks[i].transform.GetChild(0).gameObject.SetActive(true);
                nameblocksPorts[i].transform.GetChild(0).gameObject.SetActive(true);
            }
            else
            {
                nameblocks[i].GetComponent<Button>().targetGraphic = nameblocks[i].transform.Find("Deactivate/BigCircle").GetComponent<Image>();
                nameblocks[i].transform.Find("SmallCircle").gameObject.GetComponent<Image>().color = IconColor_Deactive;

                nameblocksPorts[i].GetComponent<Button>().targetGraphic = nameblocksPorts[i].transform.Find("Deactivate/BigCircle").GetComponent<Image>();
                nameblocksPorts[i].transform.Find("SmallCircle").gameObject.GetComponent<Image>().color = IconColor_Deactive;
                nameblocks[i].transform.GetChild(1).gameObject.SetActive(true);
                nameblocksPorts[i].transform.GetChild(1).gameObject.SetActive(true);
            }
         }

        int GenCheckUnlocked = ES2.Load<int>("btnName_" + nameString + "?tag=Unlocked");

        // With OnDoneUnlock false, numLevelUnlocked indexes the next milestone; for level 60 and
        // numLevels {25, 50, 100} it is 2, so the labels show 100.
        if (OnDoneUnlock == false)
        {
            for (int i = 0; i < numLevelDoubleSpeed.Length; i++)
            {
                if (numLevels[numLevelUnlocked] == numLevelDoubleSpeed[i])
                {
                    textNumMultiplier.GetComponent<TMP_Text>().text = "x2";
                    textNumMultiplierPort.GetComponent<TMP_Text>().text = "x2";
                    break;
                }
            }

            // Runs after the speed check, so a milestone in both lists shows its profit factor
            // instead of x2.
            for (int i = 0; i < LevelProfitMultiplier.Length; i++)
            {
                if (numLevels[numLevelUnlocked] == LevelProfitMultiplier[i])
                {
                    textNumMultiplier.GetComponent<TMP_Text>().text = "x" + numProfitMultiplierAdd[i];
                    textNumMultiplierPort.GetComponent<TMP_Text>().text = "x" + numProfitMultiplierAdd[i];
                    break;
                }
            }

            labelMain.GetComponent<TMP_Text>().text = numLevels[numLevelUnlocked].ToString();
            labelMainPort.GetComponent<TMP_Text>().text = numLevels[numLevelUnlocked].ToString();
        }
    }

    public void UnlockBtns(int numBtn)
    {
        MessageDispatcher.SendMessage(this, "PopButton", 1, 0f);
        // For numLevels[1] = 50 the text is "50 - " followed by the name and message at index 1,
        // sent as OnUpdateGallerySub data.
        string Info = numLevels[numBtn].ToString() + " - " + unlockName[numBtn] + " " + unlockMessage[numBtn];

        MessageDispatcher.SendMessage(this, "OnUpdateGallerySub", Info, 0f);
    }
}
