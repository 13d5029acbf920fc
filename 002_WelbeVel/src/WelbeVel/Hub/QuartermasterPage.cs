/*
 * Lets the player pick a male or female quartermaster: a button press tweens the chosen portrait
 * up to Scale.Max and the other down to Scale.Min, then shows that gender's dialogue. MenuUpdate
 * from PageBase snaps both portraits to the gender stored in Account, with no animation.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Analytics;
using WelbeVel.UI;

namespace WelbeVel.Hub
{
	public class QuartermasterPage : PageBase
	{
		public UIButton MaleButton;
		public UIButton FemaleButton;
		public RectTransform MaleRect;
		public RectTransform FemaleRect;
		public DialogueData MaleDialogue;
		public DialogueData FemaleDialogue;
		public Tools.MinMax Scale;

		/// <summary>
		/// Slot 0 is the male size tween, slot 1 the female one and slot 2 the delayed dialogue
		/// call.
		/// </summary>
		protected Tween[] _tweens = new Tween[3];

		protected override void Awake()
		{
			base.Awake();
			MaleButton.onClick.AddListener(() => SwitchSelectQuarter(Gender.Male, true));
			FemaleButton.onClick.AddListener(() => SwitchSelectQuarter(Gender.Female, true));
		}

		protected override void MenuUpdate()
		{
			base.MenuUpdate();

			SwitchSelectQuarter(Account.Instance.QuartermasterGender.Property, false);
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			// Stops running tweens and any pending dialogue call on a hidden page; sizes may stay
			// midway until the next MenuUpdate snaps them.
			KillTweans();
		}

		protected void KillTweans()
		{
			foreach (Tween T in _tweens)
			{
				if (T != null)
					T.Kill(false);
			}
		}

		protected void SwitchSelectQuarter(Gender gender, bool playAnimtion)
		{
			// Pressing the button of the gender already chosen does nothing, so the dialogue is
			// not replayed; MenuUpdate passes false and always reapplies.
			if (Account.Instance.QuartermasterGender.Property == gender && playAnimtion) return;

			// Old tweens die first, so a quick second press doesn't leave two tweens fighting over
			// one rect.
			KillTweans();
			switch (gender)
			{
				case Gender.Male:
					if (playAnimtion)
					{
						// SetUpdate(true) makes these tweens ignore Time.timeScale, so they still
						// play while the game is paused.
						_tweens[0] = MaleRect.DOSizeDelta(new Vector2(Scale.Max, Scale.Max), 1f).SetUpdate(true);
						_tweens[1] = FemaleRect.DOSizeDelta(new Vector2(Scale.Min, Scale.Min), 1f).SetUpdate(true);
						_tweens[2] = DOVirtual.DelayedCall(0.5f, () => DialogueText.ShowDialogue(MaleDialogue)).SetUpdate(true);
					}
					else
					{
						MaleRect.sizeDelta = new Vector2(Scale.Max, Scale.Max);
						FemaleRect.sizeDelta = new Vector2(Scale.Min, Scale.Min);
					}

					MaleRect.SetAsLastSibling();
					break;
				case Gender.Female:
					if (playAnimtion)
					{
						_tweens[0] = MaleRect.DOSizeDelta(new Vector2(Scale.Min, Scale.Min), 1f).SetUpdate(true);
						_tweens[1] = FemaleRect.DOSizeDelta(new Vector2(Scale.Max, Scale.Max), 1f).SetUpdate(true);
						_tweens[2] = DOVirtual.DelayedCall(0.5f, () => DialogueText.ShowDialogue(FemaleDialogue)).SetUpdate(true);
					}
					else
					{
						MaleRect.sizeDelta = new Vector2(Scale.Min, Scale.Min);
						FemaleRect.sizeDelta = new Vector2(Scale.Max, Scale.Max);
					}

					FemaleRect.SetAsLastSibling();
					break;
			}
			
			Account.Instance.QuartermasterGender.Property = gender;
		}
	}
}
