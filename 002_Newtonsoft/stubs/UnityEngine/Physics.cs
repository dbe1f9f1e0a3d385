// Plain stand-in for Unity's physics: a Rigidbody that moves, slows and sleeps, sphere and box colliders, rays against them, and collisions a host delivers; no contact solving.
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        /// <summary>
        /// These are the backing fields. Writing through velocity or angularVelocity wakes the
        /// body, while Sleep writes the fields directly.
        /// </summary>
        Vector3 linear;
        Vector3 angular;
        bool sleeping;

        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public float maxAngularVelocity = 7f;
        public float sleepThreshold = 0.005f;
        public bool isKinematic;

        public Vector3 velocity
        {
            get { return linear; }
            set
            {
                linear = value;
                sleeping = false;
            }
        }

        public Vector3 angularVelocity
        {
            get { return angular; }
            set
            {
                // The magnitude is clamped to maxAngularVelocity and the direction kept. For
                // example, (10, 0, 0) with the default 7 becomes (7, 0, 0).
                angular = value.magnitude > maxAngularVelocity ? value.normalized * maxAngularVelocity : value;
                sleeping = false;
            }
        }

        public void AddForce(Vector3 force)
        {
            if (!isKinematic)
            {
                // The force is treated as acting for one fixed step. With force 10, mass 2 and
                // fixedDeltaTime 0.02, velocity grows by 0.1. Going through the setter also wakes
                // the body.
                velocity = linear + force * (Time.fixedDeltaTime / mass);
            }
        }

        public void AddTorque(Vector3 torque)
        {
            if (!isKinematic)
            {
                // The torque is divided by mass, not by an inertia tensor. The setter then applies
                // the maxAngularVelocity clamp.
                angularVelocity = angular + torque * (Time.fixedDeltaTime / mass);
            }
        }

        public void Sleep()
        {
            sleeping = true;
            linear = angular = Vector3.zero;
        }

        public bool IsSleeping()
        {
            return sleeping;
        }

        /// <summary>
        /// Order within a step: move by the current velocity, rotate, damp, and finally test for
        /// sleep.
        /// </summary>
        internal override void PhysicsStep(float dt)
        {
            if (isKinematic || sleeping)
            {
                return;
            }
            transform.position += linear * dt;
            if (angular.sqrMagnitude > 0f)
            {
                // angular is in radians per second, but AngleAxis takes degrees, hence Rad2Deg.
                // Multiplying on the left applies the turn about world axes.
                transform.rotation = Quaternion.AngleAxis(angular.magnitude * dt * Mathf.Rad2Deg, angular) * transform.rotation;
            }
            // Linear damping is clamped at zero, so a large drag·dt stops the body instead of
            // reversing it. With drag 1 and dt 0.02, velocity is scaled by 0.98.
            linear = linear * Mathf.Max(0f, 1f - drag * dt);
            angular = angular * Mathf.Max(0f, 1f - angularDrag * dt);
            // The test uses kinetic energy per unit mass after damping. With the default 0.005, a
            // speed below 0.1 puts the body to sleep. Spin is ignored, so a body that is only
            // spinning sleeps at once and loses its spin.
            if (0.5f * linear.sqrMagnitude < sleepThreshold)
            {
                Sleep();
            }
        }
    }

    public sealed class PhysicMaterial : Object
    {
        public float bounciness { get; set; }
        public float dynamicFriction { get; set; }
        public float staticFriction { get; set; }
    }

    public class Collider : Component
    {
        /// <summary>
        /// Raycast checks this flag together with destroyed and activeInHierarchy.
        /// </summary>
        public bool enabled = true;
        public PhysicMaterial material;

        // Distance along the ray to the surface, if the ray starts outside and meets it.
        internal virtual bool Hit(Ray ray, out float distance)
        {
            distance = 0f;
            return false;
        }
    }

    public sealed class SphereCollider : Collider
    {
        public float radius = 0.5f;
        public Vector3 center;

        internal override bool Hit(Ray ray, out float distance)
        {
            Vector3 s = transform.lossyScale;
            // The radius is scaled by the largest absolute lossyScale component, so a non-uniform
            // scale still gives a sphere.
            float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            Vector3 oc = ray.origin - transform.TransformPoint(center);
            float b = Vector3.Dot(oc, ray.direction);
            // b is the projection of oc onto the unit direction, and c > 0 means the origin lies
            // outside the sphere.
            float c = oc.sqrMagnitude - r * r;
            distance = -b - Mathf.Sqrt(Mathf.Max(0f, b * b - c));
            // The ray needs a real root (b² ≥ c) in front of the origin. Origin (0,0,−5) looking
            // forward at a 0.5-radius sphere at the origin: b = −5, c = 24.75, distance = 5 − 0.5
            // = 4.5.
            return c > 0f && b * b >= c && distance >= 0f;
        }
    }

    // Axis-aligned in the world (the cloth is not turned).
    public sealed class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        internal override bool Hit(Ray ray, out float distance)
        {
            // The box is centred on transform.position and sized by size times lossyScale;
            // rotation is not used.
            Vector3 s = transform.lossyScale, c = transform.position;
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] min = { c.x - size.x * s.x / 2, c.y - size.y * s.y / 2, c.z - size.z * s.z / 2 };
            float[] max = { c.x + size.x * s.x / 2, c.y + size.y * s.y / 2, c.z + size.z * s.z / 2 };
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                // When the ray is parallel to an axis, that slab either always contains the origin
                // or never does. Never makes enter +∞, which forces a miss.
                if (Mathf.Abs(d[i]) < 1e-6f)
                {
                    if (o[i] < min[i] || o[i] > max[i])
                    {
                        enter = float.PositiveInfinity;
                    }
                    continue;
                }
                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                enter = Mathf.Max(enter, Mathf.Min(t1, t2));
                exit = Mathf.Min(exit, Mathf.Max(t1, t2));
            }
            distance = enter;
            // enter is the last entry and exit the first exit. A negative enter means the origin
            // is inside or the box is behind the ray, which counts as a miss. A unit box at the
            // origin hit from (0,0,−5) looking forward: enter = 4.5, exit = 5.5.
            return enter >= 0f && enter <= exit;
        }
    }

    public class Collision
    {
        public Collision(GameObject other)
        {
            gameObject = other;
        }

        public GameObject gameObject { get; private set; }

        public Transform transform { get { return gameObject.transform; } }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; set; }
        public float distance { get; set; }

        /// <summary>
        /// With no collider, as in a default RaycastHit, this gives null instead of throwing.
        /// </summary>
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public static class Physics
    {
        // The nearest enabled collider on an active object that the ray meets.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            // Scans every collider on objects active in the hierarchy. Only a strictly nearer hit
            // replaces the current one, so on equal distances the first collider found wins.
            foreach (Collider c in Engine.AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Collider>())
            {
                float d;
                if (c.enabled && !c.destroyed && c.Hit(ray, out d) && (!found || d < hitInfo.distance))
                {
                    // point is the origin plus the unit direction times the hit distance.
                    hitInfo = new RaycastHit { collider = c, point = ray.origin + ray.direction * d, distance = d };
                    found = true;
                }
            }
            return found;
        }
    }
}
