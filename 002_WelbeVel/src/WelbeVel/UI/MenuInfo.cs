/*
 * Holds the serialized setup of one menu and drives its open, close and disable transitions
 * through SetMenuState. That method hands this object to the IMenuInfo components on MenuRect.
 * With no effects registered, it switches the object's active state at once and reports completion
 * straight away. Otherwise it keeps the object active, starts each effect, and marks
 * IsPlayingEffect while any effect asks to be waited for. EffectFinish then raises OnEffectFinish
 * once nothing is still waiting.
 */
using System.Collections.Generic;
using UnityEngine;

namespace WelbeVel.UI
{
    [System.Serializable]
    public class MenuInfo
    {
        public string Id;
        public string Name;
        public Transform MenuRect;
        public bool InitializeMenu;

        public MenuInfo()
        {

        }

        public bool IgnoreAnalyticsScreen;
        /// <summary>
        /// Assigned only at the end of SetMenuState, after all callbacks have run, so handlers
        /// invoked during a transition still read the previous state.
        /// </summary>
        public MenuState MenuState { get; protected set; }
        [Space]
        public SiblingIndexInfo SiblingIndex;
        public CanvasSorting CanvasSorting;
        [Space]
        public UnityEngine.Events.UnityEvent MenuOpen;
        public UnityEngine.Events.UnityEvent MenuDisable;
        public UnityEngine.Events.UnityEvent MenuClosed;
        [Space]
        public float TimeScale = 1f;
        protected List<EffectsInfo> effects = new List<EffectsInfo>();
        public bool IsPlayingEffect { get; protected set; }
        public bool IgnoreDisableAwake { get; set; }
        /// <summary>
        /// Raised with this menu when a transition completes: synchronously inside SetMenuState
        /// when there are no effects, otherwise from EffectFinish.
        /// </summary>
        public System.Action<MenuInfo> OnEffectFinish;

        public void AddEffect(IMenuEffect effect)
        {
            // Adding the same effect twice is ignored, so its finish handler is subscribed only
            // once.
            if (effects.Find(e => e.Effect == effect) == null)
            {
                effect.OnEffectFinish += EffectFinish;

                var info = new EffectsInfo();
                info.Effect = effect;
                effects.Add(info);
            }
        }

        public void RemoveEffect(IMenuEffect effect)
        {
            // Unsubscribes before the lookup, so the handler is detached even if the effect was
            // never listed; removing an unattached handler does nothing.
            effect.OnEffectFinish -= EffectFinish;
            var index = effects.FindIndex(e => e.Effect == effect);
            if (index != -1)
            {
                effects.RemoveAt(index);
            }
        }

        public void SetMenuState(MenuState state, MenuManager menuManager)
        {
            if (MenuRect != null)
            {
                // Done first so IMenuInfo components already see this MenuInfo when their
                // MenuOpen, MenuClose or MenuDisable runs.
                MenuUtilitys.SetMenuInfo(MenuRect, this);
            }

            if (effects.Count == 0)
            {
                if (MenuRect != null)
                {
                    // Without effects only Open leaves the object active; Close and Disable hide
                    // it before their callbacks run.
                    MenuRect.gameObject.SetActive(state == MenuState.Open);
                }

                switch (state)
                {
                    case MenuState.Open:
                        if (MenuRect != null)
                        {
                            MenuUtilitys.InterfaceFunctionCall<IMenuOpen>(MenuRect, "MenuOpen");
                        }
                        InvokeMenuState(MenuOpen);
                        SiblingIndex.SetSibling(MenuRect);
                        if (menuManager != null)
                        {
                            CanvasSorting.SetCanvasSorting(menuManager.Canvas);
                        }
                        break;
                    case MenuState.Close:
                        if (MenuRect != null)
                        {
                            MenuUtilitys.InterfaceFunctionCall<IMenuClose>(MenuRect, "MenuClose");
                        }
                        InvokeMenuState(MenuClosed);
                        break;
                    case MenuState.Disable:
                        if (MenuRect != null)
                        {
                            MenuUtilitys.InterfaceFunctionCall<IMenuDisable>(MenuRect, "MenuDisable");
                        }
                        InvokeMenuState(MenuDisable);
                        break;
                }
                // Nothing to wait for, so completion is reported here, while MenuState still holds
                // the old value.
                IsPlayingEffect = false;
                EffectFinishCallback();
            }
            else
            {
                // Kept active whatever the target state so the effects can play; this method does
                // not deactivate it afterwards.
                MenuRect.gameObject.SetActive(true);
                //  Inicializa todos os efeitos
                var waitForEffectFinish = false;
                foreach (var effectInfo in effects)
                {
                    if (effectInfo == null) continue;

                    switch (state)
                    {

                        case MenuState.Open:
                            effectInfo.Effect.MenuOpen();
                            break;
                        case MenuState.Close:
                            effectInfo.Effect.MenuClose();
                            break;
                        case MenuState.Disable:
                            effectInfo.Effect.MenuDisable();
                            break;
                    }
                    // The wait flag is read after the effect has been started, so the effect can
                    // decide during its call whether it must be awaited.
                    effectInfo.WaitForEffectFinish = effectInfo.Effect.WaitforEffectToFinish;
                    if (effectInfo.WaitForEffectFinish)
                        waitForEffectFinish = true;
                }

                switch (state)
                {
                    case MenuState.Open:
                        MenuUtilitys.InterfaceFunctionCall<IMenuOpen>(MenuRect, "MenuOpen");
                        InvokeMenuState(MenuOpen);
                        SiblingIndex.SetSibling(MenuRect);
                        break;
                    case MenuState.Close:
                        MenuUtilitys.InterfaceFunctionCall<IMenuClose>(MenuRect, "MenuClose");
                        InvokeMenuState(MenuClosed);
                        break;
                    case MenuState.Disable:
                        MenuUtilitys.InterfaceFunctionCall<IMenuDisable>(MenuRect, "MenuDisable");
                        InvokeMenuState(MenuDisable);
                        break;
                }

                // True when at least one effect asked to be awaited; with two effects whose flags
                // are false and true, it stays true until EffectFinish finds no entry waiting.
                IsPlayingEffect = effects.Count == 0 || !waitForEffectFinish ? false : true;
            }
            this.MenuState = state;
        }

        /// <summary>
        /// Refreshes the finishing effect's flag while scanning entries in list order and returns
        /// at the first entry still waiting; only when none waits does it clear IsPlayingEffect and
        /// raise OnEffectFinish.
        /// </summary>
        protected void EffectFinish(IMenuEffect effect)
        {
            foreach (var effectInfo in effects)
            {
                if (effectInfo.Effect == effect)
                {
                    effectInfo.WaitForEffectFinish = effect.WaitforEffectToFinish;
                }

                if (effectInfo.WaitForEffectFinish) return;
            }
            IsPlayingEffect = false;
            EffectFinishCallback();
        }

        protected void InvokeMenuState(UnityEngine.Events.UnityEvent unityEvent)
        {
            if (unityEvent != null)
                unityEvent.Invoke();
        }

        protected void EffectFinishCallback()
        {
            if (OnEffectFinish != null)
                OnEffectFinish.Invoke(this);
        }

        protected class EffectsInfo
        {
            public IMenuEffect Effect;
            public bool WaitForEffectFinish;
        }

    }
}
