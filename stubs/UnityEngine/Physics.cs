// Stand-in for the engine's 3D/2D physics (UnityEngine): colliders as world boxes/circles, rigidbodies moved by velocity, gravity and forces, overlap messages, point-style raycasts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
    public enum ForceMode2D { Force = 0, Impulse = 1 }
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public struct LayerMask
    {
        int m_Mask;
        public int value { get => m_Mask; set => m_Mask = value; }
        public static implicit operator int(LayerMask m) => m.m_Mask;
        public static implicit operator LayerMask(int i) => new LayerMask { m_Mask = i };
        static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
        public static int NameToLayer(string name)
        {
            if (string.IsNullOrEmpty(name)) return -1;
            int i = names.IndexOf(name);
            // An unknown name gets the next free layer here, while fewer than 32 are named, so
            // GetMask sets a bit for it; Unity returns -1 for a name that no layer has.
            if (i < 0 && names.Count < 32) { names.Add(name); i = names.Count - 1; }
            return i;
        }
        public static string LayerToName(int layer) => layer >= 0 && layer < names.Count ? names[layer] : "";
        public static int GetMask(params string[] layerNames) { int m = 0; foreach (var n in layerNames) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; } return m; }
    }

    public class PhysicMaterial : Object
    {
        public PhysicMaterial() { }
        public PhysicMaterial(string name) { this.name = name; }
        public float bounciness { get; set; }
        /// <summary>
        /// Neither friction value is read anywhere in this stub, so contacts here never slow a
        /// sliding body; Unity applies them at contacts.
        /// </summary>
        public float dynamicFriction { get; set; } = 0.6f;
        public float staticFriction { get; set; } = 0.6f;
    }

    public class PhysicsMaterial2D : Object
    {
        public PhysicsMaterial2D() { }
        public PhysicsMaterial2D(string name) { this.name = name; }
        public float bounciness { get; set; }
        /// <summary>
        /// Never read in this stub; Unity uses it to slow 2D bodies sliding along each other.
        /// </summary>
        public float friction { get; set; } = 0.4f;
    }

    public abstract class Collider : Component
    {
        bool m_Enabled = true; PhysicMaterial m_Material; int m_MatOwner;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public bool isTrigger { get; set; }
        public PhysicMaterial material
        {
            get
            {
                if (m_MatOwner != GetInstanceID() || m_Material == null)
                {
                    var src = m_Material; m_Material = new PhysicMaterial { name = src != null ? src.name + " (Instance)" : "" };
                    if (src != null) { m_Material.bounciness = src.bounciness; m_Material.dynamicFriction = src.dynamicFriction; m_Material.staticFriction = src.staticFriction; }
                    m_MatOwner = GetInstanceID();
                }
                return m_Material;
            }
            set { m_Material = value; m_MatOwner = GetInstanceID(); }
        }
        public PhysicMaterial sharedMaterial { get => m_Material; set { m_Material = value; m_MatOwner = 0; } }
        internal float Bounce => m_Material != null ? m_Material.bounciness : 0f;
        public Rigidbody attachedRigidbody { get { for (var t = transform; t != null; t = t.parent) { var r = t.GetComponent<Rigidbody>(); if (r != null) return r; } return null; } }
        internal abstract PhysicsWorld.Shape Shape();
        public Bounds bounds { get { var s = Shape(); return new Bounds(s.c, s.e * 2f); } }
        public Vector3 ClosestPointOnBounds(Vector3 p) => bounds.ClosestPoint(p);
        public bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) => PhysicsWorld.PointHit(this, ray, maxDistance, out hit);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;
        internal override PhysicsWorld.Shape Shape() => PhysicsWorld.BoxShape(transform, center, size);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public float radius { get; set; } = 0.5f;
        internal override PhysicsWorld.Shape Shape() => PhysicsWorld.CircleShape(transform, center, radius, true);
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; } = Vector2.zero;
        public bool usedByEffector { get; set; }
        public PhysicsMaterial2D sharedMaterial { get; set; }
        public Rigidbody2D attachedRigidbody { get { for (var t = transform; t != null; t = t.parent) { var r = t.GetComponent<Rigidbody2D>(); if (r != null) return r; } return null; } }
        internal abstract PhysicsWorld.Shape Shape();
        public Bounds bounds { get { var s = Shape(); return new Bounds(s.c, s.e * 2f); } }
        public bool OverlapPoint(Vector2 p) => PhysicsWorld.Contains2D(Shape(), p);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        internal override PhysicsWorld.Shape Shape() => PhysicsWorld.BoxShape(transform, offset, new Vector3(size.x, size.y, 0));
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        internal override PhysicsWorld.Shape Shape() => PhysicsWorld.CircleShape(transform, offset, radius, false);
    }

    public class Rigidbody : Component
    {
        internal Vector3 accel, torque; internal bool sleeping; internal Vector3? movePos; internal Quaternion? moveRot;
        Vector3 m_Velocity, m_Angular;
        public Vector3 velocity { get => m_Velocity; set { m_Velocity = value; sleeping = false; } }
        public Vector3 angularVelocity { get => m_Angular; set { m_Angular = value; sleeping = false; } }
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public float maxAngularVelocity { get; set; } = 7f;
        public bool detectCollisions { get; set; } = true;
        public RigidbodyConstraints constraints { get; set; }
        public bool freezeRotation { get => (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation; set => constraints = value ? constraints | RigidbodyConstraints.FreezeRotation : constraints & ~RigidbodyConstraints.FreezeRotation; }
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
        float M => mass > 0 ? mass : 1f;
        public void AddForce(Vector3 f) => AddForce(f, ForceMode.Force);
        public void AddForce(float x, float y, float z) => AddForce(new Vector3(x, y, z), ForceMode.Force);
        public void AddForce(float x, float y, float z, ForceMode mode) => AddForce(new Vector3(x, y, z), mode);
        public void AddForce(Vector3 f, ForceMode mode)
        {
            sleeping = false;
            switch (mode)
            {
                case ForceMode.Force: accel += f / M; break;
                case ForceMode.Acceleration: accel += f; break;
                case ForceMode.Impulse: m_Velocity += f / M; break;
                default: m_Velocity += f; break;
            }
        }
        public void AddRelativeForce(Vector3 f, ForceMode mode = ForceMode.Force) => AddForce(transform.rotation * f, mode);
        public void AddTorque(Vector3 t) => AddTorque(t, ForceMode.Force);
        public void AddTorque(float x, float y, float z) => AddTorque(new Vector3(x, y, z), ForceMode.Force);
        public void AddTorque(float x, float y, float z, ForceMode mode) => AddTorque(new Vector3(x, y, z), mode);
        /// <summary>
        /// Torque here is divided by mass and added straight to angular velocity; Unity divides it
        /// by the body's inertia tensor.
        /// </summary>
        public void AddTorque(Vector3 t, ForceMode mode)
        {
            sleeping = false;
            switch (mode)
            {
                case ForceMode.Force: torque += t / M; break;
                case ForceMode.Acceleration: torque += t; break;
                case ForceMode.Impulse: m_Angular += t / M; break;
                default: m_Angular += t; break;
            }
        }
        public void MovePosition(Vector3 p) { movePos = p; }
        public void MoveRotation(Quaternion r) { moveRot = r; }
        public void Sleep() { sleeping = true; m_Velocity = Vector3.zero; m_Angular = Vector3.zero; accel = torque = Vector3.zero; }
        public void WakeUp() { sleeping = false; }
        public bool IsSleeping() => sleeping;

        internal void Step(float dt)
        {
            var tr = transform;
            if (movePos.HasValue) { tr.position = movePos.Value; movePos = null; }
            if (moveRot.HasValue) { tr.rotation = moveRot.Value; moveRot = null; }
            // Nothing in this stub puts a body to sleep by itself, so a resting body keeps
            // stepping until Sleep() is called; Unity also sleeps a body whose motion stays under
            // its sleep threshold.
            if (isKinematic || sleeping) { accel = torque = Vector3.zero; return; }
            GetComponent<HingeJoint>()?.Turn(this, dt);
            var c = constraints;
            Vector3 v = m_Velocity + (accel + (useGravity ? Physics.gravity : Vector3.zero)) * dt;
            v *= Mathf.Clamp01(1f - drag * dt);
            if ((c & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0;
            if ((c & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0;
            if ((c & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
            Vector3 w = (m_Angular + torque * dt) * Mathf.Clamp01(1f - angularDrag * dt);
            if ((c & RigidbodyConstraints.FreezeRotationX) != 0) w.x = 0;
            if ((c & RigidbodyConstraints.FreezeRotationY) != 0) w.y = 0;
            if ((c & RigidbodyConstraints.FreezeRotationZ) != 0) w.z = 0;
            if (w.magnitude > maxAngularVelocity) w = w.normalized * maxAngularVelocity;
            m_Velocity = v; m_Angular = w; accel = torque = Vector3.zero;
            if (v.sqrMagnitude > 0) tr.position = tr.position + v * dt;
            float wm = w.magnitude;
            if (wm > 1e-6f) tr.rotation = Quaternion.AngleAxis(wm * dt * Mathf.Rad2Deg, w / wm) * tr.rotation;
        }
    }

    public class Rigidbody2D : Component
    {
        internal Vector2 accel; internal float torque; internal bool sleeping; internal Vector2? movePos; internal float? moveRot;
        Vector2 m_Velocity; float m_Angular;
        public Vector2 velocity { get => m_Velocity; set { m_Velocity = value; sleeping = false; } }
        public float angularVelocity { get => m_Angular; set { m_Angular = value; sleeping = false; } }
        public float gravityScale { get; set; } = 1f;
        public bool isKinematic { get; set; }
        public bool simulated { get; set; } = true;
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool fixedAngle { get; set; }
        public PhysicsMaterial2D sharedMaterial { get; set; }
        public bool freezeRotation { get => fixedAngle; set => fixedAngle = value; }
        public Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }
        public float rotation { get => transform.eulerAngles.z; set => transform.rotation = Quaternion.Euler(0, 0, value); }
        float M => mass > 0 ? mass : 1f;
        public void AddForce(Vector2 f) => AddForce(f, ForceMode2D.Force);
        public void AddForce(Vector2 f, ForceMode2D mode) { sleeping = false; if (mode == ForceMode2D.Force) accel += f / M; else m_Velocity += f / M; }
        public void AddRelativeForce(Vector2 f, ForceMode2D mode = ForceMode2D.Force) => AddForce(transform.rotation * (Vector3)f, mode);
        public void AddTorque(float t) => AddTorque(t, ForceMode2D.Force);
        /// <summary>
        /// Divided by mass in this stub; Unity divides 2D torque by the body's rotational inertia.
        /// </summary>
        public void AddTorque(float t, ForceMode2D mode) { sleeping = false; if (mode == ForceMode2D.Force) torque += t / M; else m_Angular += t / M; }
        public void MovePosition(Vector2 p) { movePos = p; }
        public void MoveRotation(float angle) { moveRot = angle; }
        public void Sleep() { sleeping = true; m_Velocity = Vector2.zero; m_Angular = 0; }
        public void WakeUp() { sleeping = false; }
        public bool IsSleeping() => sleeping;
        public bool IsAwake() => !sleeping;

        internal void Step(float dt)
        {
            var tr = transform;
            if (movePos.HasValue) { position = movePos.Value; movePos = null; }
            if (moveRot.HasValue) { rotation = moveRot.Value; moveRot = null; }
            if (isKinematic || sleeping || !simulated) { accel = Vector2.zero; torque = 0; return; }
            Vector2 v = m_Velocity + (accel + Physics2D.gravity * gravityScale) * dt;
            v *= Mathf.Clamp01(1f - drag * dt);
            float w = fixedAngle ? 0 : (m_Angular + torque * dt) * Mathf.Clamp01(1f - angularDrag * dt);
            m_Velocity = v; m_Angular = w; accel = Vector2.zero; torque = 0;
            if (v.sqrMagnitude > 0) tr.position = tr.position + (Vector3)(v * dt);
            if (w != 0) tr.rotation = Quaternion.Euler(0, 0, w * dt) * tr.rotation;
        }
    }

    public struct JointSpring { public float spring, damper, targetPosition; }
    public struct JointMotor { public float targetVelocity, force; public bool freeSpin; }
    public struct JointLimits { public float min, max, bounciness; }
    public class Joint : Component
    {
        public Rigidbody connectedBody { get; set; }
        public Vector3 anchor { get; set; }
        public Vector3 axis { get; set; } = Vector3.right;
        /// <summary>
        /// Nothing in this stub reads breakForce, so joints never break; in Unity a joint pulled
        /// harder than this breaks and is removed.
        /// </summary>
        public float breakForce { get; set; } = Mathf.Infinity;
    }
    public class HingeJoint : Joint
    {
        public JointSpring spring { get; set; }
        /// <summary>
        /// motor, limits, useMotor and useLimits are stored but nothing here applies them; Unity
        /// drives the hinge with the motor and keeps its angle inside the limits when those flags
        /// are set.
        /// </summary>
        public JointMotor motor { get; set; }
        public JointLimits limits { get; set; }
        public bool useSpring { get; set; }
        public bool useMotor { get; set; }
        public bool useLimits { get; set; }
        float m_Angle;
        public float angle => m_Angle;

        // The spring turns the body about the anchor toward targetPosition (degrees about axis, from its start) at the body's
        // top angular speed (a strong spring reaches it at once); a rigidbody it swings into takes the surface's speed along their contact's normal.
        internal void Turn(Rigidbody body, float dt)
        {
            float most = body.maxAngularVelocity * Mathf.Rad2Deg * dt, step = Mathf.Clamp(spring.targetPosition - m_Angle, -most, most);
            if (!useSpring || step == 0) return;
            Transform t = transform; Vector3 pivot = t.TransformPoint(anchor), ax = t.TransformDirection(axis);
            Quaternion q = Quaternion.AngleAxis(step, ax);
            t.position = pivot + q * (t.position - pivot); t.rotation = q * t.rotation; m_Angle += step;
            Collider mine = GetComponent<Collider>();
            foreach (var c in PhysicsWorld.Live3D(-1))
            {
                Rigidbody rb = c.attachedRigidbody;
                if (mine == null || rb == null || rb == body || rb.isKinematic || c.isTrigger || !PhysicsWorld.Push(c.Shape(), mine.Shape(), false, out Vector3 n, out _)) continue;
                float push = Vector3.Dot(Vector3.Cross(ax * (step * Mathf.Deg2Rad / dt), rb.position - pivot) - rb.velocity, n);
                if (push > 0) rb.velocity += n * push;
            }
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
    }

    public struct RaycastHit2D
    {
        public Vector2 point { get; set; }
        public Vector2 normal { get; set; }
        public Vector2 centroid { get; set; }
        public float distance { get; set; }
        public float fraction { get; set; }
        public Collider2D collider { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
        public Rigidbody2D rigidbody => collider != null ? collider.attachedRigidbody : null;
        public static implicit operator bool(RaycastHit2D h) => h.collider != null;
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public Collider thisCollider { get; internal set; }
        public Collider otherCollider { get; internal set; }
        /// <summary>
        /// Always 0 in this stub; Unity reports how far apart, or how deeply overlapping, the two
        /// colliders are at this point.
        /// </summary>
        public float separation => 0f;
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
        public Transform transform => collider != null ? collider.transform : null;
        public GameObject gameObject => collider != null ? collider.gameObject : null;
        public Vector3 relativeVelocity { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }
        /// <summary>
        /// Always zero in this stub; Unity gives the total impulse applied to resolve the contact.
        /// </summary>
        public Vector3 impulse => Vector3.zero;
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public Rigidbody2D rigidbody => collider != null ? collider.attachedRigidbody : null;
        public Rigidbody2D otherRigidbody => otherCollider != null ? otherCollider.attachedRigidbody : null;
        public Transform transform => collider != null ? collider.transform : null;
        public GameObject gameObject => collider != null ? collider.gameObject : null;
        public Vector2 relativeVelocity { get; internal set; }
        public ContactPoint2D[] contacts { get; internal set; }
        public bool enabled => true;
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 4, DefaultRaycastLayers = -5, AllLayers = -1;
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
        public static bool queriesHitTriggers { get; set; } = true;
        public static void IgnoreCollision(Collider a, Collider b) => IgnoreCollision(a, b, true);
        public static void IgnoreCollision(Collider a, Collider b, bool ignore) => PhysicsWorld.Ignore(a, b, ignore);
        public static bool GetIgnoreCollision(Collider a, Collider b) => PhysicsWorld.Ignored(a, b);
        public static bool Raycast(Ray ray) => RaycastAll(ray).Length > 0;
        public static bool Raycast(Ray ray, float maxDistance, int layerMask = DefaultRaycastLayers) => RaycastAll(ray, maxDistance, layerMask).Length > 0;
        public static bool Raycast(Ray ray, out RaycastHit hit) => Raycast(ray, out hit, Mathf.Infinity, DefaultRaycastLayers);
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) => Raycast(ray, out hit, maxDistance, DefaultRaycastLayers);
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
        {
            var all = RaycastAll(ray, maxDistance, layerMask);
            hit = all.Length > 0 ? all[0] : default(RaycastHit);
            return all.Length > 0;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) => Raycast(new Ray(origin, direction), maxDistance, layerMask);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) => Raycast(new Ray(origin, direction), out hit, maxDistance, layerMask);
        public static RaycastHit[] RaycastAll(Ray ray) => RaycastAll(ray, Mathf.Infinity, DefaultRaycastLayers);
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask = DefaultRaycastLayers)
        {
            var res = new List<RaycastHit>();
            foreach (var c in PhysicsWorld.Live3D(layerMask))
                if ((queriesHitTriggers || !c.isTrigger) && PhysicsWorld.PointHit(c, ray, maxDistance, out var h)) res.Add(h);
            // Hits come back nearest first in this stub; Unity's Physics.RaycastAll returns them
            // in no set order.
            res.Sort((p, q) => p.distance.CompareTo(q.distance));
            return res.ToArray();
        }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) => RaycastAll(new Ray(origin, direction), maxDistance, layerMask);
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            var probe = new PhysicsWorld.Shape { sphere = true, c = position, r = radius, e = new Vector3(radius, radius, radius) };
            var res = new List<Collider>();
            // Triggers are included here whatever queriesHitTriggers says; Unity's overlap queries
            // leave them out when it is false.
            foreach (var c in PhysicsWorld.Live3D(layerMask)) if (PhysicsWorld.Overlap(probe, c.Shape(), false)) res.Add(c);
            return res.ToArray();
        }
        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers) => OverlapSphere(position, radius, layerMask).Length > 0;
    }

    public static class Physics2D
    {
        public const int IgnoreRaycastLayer = 4, DefaultRaycastLayers = -5, AllLayers = -1;
        public static Vector2 gravity { get; set; } = new Vector2(0, -9.81f);
        public static bool queriesHitTriggers { get; set; } = true;
        public static bool queriesStartInColliders { get; set; } = true;
        public static bool raycastsStartInColliders { get => queriesStartInColliders; set => queriesStartInColliders = value; }
        public static void IgnoreCollision(Collider2D a, Collider2D b) => IgnoreCollision(a, b, true);
        public static void IgnoreCollision(Collider2D a, Collider2D b, bool ignore) => PhysicsWorld.Ignore(a, b, ignore);
        public static bool GetIgnoreCollision(Collider2D a, Collider2D b) => PhysicsWorld.Ignored(a, b);
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => Raycast(origin, direction, Mathf.Infinity, DefaultRaycastLayers);
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) => Raycast(origin, direction, distance, DefaultRaycastLayers);
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var all = RaycastAll(origin, direction, distance, layerMask);
            return all.Length > 0 ? all[0] : default(RaycastHit2D);
        }
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction) => RaycastAll(origin, direction, Mathf.Infinity, DefaultRaycastLayers);
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance) => RaycastAll(origin, direction, distance, DefaultRaycastLayers);
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var res = new List<RaycastHit2D>();
            Vector2 d = direction.normalized;
            foreach (var c in PhysicsWorld.Live2D(layerMask))
                if ((queriesHitTriggers || !c.isTrigger) && PhysicsWorld.Ray2D(c, origin, d, distance, out var h)) res.Add(h);
            res.Sort((p, q) => p.distance.CompareTo(q.distance));
            return res.ToArray();
        }
        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers) => Raycast(start, end - start, (end - start).magnitude, layerMask);
        public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers) { var a = OverlapPointAll(point, layerMask); return a.Length > 0 ? a[0] : null; }
        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = DefaultRaycastLayers)
        {
            var res = new List<Collider2D>();
            // Triggers count here whatever queriesHitTriggers says; Unity's 2D overlap queries
            // honour that setting.
            foreach (var c in PhysicsWorld.Live2D(layerMask)) if (PhysicsWorld.Contains2D(c.Shape(), point)) res.Add(c);
            return res.ToArray();
        }
        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = DefaultRaycastLayers) { var a = OverlapCircleAll(point, radius, layerMask); return a.Length > 0 ? a[0] : null; }
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
        {
            var probe = new PhysicsWorld.Shape { sphere = true, c = point, r = radius, e = new Vector3(radius, radius, 0) };
            var res = new List<Collider2D>();
            // As in OverlapPointAll, triggers count here regardless of queriesHitTriggers, unlike
            // Unity.
            foreach (var c in PhysicsWorld.Live2D(layerMask)) if (PhysicsWorld.Overlap(probe, c.Shape(), true)) res.Add(c);
            return res.ToArray();
        }
    }

    // The stand-in's physics step, called once per frame by the frame loop; Reset() on boot.
    internal static class PhysicsWorld
    {
        internal struct Shape { public bool sphere; public Vector3 c, e; public float r; }
        class Contact { public Component a, b; public bool trigger, seen; }
        static readonly Dictionary<(int, int), Contact> contacts = new Dictionary<(int, int), Contact>();
        static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();

        internal static void Reset()
        {
            contacts.Clear(); ignored.Clear(); emitted.Clear();
            Physics.gravity = new Vector3(0, -9.81f, 0); Physics2D.gravity = new Vector2(0, -9.81f);
            Physics.queriesHitTriggers = Physics2D.queriesHitTriggers = Physics2D.queriesStartInColliders = true;
            AudioStatics.Reset();
        }

        static (int, int) Key(Object a, Object b) { int x = a.GetInstanceID(), y = b.GetInstanceID(); return x < y ? (x, y) : (y, x); }
        internal static void Ignore(Object a, Object b, bool on) { if (a == null || b == null) return; if (on) ignored.Add(Key(a, b)); else ignored.Remove(Key(a, b)); }
        internal static bool Ignored(Object a, Object b) => a != null && b != null && ignored.Contains(Key(a, b));

        static bool Live(Component c, bool en) => c != null && en && c.gameObject.activeInHierarchy;
        internal static IEnumerable<Collider> Live3D(int mask)
        {
            foreach (var c in Object.FindObjectsOfType<Collider>())
                if (Live(c, c.enabled) && (mask & (1 << c.gameObject.layer)) != 0) yield return c;
        }
        internal static IEnumerable<Collider2D> Live2D(int mask)
        {
            foreach (var c in Object.FindObjectsOfType<Collider2D>())
                if (Live(c, c.enabled) && (mask & (1 << c.gameObject.layer)) != 0) yield return c;
        }

        static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
        internal static Shape BoxShape(Transform t, Vector3 center, Vector3 size)
        {
            Vector3 e = Vector3.Scale(size * 0.5f, Abs(t.lossyScale)); Quaternion q = t.rotation;
            Vector3 a = Abs(q * new Vector3(e.x, 0, 0)), b = Abs(q * new Vector3(0, e.y, 0)), c = Abs(q * new Vector3(0, 0, e.z));
            // A rotated box becomes the axis-aligned box around it, so overlap, push-out and hit
            // tests here use those larger bounds, where Unity collides the rotated box itself; for
            // example a unit square turned 45 degrees gets e = 0.354 + 0.354 = 0.707 per side, so
            // it counts as about 1.41 wide.
            return new Shape { c = t.TransformPoint(center), e = a + b + c };
        }
        internal static Shape CircleShape(Transform t, Vector3 center, float radius, bool in3D)
        {
            Vector3 s = Abs(t.lossyScale);
            float r = Math.Abs(radius) * (in3D ? Math.Max(s.x, Math.Max(s.y, s.z)) : Math.Max(s.x, s.y));
            return new Shape { sphere = true, c = t.TransformPoint(center), r = r, e = new Vector3(r, r, in3D ? r : 0) };
        }

        internal static bool Overlap(Shape p, Shape q, bool flat)
        {
            if (p.sphere && q.sphere) { Vector3 d = p.c - q.c; if (flat) d.z = 0; float rr = p.r + q.r; return d.sqrMagnitude < rr * rr; }
            if (p.sphere || q.sphere)
            {
                Shape s = p.sphere ? p : q, b = p.sphere ? q : p;
                Vector3 cp = Vector3.Min(Vector3.Max(s.c, b.c - b.e), b.c + b.e), d = cp - s.c; if (flat) d.z = 0;
                return d.sqrMagnitude < s.r * s.r;
            }
            return Math.Abs(p.c.x - q.c.x) < p.e.x + q.e.x && Math.Abs(p.c.y - q.c.y) < p.e.y + q.e.y && (flat || Math.Abs(p.c.z - q.c.z) < p.e.z + q.e.z);
        }
        internal static bool Contains2D(Shape s, Vector2 p)
        {
            if (s.sphere) { float dx = p.x - s.c.x, dy = p.y - s.c.y; return dx * dx + dy * dy <= s.r * s.r; }
            return Math.Abs(p.x - s.c.x) <= s.e.x && Math.Abs(p.y - s.c.y) <= s.e.y;
        }

        // 3D ray as a point test at the origin's x,y (orthographic 2D-style game); distance along z to the shape's near side.
        internal static bool PointHit(Collider c, Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = default(RaycastHit);
            Shape s = c.Shape(); Vector3 o = ray.origin; float dz = ray.direction.z >= 0 ? 1f : -1f, z;
            if (!Contains2D(s, o)) return false;
            if (s.sphere) { float dx = o.x - s.c.x, dy = o.y - s.c.y; z = s.c.z - dz * (float)Math.Sqrt(Math.Max(0, s.r * s.r - dx * dx - dy * dy)); }
            else z = s.c.z - dz * s.e.z;
            var p = new Vector3(o.x, o.y, z); float dist = Math.Abs(z - o.z);
            if (dist > maxDistance) return false;
            // The normal is the reversed ray direction in this stub, not the surface normal Unity
            // reports at the hit point.
            hit = new RaycastHit { point = p, normal = -ray.direction, distance = dist, collider = c };
            return true;
        }

        internal static bool Ray2D(Collider2D c, Vector2 o, Vector2 d, float maxDist, out RaycastHit2D hit)
        {
            hit = default(RaycastHit2D);
            Shape s = c.Shape(); Vector2 sc = s.c; float t; Vector2 n;
            if (Contains2D(s, o))
            {
                if (!Physics2D.queriesStartInColliders) return false;
                t = 0; n = -d;
            }
            else if (s.sphere)
            {
                Vector2 m = o - sc; float b = Vector2.Dot(m, d), cc = m.sqrMagnitude - s.r * s.r, disc = b * b - cc;
                if (b > 0 || disc < 0) return false;
                t = -b - (float)Math.Sqrt(disc); n = (o + d * t - sc).normalized;
            }
            else
            {
                float t0 = float.NegativeInfinity, t1 = float.PositiveInfinity; int axis = 0;
                for (int i = 0; i < 2; i++)
                {
                    float oi = o[i], di = d[i], lo = sc[i] - s.e[i], hi = sc[i] + s.e[i];
                    if (Math.Abs(di) < 1e-9f) { if (oi < lo || oi > hi) return false; continue; }
                    float u = (lo - oi) / di, v = (hi - oi) / di; if (u > v) { var tmp = u; u = v; v = tmp; }
                    if (u > t0) { t0 = u; axis = i; }
                    t1 = Math.Min(t1, v); if (t0 > t1) return false;
                }
                if (t0 < 0) return false;
                t = t0; n = axis == 0 ? new Vector2(-Math.Sign(d.x), 0) : new Vector2(0, -Math.Sign(d.y));
            }
            if (t > maxDist) return false;
            Vector2 p = o + d * t;
            hit = new RaycastHit2D { point = p, centroid = p, normal = n, distance = t, fraction = float.IsInfinity(maxDist) ? t : (maxDist > 0 ? t / maxDist : 0), collider = c };
            return true;
        }

        struct Body { public Component col, rb; public bool trig, dyn; public Shape s; public Vector3 vel; }

        internal static void FixedStep(float dt)
        {
            foreach (var rb in Object.FindObjectsOfType<Rigidbody>()) if (rb != null && rb.gameObject.activeInHierarchy) rb.Step(dt);
            foreach (var rb in Object.FindObjectsOfType<Rigidbody2D>()) if (rb != null && rb.gameObject.activeInHierarchy) rb.Step(dt);
            foreach (var c in contacts.Values) c.seen = false;
            var l3 = new List<Body>();
            foreach (var c in Live3D(-1)) { var rb = c.attachedRigidbody; l3.Add(new Body { col = c, rb = rb, trig = c.isTrigger, dyn = rb != null && !rb.isKinematic, s = c.Shape(), vel = rb != null ? rb.velocity : Vector3.zero }); }
            Pairs(l3, false);
            var l2 = new List<Body>();
            // A Rigidbody2D with simulated off still lets its colliders raise trigger messages in
            // Pairs here; in Unity an unsimulated body's colliders take part in no contacts or
            // triggers.
            foreach (var c in Live2D(-1)) { var rb = c.attachedRigidbody; l2.Add(new Body { col = c, rb = rb, trig = c.isTrigger, dyn = rb != null && !rb.isKinematic && rb.simulated, s = c.Shape(), vel = rb != null ? (Vector3)rb.velocity : Vector3.zero }); }
            Pairs(l2, true);
            Solid(l3, false); Solid(l2, true);
            Particles(dt);
            var gone = new List<(int, int)>();
            foreach (var kv in contacts) if (!kv.Value.seen) gone.Add(kv.Key);
            foreach (var k in gone)
            {
                var ct = contacts[k]; contacts.Remove(k);
                if (!StillLive(ct.a) || !StillLive(ct.b)) continue; // as the engine of the time: no Exit for disabled or destroyed colliders
                Send(ct, "Exit", Vector3.zero, Vector3.zero);
            }
        }

        // Particle collisions: an emitting system's particles fly from it along its forward, projected on the view plane (a system
        // facing along the view axis hits nothing), and stop at the first solid collider in range; both get OnParticleCollision.
        static readonly Dictionary<int, float> emitted = new Dictionary<int, float>();
        static void Particles(float dt)
        {
            foreach (var ps in Object.FindObjectsOfType<ParticleSystem>())
            {
                if (ps == null || !ps.gameObject.activeInHierarchy || !ps.enableEmission || !ps.isPlaying) continue;
                int id = ps.GetInstanceID();
                emitted.TryGetValue(id, out float acc); acc += ps.emissionRate * dt;
                int n = (int)acc; emitted[id] = acc - n;
                if (n == 0) continue;
                Vector3 f = ps.transform.forward; Vector2 o = ps.transform.position, d = new Vector2(f.x, f.y);
                if (d.sqrMagnitude < 1e-4f) continue;
                float range = ps.startSpeed * ps.startLifetime, best = float.PositiveInfinity; Component hit = null;
                var all = new List<Component>(); all.AddRange(Live3D(-1)); all.AddRange(Live2D(-1));
                foreach (var c in all)
                {
                    if (c.gameObject == ps.gameObject || (c is Collider k ? k.isTrigger : ((Collider2D)c).isTrigger)) continue;
                    Shape s = c is Collider k3 ? k3.Shape() : ((Collider2D)c).Shape();
                    float t = RayDist(s, o, d.normalized);
                    if (t <= range && t < best) { best = t; hit = c; }
                }
                if (hit == null) continue;
                ParticlePhysicsExtensions.hits = n; ParticlePhysicsExtensions.hitAt = o + d.normalized * best;
                try { hit.gameObject.SendMessage("OnParticleCollision", ps.gameObject, SendMessageOptions.DontRequireReceiver); ps.gameObject.SendMessage("OnParticleCollision", hit.gameObject, SendMessageOptions.DontRequireReceiver); }
                catch (Exception e) { EngineHost.LogException(e); }
                ParticlePhysicsExtensions.hits = 0;
            }
        }

        // Distance along a 2D ray to a shape (0 from inside), infinity if missed.
        static float RayDist(Shape s, Vector2 o, Vector2 d)
        {
            if (Contains2D(s, o)) return 0;
            Vector2 sc = s.c;
            if (s.sphere)
            {
                Vector2 m = o - sc; float b = Vector2.Dot(m, d), disc = b * b - (m.sqrMagnitude - s.r * s.r);
                return b > 0 || disc < 0 ? float.PositiveInfinity : -b - (float)Math.Sqrt(disc);
            }
            float t0 = 0, t1 = float.PositiveInfinity;
            for (int i = 0; i < 2; i++)
            {
                float lo = sc[i] - s.e[i], hi = sc[i] + s.e[i];
                if (Math.Abs(d[i]) < 1e-9f) { if (o[i] < lo || o[i] > hi) return float.PositiveInfinity; continue; }
                float u = (lo - o[i]) / d[i], v = (hi - o[i]) / d[i]; if (u > v) { var w = u; u = v; v = w; }
                t0 = Math.Max(t0, u); t1 = Math.Min(t1, v); if (t0 > t1) return float.PositiveInfinity;
            }
            return t0;
        }

        static bool StillLive(Component c) => c is Collider k ? Live(k, k.enabled) : c is Collider2D k2 && Live(k2, k2.enabled);

        static void Pairs(List<Body> l, bool flat)
        {
            // the engine reports pairs only where one side has a rigidbody (any for triggers, a moving one for collisions)
            for (int i = 0; i < l.Count; i++)
            {
                if (l[i].rb == null) continue;
                for (int j = 0; j < l.Count; j++)
                {
                    if (i == j || (l[j].rb != null && j < i)) continue;
                    Body a = l[i], b = l[j];
                    if (a.col.gameObject == b.col.gameObject || (b.rb != null && a.rb == b.rb)) continue;
                    bool trig = a.trig || b.trig;
                    // detectCollisions is not checked here, only in Solid, so a Rigidbody with it
                    // off still gets Enter, Stay and Exit messages in this stub; Unity detects no
                    // collisions for such a body.
                    if (!trig && !a.dyn && !b.dyn) continue;
                    if (Ignored(a.col, b.col) || !Overlap(a.s, b.s, flat)) continue;
                    var k = Key(a.col, b.col);
                    if (contacts.TryGetValue(k, out var ct) && ct.trigger == trig && !ct.seen)
                    {
                        ct.seen = true;
                        if (Alive(ct)) Send(ct, "Stay", a.vel, b.vel);
                    }
                    else if (ct == null)
                    {
                        ct = new Contact { a = a.col, b = b.col, trigger = trig, seen = true };
                        contacts[k] = ct;
                        Send(ct, "Enter", a.vel, b.vel);
                    }
                }
            }
        }

        // Solid contacts: a moving body that overlaps a solid collider is pushed out of it along the least-penetration axis and loses
        // its speed into that surface (bounced back by the materials' bounciness: their mean in 3D, the larger in 2D); what has no
        // moving rigidbody, or a rigidbody held by a joint, stays put; two moving bodies share the push by their masses.
        static void Solid(List<Body> l, bool flat)
        {
            for (int i = 0; i < l.Count; i++)
            {
                if (!l[i].dyn) continue;
                for (int j = 0; j < l.Count; j++)
                {
                    Body a = l[i], b = l[j];
                    if (i == j || (b.dyn && j < i) || a.trig || b.trig || a.col == null || b.col == null || a.col.gameObject == b.col.gameObject || (b.rb != null && a.rb == b.rb) || Ignored(a.col, b.col)) continue;
                    if (a.rb is Rigidbody r1 && !r1.detectCollisions || b.rb is Rigidbody r2 && !r2.detectCollisions) continue;
                    float ia = InvMass(a), ib = InvMass(b);
                    if (ia + ib == 0 || !Push(ShapeOf(a.col), ShapeOf(b.col), flat, out Vector3 n, out float depth)) continue;
                    Move(a, n * (depth * ia / (ia + ib))); Move(b, -n * (depth * ib / (ia + ib)));
                    Vector3 va = Vel(a), vb = Vel(b); float vn = Vector3.Dot(va - vb, n);
                    if (vn >= 0) continue;
                    float e = flat ? Math.Max(Bounce(a), Bounce(b)) : (Bounce(a) + Bounce(b)) / 2, jn = -(1 + e) * vn / (ia + ib);
                    if (ia > 0) SetVel(a, va + n * (jn * ia));
                    if (ib > 0) SetVel(b, vb - n * (jn * ib));
                }
            }
        }
        static Shape ShapeOf(Component c) => c is Collider k ? k.Shape() : ((Collider2D)c).Shape();
        static float InvMass(Body b)
        {
            if (!b.dyn) return 0;
            if (b.rb is Rigidbody r) return r.GetComponent<Joint>() != null ? 0 : 1f / (r.mass > 0 ? r.mass : 1f);
            var r2 = (Rigidbody2D)b.rb; return 1f / (r2.mass > 0 ? r2.mass : 1f);
        }
        static float Bounce(Body b) => b.col is Collider k ? k.Bounce : (((Collider2D)b.col).sharedMaterial ?? ((Rigidbody2D)b.rb)?.sharedMaterial)?.bounciness ?? 0f;
        static Vector3 Vel(Body b) => b.rb is Rigidbody r ? r.velocity : b.rb is Rigidbody2D r2 ? (Vector3)r2.velocity : Vector3.zero;
        static void SetVel(Body b, Vector3 v) { if (b.rb is Rigidbody r) r.velocity = Free(r, v); else ((Rigidbody2D)b.rb).velocity = v; }
        static Vector3 Free(Rigidbody r, Vector3 v)
        {
            var c = r.constraints;
            return new Vector3((c & RigidbodyConstraints.FreezePositionX) != 0 ? 0 : v.x, (c & RigidbodyConstraints.FreezePositionY) != 0 ? 0 : v.y, (c & RigidbodyConstraints.FreezePositionZ) != 0 ? 0 : v.z);
        }
        static void Move(Body b, Vector3 d)
        {
            if (d.sqrMagnitude == 0) return;
            if (b.rb is Rigidbody r) r.transform.position = r.transform.position + Free(r, d);
            else b.rb.transform.position = b.rb.transform.position + new Vector3(d.x, d.y, 0);
        }

        // Which way (n) and how far a must move to leave b, if they overlap: along the line between circles, else the box's least-penetration axis.
        internal static bool Push(Shape a, Shape b, bool flat, out Vector3 n, out float depth)
        {
            n = Vector3.zero; depth = 0;
            if (!Overlap(a, b, flat)) return false;
            Vector3 d = a.c - b.c, ext = a.e + b.e; if (flat) d.z = 0;
            if (a.sphere && b.sphere) { float m = d.magnitude; n = m > 1e-6f ? d / m : Vector3.up; depth = a.r + b.r - m; return true; }
            if (a.sphere || b.sphere)
            {
                Shape s = a.sphere ? a : b, x = a.sphere ? b : a;
                Vector3 cp = Vector3.Min(Vector3.Max(s.c, x.c - x.e), x.c + x.e), o = s.c - cp; if (flat) o.z = 0;
                float m = o.magnitude;
                if (m > 1e-6f) { n = a.sphere ? o / m : -o / m; depth = s.r - m; return true; }
                ext = x.e + new Vector3(s.r, s.r, s.r);
            }
            depth = float.PositiveInfinity;
            for (int i = 0; i < (flat ? 2 : 3); i++)
            {
                float p = ext[i] - Math.Abs(d[i]);
                if (p < depth) { depth = p; n = Vector3.zero; n[i] = d[i] < 0 ? -1 : 1; }
            }
            return true;
        }

        static bool Alive(Contact c) => c.a != null && c.b != null;

        static void Send(Contact ct, string phase, Vector3 va, Vector3 vb)
        {
            bool flat = ct.a is Collider2D;
            string msg = (ct.trigger ? "OnTrigger" : "OnCollision") + phase + (flat ? "2D" : "");
            Deliver(ct.a, ct.b, msg, ct.trigger, va - vb, flat);
            Deliver(ct.b, ct.a, msg, ct.trigger, vb - va, flat);
        }

        static void Deliver(Component self, Component other, string msg, bool trigger, Vector3 rel, bool flat)
        {
            if (self == null || other == null) return;
            object arg;
            if (trigger) arg = other;
            else
            {
                Vector3 cs = flat ? ((Collider2D)self).Shape().c : ((Collider)self).Shape().c, co = flat ? ((Collider2D)other).Shape().c : ((Collider)other).Shape().c;
                // Each contact here has one point, midway between the two shapes' centres, with
                // its normal along the line joining them; Unity reports points on the touching
                // surfaces with their surface normals.
                Vector3 n = (cs - co).normalized, p = (cs + co) * 0.5f;
                if (flat) arg = new Collision2D { collider = (Collider2D)other, otherCollider = (Collider2D)self, relativeVelocity = rel, contacts = new[] { new ContactPoint2D { point = p, normal = n, collider = (Collider2D)self, otherCollider = (Collider2D)other } } };
                else arg = new Collision { collider = (Collider)other, relativeVelocity = rel, contacts = new[] { new ContactPoint { point = p, normal = n, thisCollider = (Collider)self, otherCollider = (Collider)other } } };
            }
            try { self.gameObject.SendMessage(msg, arg, SendMessageOptions.DontRequireReceiver); }
            catch (Exception e) { EngineHost.LogException(e); }
        }
    }
}
