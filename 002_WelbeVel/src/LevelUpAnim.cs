/*
 * Plays the level-up sequence. The panel fades in, the level text scales up, and on completion the
 * number appears with a punch, a sound and a glow flash, while two swords slide to centre with
 * staggered delays. Every tween uses SetUpdate(true), so it runs even while the game's time scale
 * is paused.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LevelUpAnim : MonoBehaviour {

	public CanvasGroup LevelUpCanvasGroup;
	public RectTransform LeftSword;
	public RectTransform RightSword;
	public RectTransform LevelTextAnimRect;
	public Text LevelTextAnimText;
	public RectTransform GlowRect;
	public Image GlowImage;

	[Header("Audio")]
	public AudioSource audioSource;
	public AudioClip Smack;
	public AudioClip SwordCling;
	public AudioClip LevelUpSound;

	// Use this for initialization
	void Awake () {
		LevelUpCanvasGroup.alpha = 0;
		LevelTextAnimText.text = string.Empty;
	}
	
	public void ShowLevelUp(int level) {
		// The smack sound plays only when the object was inactive beforehand.
		if (!gameObject.activeSelf) {
			audioSource.PlayOneShot (Smack);
		}
		gameObject.SetActive (true);

		// Existing tweens are killed first so repeated calls don't stack conflicting tweens.
		LevelUpCanvasGroup.DOKill ();
		// Because the tween is speed based, 8 is alpha per second, so a fade from 0 takes 1/8 s.
		LevelUpCanvasGroup.DOFade (1.0f, 8).SetSpeedBased ().SetUpdate (true);

		LevelTextAnimRect.DOKill ();
		// The number is written only after the scale-up completes, so the text stays empty until
		// then.
		LevelTextAnimRect.DOScale (Vector3.one, 10).SetSpeedBased ().SetUpdate (true).SetEase (Ease.OutExpo).OnComplete (delegate {
			LevelTextAnimText.text = level.ToString ();

			LevelTextAnimText.rectTransform.DOPunchScale (new Vector3 (0.6f, 0.6f, 0.6f), 0.3f, 1, 1.0f).SetUpdate (true);
			audioSource.PlayOneShot (LevelUpSound);

			GlowRect.DOKill ();
			GlowImage.DOKill ();
			// The glow is reset to zero scale and transparent before each flash.
			GlowRect.localScale = Vector3.zero;
			GlowImage.DOFade (0, 0);
 
			GlowRect.DOScale (Vector3.one * 2, 1).SetUpdate (true).SetEase (Ease.Linear);
			GlowImage.DOFade (1, 0.1f).SetUpdate (true).OnComplete (delegate {
				GlowImage.DOFade (0, 0.3f).SetDelay (0.6f).SetUpdate (true);
			});

		});

		LeftSword.DOKill ();
		// The tween moves at 2500 units per second. The 0.2 s and 0.4 s delays make the two swords
		// arrive one after the other, each with its own cling.
		LeftSword.DOLocalMove (Vector3.zero, 2500).SetSpeedBased ().SetUpdate (true).SetEase (Ease.OutExpo).SetDelay (0.2f).OnStart (delegate {
			audioSource.PlayOneShot (SwordCling);
		});

		RightSword.DOKill ();
		RightSword.DOLocalMove (Vector3.zero, 2500).SetSpeedBased ().SetUpdate (true).SetEase (Ease.OutExpo).SetDelay (0.4f).OnStart (delegate {
			audioSource.PlayOneShot (SwordCling);
		});
	}

	public void HideLevelUp() {
		LevelUpCanvasGroup.DOKill ();
		LevelUpCanvasGroup.DOFade (0.0f, 2).SetSpeedBased ().SetUpdate (true);
	}
}
