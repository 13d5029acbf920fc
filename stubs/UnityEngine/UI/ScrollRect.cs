// Stand-in for Unity's UnityEngine.UI.ScrollRect: moves its content by drags and by its velocity (slowing with inertia), works out the normalized position from the content and view rects, and raises onValueChanged when the position changes.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public partial class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Serializable]
        public partial class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        private const float DecelerationRate = 0.135f;

        private bool m_Dragging;

        public RectTransform content;

        public bool vertical = true;

        public ScrollRectEvent onValueChanged = new ScrollRectEvent();

        public Vector2 velocity { get; set; }

        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set
            {
                SetNormalized(value.x, 0);
                SetNormalized(value.y, 1);
            }
        }

        public float horizontalNormalizedPosition
        {
            get { return GetNormalized(0); }
            set { SetNormalized(value, 0); }
        }

        public float verticalNormalizedPosition
        {
            get { return GetNormalized(1); }
            set { SetNormalized(value, 1); }
        }

        private RectTransform ViewRect
        {
            get { return transform as RectTransform; }
        }

        /// <summary>
        /// The content's corners in the view's space: its lowest x/y and its size.
        /// </summary>
        private void ContentBounds(out Vector2 min, out Vector2 size)
        {
            Rect r = content.rect;
            Vector3[] corners =
            {
                content.TransformPoint(new Vector3(r.x, r.y, 0f)),
                content.TransformPoint(new Vector3(r.x, r.y + r.height, 0f)),
                content.TransformPoint(new Vector3(r.x + r.width, r.y + r.height, 0f)),
                content.TransformPoint(new Vector3(r.x + r.width, r.y, 0f))
            };
            min = new Vector2(float.MaxValue, float.MaxValue);
            Vector2 max = new Vector2(float.MinValue, float.MinValue);
            foreach (Vector3 c in corners)
            {
                Vector3 p = ViewRect.InverseTransformPoint(c);
                min = new Vector2(Math.Min(min.x, p.x), Math.Min(min.y, p.y));
                max = new Vector2(Math.Max(max.x, p.x), Math.Max(max.y, p.y));
            }
            size = max - min;
        }

        /// <summary>
        /// 0 when the content's low edge meets the view's low edge (left, or bottom), 1 at the
        /// other end; content no bigger than the view answers by which side sticks out.
        /// </summary>
        private float GetNormalized(int axis)
        {
            if (content == null || ViewRect == null)
            {
                return 0f;
            }
            ContentBounds(out Vector2 contentMin, out Vector2 contentSize);
            Rect view = ViewRect.rect;
            float hidden = Axis(contentSize, axis) - Axis(view.size, axis);
            float viewMin = Axis(view.position, axis);
            if (hidden <= 0f)
            {
                return viewMin > Axis(contentMin, axis) ? 1f : 0f;
            }
            return (viewMin - Axis(contentMin, axis)) / hidden;
        }

        private void SetNormalized(float value, int axis)
        {
            if (content == null || ViewRect == null)
            {
                return;
            }
            ContentBounds(out Vector2 contentMin, out Vector2 contentSize);
            Rect view = ViewRect.rect;
            float hidden = Axis(contentSize, axis) - Axis(view.size, axis);
            float wantedMin = Axis(view.position, axis) - value * hidden;
            MoveContent(axis, wantedMin - Axis(contentMin, axis));
        }

        private void MoveContent(int axis, float offset)
        {
            if (Mathf.Abs(offset) <= 0.001f)
            {
                return;
            }
            Vector2 before = normalizedPosition;
            content.anchoredPosition = Shift(content.anchoredPosition, axis, offset);
            velocity = Stop(velocity, axis);
            RaiseIfMoved(before);
        }

        private static float Axis(Vector2 v, int axis)
        {
            return axis == 0 ? v.x : v.y;
        }

        private static Vector2 Shift(Vector2 v, int axis, float offset)
        {
            return axis == 0 ? new Vector2(v.x + offset, v.y) : new Vector2(v.x, v.y + offset);
        }

        private static Vector2 Stop(Vector2 v, int axis)
        {
            return axis == 0 ? new Vector2(0f, v.y) : new Vector2(v.x, 0f);
        }

        private void RaiseIfMoved(Vector2 before)
        {
            Vector2 after = normalizedPosition;
            if (after != before)
            {
                onValueChanged.Invoke(after);
            }
        }

        /// <summary>
        /// Moves the content by the offset on the axes that scroll, keeping it within the view's
        /// reach (a normalized position between 0 and 1).
        /// </summary>
        private void Scroll(Vector2 offset)
        {
            if (content == null || ViewRect == null)
            {
                return;
            }
            Vector2 before = normalizedPosition;
            Vector2 position = content.anchoredPosition;
            position.x += offset.x;
            if (vertical)
            {
                position.y += offset.y;
            }
            content.anchoredPosition = position;
            for (int axis = 0; axis < 2; axis++)
            {
                float n = GetNormalized(axis);
                ContentBounds(out Vector2 contentMin, out Vector2 contentSize);
                float hidden = Axis(contentSize, axis) - Axis(ViewRect.rect.size, axis);
                float limit = hidden <= 0f ? 0f : Mathf.Clamp01(n);
                float wantedMin = Axis(ViewRect.rect.position, axis) - limit * Math.Max(hidden, 0f);
                float fix = wantedMin - Axis(contentMin, axis);
                if (Mathf.Abs(fix) > 0.001f)
                {
                    content.anchoredPosition = Shift(content.anchoredPosition, axis, fix);
                    velocity = Stop(velocity, axis);
                }
            }
            RaiseIfMoved(before);
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            m_Dragging = true;
            velocity = Vector2.zero;
        }

        /// <summary>
        /// The content follows the pointer's movement; the velocity is that movement per second.
        /// </summary>
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging)
            {
                return;
            }
            Vector2 delta = eventData.delta;
            if (!vertical)
            {
                delta.y = 0f;
            }
            Scroll(delta);
            float dt = Time.unscaledDeltaTime;
            velocity = dt > 0f ? delta / dt : Vector2.zero;
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            m_Dragging = false;
        }

        /// <summary>
        /// After a drag the content keeps moving with its velocity, which slows each second by
        /// the deceleration rate until it is under one unit per second.
        /// </summary>
        protected virtual void LateUpdate()
        {
            if (m_Dragging || velocity == Vector2.zero)
            {
                return;
            }
            float dt = Time.unscaledDeltaTime;
            Scroll(velocity * dt);
            Vector2 v = velocity * (float)Math.Pow(DecelerationRate, dt);
            if (v.magnitude < 1f)
            {
                v = Vector2.zero;
            }
            velocity = v;
        }
    }
}
