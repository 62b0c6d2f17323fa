using UnityEngine;
using TMPro;

/// <summary>
/// Holds a money total for other scripts to read; it has no behaviour of its own.
/// </summary>
public class TextScriptMoney : MonoBehaviour
{
    public double totalMoney;
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
