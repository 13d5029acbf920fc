/*
 * Placeholder for one wave slot in the scroll track: holds its index and the button shown on it,
 * and exposes its RectTransform width and its local and world positions.
 */
using UnityEngine;

namespace WelbeVel.Endless
{
    public class WaveDummy : MonoBehaviour
    {
        public int CurrentIndex;
        public RectTransform Rect;
        public WaveButton Target;

        /// <summary>
        /// Cached from sizeDelta in OnEnable; Size reports this cache, not later direct changes to
        /// Rect.
        /// </summary>
        private Vector2 size;

        private void OnEnable()
        {
            size = Rect.sizeDelta;
        }

        public float Size
        {
            get { return size.x; }
            // Writes back the whole cached vector, so the height also returns to the cached value.
            set
            {
                size.x = value;
                Rect.sizeDelta = size;
            }
        }

        public float PosX
        {
            get
            {
                return Rect.localPosition.x;
            }
        }

        public Vector2 Pos
        {
            get
            {
                return Rect.localPosition;
            }
        }

        public Vector2 WorldPos
        {
            get
            {
                return Rect.position;
            }
        }
    }
}
