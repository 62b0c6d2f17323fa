// Stands in for the Cartoon FX demo script CFX_Demo_Translate: a plain component (src only finds and disables it).
using UnityEngine;

public class CFX_Demo_Translate : MonoBehaviour
{
}
