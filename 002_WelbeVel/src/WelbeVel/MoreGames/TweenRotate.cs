/*
 * Spins the RectTransform endlessly about Z, one full turn every Speed seconds. SetUpdate(true)
 * keeps it turning even when the time scale is zero.
 */
using DG.Tweening;
using UnityEngine;

namespace WelbeVel.MoreGames
{
	public class TweenRotate : MonoBehaviour
	{
		public float Speed;
		public TweenRotationDirection direction;

		private void OnEnable()
		{
			RectTransform RT = transform as RectTransform;
			// Without this kill, each re-enable would stack another infinite rotation.
			RT.DOKill();
			RT.DORotate(new Vector3(0f, 0f, direction==TweenRotationDirection.CounterClockwise?-360:360), Speed, RotateMode.FastBeyond360)
				.SetEase(Ease.Linear)
				.SetLoops(-1, LoopType.Incremental)
				.SetUpdate(true);
		}
	}
}
