/*
 * Shows a popup whenever an achievement completes. While enabled it listens to the static
 * completion event, fills in the title, a "current/max" progress text and the star row, then
 * slides the panel from StartPostition to EndPostition and fades it out after a delay, playing a
 * UI sound. SetProgress either lights the stars up to the reached level or hides them all and
 * shows a no-stars image, and it animates a fill bar. Every tween uses SetUpdate(true), so it runs
 * on unscaled time and ignores the game's time scale.
 */
using System;
using WelbeVel.Audio;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using WelbeVel.RemoteConfig;

namespace WelbeVel.Achievements
{
	public class AchievementCompletedUI : MonoBehaviour
	{
		[Header("Achievement Completed UI")]
		public RectTransform AchievementRect;
		[Space]
		public Text TitleText;

		public Text ProgressText;

		[Space]
		public CanvasGroup CanvasGroup;

		public StarInfo[] Stars;

		public Image ProgressImage;

		public Image NoStarsImage;

		[Header("Tween")]
		public Vector3 StartPostition, EndPostition;
		public float PostitionDuration = 1f;
		public Ease EasePostition;

		public float delayFade = 3f;

		[Header("Audio")]
		public AudioClip CompletedAudio;

		/// <summary>
		/// Keeps the running tweens so the next completion can kill them before starting new ones;
		/// only slots 0 and 1 are ever filled.
		/// </summary>
		protected Tween[] _tweens = new Tween[3];

		protected virtual void OnEnable()
		{
			// The panel stays hidden until an event arrives; unsubscribing in OnDisable stops the
			// static event from reaching a disabled popup.
			AchievementRect.gameObject.SetActive(false);
			AchievementManager.OnAchievementComplete += OnAchievementComplete;
		}

		protected virtual void OnDisable()
		{
			AchievementManager.OnAchievementComplete -= OnAchievementComplete;
		}

		protected virtual void OnAchievementComplete(AchievementCondition achievementCondition)
		{
			if (TitleText != null)
			{
				TitleText.text = achievementCondition.AchievementData.Title;
			}

			if (ProgressText != null)
			{
				ProgressText.text = $"{achievementCondition.CurrentAmount}/{achievementCondition.MaxAmount}";
			}

			SetProgress(achievementCondition.CanShowUIStars, achievementCondition.CurrentStar, achievementCondition.TotalStars);

			AchievementRect.gameObject.SetActive(true);

			// Killing the old tweens first lets a second completion during the animation restart
			// cleanly; otherwise the earlier fade's OnComplete could hide the new popup.
			foreach (var tween in _tweens)
			{
				tween?.Kill();
			}

			if (CanvasGroup != null)
			{
				CanvasGroup.alpha = 1;
			}

			AchievementRect.anchoredPosition3D = StartPostition;

			// The panel stays fully visible for delayFade seconds, fades out over 1 second, and is
			// deactivated only when the fade ends.
			_tweens[0] = CanvasGroup.DOFade(0, 1).SetEase(Ease.Linear).SetDelay(delayFade).SetUpdate(true).OnComplete(() =>
			{
				AchievementRect.gameObject.SetActive(false);
			});
			_tweens[1] = AchievementRect.DOAnchorPos3D(EndPostition, PostitionDuration).SetEase(EasePostition).SetUpdate(true);

			AudioManager.Instance.PlayOneShot(CompletedAudio, 1, SoundType.UI);
		}

		public void SetProgress(bool enable, int lvl, int totalStars = 3)
		{
			// lvl arrives as a zero-based star index and becomes a count here: CurrentStar 1 gives
			// lvl 2, so stars 0 and 1 show filled and every later slot shows its background.
			lvl++;
			for (int i = 0; i < Stars.Length; i++)
			{
				var starInfo = Stars[i];
				if (enable)
				{
					if (starInfo.Star != null)
					{
						starInfo.Star.gameObject.SetActive(i < lvl);
					}
					if (starInfo.StarBg != null)
					{
						starInfo.StarBg.gameObject.SetActive(i >= lvl);
					}
				}
				else
				{
					if (starInfo.Star != null)
					{
						starInfo.Star.gameObject.SetActive(false);
					}
					if (starInfo.StarBg != null)
					{
						starInfo.StarBg.gameObject.SetActive(false);
					}
				}
			}
			if (NoStarsImage != null)
			{
				NoStarsImage.gameObject.SetActive(!enable);
			}

			if (ProgressImage != null)
			{
				ProgressImage.fillAmount = 0;
				// The bar restarts at zero and fills to lvl/totalStars over 1 second; lvl 2 of 3
				// stars ends near 0.67. This also runs when enable is false.
				ProgressImage.DOFillAmount((float)lvl / (float)totalStars, 1).SetUpdate(true);
			}
		}

		[Serializable]
		public class StarInfo
		{
			public Image Star;

			public Image StarBg;
		}
	}
}
