/*
 * Runs a tutorial as a sequence of Chapter pages. It starts at the first page on enable and
 * advances on TutorialManager.OnNextChapter. Showing a page turns on its UI and world helpers,
 * applies its time scale, switches named GUI elements and invokes OnActivate, optionally after the
 * page's delay. Skippable pages claim escape through EscapeHandler, and pressing escape jumps past
 * the run of consecutive skippable pages, showing the Reset chapter. After the last page,
 * OnComplete runs, or the tutorial marks itself inactive. While active, it sets
 * AnalyticsManager.IsTutorial and answers EventManager's active-tutorial queries.
 */
using DG.Tweening;
using System;
using UnityEngine;
using WelbeVel.Analytics;
using WelbeVel.UI;

namespace WelbeVel.Tutorial
{
    /// <summary>
    /// Add this script and the fingers to the tutorial gameobject. 
    /// Assign the chapters on the inspector and add an event to the tutorial manager to enable this object.
    /// </summary>
    public class TutorialChapter : MonoBehaviour
    {
        public bool TutorialIsActive { get; private set; }

        public bool CanPressEscapeToPause = true;

        public bool CompleteMissionOnChapterComplete;

        public Chapter[] chapters;

        /// <summary>
        /// The Reset chapter is shown whenever pages are skipped, through Skip or escape.
        /// </summary>
        [Header("When chapter get skipped this function is called")]
        public Chapter Reset;

        public Action OnComplete;

        /// <summary>
        /// -1 means no page is shown yet; a value equal to chapters.Length means every page is
        /// done.
        /// </summary>
        private int curIndex = -1;
        /// <summary>
        /// The last time scale applied; Time.timeScale is written only when a page asks for a
        /// different value.
        /// </summary>
        private float curTimeScale = -1;

        /// <summary>
        /// Keeps Register and UnRegister on the escape stack paired, so neither is sent twice in a
        /// row.
        /// </summary>
        private bool registered;

        /// <summary>
        /// Pending delayed page, if any.
        /// </summary>
        private Tween delayedPage;

        private void OnEnable()
        {
            // The handler invokes the query's callback, which answers yes while this tutorial is
            // enabled.
            EventManager.OnIsAnyTutorialActive += EventManager_OnIsAnyTutorialActive;
            EventManager.TutorialBecameActive();

            // Reset so that enabling the object again restarts from the first page.
            curIndex = -1;
            NextPage();

            TutorialManager.OnNextChapter += NextPage;

            AnalyticsManager.IsTutorial = true;
            TutorialIsActive = true;

            // With pausing by escape turned off, the tutorial holds escape for its whole run,
            // including non-skippable pages.
            if (!CanPressEscapeToPause)
            {
                RegisterEscape();
            }
        }

        private void SetInactive()
        {
            // The handler is unsubscribed only while active, so completion followed by OnDisable
            // doesn't remove it twice.
            if (TutorialIsActive)
            {
                EventManager.OnIsAnyTutorialActive -= EventManager_OnIsAnyTutorialActive;
            }

            AnalyticsManager.IsTutorial = false;
            TutorialIsActive = false;
        }

        private void EventManager_OnIsAnyTutorialActive(Action callback)
        {
            callback();
        }

        public void Skip()
        {
            SetPage(false);
            SetPage(Reset, true);
            // Disabling runs OnDisable, which cancels any delayed page and releases escape.
            gameObject.SetActive(false);
        }

        private void OnDisable()
        {
            TutorialManager.OnNextChapter -= NextPage;

            // This cancels a page still waiting on its delay, so it can't appear after the
            // tutorial is gone.
            delayedPage?.Kill();
            delayedPage = null;

            SetInactive();

            UnRegisterEscape();
        }

        public void NextPage()
        {
            // Nothing is hidden on the first call, because no page is showing yet.
            if (curIndex >= 0)
            {
                SetPage(false);
            }
            
            curIndex++;

            if (curIndex < chapters.Length)
            {
                if (chapters[curIndex].Delay == 0)
                {
                    SetPage(true);
                }
                else
                {
                    // Runs the parameterless SetPage after the delay; it is stored so OnDisable
                    // can cancel it.
                    delayedPage = DOVirtual.DelayedCall(chapters[curIndex].Delay, SetPage);
                }
            }
            else
            {
                if (OnComplete != null)
                {
                    OnComplete();
                }
                else
                {
                    SetInactive();
                }

                if (CompleteMissionOnChapterComplete)
                {
                    // One second after the last page, the victory animation plays and then opens
                    // the mission-complete menu.
                    DOVirtual.DelayedCall(1, () => EventManager.ShowVictoryAnimation(() => MenuManager.Instance.OpenMenu(PlayerData.MissionCompleteMenu, true, true)));
                }
            }
        }

        public void OnEscape()
        {
            if (curIndex >= chapters.Length)
            {
                return;
            }

            // On a non-skippable page, escape is released to the pause menu only when pausing is
            // allowed; otherwise the tutorial keeps it.
            if (curIndex < chapters.Length && !chapters[curIndex].Skippable)
            {
                if (CanPressEscapeToPause)
                {
                    UnRegisterEscape();
                }

                return;
            }
            
            SetPage(false);
            SetPage(Reset, true);

            UnRegisterEscape();

            // This walks past the consecutive skippable pages, applying each one's GUI switches
            // without showing its helpers. For pages [skippable, skippable, normal] at index 0, it
            // stops at index 2 and shows that page. If every remaining page is skippable, the
            // index reaches chapters.Length and the tutorial completes.
            Chapter c = chapters[curIndex];
            while(curIndex < chapters.Length && c.Skippable)
            {
                curIndex++;
                if (curIndex != chapters.Length)
                {
                    c = chapters[curIndex];
                    ToggleUI(c);
                }
            }
            if (curIndex == chapters.Length)
            {
                if (OnComplete != null)
                {
                    OnComplete();
                }
                else
                {
                    SetInactive();
                }
            }
            else
            {
                SetPage(true);
            }
        }

        private void SetPage()
        {
           SetPage(true);
        }

        private void SetPage(bool state)
        {
            // Guards a delayed or repeated call that comes after the last page.
            if (curIndex >= chapters.Length) return;

            SetPage(chapters[curIndex], state);
        }

        private void SetPage(Chapter curChapter, bool state)
        {
            GameObject uiHelper = curChapter.UIHelper;
            GameObject worldHelper = curChapter.WorldHelper;

            if (uiHelper != null)
            {
                uiHelper.SetActive(state);
            }

            if (worldHelper != null)
            {
                worldHelper.SetActive(state);
            }

            // Only skippable pages change escape ownership; hiding one keeps escape held when
            // pausing by escape is turned off.
            if (curChapter.Skippable)
            {
                if (state)
                {
                    RegisterEscape();
                }
                else if(CanPressEscapeToPause)
                {
                    UnRegisterEscape();
                }
            }

            if (!state)
            {
                return;
            }

            if(curTimeScale != curChapter.TimeScale)
            {
                curTimeScale = curChapter.TimeScale;
                Time.timeScale = curTimeScale;
            }

            ToggleUI(curChapter);

            curChapter.OnActivate?.Invoke();
        }

        private void ToggleUI(Chapter curChapter)
        {
            if (curChapter == null)
            {
                return;
            }
             
            // Turn-offs are sent before turn-ons, and both steps are skipped when no
            // GUIInputController exists.
            int amount = curChapter.TurnOffByName.Length;
            if (amount > 0 && GUIInputController.Instance != null)
            {
                for (int i = 0; i < amount; i++)
                {
                    GUIInputController.Instance.TurnOffByName(curChapter.TurnOffByName[i]);
                }
            }

            amount = curChapter.TurnOnByName.Length;
            if (amount > 0 && GUIInputController.Instance != null)
            {
                for (int i = 0; i < amount; i++)
                {
                    GUIInputController.Instance.TurnOnByName(curChapter.TurnOnByName[i]);
                }
            }
        }

        private void RegisterEscape()
        {
            if (registered)
            {
                return;
            }
            EscapeHandler.Instance.Register(EscapeStackEnum.TUTORIAL, OnEscape);
            registered = true;

        }

        private void UnRegisterEscape()
        {
            if (!registered)
            {
                return;
            }
            EscapeHandler.Instance.UnRegister(EscapeStackEnum.TUTORIAL, false);
            registered = false;
        }
    }
}
