// Stand-in for UnityEngine's plain physics: rigidbodies, sphere and box colliders, triggers, raycasts and the mouse messages sent through them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        [NonSerialized] bool sleeping;
        [NonSerialized] Vector3 force, torque;
        public Vector3 velocity, angularVelocity;
        public float mass = 1;

        public void AddForce(Vector3 f) { WakeUp(); force += f; }
        public void AddTorque(Vector3 t) { WakeUp(); torque += t; }
        public void Sleep() { sleeping = true; velocity = angularVelocity = force = torque = Vector3.zero; }
        public void WakeUp() { sleeping = false; }
        public bool IsSleeping() { return sleeping; }

        /// <summary>
        /// Only added force and torque move the body, and torque is divided by mass rather than by
        /// an inertia tensor, unlike Unity, which also applies gravity and drag and resolves
        /// collisions.
        /// </summary>
        internal void Step(float dt)
        {
            if (sleeping) return;
            velocity += force / mass * dt;
            angularVelocity += torque / mass * dt;
            force = torque = Vector3.zero;
            transform.position += velocity * dt;
            if (angularVelocity != Vector3.zero) transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity.normalized) * transform.rotation;
        }
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;
        internal abstract Bounds WorldBounds();
        internal abstract float? Hit(Ray ray);
        internal abstract bool Overlaps(Collider other);
        internal bool Live { get { return enabled && !destroyed && go.activeInHierarchy; } }

        // A ray against this collider in its own space: a box's faces, or a sphere.
        internal static float? RayBox(Vector3 o, Vector3 d, Bounds b)
        {
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z;
                float lo = i == 0 ? b.min.x : i == 1 ? b.min.y : b.min.z, hi = i == 0 ? b.max.x : i == 1 ? b.max.y : b.max.z;
                if (Mathf.Abs(di) < 1e-8f) { if (oi < lo || oi > hi) return null; continue; }
                float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
                near = Mathf.Max(near, Mathf.Min(t1, t2)); far = Mathf.Min(far, Mathf.Max(t1, t2));
            }
            return near <= far && far >= 0 ? Mathf.Max(near, 0) : (float?)null;
        }
        protected float? LocalHit(Ray ray, Func<Vector3, Vector3, float?> test)
        {
            Matrix4x4 w2l = transform.worldToLocalMatrix;
            Vector3 o = w2l.MultiplyPoint3x4(ray.origin), d = w2l.MultiplyVector(ray.direction);
            float? t = test(o, d);
            return t.HasValue ? (transform.localToWorldMatrix.MultiplyPoint3x4(o + d * t.Value) - ray.origin).magnitude : (float?)null;
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = .5f;
        internal float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); } }
        internal Vector3 WorldCenter { get { return transform.TransformPoint(center); } }
        internal override Bounds WorldBounds() { return new Bounds(WorldCenter, Vector3.one * 2 * WorldRadius); }
        internal override float? Hit(Ray ray)
        {
            return LocalHit(ray, (o, d) =>
            {
                Vector3 oc = o - center;
                float a = Vector3.Dot(d, d), b = Vector3.Dot(oc, d), c = Vector3.Dot(oc, oc) - radius * radius, disc = b * b - a * c;
                if (disc < 0) return null;
                float t = (-b - Mathf.Sqrt(disc)) / a;
                return t >= 0 ? t : c <= 0 ? 0 : (float?)null;
            });
        }
        internal override bool Overlaps(Collider other)
        {
            // Overlap tests here drop the z axis and compare only x and y, unlike Unity, which
            // tests in full 3D.
            if (other is SphereCollider s) { Vector3 d = WorldCenter - s.WorldCenter; d.z = 0; return d.magnitude <= WorldRadius + s.WorldRadius; }
            return other.Overlaps(this);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        internal override Bounds WorldBounds()
        {
            Matrix4x4 m = transform.localToWorldMatrix;
            var b = new Bounds(m.MultiplyPoint3x4(center), Vector3.zero);
            for (int i = 0; i < 8; i++)
                b.Encapsulate(m.MultiplyPoint3x4(center + Vector3.Scale(size / 2, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
            return b;
        }
        internal override float? Hit(Ray ray) { return LocalHit(ray, (o, d) => RayBox(o, d, new Bounds(center, size))); }
        internal override bool Overlaps(Collider other)
        {
            if (other is SphereCollider s)
            {
                Vector3 local = transform.InverseTransformPoint(s.WorldCenter) - center, half = size / 2;
                Vector3 nearest = new Vector3(Mathf.Clamp(local.x, -half.x, half.x), Mathf.Clamp(local.y, -half.y, half.y), local.z);
                Vector3 gap = transform.TransformPoint(nearest + center) - s.WorldCenter; gap.z = 0;
                return gap.magnitude <= s.WorldRadius;
            }
            Bounds a = WorldBounds(), o = other.WorldBounds();
            return a.min.x <= o.max.x && o.min.x <= a.max.x && a.min.y <= o.max.y && o.min.y <= a.max.y;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public static class Physics
    {
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static Collider hover, pressed;

        /// <summary>
        /// The mask -1 includes every layer, including Ignore Raycast, unlike Unity's default mask,
        /// which leaves out Ignore Raycast.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, -1); }
        public static bool Raycast(Ray ray, out RaycastHit hit, int layerMask)
        {
            hit = new RaycastHit();
            foreach (Collider c in Colliders().Where(c => (layerMask & 1 << c.gameObject.layer) != 0))
            {
                float? d = c.Hit(ray);
                if (d.HasValue && (hit.collider == null || d.Value < hit.distance)) hit = new RaycastHit { collider = c, distance = d.Value };
            }
            return hit.collider != null;
        }

        static List<Collider> Colliders() { return Host.Live().SelectMany(g => g.components).OfType<Collider>().Where(c => c.Live).ToList(); }

        // Each fixed step: awake bodies move, and each new overlap where one collider is a trigger sends OnTriggerEnter to both.
        internal static void Step(float dt)
        {
            foreach (Rigidbody r in Host.Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Rigidbody>().ToList()) r.Step(dt);
            List<Collider> all = Colliders();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    // No Rigidbody is needed on either collider here, unlike Unity, and
                    // OnTriggerStay and OnTriggerExit are never sent.
                    if ((a.isTrigger || b.isTrigger) && a.Overlaps(b)) now.Add((a, b));
                }
            foreach (var pair in now.Where(p => !touching.Contains(p)).ToList())
            {
                if (pair.Item1.Live && pair.Item2.Live) Host.Send(pair.Item1.gameObject, "OnTriggerEnter", pair.Item2, true);
                if (pair.Item1.Live && pair.Item2.Live) Host.Send(pair.Item2.gameObject, "OnTriggerEnter", pair.Item1, true);
            }
            touching.Clear();
            touching.UnionWith(now);
        }

        // Each frame a ray through the mouse from each camera, the deepest first, as Unity sends mouse events: OnMouseEnter/Over/Exit/Down/Drag/Up/UpAsButton as Unity sends them.
        internal static void MouseEvents()
        {
            Collider over = null;
            foreach (Camera cam in Camera.allCameras.OrderByDescending(c => c.depth))
                if (Raycast(cam.ScreenPointToRay(Input.mousePosition), out RaycastHit hit, cam.cullingMask)) { over = hit.collider; break; }
            if (hover != over)
            {
                if (hover != null) Host.Send(hover.gameObject, "OnMouseExit", null, false);
                if (over != null) Host.Send(over.gameObject, "OnMouseEnter", null, false);
                hover = over;
            }
            if (over != null) Host.Send(over.gameObject, "OnMouseOver", null, false);
            if (Input.GetMouseButtonDown(0) && over != null) { pressed = over; Host.Send(over.gameObject, "OnMouseDown", null, false); }
            if (pressed != null && Input.GetMouseButton(0)) Host.Send(pressed.gameObject, "OnMouseDrag", null, false);
            if (pressed != null && Input.GetMouseButtonUp(0))
            {
                Collider was = pressed; pressed = null;
                Host.Send(was.gameObject, "OnMouseUp", null, false);
                if (was == over) Host.Send(was.gameObject, "OnMouseUpAsButton", null, false);
            }
        }
        internal static void Reset() { touching.Clear(); hover = pressed = null; }
    }
}
