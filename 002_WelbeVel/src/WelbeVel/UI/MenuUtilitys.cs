/*
 * Extension helpers that show or hide a menu object and notify its components, plus position
 * accessors chosen by coordinate type. Each Transform overload of SetMenuActive ignores a null
 * transform and calls its GameObject counterpart. Those counterparts toggle SetActive and, through
 * InterfaceFunctionCall, call MenuOpen, MenuClose or MenuDisable on components implementing the
 * matching interface. Opening activates before notifying; closing notifies before deactivating.
 */
using UnityEngine;
using System.Reflection;

namespace WelbeVel.UI
{
    public static class MenuUtilitys
    {
        public static void SetMenuActive(this Transform trans, ActiveState state)
        {
            if (trans == null)
                return;
            SetMenuActive(trans.gameObject, state);
        }

        public static void SetMenuActive(this GameObject obj, ActiveState state)
        {
            // The enum's default value means leave unchanged; Enable shows the object and any
            // other value hides it.
            if (state != default(ActiveState))
            {
                SetMenuActive(obj, state == ActiveState.Enable ? true : false);
            }
        }

        public static void SetMenuActive(this Transform trans, bool value, bool ignoreActiveSelf = false)
        {
            if (trans == null)
                return;
            SetMenuActive(trans.gameObject, value, ignoreActiveSelf);
        }

        public static void SetMenuActive(this GameObject obj, bool value, bool ignoreActiveSelf = false)
        {
            // Without ignoreActiveSelf, a call that would not change activeSelf returns early, so
            // open and close callbacks are not repeated; ignoreActiveSelf forces them.
            if (obj == null || (!ignoreActiveSelf && obj.activeSelf == value))
                return;

            if (value)
            {
                // Activated first so MenuOpen runs on an active object.
                obj.SetActive(true);
                InterfaceFunctionCall<IMenuOpen>(obj.transform, "MenuOpen");
            }
            else
            {
                // Notified while still active, then hidden.
                InterfaceFunctionCall<IMenuClose>(obj.transform, "MenuClose");
                obj.SetActive(false);
            }
        }
        public static void SetMenuActive(this Transform trans, MenuState state)
        {
            if (trans == null)
                return;
            SetMenuActive(trans.gameObject, state);
        }

        public static void SetMenuActive(this GameObject obj, MenuState state)
        {
            if (obj == null) return;

            switch (state)
            {
                case MenuState.Open:
                    obj.SetActive(true);
                    InterfaceFunctionCall<IMenuOpen>(obj.transform, "MenuOpen");
                    break;
                case MenuState.Close:
                    InterfaceFunctionCall<IMenuClose>(obj.transform, "MenuClose");
                    obj.SetActive(false);
                    break;
                // Disable hides the object like Close but sends MenuDisable instead.
                case MenuState.Disable:
                    InterfaceFunctionCall<IMenuDisable>(obj.transform, "MenuDisable");
                    obj.SetActive(false);
                    break;
            }
        }

        /// <summary>
        /// Sends only the notification for a state, without touching the active flag.
        /// </summary>
        public static void InterfaceFunctionCall(Transform transform, MenuState state)
        {
            switch (state)
            {
                case MenuState.Open:
                    InterfaceFunctionCall<IMenuOpen>(transform, "MenuOpen");
                    break;
                case MenuState.Close:
                    InterfaceFunctionCall<IMenuClose>(transform, "MenuClose");
                    break;
                case MenuState.Disable:
                    InterfaceFunctionCall<IMenuDisable>(transform, "MenuDisable");
                    break;
            }
        }
        /// <summary>
        /// Looks up a public method named methodName on the interface type T by reflection and
        /// invokes it on every T component on this transform only, not on its children. paratmeters
        /// goes straight to MethodInfo.Invoke, so null suits parameterless methods, and an unknown
        /// name makes the call do nothing.
        /// </summary>
        public static void InterfaceFunctionCall<T>(Transform transform, string methodName, object[] paratmeters = null) where T : class
        {
            var behaviros = transform.GetComponents<T>();
            if (behaviros == null)
                return;
            var method = typeof(T).GetMethod(methodName);
            if (method == null)
                return;
            foreach (var behavior in behaviros)
            {
                if (behavior == null)
                    continue;
                method.Invoke(behavior, paratmeters);
            }
        }
        /// <summary>
        /// Gives every IMenuInfo component on this transform the same MenuInfo reference.
        /// </summary>
        public static void SetMenuInfo(Transform transform, MenuInfo value)
        {
            var behaviros = transform.GetComponents<IMenuInfo>();
            if (behaviros == null)
                return;

            foreach (var behavior in behaviros)
            {
                if (behavior == null)
                    continue;
                behavior.MenuInfo = value;
            }
        }

        /// <summary>
        /// Get the transform position (type)
        /// </summary>
        public static Vector3 GetPosition(this Transform trans, CoordinatePositionsType coordinateType)
        {
            // AnchorPos3D falls back to localPosition when the transform is not a RectTransform;
            // an unlisted type also returns localPosition.
            switch (coordinateType)
            {
                case CoordinatePositionsType.AnchorPos3D:
                    RectTransform rect = trans as RectTransform;
                    return rect != null ? rect.anchoredPosition3D : trans.localPosition;
                case CoordinatePositionsType.LocalPosition:
                    return trans.localPosition;
                case CoordinatePositionsType.WorldPosition:
                    return trans.position;
            }
            return trans.localPosition;
        }

        /// <summary>
        /// Method to set transform position (type)
        /// </summary>
        public static void SetPosition(this Transform trans, Vector3 pos, CoordinatePositionsType coordinateType)
        {
            // An unlisted coordinate type leaves the transform unchanged, whereas GetPosition
            // still returns localPosition for it.
            switch (coordinateType)
            {
                case CoordinatePositionsType.AnchorPos3D:
                    RectTransform rect = trans as RectTransform;
                    if (rect != null)
                        rect.anchoredPosition3D = pos;
                    else
                        trans.localPosition = pos;
                    break;
                case CoordinatePositionsType.LocalPosition:
                    trans.localPosition = pos;
                    break;
                case CoordinatePositionsType.WorldPosition:
                    trans.position = pos;
                    break;
            }
        }
    }
}
