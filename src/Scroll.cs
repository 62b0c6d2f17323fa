/*
 * Runs a scrolling ticker listing each generator's display name and formatted earnings per cycle,
 * on a landscape pair and a portrait pair of text labels. The text is rebuilt whenever an
 * "OnUpdateTickerData" message arrives, and OnEnable and each "OnSetAdMultiplier" message both
 * send one. Update moves whichever pair is active to the left, with two copies of the same text
 * chained end to end so the line loops.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using com.ootii.Messages;

public class Scroll : MonoBehaviour
{
    public MainGeneratorScript mainGen;
    public MoneyManager getMoneyUnit;
    public GeneratorScript[] generators;
    string[] nameString;
    string[] nameDisplayString;


    /// <summary>
    /// Each pair shows the same text twice; one copy leads and the other trails right behind it.
    /// </summary>
    public GameObject tinkerText1, tinkerText2;
    public GameObject tinkerText1port, tinkerText2port;
    /// <summary>
    /// Scroll rate in local units per second, since Update scales it by Time.deltaTime.
    /// </summary>
    public int speed;
    int lastItem;
    public double adMultipliers;
    float endPosX;
    bool OnStart;
    /// <summary>
    /// Which copy leads: false means the first label leads, true the second; the first flag is for
    /// landscape, the second for portrait.
    /// </summary>
    bool OnSwitch, OnSwitch2;
    private void OnEnable()
    {
        nameString = mainGen.genNames_Code;
        nameDisplayString = mainGen.genNamesString;
        lastItem = 1;
        MessageDispatcher.AddListener("OnSetAdMultiplier", OnSetAdMultiplier, true);
        MessageDispatcher.AddListener("OnUpdateTickerData", OnUpdateTickerData, true);
        OnStart = true;

        // Sends data 0 with a one-second delay; the handler ignores the data and rebuilds the
        // text.
        MessageDispatcher.SendMessage(this, "OnUpdateTickerData", 0, 1f);
    }
    private void OnDisable()
    {
        OnStart = false;
        MessageDispatcher.RemoveListener("OnSetAdMultiplier", OnSetAdMultiplier, true);
        MessageDispatcher.RemoveListener("OnUpdateTickerData", OnUpdateTickerData, true);
    }
    
    void OnUpdateTickerData(IMessage rMessage)
    {
        string tempString = "";
        // OnStart is true only between OnEnable and OnDisable.
        if (OnStart)
        {
            // nameDisplayString is read with the generator index, so it needs at least as many
            // entries as generators, in the same order.
            for (int i = 0; i < generators.Length; i++)
            {
                double currentData = generators[i].earningsPerCycle;
                tempString += nameDisplayString[i] + " $" + getMoneyUnit.GetStringForValue(currentData) + " <sprite name=PriceUp> ";
            }
            // All four labels get the same string, so both copies of each pair match and a change
            // of orientation shows current data.
            tinkerText1.GetComponent<TextMeshProUGUI>().text = tempString;
            tinkerText2.GetComponent<TextMeshProUGUI>().text = tempString;
           
            tinkerText1port.GetComponent<TextMeshProUGUI>().text = tempString;
            tinkerText2port.GetComponent<TextMeshProUGUI>().text = tempString;
        }

    }
    void OnSetAdMultiplier(IMessage rMessage)
    {
        // The message data must be a boxed double; an int or float payload fails this cast.
        adMultipliers = (double)rMessage.Data;
        MessageDispatcher.SendMessage(this, "OnUpdateTickerData", 0, 1f);

    }
    IEnumerator OnUpdateTextRunning()
    {
        while (OnStart)
        {
            yield return new WaitForSeconds(2);
            string tempString = "";
            for (int i = 0; i < generators.Length; i++)
            {
                double currentData = generators[i].earningsPerCycle;
                tempString += nameDisplayString[i] + " $" + getMoneyUnit.GetStringForValue(currentData) + " <sprite name=PriceUp> ";
            }

            tinkerText1.GetComponent<TextMeshProUGUI>().text = tempString;
            tinkerText2.GetComponent<TextMeshProUGUI>().text = tempString;

            tinkerText1port.GetComponent<TextMeshProUGUI>().text = tempString;
            tinkerText2port.GetComponent<TextMeshProUGUI>().text = tempString;
            yield return OnStart;
        }
    }


    // Update is called once per frame
    void Update()
    {
        if (tinkerText1.activeInHierarchy)
        {
            float width = tinkerText1.GetComponent<TextMeshProUGUI>().preferredWidth;
            if (tinkerText1.GetComponent<TextMeshProUGUI>().havePropertiesChanged)
            {
                width = tinkerText1.GetComponent<TextMeshProUGUI>().preferredWidth;
            }
            // A copy counts as gone once the absolute value of its x plus 400 exceeds the text
            // width: with width 1000, the first copy at -1401 gives 1001, so the second copy takes
            // the lead.
            if (Mathf.Abs(tinkerText1.transform.localPosition.x + 400) > width)
            {
                OnSwitch = true;
            }
            else if (Mathf.Abs(tinkerText2.transform.localPosition.x + 400) > width)
            {
                OnSwitch = false;
            }


            if (!OnSwitch)
            {
                // The leader moves left by speed times the frame time; the follower is then placed
                // one text width plus a 10-unit gap to its right.
                float posX = tinkerText1.transform.localPosition.x - Time.deltaTime * speed;
                tinkerText1.transform.localPosition = new Vector3(posX, tinkerText1.transform.localPosition.y, tinkerText1.transform.localPosition.z);
                float posX2 = tinkerText1.transform.localPosition.x + width + 10;
                tinkerText2.transform.localPosition = new Vector3(posX2, tinkerText2.transform.localPosition.y, tinkerText2.transform.localPosition.z);
            }
            else
            {
                float posX = tinkerText2.transform.localPosition.x - Time.deltaTime * speed;
                tinkerText2.transform.localPosition = new Vector3(posX, tinkerText2.transform.localPosition.y, tinkerText2.transform.localPosition.z);
                float posX2 = tinkerText2.transform.localPosition.x + width + 10;
                tinkerText1.transform.localPosition = new Vector3(posX2, tinkerText1.transform.localPosition.y, tinkerText1.transform.localPosition.z);
            }
        }

        // The portrait pair runs the same loop with its own flag, so each pair keeps its place
        // while the other pair is hidden.
        if(tinkerText1port.activeInHierarchy)
        {
            float width = tinkerText1port.GetComponent<TextMeshProUGUI>().preferredWidth;
            if (tinkerText1port.GetComponent<TextMeshProUGUI>().havePropertiesChanged)
            {
                width = tinkerText1port.GetComponent<TextMeshProUGUI>().preferredWidth;
            }
            if (Mathf.Abs(tinkerText1port.transform.localPosition.x + 400) > width)
            {
                OnSwitch2 = true;
            }
            else if (Mathf.Abs(tinkerText2port.transform.localPosition.x + 400) > width)
            {
                OnSwitch2 = false;
            }


            if (!OnSwitch2)
            {
                float posX = tinkerText1port.transform.localPosition.x - Time.deltaTime * speed;
                tinkerText1port.transform.localPosition = new Vector3(posX, tinkerText1port.transform.localPosition.y, tinkerText1port.transform.localPosition.z);
                float posX2 = tinkerText1port.transform.localPosition.x + width + 10;
                tinkerText2port.transform.localPosition = new Vector3(posX2, tinkerText2port.transform.localPosition.y, tinkerText2port.transform.localPosition.z);
            }
            else
            {
                float posX = tinkerText2port.transform.localPosition.x - Time.deltaTime * speed;
                tinkerText2port.transform.localPosition = new Vector3(posX, tinkerText2port.transform.localPosition.y, tinkerText2port.transform.localPosition.z);
                float posX2 = tinkerText2port.transform.localPosition.x + width + 10;
                tinkerText1port.transform.localPosition = new Vector3(posX2, tinkerText1port.transform.localPosition.y, tinkerText1port.transform.localPosition.z);
            }
        }
    }
}
