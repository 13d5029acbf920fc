// Stand-in for Unity's UnityEngine.UI.Shadow, Outline, GraphicRaycaster and CanvasScaler: components that hold their settings; nothing is drawn or hit-tested.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public partial class Shadow : UIBehaviour
    {
        public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
    }

    public partial class Outline : Shadow
    {
    }

    public partial class GraphicRaycaster : UIBehaviour
    {
    }

    public partial class CanvasScaler : UIBehaviour
    {
        public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
    }
}
