// Plain stand-in for the engine's physics (UnityEngine.Rigidbody, Collider and its kinds, Physics,
// RaycastHit, Collision, ContactPoint, PhysicMaterial), written from the scripts' calls.
// Nothing is simulated: a Rigidbody holds its velocities and applies forces to them, Physics finds
// no hits and no collision or trigger message is ever sent.
namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Acceleration = 5,
        Impulse = 1
    }

    [System.Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public RigidbodyConstraints constraints;

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public Quaternion rotation
        {
            get { return transform.rotation; }
            set { transform.rotation = value; }
        }

        /// <summary>Changes the velocity as the engine would over one physics step.</summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            // The velocity changes at once in this stub, unlike Unity, which applies the force
            // during the next physics step.
            switch (mode)
            {
                case ForceMode.Impulse:
                    velocity += force / mass;
                    break;
                case ForceMode.Acceleration:
                    velocity += force * Time.fixedDeltaTime;
                    break;
                default:
                    velocity += force / mass * Time.fixedDeltaTime;
                    break;
            }
        }

        /// <summary>
        /// Torque is divided by mass here, unlike Unity, which divides it by the body's inertia
        /// tensor.
        /// </summary>
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Impulse:
                    angularVelocity += torque / mass;
                    break;
                case ForceMode.Acceleration:
                    angularVelocity += torque * Time.fixedDeltaTime;
                    break;
                default:
                    angularVelocity += torque / mass * Time.fixedDeltaTime;
                    break;
            }
        }

        /// <summary>
        /// The rotation is set at once in this stub, unlike Unity, which moves the body to it
        /// during the next physics step.
        /// </summary>
        public void MoveRotation(Quaternion rot)
        {
            rotation = rot;
        }

        public void WakeUp()
        {
        }
    }

    public class PhysicMaterial : Object
    {
    }

    public class Collider : Component
    {
        private bool colliderEnabled = true;

        public bool isTrigger;
        public PhysicMaterial material;

        public bool enabled
        {
            get { return colliderEnabled; }
            set { colliderEnabled = value; }
        }

        /// <summary>A unit box around the transform's position, as the stand-in has no shapes.</summary>
        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, transform.lossyScale); }
        }

        /// <summary>
        /// This stub clamps to the axis-aligned bounds box, unlike Unity, which finds the closest
        /// point on the collider's own shape.
        /// </summary>
        public Vector3 ClosestPoint(Vector3 position)
        {
            return ClosestPointOnBounds(position);
        }

        public Vector3 ClosestPointOnBounds(Vector3 position)
        {
            Bounds box = bounds;
            Vector3 half = box.size * 0.5f;
            Vector3 center = box.center;
            return new Vector3(
                Mathf.Clamp(position.x, center.x - half.x, center.x + half.x),
                Mathf.Clamp(position.y, center.y - half.y, center.y + half.y),
                Mathf.Clamp(position.z, center.z - half.z, center.z + half.z));
        }

        /// <summary>
        /// This stub always misses, unlike Unity, which tests the ray against this collider.
        /// </summary>
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            return false;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale)); }
        }
    }

    public class SphereCollider : Collider
    {
    }

    public class MeshCollider : Collider
    {
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;

        public Transform transform
        {
            get { return collider != null ? collider.transform : null; }
        }
    }

    public struct ContactPoint
    {
        public Vector3 point;
        public Vector3 normal;
    }

    public class Collision
    {
        private ContactPoint[] contacts = new ContactPoint[0];

        public Collider collider { get; }

        public Transform transform
        {
            get { return collider != null ? collider.transform : null; }
        }

        public ContactPoint GetContact(int index)
        {
            return contacts[index];
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            return false;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            return false;
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance)
        {
            return new RaycastHit[0];
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance)
        {
            return new RaycastHit[0];
        }

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore)
        {
        }
    }
}
