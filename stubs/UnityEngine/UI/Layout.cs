// Stand-in for Unity's UnityEngine.UI layout components (LayoutGroup, VerticalLayoutGroup, ContentSizeFitter, LayoutElement, LayoutRebuilder): they hold their settings; no layout is computed, so the rebuild calls change nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract partial class LayoutGroup : UIBehaviour
    {
        public virtual void CalculateLayoutInputVertical()
        {
        }

        public virtual void SetLayoutVertical()
        {
        }
    }

    public abstract partial class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
    }

    public partial class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    [RequireComponent(typeof(RectTransform))]
    public partial class ContentSizeFitter : UIBehaviour
    {
        public virtual void SetLayoutHorizontal()
        {
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public partial class LayoutElement : UIBehaviour
    {
        public virtual float minWidth { get; set; } = -1f;

        public virtual float minHeight { get; set; } = -1f;
    }

    public partial class LayoutRebuilder
    {
        /// <summary>
        /// Empty in this stub, unlike Unity, which recomputes the layout under layoutRoot at once;
        /// sizes and positions stay as set.
        /// </summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
        }

        public static void MarkLayoutForRebuild(RectTransform rect)
        {
        }
    }
}
