/*
 * Slides a target RectTransform in or out with a DOTween tween in response to the open, close and
 * disable events of the menus listed in Menu. With DisableMenuActive set, the target slides to
 * EndPos and hides when one of those menus opens, then reappears and slides to StartPos when it
 * closes or is disabled; otherwise the pairing is reversed. Listeners are added in OnEnable and
 * removed in OnDisable. The starting position is set once MenuManager has finished Start.
 */
using System;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

namespace WelbeVel.UI
{
    public class UIEventSwitch : MonoBehaviour
    {
        #region Public params
        /// <summary>
        /// Matched against MenuInfo.Id in MenuManager.Instance.Menus when the component is enabled;
        /// menus added to that list later are not hooked.
        /// </summary>
        [MenuName]public string[] Menu;

        /// <summary>
        /// Chooses which menu events hide the target and which show it.
        /// </summary>
        public bool DisableMenuActive;

        public RectTransform Target;
        public float DurationPos = 1f;
        public Vector3 StartPos;
        public Vector3 EndPos;
        public Ease EasePos;
        public float Delay;
        #endregion

        #region protected
        /// <summary>
        /// The running tween, killed before a new one starts so two tweens never drive the position
        /// at once.
        /// </summary>
        protected Tween _tweenPos;
        #endregion

        #region MonoBehaviour
        protected virtual void OnEnable()
        {
            foreach (MenuInfo menuInfo in MenuManager.Instance.Menus)
            {
                if (Menu.Contains(menuInfo.Id))
                {
                    if (DisableMenuActive)
                    {
                        menuInfo.MenuOpen.AddListener(OpenMenu);
                        menuInfo.MenuClosed.AddListener(CloseMenu);
                        menuInfo.MenuDisable.AddListener(CloseMenu);
                    }
                    else
                    {
                        menuInfo.MenuOpen.AddListener(CloseMenu);
                        menuInfo.MenuClosed.AddListener(OpenMenu);
                        menuInfo.MenuDisable.AddListener(OpenMenu);
                    }
                }
            }
            // Deferred so CurrentMenu already reflects the startup menu opened in
            // MenuManager.Start.
            MenuManager.Instance.WaitForInitialise(Initialise);
        }

        protected void Initialise()
        {
            // The remaining case, DisableMenuActive set with no listed menu on top, leaves the
            // target as it is.
            if (MenuManager.Instance.CurrentMenu != null && Menu.Contains(MenuManager.Instance.CurrentMenu.Id) && DisableMenuActive)
            {
                Target.gameObject.SetActive(true);
                Target.anchoredPosition3D = StartPos;
            }
            else
            {
                if (!DisableMenuActive)
                {
                    Target.gameObject.SetActive(false);
                    Target.anchoredPosition3D = EndPos;
                }
            }

        }


        /// <summary>
        /// Must see the same DisableMenuActive value as OnEnable, because RemoveListener removes
        /// only the exact pairing that was added.
        /// </summary>
        protected virtual void OnDisable()
        {
            foreach (MenuInfo menuInfo in MenuManager.Instance.Menus)
            {
                if (Menu.Contains(menuInfo.Id))
                {
                    if (DisableMenuActive)
                    {
                        menuInfo.MenuOpen.RemoveListener(OpenMenu);
                        menuInfo.MenuClosed.RemoveListener(CloseMenu);
                        menuInfo.MenuDisable.RemoveListener(CloseMenu);
                    }
                    else
                    {
                        menuInfo.MenuOpen.RemoveListener(CloseMenu);
                        menuInfo.MenuClosed.RemoveListener(OpenMenu);
                        menuInfo.MenuDisable.RemoveListener(OpenMenu);
                    }
                }
            }
        }
        #endregion

        #region Methodes
        protected virtual void OpenMenu()
        {
            if (_tweenPos != null)
            {
                _tweenPos.Kill();
            }
            
            // SetUpdate(true) runs the tween on unscaled time, so it still plays when a menu has
            // changed Time.timeScale; the target is hidden only once the slide completes.
            _tweenPos = Target.DOAnchorPos3D(EndPos, DurationPos).SetEase(EasePos).SetUpdate(true).SetDelay(Delay).OnComplete(() =>
            {
                Target.gameObject.SetActive(false);
            });
        }

        protected virtual void CloseMenu()
        {
            if (_tweenPos != null)
            {
                _tweenPos.Kill();
            }
            
            // Activated when the tween starts, after any Delay, so the target is visible for the
            // whole slide.
            _tweenPos = Target.DOAnchorPos3D(StartPos, DurationPos).SetEase(EasePos).SetUpdate(true).SetDelay(Delay).OnStart(() =>
            {
                Target.gameObject.SetActive(true);
            });
        }


        #endregion
    }
}
