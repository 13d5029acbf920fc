/*
 * Serializable settings for menus defined once in a shared asset. CanvasSorting pushes its
 * override flag and sorting order onto a Canvas and ignores a null one. GlobalMenuInfo converts
 * implicitly into a MenuInfo, which is how GlobalMenuData turns an entry into a menu that
 * MenuManager can drive.
 */
using System;
using UnityEngine;

namespace WelbeVel.UI
{
    [Serializable]
    public class CanvasSorting
    {
        public bool OverrideCanvasSorting;
        public int SortingOrder;

        public void SetCanvasSorting(Canvas canvas)
        {
            if (canvas != null)
            {
                canvas.overrideSorting = OverrideCanvasSorting;
                canvas.sortingOrder = SortingOrder;
            }
        }
    }
    [Serializable]
    public class GlobalMenuInfo
    {
        public string Id;
        public Transform MenuPrefab;
        public string[] ParentName;
        public bool IgnoreAnalyticsScreen;

        [Space]
        public float TimeScale = 1;

        [Space]
        public SiblingIndexInfo SiblingIndex;

        public CanvasSorting CanvasSorting;


        public static implicit operator MenuInfo(GlobalMenuInfo menuInfo)
        {
            // Name is set to the Id, MenuRect points at the prefab until CreateMenu swaps in the
            // instance, and ParentName is not copied.
            return new MenuInfo { Id = menuInfo.Id, Name = menuInfo.Id, MenuRect = menuInfo.MenuPrefab, TimeScale = menuInfo.TimeScale, SiblingIndex = menuInfo.SiblingIndex ,IgnoreAnalyticsScreen = menuInfo.IgnoreAnalyticsScreen, CanvasSorting = menuInfo.CanvasSorting};
        }
    }
}
