// Stand-in for Unity's physics (UnityEngine): axis-aligned box colliders, raycasts, rigidbodies that fall
// with gravity and report when they meet a collider, and a spring joint that holds its body at the joint.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        private static readonly Vector3 Gravity = new Vector3(0, -9.81f, 0);
        private static HashSet<Tuple<Collider, Collider>> _touching = new HashSet<Tuple<Collider, Collider>>();

        // The nearest enabled collider on the mask that the ray meets within the distance.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
        {
            hitInfo = new RaycastHit();
            foreach (var collider in Engine.Live<Collider>())
            {
                float enter;
                if (collider.enabled && (layerMask & (1 << collider.gameObject.layer)) != 0 && collider.Cast(ray, out enter)
                    && enter <= distance && (hitInfo.collider == null || enter < hitInfo.distance))
                    hitInfo = new RaycastHit { collider = collider, distance = enter, point = ray.origin + ray.direction * enter };
            }
            return hitInfo.collider != null;
        }

        internal static void Step(float deltaTime)
        {
            // Each joint pins its connected body rigidly at the offset taken when it was
            // connected, unlike Unity's spring joint, which pulls the body back with a spring
            // force.
            foreach (var joint in Engine.Live<SpringJoint>())
                if (joint.connectedBody)
                    joint.connectedBody.transform.position = joint.transform.position + joint.offset;

            var colliders = Engine.Live<Collider>();
            var touching = new HashSet<Tuple<Collider, Collider>>();
            foreach (var body in Engine.Live<Rigidbody>())
            {
                if (!body.isKinematic)
                {
                    body.velocity += Gravity * deltaTime;
                    body.transform.position += body.velocity * deltaTime;
                    body.transform.eulerAngles += body.angularVelocity * (deltaTime * 57.29578f);
                }
                var own = body.collider;
                if (!own || !own.enabled || own.isTrigger)
                    continue;
                foreach (var other in colliders)
                {
                    if (!other.enabled || other.isTrigger || Root(other.transform) == Root(own.transform) || !own.Overlaps(other))
                        continue;
                    var pair = Tuple.Create(own, other);
                    touching.Add(pair);
                    if (_touching.Contains(pair))
                        continue;
                    // On first contact the stub only zeroes the body's velocity and leaves the
                    // boxes overlapping, and it sends only OnCollisionEnter; Unity pushes the
                    // bodies apart and also sends OnCollisionStay and OnCollisionExit.
                    body.velocity = Vector3.zero;
                    var point = other.ClosestPoint(own.transform.position);
                    var normal = (own.transform.position - point).normalized;
                    Send(own.gameObject, other, point, normal);
                    if (other.rigidbody == null)
                        Send(other.gameObject, own, point, -normal);
                }
            }
            _touching = touching;
        }

        private static void Send(GameObject receiver, Collider other, Vector3 point, Vector3 normal)
        {
            var collision = new Collision { collider = other, gameObject = other.gameObject, contacts = new[] { new ContactPoint { point = point, normal = normal } } };
            foreach (var behaviour in receiver.GetComponents<MonoBehaviour>())
                behaviour.Call("OnCollisionEnter", collision);
        }

        private static Transform Root(Transform transform)
        {
            return transform.parent == null ? transform : Root(transform.parent);
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 size = new Vector3(1, 1, 1);

        /// <summary>
        /// The box ignores the transform's rotation and scale, unlike Unity's BoxCollider, which
        /// turns and scales with it.
        /// </summary>
        private Vector3 Min
        {
            get { return transform.position - size / 2; }
        }

        private Vector3 Max
        {
            get { return transform.position + size / 2; }
        }

        internal bool Cast(Ray ray, out float enter)
        {
            enter = 0;
            var exit = float.MaxValue;
            for (var i = 0; i < 3; i++)
            {
                if (Math.Abs(ray.direction[i]) < 1e-6f)
                {
                    if (ray.origin[i] < Min[i] || ray.origin[i] > Max[i])
                        return false;
                    continue;
                }
                var near = (Min[i] - ray.origin[i]) / ray.direction[i];
                var far = (Max[i] - ray.origin[i]) / ray.direction[i];
                enter = Math.Max(enter, Math.Min(near, far));
                exit = Math.Min(exit, Math.Max(near, far));
            }
            return enter <= exit;
        }

        internal bool Overlaps(Collider other)
        {
            for (var i = 0; i < 3; i++)
                if (Min[i] > other.Max[i] || other.Min[i] > Max[i])
                    return false;
            return true;
        }

        internal Vector3 ClosestPoint(Vector3 point)
        {
            for (var i = 0; i < 3; i++)
                point[i] = Math.Max(Min[i], Math.Min(Max[i], point[i]));
            return point;
        }
    }

    public class BoxCollider : Collider
    {
    }

    public enum ForceMode
    {
        /// <summary>
        /// Only Acceleration exists here; Unity also has Force, Impulse and VelocityChange.
        /// </summary>
        Acceleration
    }

    public class Rigidbody : Component
    {
        public float mass = 1;
        public bool isKinematic;
        internal Vector3 velocity, angularVelocity;

        public void AddForce(Vector3 force, ForceMode mode)
        {
            velocity += force * Engine.DeltaTime;
        }

        public void AddTorque(Vector3 torque, ForceMode mode)
        {
            angularVelocity += torque * Engine.DeltaTime;
        }
    }

    public class SpringJoint : Component
    {
        private Rigidbody _connectedBody;
        internal Vector3 offset;

        public Rigidbody connectedBody
        {
            get { return _connectedBody; }
            set
            {
                _connectedBody = value;
                if (value != null)
                    offset = value.transform.position - transform.position;
            }
        }
    }

    public class ContactPoint
    {
        public Vector3 point, normal;
    }

    public class Collision
    {
        public Collider collider;
        public GameObject gameObject;
        public ContactPoint[] contacts;
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;

        public Rigidbody rigidbody
        {
            get { return collider.rigidbody; }
        }
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask)
        {
            return mask.value;
        }

        public static implicit operator LayerMask(int value)
        {
            return new LayerMask { value = value };
        }
    }
}
