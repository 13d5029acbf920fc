using UnityEngine;

/// <summary>
/// The battle camera. It follows a ship (playerCar: set by the multiplayer arena, or the player
/// that registers through EventManager.RegisterPlayer) at Offset, turned by the ship's heading plus
/// the camera yaw, and looks at the ship. The compass sets the yaw (SetCameraYaw), the device tilt
/// turns it (UpdateXAcceleration) and the ship sets the distance (SetZoom). Every change of the
/// camera's world yaw is raised as CameraYawChanged, which the side that fires and the compass
/// follow. It also keeps the rotate-control scheme (ControlType) the settings pick.
/// </summary>
public class GameCamera : MonoBehaviour
{
    public Transform playerCar;

    public Vector3 Offset = new Vector3(0f, 60f, -120f);

    /// <summary>
    /// Degrees per second the camera turns at a tilt of 1.
    /// </summary>
    public float TiltSpeed = 90f;

    /// <summary>
    /// Yaw relative to the ship's heading: 0 looks along the bow, 90 over the starboard side.
    /// </summary>
    protected float yaw;
    protected float lastWorldYaw = -1f;

    void OnEnable()
    {
        EventManager.OnRegisterPlayer += SetTarget;
        EventManager.OnSetCameraYaw += SetYaw;
        EventManager.OnXAccelerationChanged += Tilt;
        EventManager.OnSetZoom += SetZoom;
        EventManager.OnRequestRotateControlSetup += GetRotateControl;
        EventManager.OnRotateControlSetupChanged += SetRotateControl;
    }

    void OnDisable()
    {
        EventManager.OnRegisterPlayer -= SetTarget;
        EventManager.OnSetCameraYaw -= SetYaw;
        EventManager.OnXAccelerationChanged -= Tilt;
        EventManager.OnSetZoom -= SetZoom;
        EventManager.OnRequestRotateControlSetup -= GetRotateControl;
        EventManager.OnRotateControlSetupChanged -= SetRotateControl;
    }

    void SetTarget(Transform target)
    {
        playerCar = target;
    }

    void SetYaw(float value)
    {
        yaw = value;
    }

    void Tilt(float x)
    {
        yaw += x * TiltSpeed * Time.deltaTime;
    }

    /// <summary>
    /// The zoom is the camera's distance from the ship; the direction of Offset is kept.
    /// </summary>
    void SetZoom(float zoom)
    {
        Offset = Offset.normalized * zoom;
    }

    void GetRotateControl(System.Action<int> callback)
    {
        callback(PlayerPrefs.GetInt("RotateControls", (int)ControlType.Touch));
    }

    void SetRotateControl(int controls)
    {
        PlayerPrefs.SetInt("RotateControls", controls);
    }

    void LateUpdate()
    {
        if (playerCar == null)
            return;

        Quaternion turn = playerCar.rotation * Quaternion.Euler(0f, yaw, 0f);
        transform.position = playerCar.position + turn * Offset;
        transform.LookAt(playerCar);

        float worldYaw = Mathf.Repeat(playerCar.eulerAngles.y + yaw, 360f);
        if (worldYaw != lastWorldYaw)
        {
            lastWorldYaw = worldYaw;
            EventManager.CameraYawChanged(worldYaw);
        }
    }
}
