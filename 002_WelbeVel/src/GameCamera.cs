using UnityEngine;

/// <summary>
/// The battle camera of the multiplayer arena. It keeps the offset it had from the ship it follows
/// (playerCar) when that ship was first seen, and looks at the ship.
/// </summary>
public class GameCamera : MonoBehaviour
{
    public Transform playerCar;

    public Vector3 Offset = new Vector3(0f, 60f, -120f);

    void LateUpdate()
    {
        if (playerCar == null)
            return;

        transform.position = playerCar.position + playerCar.rotation * Offset;
        transform.LookAt(playerCar);
    }
}
