using UnityEngine;
using DG.Tweening;

/// <summary>
/// Pulses the arrow scale between 1 and 0.8 while the arrow is shown.
/// </summary>
public class ArrowLocation : MonoBehaviour
{
    [HideInInspector] public bool arrowRightLeft = true;
    private float locxy, locxy2;
    private bool AnimB = false;
    private bool starting = false;

    private void OnEnable()
    {
        // Snaps the scale back to 1 so each enable starts the pulse from full size.
        gameObject.transform.DOScale(1f, 0f);

        // A yoyo loop of 999 runs for about 500 seconds (999 × 0.5 s), not forever.
        gameObject.transform.DOScale(0.8f, 0.5f).SetLoops(999, LoopType.Yoyo).SetEase(Ease.InOutSine);
    }

    private void OnDisable()
    {
        // Kills the pulse, so the next enable starts the only one.
        gameObject.transform.DOKill();
    }
}
