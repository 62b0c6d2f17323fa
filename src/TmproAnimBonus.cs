/*
 * Floats the object up by moveDis over timeMove seconds with an ease-in tween, then destroys it
 * and sets isStopped, which RecycleGameObject polls.
 */
using UnityEngine;
using DG.Tweening;

public class TmproAnimBonus : MonoBehaviour
{
    public float moveDis;
    public float timeMove;
    public bool isStopped;
    void Awake()
    {
        isStopped = false;
        gameObject.transform.DOLocalMoveY(gameObject.transform.localPosition.y + moveDis, timeMove, false).SetEase(Ease.InExpo).OnComplete(OnCompleteAnim);
    }
    void OnCompleteAnim()
    {
        Destroy(gameObject);
        isStopped = true;
    }
}
