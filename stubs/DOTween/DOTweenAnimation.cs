// Stands in for DOTween Pro's DOTweenAnimation component (DG.Tweening). Its animation is set in the editor, which is not
// here, so DOPause and DORestart have no tween to act on.
using UnityEngine;

namespace DG.Tweening
{
	public class DOTweenAnimation : MonoBehaviour
	{
		public void DOPause()
		{
		}

		public void DORestart()
		{
		}
	}
}
