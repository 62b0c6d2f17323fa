/*
 * Stops this particle system and its children a set time after each enable, and disables any
 * CFX_Demo_Translate on the same object.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoStopLoopedEffect : MonoBehaviour
{

    public float effectDuration = 2.5f;
    private float d;


    void OnEnable()
    {
        d = effectDuration;
    }
    void Update()
    {
        // Once d reaches zero it stays there until the next OnEnable, so the stop runs once per
        // enable.
        if (d > 0)
        {
            d -= Time.deltaTime;
            if (d <= 0)
            {
                GetComponent<ParticleSystem>().Stop(true);
                CFX_Demo_Translate demoTranslator = gameObject.GetComponent<CFX_Demo_Translate>();
                if (demoTranslator != null)
                    demoTranslator.enabled = false;
            }
        }
    }

}
