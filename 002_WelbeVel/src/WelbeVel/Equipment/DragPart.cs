using UnityEngine;
using UnityEngine.EventSystems;

namespace WelbeVel.Equipment
{
    /// <summary>
    /// The image that follows the pointer while a part is dragged out of a scroll list. Hidden when
    /// the drag ends.
    /// </summary>
    public partial class DragPart : MonoBehaviour
    {
        public bool IsDragging { get; protected set; }

        public virtual void BeginDrag(PointerEventData eventData)
        {
            IsDragging = true;
            Follow(eventData);
        }

        public virtual void Drag(PointerEventData eventData)
        {
            if (IsDragging)
                Follow(eventData);
        }

        public virtual void EndDrag(PointerEventData eventData)
        {
            IsDragging = false;
            gameObject.SetActive(false);
        }

        protected void Follow(PointerEventData eventData)
        {
            if (eventData != null)
                transform.position = new Vector3(eventData.position.x, eventData.position.y, transform.position.z);
        }
    }
}
