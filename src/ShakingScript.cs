using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Alternates the icon between a shaking phase of timerFloat seconds and a still phase of 20
/// seconds.
/// </summary>
public class ShakingScript : MonoBehaviour
{
    public float timerFloat = 20;
    float tempTime;
    bool StartAnim;
    void Awake()
    {
        // The starting duration is stored once so the countdown can be reset after each shaking
        // phase.
        tempTime = timerFloat;
    }
    void OnEnable()
    {
        StartAnim = true;
        gameObject.transform.DOLocalRotate(new Vector3(0,0, -10), 0f, RotateMode.Fast);
        // A disable during the still phase left the animation paused, so the shaking phase
        // restarts it as OnStartAnimation does.
        gameObject.GetComponent<DOTweenAnimation>().DORestart();
    }

    void Update()
    {
        if (StartAnim)
        {
            timerFloat -= Time.deltaTime;
            if (timerFloat < 0)
            {
                StartAnim = false;
                timerFloat = tempTime;
                // The DOTween animation is paused and the icon set level, so it rests upright
                // during the 20 second wait.
                gameObject.GetComponent<DOTweenAnimation>().DOPause();
                gameObject.transform.DOLocalRotate(new Vector3(0, 0, 0), 0f, RotateMode.Fast);
                // Started by name so it could be stopped with StopCoroutine by name.
                StartCoroutine("OnStartAnimation");
            }
        }
    }

    IEnumerator OnStartAnimation()
    {
        yield return new WaitForSeconds(20);
        gameObject.transform.DOLocalRotate(new Vector3(0, 0, -10), 0f, RotateMode.Fast);
        gameObject.GetComponent<DOTweenAnimation>().DORestart();
        StartAnim = true;
    }
}
