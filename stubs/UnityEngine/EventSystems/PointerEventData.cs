// Stand-in for Unity's UnityEngine.EventSystems.BaseEventData and PointerEventData: the data of one pointer event, filled in by whoever sends it.
namespace UnityEngine.EventSystems
{
    public partial class BaseEventData
    {
    }

    public partial class PointerEventData : BaseEventData
    {
        /// <summary>
        /// Screen position of the pointer.
        /// </summary>
        public Vector2 position { get; set; }

        /// <summary>
        /// Movement of the pointer since the previous event.
        /// </summary>
        public Vector2 delta { get; set; }
    }
}
