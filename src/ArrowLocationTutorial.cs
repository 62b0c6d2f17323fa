/*
 * Hides this arrow's Image, then after one second snaps its local Y to arrowObj's local Y with a
 * zero-length tween and shows the Image once that tween completes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ArrowLocationTutorial : MonoBehaviour
{
    public GameObject arrowObj;    

    private void Start()
    {
        gameObject.GetComponent<Image>().enabled = false;
        StartCoroutine(delayOut());
    }

    IEnumerator delayOut()
    {
        yield return new WaitForSeconds(1f);

        gameObject.transform.DOLocalMoveY(arrowObj.transform.localPosition.y, 0f).OnComplete(() => {
            gameObject.GetComponent<Image>().enabled = true;
        });
    }
}
