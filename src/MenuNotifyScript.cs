/*
 * Listens for the message "On_" plus name only while the component is enabled, subscribing in
 * OnEnable and unsubscribing in OnDisable.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using com.ootii.Messages;
using BigInt = System.Numerics.BigInteger;

public class MenuNotifyScript : MonoBehaviour
{
    public string name;
    public TextMeshProUGUI btnText;
    public Color disable;
    private Color availColor;

    void OnEnable()
    {
        MessageDispatcher.AddListener("On_" + name, OnturnOnbutton, true);
    }

    void OnDisable()
    {
        // Builds the same key as OnEnable, so name should stay unchanged while the component is
        // enabled.
        MessageDispatcher.RemoveListener("On_" + name, OnturnOnbutton, true);
    }

    void OnturnOnbutton(IMessage rMessage)
    {
    }
}
