using System;
using System.Collections;
using UnityEngine;

namespace WelbeVel.LoadingScreen
{
    /// <summary>
    /// The screen shown while LoadInScenes swaps scenes. LoadFake keeps it up for the interstitial
    /// that may follow a load: the ad is shown through AAdsHandler only when the cooldown since the
    /// last ad (SetAdCooldown) has passed, and the screen is hidden when the ad closes.
    /// </summary>
    public class LoadingScreen : Singleton<LoadingScreen>
    {
        /// <summary>
        /// The visible part of the loading screen. It is a child, so hiding it leaves this object,
        /// and its coroutines, running.
        /// </summary>
        public GameObject Content;

        /// <summary>
        /// Seconds of real time after an ad (or a tutorial or first load) before LoadFake may show
        /// the next interstitial.
        /// </summary>
        public float AdCooldown = 120f;

        /// <summary>
        /// Real time at which the last ad was received. Negative while none has been received yet.
        /// </summary>
        protected float lastAdTime = -1f;

        /// <summary>
        /// True once AdCooldown seconds have passed since SetAdCooldown, or when it was never set.
        /// </summary>
        protected bool AdCooldownPassed
        {
            get { return lastAdTime < 0f || Time.realtimeSinceStartup - lastAdTime >= AdCooldown; }
        }

        public virtual void ShowLoadingScreen()
        {
            if (Content != null)
            {
                Content.SetActive(true);
            }
        }

        public virtual void HideLoadingScreen()
        {
            if (Content != null)
            {
                Content.SetActive(false);
            }
        }

        /// <summary>
        /// Records now as the time an ad was received, so the next interstitial waits AdCooldown.
        /// </summary>
        public void SetAdCooldown()
        {
            lastAdTime = Time.realtimeSinceStartup;
        }

        /// <summary>
        /// Keeps the loading screen up and, with showAd set and the cooldown passed, shows an
        /// interstitial. The screen is hidden and onDone called once the ad has closed or failed,
        /// or at once when no ad is shown.
        /// </summary>
        public void LoadFake(Action onDone, bool showAd)
        {
            StartCoroutine(DoLoadFake(onDone, showAd));
        }

        private IEnumerator DoLoadFake(Action onDone, bool showAd)
        {
            AAdsHandler handler = AAdsHandler.Instance;

            if (showAd && AdCooldownPassed && handler != null && handler.IsInterstitialAvailable())
            {
                bool closed = false;
                Action<string> onClosed = tag => closed = true;

                handler.OnInterstitialAdHide += onClosed;
                handler.OnInterstitialAdShowFailed += onClosed;

                SetAdCooldown();
                handler.ShowInterstitialAd();

                while (!closed)
                {
                    yield return null;
                }

                handler.OnInterstitialAdHide -= onClosed;
                handler.OnInterstitialAdShowFailed -= onClosed;
            }

            HideLoadingScreen();

            if (onDone != null)
            {
                onDone();
            }
        }
    }
}
