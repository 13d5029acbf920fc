/*
 * Drives one wave button in the endless-mode list: it shows a wave number, optionally prefixed by
 * a localized label, and switches locked, selected and completed overlays with animations
 * according to a reward state. Init must run before Pos, GameObject or OnScrollMoved, since these
 * read the transform it caches. While enabled, the button re-reads the localized label whenever
 * the localization event fires. OnDisable resets the state to None, so the next non-None state is
 * applied in full after re-enabling.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using DG.Tweening;

namespace WelbeVel.Endless
{
	public class WaveButton : MonoBehaviour {

		[Header ("Base")]
		public Text Wave;
		[TermsPopup]
		public string WavePreset;
		public Vector3 ArrowOffset;
		[HideInInspector]
		public int ButtonSize;

		[Header("Selection")]
		public GameObject Locked;
		public GameObject Selected;
		public GameObject Completed;

		[Header("Animtion")]
		public Animator Animator;

		[HideInInspector]
		public WaveDummy Dummy;

		public float UnlockDelay { get; set; }

		/// <summary>
		/// Zero-based wave index; SetUI shows it as wave + 1.
		/// </summary>
		protected int _curWave;
		protected RewardState _currentState;

		public int CurrentWave{ get { return _curWave; } }
		public RewardState CurrentState{ get { return _currentState;} }

		private Transform _transform;
		private GameObject _gameObject;

		private string _wavePreset;
		private bool localized;

		public Vector3 Pos{ get { return _transform.localPosition;} }
		public GameObject GameObject { get { return _gameObject; } }
		public void Init()
		{
			_transform = transform;
			_gameObject = gameObject;
			if (!string.IsNullOrEmpty (WavePreset)) {
				SetLocalisation ();
			}
		}

		protected virtual void OnEnable()
		{
			LocalizationManager.OnLocalizeEvent += SetLocalisation;
		}

		protected virtual void OnDisable()
		{
			_currentState = RewardState.None;
			LocalizationManager.OnLocalizeEvent -= SetLocalisation;
		}

		/// <summary>
		/// Only caches the label; existing Wave text keeps its old wording until SetUI runs again.
		/// </summary>
		void SetLocalisation()
		{
			localized = true;
			_wavePreset = ScriptLocalization.Get (WavePreset);
		}

		public virtual void SetState(RewardState state)
		{
			// Repeating the current state replays no animation and leaves the overlays untouched.
			if (_currentState == state) {
				return;
			}
			Animator.StopPlayback();

            switch (state) {
				case RewardState.None:
					break;
				case RewardState.Locked:
					// Relocking from an open state plays the relock clip after 0.2s, then the
					// locked clip at 1.4s; SetUpdate(true) uses unscaled time, so these fire even
					// while Time.timeScale is 0.
					if (_currentState == RewardState.Current || _currentState == RewardState.UnLocked || _currentState == RewardState.Collected) {
						DOVirtual.DelayedCall (0.2f, () => {
							Animator.Play ("RelockButtonAnim", -1, 0.0f);
						}).SetUpdate (true);
                        DOVirtual.DelayedCall(1.4f, () => {
                            Animator.Play("LockedButtonAnim", -1, 0.0f);
                        }).SetUpdate(true);
                    } else {
						Animator.Play ("LockedButtonAnim", -1, 0.0f);
					}
					Locked.SetActive(true);
					Selected.SetActive(false);
					Completed.SetActive(false);
					break;
				case RewardState.Current:
					Locked.SetActive(false);
					Selected.SetActive(true);
					Completed.SetActive(false);
					break;
				case RewardState.UnLocked:
					// Locked is not toggled in this case, so whatever the previous state set stays
					// visible.
					if (_currentState == RewardState.Collected) {
						DOVirtual.DelayedCall (0.2f, () => {
							Animator.Play ("RelockButtonAnim", -1, 0.0f);
						}).SetUpdate (true);
                        DOVirtual.DelayedCall(1.2f, () => {
                            Animator.Play("LockedButtonAnim", -1, 0.0f);
                        }).SetUpdate(true);
                    } else {
						DOVirtual.DelayedCall(UnlockDelay, () => {
							Animator.Play ("Unlock", -1, 0.0f);
						}).SetUpdate (true);
					}
					Selected.SetActive(true);
					Completed.SetActive(false);
					break;
				case RewardState.Collected:
					Locked.SetActive(false);
					Selected.SetActive(false);
					Completed.SetActive(true);
					break;
			}
            _currentState = state;
		}

		public virtual void SetUI(int wave)
		{
            _curWave = wave;

            if (Wave != null) {
				// For wave 4 with label "Wave" this gives "Wave: 5"; without a label it gives "5".
				Wave.text = (localized) ? _wavePreset + ": " + (wave+1) : (wave+1).ToString();
			}
		}

		public void OnScrollMoved()
		{
			_transform.position = Dummy.transform.position;
		}
	}
}
