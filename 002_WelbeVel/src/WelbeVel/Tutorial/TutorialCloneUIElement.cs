/*
 * On enable, finds a named UI transform through the GUI input controller, optionally clones it
 * under this object, and reparents and activates the helper elements onto it. The chosen transform
 * is cached, so later enables only reattach the helpers. Disabling hides the helpers again.
 */
using UnityEngine;
using UnityEngine.UI;
namespace WelbeVel.Tutorial
{
    public class TutorialCloneUIElement : MonoBehaviour
    {

        public string UIName;
        public ParentUIInfo[] ParentUI;
        public bool CloneUI = true;
        public bool DisableRaycast = true;
        protected Transform _currentUI;
        protected virtual void OnEnable()
        {
            // Once a target is cached it is reused, so re-enabling never makes a second clone.
            if (_currentUI != null)
            {
                SetParentUI(_currentUI);
                return;
            }
            var ui = GUIInputController.Instance.FindByName(UIName);
            // Nothing is cached on a failed lookup, so the search repeats on the next enable.
            if (ui == null)
                return;

            var cloneUI = ui;
            if (CloneUI)
            {
                cloneUI = Instantiate(ui, transform);
                // Copying the world position keeps the clone over the original even though it is
                // parented here.
                cloneUI.position = ui.position;
            }

            SetParentUI(cloneUI);

            // When CloneUI is false, this turns raycasts off on the original element itself.
            if (DisableRaycast)
                DisableRaycastTarget(cloneUI);

            _currentUI = cloneUI;
        }
        /// <summary>
        /// Helpers are hidden but stay parented to the target.
        /// </summary>
        protected virtual void OnDisable()
        {
            foreach (var ui in ParentUI)
            {
                if (ui.UI != null)
                    ui.UI.gameObject.SetActive(false);
            }
        }

        protected void SetParentUI(Transform cloneUI)
        {
            if (cloneUI == null)
                return;

            foreach (var pui in ParentUI)
            {
                if (pui == null || pui.UI == null)
                    continue;
                pui.UI.gameObject.SetActive(true);
                // With None, the parent stays unchanged and the helper is only activated and
                // optionally rescaled.
                switch (pui.OffsetType)
                {
                    case OffsetType.Local:
                        pui.UI.SetParent(cloneUI);
                        pui.UI.anchoredPosition3D = pui.LocalOffset;
                        break;
                    case OffsetType.WorldPositionStays:
                        pui.UI.SetParent(cloneUI, true);
                        break;
                }

                if (pui.ResetLocalScale)
                    pui.UI.localScale = pui.LocalScale;
            }
        }

        protected void DisableRaycastTarget(Transform trans)
        {
            if (trans == null)
                return;
            var graphic = trans.GetComponent<Graphic>();
            if (graphic != null)
                graphic.raycastTarget = false;

            // Each child is cleared here and again by the recursive call, so the whole subtree
            // ends with raycasts off.
            foreach (var child in trans)
            {
                var childTrans = (Transform)child;
                var childGraphic = childTrans.GetComponent<Graphic>();
                if (childGraphic != null)
                    childGraphic.raycastTarget = false;

                DisableRaycastTarget(childTrans);
            }
        }

        public enum OffsetType
        {
            None, Local, WorldPositionStays
        }

        [System.Serializable]
        public class ParentUIInfo
        {
            public RectTransform UI;
            [Space]
            public OffsetType OffsetType;
            public Vector3 LocalOffset;
            [Space]
            public bool ResetLocalScale;
            public Vector3 LocalScale = Vector3.one;
        }
    }




}
