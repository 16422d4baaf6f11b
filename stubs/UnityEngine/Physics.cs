// Stand-in for Unity's physics, plainly: Rigidbody integrates velocity, forces, drag and
// constraints; sphere, box and capsule colliders and CharacterController overlap-test each
// physics step, send OnTriggerEnter, OnTriggerExit and OnCollisionEnter and push solid bodies
// apart, but for pairs told to ignore each other; Raycast and SphereCast test the same colliders
// with layer masks. No gravity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Acceleration = 5,
        Impulse = 1,
        VelocityChange = 2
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
        FreezePosition = 14,
        FreezeRotation = 112,
        FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass = 1;
        public float drag;
        public float angularDrag = 0.05f;
        public bool isKinematic;
        public RigidbodyConstraints constraints;
        private Vector3 acceleration;

        public Quaternion rotation
        {
            get { return transform.rotation; }
            set { transform.rotation = value; }
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force:
                    acceleration += force / mass;
                    break;
                case ForceMode.Acceleration:
                    acceleration += force;
                    break;
                case ForceMode.Impulse:
                    velocity += force / mass;
                    break;
                default:
                    velocity += force;
                    break;
            }
        }

        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            // Torque changes angular velocity at once and ignores mass and inertia. Unity divides
            // torque by the body's inertia tensor.
            angularVelocity += mode == ForceMode.VelocityChange || mode == ForceMode.Impulse ? torque : torque * Time.fixedDeltaTime;
        }

        internal void Step(float dt)
        {
            if (isKinematic)
            {
                acceleration = Vector3.zero;
                return;
            }
            velocity += acceleration * dt;
            acceleration = Vector3.zero;
            velocity *= Mathf.Clamp01(1 - drag * dt);
            // Angular velocity is never capped here. Unity's maxAngularVelocity limits it to 7
            // radians per second by default.
            angularVelocity *= Mathf.Clamp01(1 - angularDrag * dt);
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) velocity.x = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) velocity.y = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) velocity.z = 0;
            transform.position += velocity * dt;
            // Any one rotation freeze flag stops all rotation here, while Unity freezes each
            // rotation axis on its own.
            if ((constraints & RigidbodyConstraints.FreezeRotation) == 0 && angularVelocity.sqrMagnitude > 1e-8f)
            {
                transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity.normalized) * transform.rotation;
            }
        }
    }

    public class Collision
    {
        public Collider collider;

        public GameObject gameObject
        {
            // This stub always gives the collider's object. Unity gives the rigidbody's GameObject
            // when the collider has an attached rigidbody.
            get { return collider.gameObject; }
        }
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;

        public Rigidbody attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody>(); }
        }

        // Round shapes are the points within radius of the segment a-b.
        internal abstract bool Round(out Vector3 a, out Vector3 b, out float radius);

        public virtual Vector3 ClosestPoint(Vector3 point)
        {
            Round(out Vector3 a, out Vector3 b, out float radius);
            Vector3 onSegment = Physics.ClosestOnSegment(a, b, point);
            Vector3 offset = point - onSegment;
            return offset.magnitude <= radius ? point : onSegment + offset.normalized * radius;
        }

        internal virtual bool RayHit(Ray ray, float inflate, out float distance, out Vector3 normal)
        {
            Round(out Vector3 a, out Vector3 b, out float radius);
            return Physics.RayCapsule(ray, a, b, radius + inflate, out distance, out normal);
        }

        protected float MaxScale()
        {
            Vector3 s = transform.lossyScale;
            return Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
        }

        protected void Segment(float radius, float height, int direction, out Vector3 a, out Vector3 b, out float worldRadius)
        {
            Vector3 axis = direction == 0 ? Vector3.right : direction == 2 ? Vector3.forward : Vector3.up;
            float half = Mathf.Max(0, height / 2 - radius);
            a = transform.TransformPoint(center + axis * half);
            b = transform.TransformPoint(center - axis * half);
            // The radius scales by the largest of all three axes. Unity scales a capsule's radius
            // only by the two axes across its direction.
            worldRadius = radius * MaxScale();
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        internal override bool Round(out Vector3 a, out Vector3 b, out float worldRadius)
        {
            a = b = transform.TransformPoint(center);
            worldRadius = radius * MaxScale();
            return true;
        }
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f;
        public float height = 2;
        public int direction = 1;

        internal override bool Round(out Vector3 a, out Vector3 b, out float worldRadius)
        {
            Segment(radius, height, direction, out a, out b, out worldRadius);
            return true;
        }
    }

    public class CharacterController : Collider
    {
        public float radius = 0.5f;
        public float height = 2;

        internal override bool Round(out Vector3 a, out Vector3 b, out float worldRadius)
        {
            // The capsule turns with the object's rotation here, while Unity keeps a
            // CharacterController's capsule upright in world space.
            Segment(radius, height, 1, out a, out b, out worldRadius);
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        internal override bool Round(out Vector3 a, out Vector3 b, out float radius)
        {
            a = b = transform.TransformPoint(center);
            radius = 0;
            return false;
        }

        internal Vector3 HalfExtents()
        {
            Vector3 s = transform.lossyScale;
            return new Vector3(Mathf.Abs(s.x * size.x), Mathf.Abs(s.y * size.y), Mathf.Abs(s.z * size.z)) * 0.5f;
        }

        internal Vector3 Local(Vector3 point)
        {
            return Quaternion.Inverse(transform.rotation) * (point - transform.TransformPoint(center));
        }

        internal Vector3 World(Vector3 local)
        {
            return transform.TransformPoint(center) + transform.rotation * local;
        }

        public override Vector3 ClosestPoint(Vector3 point)
        {
            Vector3 local = Local(point);
            Vector3 h = HalfExtents();
            return World(new Vector3(Mathf.Clamp(local.x, -h.x, h.x), Mathf.Clamp(local.y, -h.y, h.y), Mathf.Clamp(local.z, -h.z, h.z)));
        }

        internal override bool RayHit(Ray ray, float inflate, out float distance, out Vector3 normal)
        {
            // Widening the box by the sphere's radius leaves square edges and corners. Near them,
            // a sphere cast hits earlier and at a different point than Unity's exact sweep.
            Vector3 h = HalfExtents() + Vector3.one * inflate;
            Vector3 o = Local(ray.origin);
            Vector3 d = Quaternion.Inverse(transform.rotation) * ray.direction;
            float enter = float.NegativeInfinity;
            float exit = float.PositiveInfinity;
            int axis = 0;
            normal = Vector3.zero;
            distance = 0;
            for (int i = 0; i < 3; i++)
            {
                float oi = i == 0 ? o.x : i == 1 ? o.y : o.z;
                float di = i == 0 ? d.x : i == 1 ? d.y : d.z;
                float hi = i == 0 ? h.x : i == 1 ? h.y : h.z;
                if (Mathf.Abs(di) < 1e-8f)
                {
                    if (oi < -hi || oi > hi)
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (-hi - oi) / di;
                float t2 = (hi - oi) / di;
                if (Mathf.Min(t1, t2) > enter)
                {
                    enter = Mathf.Min(t1, t2);
                    axis = i * 2 + (t1 < t2 ? 0 : 1);
                }
                exit = Mathf.Min(exit, Mathf.Max(t1, t2));
            }
            if (enter > exit || enter < 0)
            {
                return false;
            }
            Vector3 localNormal = axis / 2 == 0 ? Vector3.right : axis / 2 == 1 ? Vector3.up : Vector3.forward;
            normal = transform.rotation * (axis % 2 == 0 ? localNormal * -1 : localNormal);
            distance = enter;
            return true;
        }

        internal Bounds WorldBounds()
        {
            Vector3 h = HalfExtents();
            Vector3 c = transform.TransformPoint(center);
            Vector3 ext = Vector3.zero;
            foreach (Vector3 axis in new[] { Vector3.right * h.x, Vector3.up * h.y, Vector3.forward * h.z })
            {
                Vector3 w = transform.rotation * axis;
                ext += new Vector3(Mathf.Abs(w.x), Mathf.Abs(w.y), Mathf.Abs(w.z));
            }
            return new Bounds { min = c - ext, max = c + ext };
        }

        internal struct Bounds
        {
            public Vector3 min;
            public Vector3 max;
        }
    }

    public static class Physics
    {
        private static HashSet<(Collider, Collider)> triggerPairs = new HashSet<(Collider, Collider)>();
        private static HashSet<(Collider, Collider)> contactPairs = new HashSet<(Collider, Collider)>();
        private static HashSet<(Collider, Collider)> ignoredPairs = new HashSet<(Collider, Collider)>();

        internal static void Reset()
        {
            triggerPairs.Clear();
            contactPairs.Clear();
            ignoredPairs.Clear();
        }

        // As in Unity, the pair is forgotten once either collider is switched off.
        public static void IgnoreCollision(Collider collider1, Collider collider2)
        {
            ignoredPairs.Add((collider1, collider2));
            ignoredPairs.Add((collider2, collider1));
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = -5)
        {
            return Cast(ray, 0, out hitInfo, maxDistance, layerMask);
        }

        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = -5)
        {
            return Cast(ray, radius, out hitInfo, maxDistance, layerMask);
        }

        private static bool Cast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            bool hit = false;
            foreach (Collider c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0)
                {
                    continue;
                }
                if (c.RayHit(ray, radius, out float distance, out Vector3 normal) && distance <= maxDistance && (!hit || distance < hitInfo.distance))
                {
                    hit = true;
                    hitInfo = new RaycastHit { collider = c, distance = distance, normal = normal, point = ray.GetPoint(distance) - normal * radius };
                }
            }
            return hit;
        }

        private static List<Collider> Colliders()
        {
            var found = new List<Collider>();
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (go.activeInHierarchy)
                {
                    found.AddRange(go.components.OfType<Collider>().Where(c => c.enabled && !c.destroyed));
                }
            }
            return found;
        }

        internal static void Step(float dt)
        {
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (go.activeInHierarchy)
                {
                    foreach (Rigidbody rb in go.components.OfType<Rigidbody>().ToList())
                    {
                        rb.Step(dt);
                    }
                }
            }
            List<Collider> colliders = Colliders();
            ignoredPairs.RemoveWhere(p => !Live(p.Item1) || !Live(p.Item2));
            var triggers = new HashSet<(Collider, Collider)>();
            var contacts = new HashSet<(Collider, Collider)>();
            var events = new List<Action>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i];
                    Collider b = colliders[j];
                    Rigidbody ra = a.attachedRigidbody;
                    Rigidbody rb = b.attachedRigidbody;
                    if (a.gameObject == b.gameObject || (ra != null && ra == rb) || ignoredPairs.Contains((a, b)))
                    {
                        continue;
                    }
                    bool bodyA = ra != null || a is CharacterController;
                    bool bodyB = rb != null || b is CharacterController;
                    if (!bodyA && !bodyB || !Overlap(a, b, out Vector3 normal, out float depth))
                    {
                        continue;
                    }
                    var pair = (a, b);
                    if (a.isTrigger || b.isTrigger)
                    {
                        triggers.Add(pair);
                        if (!triggerPairs.Contains(pair))
                        {
                            events.Add(() => Tell(a, "OnTriggerEnter", b));
                            events.Add(() => Tell(b, "OnTriggerEnter", a));
                        }
                        continue;
                    }
                    bool dynamicA = ra != null && !ra.isKinematic;
                    bool dynamicB = rb != null && !rb.isKinematic;
                    if (!dynamicA && !dynamicB)
                    {
                        continue;
                    }
                    Separate(ra, dynamicA, rb, dynamicB, normal, depth);
                    contacts.Add(pair);
                    if (!contactPairs.Contains(pair))
                    {
                        events.Add(() => Tell(a, "OnCollisionEnter", new Collision { collider = b }));
                        events.Add(() => Tell(b, "OnCollisionEnter", new Collision { collider = a }));
                    }
                }
            }
            // Exits are reported only for triggers. No OnTriggerStay, OnCollisionStay or
            // OnCollisionExit message is ever sent here, though Unity sends all three.
            foreach (var pair in triggerPairs.Where(p => !triggers.Contains(p)))
            {
                if (Live(pair.Item1) && Live(pair.Item2))
                {
                    events.Add(() => Tell(pair.Item1, "OnTriggerExit", pair.Item2));
                    events.Add(() => Tell(pair.Item2, "OnTriggerExit", pair.Item1));
                }
            }
            triggerPairs = triggers;
            contactPairs = contacts;
            foreach (Action e in events)
            {
                e();
            }
        }

        private static bool Live(Collider c)
        {
            return !c.destroyed && c.enabled && c.gameObject.activeInHierarchy;
        }

        // Physics messages go to every script on the collider's object, and on its body's object.
        private static void Tell(Collider c, string message, object argument)
        {
            if (!Live(c))
            {
                return;
            }
            var targets = new List<GameObject> { c.gameObject };
            Rigidbody body = c.attachedRigidbody;
            if (body != null && body.gameObject != c.gameObject)
            {
                targets.Add(body.gameObject);
            }
            foreach (GameObject go in targets)
            {
                foreach (Component script in go.components.OfType<MonoBehaviour>().Where(s => s.awoken && !s.destroyed).ToList())
                {
                    Engine.Send(script, message, argument);
                }
            }
        }

        private static void Separate(Rigidbody ra, bool dynamicA, Rigidbody rb, bool dynamicB, Vector3 normal, float depth)
        {
            // Two dynamic bodies split the depth evenly whatever their masses. Only the part of
            // each velocity moving into the other body is removed, with no bounce or friction.
            // Unity's solver weighs bodies by mass and applies physic materials.
            float share = dynamicA && dynamicB ? 0.5f : 1;
            if (dynamicA)
            {
                ra.transform.position += normal * (depth * share);
                ra.velocity -= normal * Mathf.Min(0, Vector3.Dot(ra.velocity, normal));
            }
            if (dynamicB)
            {
                rb.transform.position -= normal * (depth * share);
                rb.velocity -= normal * Mathf.Max(0, Vector3.Dot(rb.velocity, normal));
            }
        }

        // Whether two colliders overlap, with the normal that pushes a out of b and the depth.
        internal static bool Overlap(Collider a, Collider b, out Vector3 normal, out float depth)
        {
            bool roundA = a.Round(out Vector3 a0, out Vector3 a1, out float radiusA);
            bool roundB = b.Round(out Vector3 b0, out Vector3 b1, out float radiusB);
            normal = Vector3.up;
            depth = 0;
            if (roundA && roundB)
            {
                SegmentsClosest(a0, a1, b0, b1, out Vector3 pa, out Vector3 pb);
                return Touch(pa - pb, radiusA + radiusB, out normal, out depth);
            }
            if (roundA || roundB)
            {
                BoxCollider box = (BoxCollider)(roundA ? b : a);
                Vector3 s0 = roundA ? a0 : b0;
                Vector3 s1 = roundA ? a1 : b1;
                float radius = roundA ? radiusA : radiusB;
                Vector3 s = ClosestOnSegment(s0, s1, box.transform.TransformPoint(box.center));
                Vector3 q = box.ClosestPoint(s);
                for (int i = 0; i < 3; i++)
                {
                    s = ClosestOnSegment(s0, s1, q);
                    q = box.ClosestPoint(s);
                }
                Vector3 offset = s - q;
                if (offset.sqrMagnitude < 1e-10f)
                {
                    Vector3 local = box.Local(s);
                    Vector3 h = box.HalfExtents();
                    Vector3 outward = new Vector3(h.x - Mathf.Abs(local.x), h.y - Mathf.Abs(local.y), h.z - Mathf.Abs(local.z));
                    Vector3 axis = outward.x <= outward.y && outward.x <= outward.z ? new Vector3(Mathf.Sign(local.x), 0, 0)
                        : outward.y <= outward.z ? new Vector3(0, Mathf.Sign(local.y), 0) : new Vector3(0, 0, Mathf.Sign(local.z));
                    normal = box.transform.rotation * axis;
                    depth = Mathf.Min(outward.x, Mathf.Min(outward.y, outward.z)) + radius;
                }
                else if (!Touch(offset, radius, out normal, out depth))
                {
                    return false;
                }
                if (!roundA)
                {
                    normal = normal * -1;
                }
                return true;
            }
            // Two boxes are tested by their world-aligned bounds. Rotated boxes can therefore
            // overlap here where Unity's exact shapes would not touch.
            var ba = ((BoxCollider)a).WorldBounds();
            var bb = ((BoxCollider)b).WorldBounds();
            float dx = Mathf.Min(ba.max.x, bb.max.x) - Mathf.Max(ba.min.x, bb.min.x);
            float dy = Mathf.Min(ba.max.y, bb.max.y) - Mathf.Max(ba.min.y, bb.min.y);
            float dz = Mathf.Min(ba.max.z, bb.max.z) - Mathf.Max(ba.min.z, bb.min.z);
            if (dx < 0 || dy < 0 || dz < 0)
            {
                return false;
            }
            Vector3 d = (ba.min + ba.max - bb.min - bb.max) * 0.5f;
            depth = Mathf.Min(dx, Mathf.Min(dy, dz));
            normal = depth == dx ? new Vector3(Mathf.Sign(d.x), 0, 0) : depth == dy ? new Vector3(0, Mathf.Sign(d.y), 0) : new Vector3(0, 0, Mathf.Sign(d.z));
            return true;
        }

        private static bool Touch(Vector3 offset, float reach, out Vector3 normal, out float depth)
        {
            float distance = offset.magnitude;
            normal = distance > 1e-5f ? offset / distance : Vector3.up;
            depth = reach - distance;
            return distance <= reach;
        }

        internal static Vector3 ClosestOnSegment(Vector3 a, Vector3 b, Vector3 p)
        {
            Vector3 ab = b - a;
            float lengthSq = ab.sqrMagnitude;
            if (lengthSq < 1e-10f)
            {
                return a;
            }
            return a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / lengthSq);
        }

        private static void SegmentsClosest(Vector3 p1, Vector3 q1, Vector3 p2, Vector3 q2, out Vector3 c1, out Vector3 c2)
        {
            c1 = ClosestOnSegment(p1, q1, p2);
            c2 = ClosestOnSegment(p2, q2, c1);
            for (int i = 0; i < 4; i++)
            {
                c1 = ClosestOnSegment(p1, q1, c2);
                c2 = ClosestOnSegment(p2, q2, c1);
            }
        }

        // A ray against the points within radius of segment a-b: the spheres at its ends and the
        // cylinder between them. A ray that starts inside does not hit, as in Unity.
        internal static bool RayCapsule(Ray ray, Vector3 a, Vector3 b, float radius, out float distance, out Vector3 normal)
        {
            distance = float.PositiveInfinity;
            normal = Vector3.zero;
            Vector3 o = ray.origin;
            Vector3 d = ray.direction;
            if ((o - ClosestOnSegment(a, b, o)).magnitude <= radius)
            {
                return false;
            }
            foreach (Vector3 c in new[] { a, b })
            {
                Vector3 m = o - c;
                float bq = Vector3.Dot(m, d);
                float cq = Vector3.Dot(m, m) - radius * radius;
                float disc = bq * bq - cq;
                if (disc >= 0)
                {
                    float t = -bq - Mathf.Sqrt(disc);
                    if (t >= 0 && t < distance)
                    {
                        distance = t;
                    }
                }
            }
            Vector3 axis = b - a;
            float length = axis.magnitude;
            if (length > 1e-5f)
            {
                Vector3 n = axis / length;
                Vector3 dp = d - n * Vector3.Dot(d, n);
                Vector3 mp = (o - a) - n * Vector3.Dot(o - a, n);
                float qa = Vector3.Dot(dp, dp);
                float qb = 2 * Vector3.Dot(mp, dp);
                float qc = Vector3.Dot(mp, mp) - radius * radius;
                float disc = qb * qb - 4 * qa * qc;
                if (qa > 1e-10f && disc >= 0)
                {
                    float t = (-qb - Mathf.Sqrt(disc)) / (2 * qa);
                    float along = Vector3.Dot(o + d * t - a, n);
                    if (t >= 0 && t < distance && along >= 0 && along <= length)
                    {
                        distance = t;
                    }
                }
            }
            if (float.IsPositiveInfinity(distance))
            {
                return false;
            }
            Vector3 point = ray.GetPoint(distance);
            normal = (point - ClosestOnSegment(a, b, point)).normalized;
            return true;
        }
    }
}
