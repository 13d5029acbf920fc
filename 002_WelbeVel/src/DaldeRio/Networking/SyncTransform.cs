/*
 * Keeps a networked object's transform in step across peers. On the owner, Update calls Send at
 * most once per SendInterval, and Send packs the fields that syncType picks into a NetworkWriter
 * message. On every other peer, ReceiveData unpacks the same fields into targetPosition and
 * targetEuler and sets hasTarget; after that, each Update eases the transform toward those
 * targets. Send and ReceiveData walk the same switch in the same order, so both peers must have
 * the same syncType and rotationAxes, or the reader takes the wrong floats.
 */
using UnityEngine;

namespace DaldeRio.Networking
{
    /// <summary>
    /// A networked object that shares its transform with the peers. The owner sends a SYNCTRANSFORM
    /// message every SendInterval seconds: the command byte, the object ID, then the values that
    /// syncType names (rotation axes as rotationAxes picks them). NetworkGameObjects reads the
    /// command byte and ID and hands the rest to ReceiveData; the copies then move toward the values
    /// received.
    /// </summary>
    public class SyncTransform : NetworkGameObject
    {
        public SyncType syncType = SyncType.PositionAndEuler;
        public AxisSyncMode rotationAxes = AxisSyncMode.AxisXYZ;
        /// <summary>
        /// Seconds between sends. lastSendTime starts at 0, so the first send comes once Time.time
        /// reaches this value.
        /// </summary>
        public float SendInterval = 0.1f;
        /// <summary>
        /// Scales the step taken each frame. At 60 frames a second and a value of 10, t is about
        /// 0.16, so each frame covers 16% of the remaining gap; a frame longer than
        /// 1/InterpolationSpeed snaps straight to the target.
        /// </summary>
        public float InterpolationSpeed = 10f;

        private float lastSendTime;
        /// <summary>
        /// Stays false until a message of a handled syncType arrives, so copies do not move toward
        /// zeroed targets.
        /// </summary>
        private bool hasTarget;
        private Vector3 targetPosition;
        private Vector3 targetEuler;
        private Vector3 targetVelocity;
        /// <summary>
        /// Null when the object has no Rigidbody. Then Send writes a zero velocity and ReceiveData
        /// sets none.
        /// </summary>
        private Rigidbody body;

        void Awake()
        {
            body = GetComponent<Rigidbody>();
        }

        void Update()
        {
            // Nothing is sent or eased before the object has an ID, while there is no handler, or
            // while the connection is down.
            if (string.IsNullOrEmpty(ID) || NetworkGameHandler.Instance == null || !NetworkGameHandler.IsConnected)
                return;

            if (IsOwner())
            {
                if (Time.time - lastSendTime >= SendInterval)
                {
                    lastSendTime = Time.time;
                    Send();
                }
            }
            else if (hasTarget)
            {
                Interpolate(Mathf.Clamp01(Time.deltaTime * InterpolationSpeed));
            }
        }

        private void Send()
        {
            var writer = new NetworkWriter(64);
            writer.Write(MessageConstants.SYNCTRANSFORM);
            writer.Write(ID);

            switch (syncType)
            {
                case SyncType.LocalPosition:
                    writer.Write(transform.localPosition);
                    break;
                case SyncType.LocalEuler:
                    WriteEuler(writer, transform.localEulerAngles);
                    break;
                case SyncType.PositionAndEuler:
                    writer.Write(transform.localPosition);
                    WriteEuler(writer, transform.localEulerAngles);
                    break;
                case SyncType.Rigidbody2D:
                    writer.Write(transform.position.x);
                    writer.Write(transform.position.y);
                    writer.Write(transform.eulerAngles.z);
                    break;
                case SyncType.Rigidbody3D:
                    writer.Write(transform.position);
                    WriteEuler(writer, transform.eulerAngles);
                    // The velocity is sent so that ReceiveData can set it on the copy's body at
                    // once, between position updates.
                    writer.Write(body != null ? body.velocity : Vector3.zero);
                    break;
                // An unhandled syncType sends nothing at all.
                default:
                    return;
            }

            NetworkGameHandler.SendMessageToAll(false, writer.ToArray());
        }

        /// <summary>
        /// Reads the values after the command byte and ID, in the order Send writes them.
        /// </summary>
        public void ReceiveData(NetworkReader reader)
        {
            switch (syncType)
            {
                case SyncType.LocalPosition:
                    targetPosition = reader.ReadVector3();
                    // A mode that carries no rotation, or no position, takes the current value as
                    // its target, so easing holds that part at the value it had when the message
                    // came.
                    targetEuler = transform.localEulerAngles;
                    break;
                case SyncType.LocalEuler:
                    targetPosition = transform.localPosition;
                    targetEuler = ReadEuler(reader, transform.localEulerAngles);
                    break;
                case SyncType.PositionAndEuler:
                    targetPosition = reader.ReadVector3();
                    targetEuler = ReadEuler(reader, transform.localEulerAngles);
                    break;
                case SyncType.Rigidbody2D:
                    float x = reader.ReadFloat();
                    float y = reader.ReadFloat();
                    // The 2D mode carries only world x, world y and the z angle; the z position
                    // and the other two angles are kept.
                    targetPosition = new Vector3(x, y, transform.position.z);
                    targetEuler = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, reader.ReadFloat());
                    break;
                case SyncType.Rigidbody3D:
                    targetPosition = reader.ReadVector3();
                    targetEuler = ReadEuler(reader, transform.eulerAngles);
                    targetVelocity = reader.ReadVector3();
                    if (body != null)
                        body.velocity = targetVelocity;
                    break;
                default:
                    return;
            }

            hasTarget = true;
        }

        private void Interpolate(float t)
        {
            // The Rigidbody modes are sent in world space and the others in local space, so easing
            // reads and writes the matching space.
            bool world = syncType == SyncType.Rigidbody2D || syncType == SyncType.Rigidbody3D;
            Vector3 position = world ? transform.position : transform.localPosition;
            Vector3 euler = world ? transform.eulerAngles : transform.localEulerAngles;

            Vector3 newPosition = Vector3.Lerp(position, targetPosition, t);
            Vector3 newEuler = new Vector3(
                LerpDegrees(euler.x, targetEuler.x, t),
                LerpDegrees(euler.y, targetEuler.y, t),
                LerpDegrees(euler.z, targetEuler.z, t));

            if (world)
            {
                transform.position = newPosition;
                transform.eulerAngles = newEuler;
            }
            else
            {
                transform.localPosition = newPosition;
                transform.localEulerAngles = newEuler;
            }
        }

        private bool SyncsX { get { return rotationAxes == AxisSyncMode.AxisX || rotationAxes == AxisSyncMode.AxisXY || rotationAxes == AxisSyncMode.AxisXZ || rotationAxes == AxisSyncMode.AxisXYZ; } }

        private bool SyncsY { get { return rotationAxes == AxisSyncMode.AxisY || rotationAxes == AxisSyncMode.AxisXY || rotationAxes == AxisSyncMode.AxisYZ || rotationAxes == AxisSyncMode.AxisXYZ; } }

        private bool SyncsZ { get { return rotationAxes == AxisSyncMode.AxisZ || rotationAxes == AxisSyncMode.AxisXZ || rotationAxes == AxisSyncMode.AxisYZ || rotationAxes == AxisSyncMode.AxisXYZ; } }

        /// <summary>
        /// Writes zero to three floats, in x, y, z order, for the axes that rotationAxes picks;
        /// ReadEuler must take the same ones.
        /// </summary>
        private void WriteEuler(NetworkWriter writer, Vector3 euler)
        {
            if (SyncsX) writer.Write(euler.x);
            if (SyncsY) writer.Write(euler.y);
            if (SyncsZ) writer.Write(euler.z);
        }

        /// <summary>
        /// Axes that are not synced keep their current value.
        /// </summary>
        private Vector3 ReadEuler(NetworkReader reader, Vector3 current)
        {
            float x = SyncsX ? reader.ReadFloat() : current.x;
            float y = SyncsY ? reader.ReadFloat() : current.y;
            float z = SyncsZ ? reader.ReadFloat() : current.z;
            return new Vector3(x, y, z);
        }

        /// <summary>
        /// Moves angle a toward angle b by t of the shorter way round, in degrees.
        /// </summary>
        private static float LerpDegrees(float a, float b, float t)
        {
            // Wraps the difference into -180..180 so the turn goes the short way; the +540 keeps
            // the value positive before the second %. For a=350 and b=10: -340 % 360 = -340, +540
            // gives 200, % 360 gives 200, and -180 gives 20. So the angle moves 20 degrees up
            // through 360 rather than 340 degrees down. The result is not wrapped back into
            // 0..360.
            float delta = ((b - a) % 360f + 540f) % 360f - 180f;
            return a + delta * t;
        }
    }
}
