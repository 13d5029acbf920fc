using UnityEngine;

/// <summary>
/// Movement predictions for the AI.
/// </summary>
public static class MovementMath
{
    /// <summary>
    /// Where target will be after time seconds at velocity, as a point local to target: its
    /// caller (AttackForward) places it with target.TransformPoint on every update, so the point
    /// moves and turns with the target. Without includeHeight the prediction stays at the
    /// target's current height.
    /// </summary>
    public static Vector3 PredictedLocation(Transform target, Vector3 velocity, float time, bool includeHeight)
    {
        Vector3 predicted = target.position + velocity * time;
        if (!includeHeight)
        {
            predicted.y = target.position.y;
        }

        return target.InverseTransformPoint(predicted);
    }
}
