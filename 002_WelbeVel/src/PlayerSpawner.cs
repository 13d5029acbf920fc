using UnityEngine;

/// <summary>
/// Marks the point where the player's ship is placed when a mission starts; missions take its
/// transform.
/// </summary>
public class PlayerSpawner : MonoBehaviour
{
}
