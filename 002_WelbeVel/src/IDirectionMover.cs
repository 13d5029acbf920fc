using UnityEngine;

/// <summary>
/// Something that moves itself along a direction, pulled by gravity, at a speed.
/// </summary>
public interface IDirectionMover
{
    Vector3 Direction { get; set; }
    Vector3 Gravity { get; set; }
    float Speed { get; set; }
}
