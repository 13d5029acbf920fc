using DaldeRio.Networking;
using GameSparks.Core;
using GameSparks.RT;
using UnityEngine;

/// <summary>
/// A player ship whose pose is shared through the battle server. The master (the client that
/// controls the ship) sends its pose every SendInterval seconds; the server relays it as sync data
/// holding the x position at index 5, the z position at 6 and the yaw at 7. Other clients move
/// their copy toward the last pose received; the master takes the server's pose when it has
/// drifted more than CorrectionDistance from it.
/// </summary>
public class NetworkSyncTransform : PlayerController
{
    [Header("Sync")]
    public float SendInterval = 0.1f;
    public float InterpolationSpeed = 10f;
    public float CorrectionDistance = 5f;

    /// <summary>
    /// The speed the ship sails at; the "Speed" of the server's stats replaces it.
    /// </summary>
    protected float baseSpeed;

    /// <summary>
    /// The ship's stats from the server.
    /// </summary>
    protected GSData _stats;

    protected float _curSteeringInput;
    protected byte _curSailState;

    private string syncId;
    private bool isSyncMaster;
    private float lastSendTime;
    private bool hasTarget;
    private Vector3 targetPosition;
    private float targetYaw;

    protected override void Awake()
    {
        base.Awake();
        baseSpeed = Speed;
        // The ship navigates in FixedUpdate, with the physics, not in the Update of Ship.
        disableInput = false;
    }

    /// <summary>
    /// Starts listening to sync data sent under id.
    /// </summary>
    public void Initialize(string id)
    {
        StopListening();
        syncId = id;
        if (!string.IsNullOrEmpty(syncId))
            MessageHandler.SubscribeToPlayerMessages(MessageConstants.SYNCTRANSFORM, syncId, OnSync);
    }

    public virtual void SetAsMaster()
    {
        isSyncMaster = true;
    }

    protected virtual void SetShipStats()
    {
        if (_stats != null)
            baseSpeed = _stats.GetFloat("Speed") ?? baseSpeed;
    }

    /// <summary>
    /// Sync data for this ship. A copy moves toward the pose; the master is corrected.
    /// </summary>
    public virtual void OnSync(RTData data)
    {
        if (isSyncMaster)
        {
            CorrectMasterShip(data);
            return;
        }

        if (!ReadPose(data, out targetPosition, out targetYaw))
            return;
        hasTarget = true;
    }

    /// <summary>
    /// Moves the master ship to the server's pose when it has drifted too far from it.
    /// </summary>
    protected void CorrectMasterShip(RTData data)
    {
        Vector3 position;
        float yaw;
        if (!ReadPose(data, out position, out yaw))
            return;

        Vector3 flat = new Vector3(_transform.position.x, position.y, _transform.position.z);
        if (Vector3.Distance(flat, position) > CorrectionDistance)
        {
            _transform.position = new Vector3(position.x, _transform.position.y, position.z);
            _transform.localEulerAngles = new Vector3(_transform.localEulerAngles.x, yaw, _transform.localEulerAngles.z);
        }
    }

    private static bool ReadPose(RTData data, out Vector3 position, out float yaw)
    {
        float? x = data.GetFloat(5);
        float? z = data.GetFloat(6);
        float? rotY = data.GetFloat(7);
        position = new Vector3(x ?? 0f, 0f, z ?? 0f);
        yaw = rotY ?? 0f;
        return x.HasValue && z.HasValue && rotY.HasValue;
    }

    /// <summary>
    /// Applies the steering and the sail state (nonzero is sails down, full throttle).
    /// </summary>
    protected virtual void UpdateSailsAndSteering(float steeringInput, byte sailsState)
    {
        steerInput = steeringInput;
        _curSteeringInput = steeringInput;
        _curSailState = sailsState;
        throttleInput = sailsState != 0 ? 1f : 0f;
    }

    protected override void Update()
    {
        base.Update();

        if (isSyncMaster)
        {
            if (Time.time - lastSendTime >= SendInterval)
            {
                lastSendTime = Time.time;
                SendPose();
            }
        }
        else if (hasTarget)
        {
            float t = Mathf.Clamp01(Time.deltaTime * InterpolationSpeed);
            Vector3 position = _transform.position;
            _transform.position = Vector3.Lerp(position, new Vector3(targetPosition.x, position.y, targetPosition.z), t);
            Vector3 euler = _transform.localEulerAngles;
            _transform.localEulerAngles = new Vector3(euler.x, LerpDegrees(euler.y, targetYaw, t), euler.z);
        }
    }

    protected override void FixedUpdate()
    {
        Navigation();
        base.FixedUpdate();
    }

    private void SendPose()
    {
        if (!NetworkGameHandler.IsNetworkGame())
            return;

        Vector3 position = _transform.position;
        NetworkGameHandler.Instance.SendMessageToServer(MessageConstants.SYNCTRANSFORM, false, syncId, position.x, position.z, _transform.localEulerAngles.y, _curSteeringInput, _curSailState);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        StopListening();
    }

    private void StopListening()
    {
        if (!string.IsNullOrEmpty(syncId))
            MessageHandler.UnsubscribeFromPlayerMessages(MessageConstants.SYNCTRANSFORM, syncId, OnSync);
        syncId = null;
    }

    /// <summary>
    /// Moves angle a toward angle b by t of the shorter way round, in degrees.
    /// </summary>
    private static float LerpDegrees(float a, float b, float t)
    {
        float delta = ((b - a) % 360f + 540f) % 360f - 180f;
        return a + delta * t;
    }
}
