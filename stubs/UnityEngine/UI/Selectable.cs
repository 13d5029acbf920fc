// Stand-in for Unity's UnityEngine.UI.Selectable: the base of the controls, with their interactable flag.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public partial class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }
}
