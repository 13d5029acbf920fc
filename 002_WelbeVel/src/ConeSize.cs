using UnityEngine;

/// <summary>
/// Marks the object that holds a ship's firing cones, so missions can find and hide them.
/// </summary>
public class ConeSize : MonoBehaviour
{
}
