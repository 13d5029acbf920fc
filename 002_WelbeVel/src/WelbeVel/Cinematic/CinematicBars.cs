/*
 * Slides a top and a bottom letterbox bar in and out with DOTween. In the shown position the top
 * bar moves down by its own height and the bottom bar moves up by its own height. In the hidden
 * position both anchored positions are zero. Tweens use SetUpdate(true), so they ignore
 * Time.timeScale. Each delayed variant wraps its work in a DOVirtual.DelayedCall, and every method
 * that starts motion first stops the stored bar tweens.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

namespace WelbeVel.Cinematic
{
    public class CinematicBars : MonoBehaviour
    {
        [Header("OnEnable")]
        public bool PlayOnEnable = true;
        public bool TweenBars = true;

        public float OnEnableDelay;

        public float Duration = 2.0f;
        public Ease Ease = Ease.Linear;

        [Space]
		public RectTransform TopBar;
		[Space]
		public RectTransform BottemBar;

		public UnityEvent OnShowComplete;
		public UnityEvent OnHideComplete;

		protected Tween TopBarTween;
		protected Tween BottemBarTween;

		protected virtual void OnEnable()
		{
			// With PlayOnEnable false, the bars are only deactivated and their positions are left
			// as they were.
			if (PlayOnEnable)
			{
				if (TweenBars)
					ShowBars(OnEnableDelay);
				else
					ShowBarsNoAnimtion(OnEnableDelay);
			}
			else
			{
				SetBarsActive(false);
			}
		}

        public virtual void ShowBarsNoAnimtion(float delay)
        {
            // Here the running tweens are killed before the delay. The animated ShowBars and
            // HideBars kill them inside the delayed call instead.
            KillTweens();
            DOVirtual.DelayedCall(delay, () =>
            {
                SetBarsActive(true);
                TopBar.anchoredPosition3D = new Vector3(0, -TopBar.rect.height, 0);
                BottemBar.anchoredPosition3D = new Vector3(0, BottemBar.rect.height, 0);
            });
        }

		[ContextMenu("Show Bars No Animtion")]
		public virtual void ShowBarsNoAnimtion()
		{
			SetBarsActive(true);
			TopBar.anchoredPosition3D = new Vector3(0, -TopBar.rect.height, 0);
			BottemBar.anchoredPosition3D = new Vector3(0, BottemBar.rect.height, 0);
		}

		[ContextMenu("Hide Bars No Animtion")]
		public virtual void HideBarsNoAnimtion()
		{
			SetBarsActive(false);
			TopBar.anchoredPosition3D = new Vector3(0, 0, 0);
			BottemBar.anchoredPosition3D = new Vector3(0, 0, 0);
		}

		public virtual void HideBarsNoAnimtion(float delay)
		{
            KillTweens();
            DOVirtual.DelayedCall(delay, () =>
            {
                SetBarsActive(false);
                TopBar.anchoredPosition3D = new Vector3(0, 0, 0);
                BottemBar.anchoredPosition3D = new Vector3(0, 0, 0);
            });
		}

		[ContextMenu("ShowBars")]
		public virtual void ShowBars()
		{
			ShowBars(0f);
		}

		public virtual void ShowBars(float delay)
		{
			DOVirtual.DelayedCall(delay, () =>
			{
				KillTweens();

				SetBarsActive(true);

				TopBarTween = TopBar.DOAnchorPos3D(new Vector3(0, -TopBar.rect.height, 0), Duration, false).SetEase(Ease).SetUpdate(true);
				// Only the bottom tween carries the completion callback. Both tweens share
				// Duration, so they end together.
				BottemBarTween = BottemBar.DOAnchorPos3D(new Vector3(0, BottemBar.rect.height, 0), Duration, false).SetEase(Ease).SetUpdate(true).OnComplete(OnShowComplete.Invoke);
			});
		}

		[ContextMenu("HideBars")]
		public virtual void HideBars()
		{
			HideBars(0f);
		}

		public virtual void HideBars(float delay = 0f)
		{
			DOVirtual.DelayedCall(delay, () =>
			{
				KillTweens();

				TopBarTween = TopBar.DOAnchorPos3D(new Vector3(0, 0, 0), Duration, false).SetEase(Ease).SetUpdate(true);
				BottemBarTween = BottemBar.DOAnchorPos3D(new Vector3(0, 0, 0), Duration, false).SetEase(Ease).SetUpdate(true).OnComplete(() =>
				{
					// The bars are deactivated only after the hide tween finishes, which keeps
					// them visible while they slide out.
					SetBarsActive(false);
					OnHideComplete.Invoke();
				});
			});
		}

		protected virtual void SetBarsActive(bool value)
		{
			TopBar.gameObject.SetActive(value);
			BottemBar.gameObject.SetActive(value);
		}

		protected virtual void KillTweens()
		{

			if (TopBarTween != null)
				TopBarTween.Kill(false);

			if (BottemBarTween != null)
				BottemBarTween.Kill(false);
		}
	}
}
