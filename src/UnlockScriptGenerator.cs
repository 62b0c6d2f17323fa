/*
 * Drives a door overlay through its close and open animations and hides this object 1.3 seconds
 * after an opening begins. OnOpenDoor plays on a door that is already showing, while
 * OnStartUnlocking first turns the door on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UnlockScriptGenerator : MonoBehaviour
{
    public GameObject Door_;
    float xchar;
    void Start()
    {
        OnResetDoor();
    }
    public void OnResetDoor()
    {
        // Played while the door is still active, since an inactive Animator ignores Play; the
        // raycasts OnOpenDoor turned off come back for the next cycle.
        Door_.GetComponent<Animator>().Play("Close");
        Door_.GetComponent<Image>().raycastTarget = true;
        Door_.SetActive(false);
    }
    public void OnOpenDoor()
    {
        // A coroutine cannot be started on an inactive object, so in that case the object is only
        // deactivated directly.
        if (this.gameObject.activeInHierarchy)
        {
            // Keeps the door from catching clicks while it opens.
            Door_.GetComponent<Image>().raycastTarget = false;
            Door_.GetComponent<Animator>().Play("OnOpenDoor");
            StartCoroutine(DeactivateAfterOpening());
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
    public void OnStartUnlocking()
    {
        if (this.gameObject.activeInHierarchy)
        {
            Door_.SetActive(true);
            Door_.GetComponent<Animator>().Play("OnOpenDoor");
            StartCoroutine(DeactivateAfterOpening());
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// The two waits add up to 1.3 seconds, after which this whole object, door included, is
    /// hidden.
    /// </summary>
    IEnumerator DeactivateAfterOpening()
    {
        yield return new WaitForSeconds(1);
        yield return new WaitForSeconds(0.3f);
        this.gameObject.SetActive(false);
    }
}
