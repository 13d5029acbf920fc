/*
 * Tweens uniform scale to ScaleFactor with Scale and back to 1 with ScaleBack, killing a
 * still-playing tween first so the two never fight.
 */
using DG.Tweening;
using UnityEngine;

namespace WelbeVel.MoreGames
{
	public class TweenScale : MonoBehaviour
	{
		public Ease Easing;
		public float Speed = 1f;
		public float ScaleFactor = 0.8f;

		private Tween tween;


		public void ScaleBack()
		{
			if (tween != null && tween.IsPlaying())
			{
				tween.Kill();
			}
			tween = transform.DOScale(1f, Speed).SetEase(Easing);
		}

		public void Scale()
		{
			if (tween != null && tween.IsPlaying())
			{
				tween.Kill();
			}
			tween = transform.DOScale(ScaleFactor, Speed).SetEase(Easing);
		}
	}
}
