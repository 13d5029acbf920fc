// Stand-in for Unity's physics (Rigidbody, ForceMode, RigidbodyConstraints, Collider and its shapes, Collision, ContactPoint, Joint, ConfigurableJoint, Cloth, Physics, RaycastHit): components hold their settings, a force changes a body's velocity and each fixed step moves and turns a non-kinematic body by its velocity and angular velocity; there are no colliding shapes, so queries find nothing and nothing collides.
using System;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Acceleration = 5,
        Impulse = 1,
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
    }

    public partial class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 centerOfMass { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public bool isKinematic { get; set; }
        public RigidbodyConstraints constraints { get; set; }

        /// <summary>The diagonal inertia tensor in the body's principal frame.</summary>
        public Vector3 inertiaTensor { get; set; } = Vector3.one;

        /// <summary>The rotation of the principal frame relative to the body.</summary>
        public Quaternion inertiaTensorRotation { get; set; } = Quaternion.identity;

        /// <summary>Changes velocity by force / mass (Force and Acceleration over one fixed step); frozen axes keep their velocity.</summary>
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic)
            {
                return;
            }
            Vector3 change = VelocityChange(force, mode, mass);
            velocity += Mask(change, RigidbodyConstraints.FreezePositionX, RigidbodyConstraints.FreezePositionY, RigidbodyConstraints.FreezePositionZ);
        }

        /// <summary>Changes angular velocity by torque through the inertia tensor; frozen axes keep theirs.</summary>
        public void AddTorque(Vector3 torque, ForceMode mode)
        {
            if (isKinematic)
            {
                return;
            }
            Quaternion frame = transform.rotation * inertiaTensorRotation;
            Vector3 local = Quaternion.Inverse(frame) * torque;
            Vector3 tensor = inertiaTensor;
            local = new Vector3(Divide(local.x, tensor.x), Divide(local.y, tensor.y), Divide(local.z, tensor.z));
            Vector3 change = VelocityChange(frame * local, mode, 1f);
            angularVelocity += Mask(change, RigidbodyConstraints.FreezeRotationX, RigidbodyConstraints.FreezeRotationY, RigidbodyConstraints.FreezeRotationZ);
        }

        private static Vector3 VelocityChange(Vector3 amount, ForceMode mode, float mass)
        {
            switch (mode)
            {
                case ForceMode.Force:
                    return amount * (Time.fixedDeltaTime / mass);
                case ForceMode.Acceleration:
                    return amount * Time.fixedDeltaTime;
                case ForceMode.Impulse:
                    return amount / mass;
                default:
                    return amount;
            }
        }

        private Vector3 Mask(Vector3 v, RigidbodyConstraints x, RigidbodyConstraints y, RigidbodyConstraints z)
        {
            return new Vector3((constraints & x) != 0 ? 0f : v.x, (constraints & y) != 0 ? 0f : v.y, (constraints & z) != 0 ? 0f : v.z);
        }

        private static float Divide(float a, float b)
        {
            return b != 0f ? a / b : 0f;
        }
    }

    public partial class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
    }

    public partial class BoxCollider : Collider
    {
    }

    public partial class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
    }

    public partial class MeshCollider : Collider
    {
    }

    public partial struct ContactPoint
    {
        public Vector3 point { get; set; }
        public Collider thisCollider { get; set; }
    }

    /// <summary>What a collision message carries; nothing makes one here, as nothing collides.</summary>
    public partial class Collision
    {
        public GameObject gameObject { get; set; }
        public Transform transform { get; set; }
        public ContactPoint[] contacts { get; set; } = new ContactPoint[0];
    }

    public partial class Joint : Component
    {
        public Rigidbody connectedBody { get; set; }
    }

    public partial class ConfigurableJoint : Joint
    {
        public Vector3 anchor { get; set; }
    }

    public partial class Cloth : Component
    {
        public bool enabled { get; set; } = true;
    }

    public partial struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Transform transform { get; set; }
    }

    /// <summary>There are no colliding shapes: rays hit nothing and overlaps find nothing.</summary>
    public static partial class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        /// <summary>The physics step the frame loop runs after FixedUpdate: each non-kinematic body of an active object moves by its velocity and turns by its angular velocity (radians a second).</summary>
        internal static void Simulate(float step)
        {
            foreach (Object o in FrameLoop.FindObjects(typeof(Rigidbody), false))
            {
                Rigidbody body = (Rigidbody)o;
                if (body.isKinematic) continue;
                body.transform.position += body.velocity * step;
                float turn = body.angularVelocity.magnitude * step * Mathf.Rad2Deg;
                if (turn > 0f) body.transform.rotation = Quaternion.AngleAxis(turn, body.angularVelocity.normalized) * body.transform.rotation;
            }
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default(RaycastHit);
            return false;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            return false;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            return false;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            return false;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            return new Collider[0];
        }
    }
}
