// Stand-in for the Unity engine: plain physics. A non-kinematic Rigidbody moves by its velocity and
// turns by its angular velocity each fixed step; forces change those by mode. There is no gravity,
// no collision detection and no collision response: the host reports collisions and triggers as
// messages (GameObject.SendMessage with a Collision or the other Collider).
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Impulse, VelocityChange }
    public enum RigidbodyConstraints { None }
    public enum CollisionDetectionMode { Discrete, ContinuousDynamic }

    public class PhysicMaterial : Object
    {
    }

    public class Rigidbody : Component
    {
        const float step = 1f / 60f;

        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public float maxAngularVelocity { get; set; } = 7f;
        public RigidbodyConstraints constraints { get; set; }
        public CollisionDetectionMode collisionDetectionMode { get; set; }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) => velocity += Change(force, mode);
        public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddForce(new Vector3(x, y, z), mode);
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) => angularVelocity += Change(torque, mode);
        public void AddTorque(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddTorque(new Vector3(x, y, z), mode);

        Vector3 Change(Vector3 f, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: return f / mass * step;
                case ForceMode.Impulse: return f / mass;
                default: return f;
            }
        }

        internal void Step(float dt)
        {
            if (isKinematic) return;
            float spin = angularVelocity.magnitude;
            if (spin > maxAngularVelocity)
            {
                angularVelocity = angularVelocity * (maxAngularVelocity / spin);
                spin = maxAngularVelocity;
            }
            transform.position += velocity * dt;
            if (spin > 0f) transform.Rotate(angularVelocity, spin * dt);
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public PhysicMaterial material { get; set; }
    }

    public class SphereCollider : Collider
    {
    }

    public class BoxCollider : Collider
    {
    }

    public class MeshCollider : Collider
    {
    }

    public struct ContactPoint
    {
        public Vector3 normal;
    }

    // Made by the host to report a collision with other: one contact for each normal given.
    public class Collision
    {
        public GameObject gameObject { get; }
        public Collider collider => gameObject.GetComponent<Collider>();
        public ContactPoint[] contacts { get; }

        public Collision(GameObject other, params Vector3[] normals)
        {
            gameObject = other;
            contacts = normals.Select(n => new ContactPoint { normal = n }).ToArray();
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
    }

    public static class Physics
    {
        static System.Collections.Generic.IEnumerable<Collider> Colliders =>
            EngineHost.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<Collider>().Where(c => c.enabled).ToList();

        // The enabled colliders whose objects lie within radius of position, the caller's own too.
        public static Collider[] OverlapSphere(Vector3 position, float radius) =>
            Colliders.Where(c => Vector3.Distance(c.transform.position, position) <= radius).ToArray();

        public static bool Linecast(Vector3 start, Vector3 end) => Linecast(start, end, out _);

        // True when an enabled collider's object lies within 0.5 of the segment, not counting one at
        // its start point; the nearest such hit gives the point on the segment and a normal facing
        // back toward the start.
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo)
        {
            hitInfo = default(RaycastHit);
            Vector3 d = end - start;
            float length = d.magnitude;
            float best = float.MaxValue;
            foreach (Collider c in Colliders)
            {
                Vector3 p = c.transform.position;
                if (Vector3.Distance(p, start) < 0.001f) continue;
                Vector3 rel = p - start;
                float t = length > 0f ? System.Math.Clamp((rel.x * d.x + rel.y * d.y + rel.z * d.z) / (length * length), 0f, 1f) : 0f;
                Vector3 closest = start + d * t;
                if (Vector3.Distance(closest, p) > 0.5f || t * length >= best) continue;
                best = t * length;
                hitInfo.point = closest;
                hitInfo.normal = length > 0f ? d / -length : Vector3.zero;
            }
            return best < float.MaxValue;
        }
    }
}
