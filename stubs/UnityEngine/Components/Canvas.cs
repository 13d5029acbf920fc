// Stand-in for Unity's UnityEngine.Canvas and CanvasGroup: components that hold their sorting and group settings; nothing is laid out or drawn.
namespace UnityEngine
{
    public partial class Canvas : Behaviour
    {
        public int sortingOrder { get; set; }
        public bool overrideSorting { get; set; }

        /// <summary>Nothing to update: there is no canvas layout.</summary>
        public static void ForceUpdateCanvases()
        {
        }
    }

    public partial class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }
}
