/*
 * Plays a one-time map cutscene, remembered through SaveID in SecurePlayerPrefs. From Awake it
 * blocks special offers until the cutscene has played or the object is disabled or destroyed.
 */
using UnityEngine;
using System.Collections;
using WelbeVel.Analytics;
using WelbeVel.IAP.SpecialOffers;

namespace MissionMap
{

	public class ChristmasEventCameraIntro : MonoBehaviour
	{
		[SerializeField]
		private MissionMapCutscene EventLocationCutscene;

		/// <summary>
		/// True while this object holds an offer blocker. Clearing it after removal stops
		/// OnDisable, OnDestroy and the coroutine from removing the blocker twice.
		/// </summary>
		private bool showEvent;

		private IEnumerator showCameraIntro;

		public string SaveID = "ChristmasEventCameraIntroShown";

		private void Awake ()
		{
			showEvent = SecurePlayerPrefs.GetInt (SaveID, 0) == 0;

			if (showEvent) {
				SpecialOfferBase.AddOfferBlocker ();
			}
		}

		private void OnDestroy ()
		{
			if (showEvent) {
				SpecialOfferBase.RemoveOfferBlocker ();
				showEvent = false;
			}
		}

		private void OnDisable ()
		{
			if (showCameraIntro != null) {
				StopCoroutine (showCameraIntro);
			}

			if (showEvent) {
				SpecialOfferBase.RemoveOfferBlocker ();
				showEvent = false;
			}
		}

		private void Start ()
		{
			// In the tutorial the cutscene is skipped, but the blocker stays until the object is
			// disabled or destroyed.
			if (AnalyticsManager.IsTutorial) {
				return;
			}

			StartCoroutine (showCameraIntro = ShowCameraIntro ());
		}

		private IEnumerator ShowCameraIntro ()
		{
			yield return null;

			if (showEvent) {

				EventManager.TurnOffSpecialOffers ();

				yield return new WaitForSeconds (1f);

				// The shown flag is saved before the cutscene starts.
				SecurePlayerPrefs.SetInt (SaveID, 1);
				EventLocationCutscene.ShowCutsccene (null);

				SpecialOfferBase.RemoveOfferBlocker ();
				showEvent = false;
			}
		}
	}
}
