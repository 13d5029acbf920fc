/*
 * Answers point queries against an oriented box attached to the transform. The box is centred on
 * Center, taken in local space and converted to world space, and uses the transform's rotation and
 * localScale. Each method maps the world point into box space through the inverse of the same TRS
 * matrix.
 */
using UnityEngine;
namespace TelveVan.BoundsBox
{
    /// <summary>
    /// Bounds box.
    /// </summary>
    public class BoundsBox : MonoBehaviour
    {
        public Vector3 Center;
        public Vector3 Extents;

        /// <summary>
        /// the closest point to the bounds
        /// </summary>
        /// <returns>The closest point.</returns>
        /// <param name="point">Point.</param>
        public Vector3 ClosestPoint(Vector3 point)
        {
            Matrix4x4 matrix = Matrix4x4.TRS(transform.TransformPoint(Center), transform.rotation, transform.localScale);
            // Extents is treated as the full size of the box. Extents (2,2,2) gives a half size of
            // 1, so a local point (3,0,5) clamps to (1,0,1).
            Vector3 halfSize = Extents / 2f;

            Vector3 localPoint = matrix.inverse.MultiplyPoint3x4(point);

            localPoint.x = Mathf.Clamp(localPoint.x, -halfSize.x, halfSize.x);
            localPoint.y = Mathf.Clamp(localPoint.y, -halfSize.y, halfSize.y);
            localPoint.z = Mathf.Clamp(localPoint.z, -halfSize.z, halfSize.z);

            // The clamped point is mapped back to world space. A point already inside the box
            // comes back unchanged.
            return matrix.MultiplyPoint3x4(localPoint);
        }

        /// <summary>
        /// checks if the point is within the bounds box
        /// </summary>
        /// <param name="point"></param>
        public bool PointInBox(Vector3 point)
        {
            Matrix4x4 matrix = Matrix4x4.TRS(transform.TransformPoint(Center), transform.rotation, transform.localScale);
            Vector3 halfSize = Extents / 2f;

            Vector3 localPoint = matrix.inverse.MultiplyPoint3x4(point);

            return
                InRange(localPoint.x, -halfSize.x, halfSize.x) &&
                InRange(localPoint.y, -halfSize.y, halfSize.y) &&
                InRange(localPoint.z, -halfSize.z, halfSize.z);
        }

        protected bool InRange(float point, float min, float max)
        {
            // The comparison is strict, so a point lying exactly on a face counts as outside,
            // although ClosestPoint can return such face points.
            return (point > min && point < max);
        }
    }
}
