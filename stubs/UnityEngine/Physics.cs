// Stand-in for the Unity engine: plain physics. Rigidbodies, colliders with world bounds, trigger
// and collision messages, raycasts against bounds, wheel colliders, and spring joints as ropes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's physics with one fixed step. The step first applies gravity, queued forces
    /// and drag to the active rigidbodies, then lets grounded wheels add pushes. It then moves the
    /// bodies and pulls over-long spring joints back. Last, it tests collider bounds pair by pair,
    /// pushing bodies out of static colliders and sending trigger and collision messages. Raycasts
    /// also test world bounds, not the true collider shapes.
    /// </summary>
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32,
        FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }
    public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }
    public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic }

    public class PhysicMaterial : Object { public float dynamicFriction = 0.6f, staticFriction = 0.6f, bounciness; }

    /// <summary>A body with one scalar inertia equal to its mass; forces wait for the next fixed step.</summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public float mass = 1f, drag, angularDrag = 0.05f, maxAngularVelocity = 7f;
        public bool isKinematic, useGravity = true, detectCollisions = true;
        public RigidbodyConstraints constraints;
        public RigidbodyInterpolation interpolation;
        public CollisionDetectionMode collisionDetectionMode;
        public Vector3 centerOfMass;
        Vector3 pendingVelocity, pendingAngularVelocity;
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
        public Vector3 worldCenterOfMass { get { return transform.position + transform.rotation * centerOfMass; } }
        /// <summary>The velocity change a push of this mode gives over one fixed step.</summary>
        Vector3 Change(Vector3 v, ForceMode mode)
        {
            if (mode == ForceMode.Force) return v * (Time.fixedDeltaTime / mass);
            if (mode == ForceMode.Acceleration) return v * Time.fixedDeltaTime;
            return mode == ForceMode.Impulse ? v / mass : v;
        }
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { pendingVelocity += Change(force, mode); }
        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) { AddForce(transform.TransformDirection(force), mode); }
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { pendingAngularVelocity += Change(torque, mode); }
        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { AddTorque(transform.TransformDirection(torque), mode); }
        /// <summary>
        /// Sets the transform at once, whereas Unity moves the body to the new position during the
        /// next physics step.
        /// </summary>
        public void MovePosition(Vector3 p) { transform.position = p; }
        public void MoveRotation(Quaternion r) { transform.rotation = r; }
        /// <summary>
        /// Only zeroes both velocities, so gravity and forces move the body again on the next step,
        /// while Unity keeps a sleeping body still until something wakes it.
        /// </summary>
        public void Sleep() { velocity = angularVelocity = Vector3.zero; }
        /// <summary>
        /// An empty body, unlike Unity, which wakes a sleeping rigidbody.
        /// </summary>
        public void WakeUp() { }

        /// <summary>First half of a step: gravity, the forces added since the last step, and drag.</summary>
        internal void Accelerate(float dt)
        {
            Vector3 dv = pendingVelocity, dw = pendingAngularVelocity;
            pendingVelocity = pendingAngularVelocity = Vector3.zero;
            if (isKinematic) return;
            if (useGravity) dv += Physics.gravity * dt;
            velocity = (velocity + dv) / (1f + drag * dt);
            angularVelocity = (angularVelocity + dw) / (1f + angularDrag * dt);
        }
        /// <summary>An impulse at a world point, at once (wheels).</summary>
        internal void Push(Vector3 impulse, Vector3 point)
        {
            velocity += impulse / mass;
            angularVelocity += Vector3.Cross(point - worldCenterOfMass, impulse) / mass;
        }
        /// <summary>Second half of a step: constraints, then moving and turning about the centre of mass.</summary>
        internal void Move(float dt)
        {
            if (isKinematic) return;
            if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
            velocity = Freeze(velocity, (int)constraints >> 1);
            angularVelocity = Freeze(angularVelocity, (int)constraints >> 4);
            transform.position += velocity * dt;
            float angle = angularVelocity.magnitude * dt * Mathf.Rad2Deg;
            if (angle <= 0f) return;
            Quaternion q = Quaternion.AngleAxis(angle, angularVelocity);
            Vector3 c = worldCenterOfMass;
            transform.rotation = q * transform.rotation;
            transform.position = c + q * (transform.position - c);
        }
        static Vector3 Freeze(Vector3 v, int bits)
        {
            return new Vector3((bits & 1) != 0 ? 0f : v.x, (bits & 2) != 0 ? 0f : v.y, (bits & 4) != 0 ? 0f : v.z);
        }
    }

    public class Collider : Component
    {
        public bool enabled = true, isTrigger;
        public PhysicMaterial material, sharedMaterial;
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
        public virtual Bounds bounds { get { return Box(transform, Vector3.zero, Vector3.one); } }

        /// <summary>World bounds of a box given in the transform's local space.</summary>
        internal static Bounds Box(Transform t, Vector3 center, Vector3 size)
        {
            Vector3 h = Vector3.Scale(size, t.lossyScale) * 0.5f;
            Quaternion q = t.rotation;
            return new Bounds(t.TransformPoint(center), 2f * (Abs(q * new Vector3(h.x, 0, 0)) + Abs(q * new Vector3(0, h.y, 0)) + Abs(q * new Vector3(0, 0, h.z))));
        }
        internal static Bounds Ball(Transform t, Vector3 center, float radius)
        {
            Vector3 s = Abs(t.lossyScale);
            return new Bounds(t.TransformPoint(center), Vector3.one * (2f * radius * Mathf.Max(s.x, Mathf.Max(s.y, s.z))));
        }
        static Vector3 Abs(Vector3 v) { return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z)); }
    }
    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
        public override Bounds bounds { get { return Box(transform, center, size); } }
    }
    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public override Bounds bounds { get { return Ball(transform, center, radius); } }
    }
    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f, height = 2f;
        public int direction = 1;
        public override Bounds bounds
        {
            get
            {
                float d = radius * 2f, l = Mathf.Max(height, d);
                return Box(transform, center, new Vector3(direction == 0 ? l : d, direction == 1 ? l : d, direction == 2 ? l : d));
            }
        }
    }
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
        public bool convex;
        public override Bounds bounds { get { return sharedMesh == null ? base.bounds : Box(transform, sharedMesh.bounds.center, sharedMesh.bounds.size); } }
    }

    public struct JointSpring { public float spring, damper, targetPosition; }
    public struct WheelFrictionCurve { public float extremumSlip, extremumValue, asymptoteSlip, asymptoteValue, stiffness; }
    public struct WheelHit { public Vector3 point, normal; public float force, forwardSlip, sidewaysSlip; public Collider collider; }
    /// <summary>
    /// A ray of radius + suspensionDistance down from the wheel's centre finds the ground. The
    /// suspension is a spring-damper solved implicitly (stable for stiff springs) that only pushes;
    /// motor torque drives and brake torque stops along the wheel's forward, and sideways grip
    /// (sidewaysFriction.stiffness, at most the suspension force) removes sideways sliding.
    /// </summary>
    public class WheelCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f, suspensionDistance = 0.3f, forceAppPointDistance, motorTorque, brakeTorque, steerAngle, rpm, mass = 20f;
        public JointSpring suspensionSpring = new JointSpring { spring = 35000, damper = 4500, targetPosition = 0.5f };
        /// <summary>
        /// forwardFriction is never read here, and of sidewaysFriction only stiffness is used,
        /// whereas Unity shapes tyre grip with the slip curves of both.
        /// </summary>
        public WheelFrictionCurve forwardFriction, sidewaysFriction;
        public bool isGrounded;
        WheelHit hit;
        float hitDistance;
        public bool GetGroundHit(out WheelHit hit) { hit = this.hit; return isGrounded; }
        public override Bounds bounds { get { return Ball(transform, center, radius); } }

        internal void Sense(Rigidbody body)
        {
            RaycastHit ray;
            isGrounded = Physics.Cast(transform.TransformPoint(center), -transform.up, out ray, radius + suspensionDistance, -1, body);
            hit = isGrounded ? new WheelHit { point = ray.point, normal = ray.normal, collider = ray.collider } : new WheelHit();
            hitDistance = ray.distance;
        }
        /// <summary>Adds this step's pushes to the list: the spring along the ground normal at the wheel, the tyre level with the centre of mass.</summary>
        internal void Drive(Rigidbody body, float dt, int share, List<(Rigidbody, Vector3, Vector3)> pushes)
        {
            Vector3 up = transform.up, p = transform.TransformPoint(center), r = p - body.worldCenterOfMass;
            Vector3 forward = Quaternion.AngleAxis(steerAngle, up) * transform.forward, side = Vector3.Cross(up, forward);
            Vector3 pointVelocity = body.velocity + Vector3.Cross(body.angularVelocity, r);
            float k = suspensionSpring.spring, c = suspensionSpring.damper;
            float compression = radius + suspensionDistance - hitDistance - (1f - suspensionSpring.targetPosition) * suspensionDistance;
            float m = Effective(body, r, hit.normal) / share, u = Vector3.Dot(pointVelocity, hit.normal);
            float normal = Mathf.Max(0f, m * ((m * u + dt * k * compression) / (m + dt * c + dt * dt * k) - u));
            Vector3 level = r - up * Vector3.Dot(r, up);
            float along = Vector3.Dot(pointVelocity, forward), across = Vector3.Dot(pointVelocity, side);
            float brake = brakeTorque / radius * dt;
            float drive = motorTorque / radius * dt - Mathf.Clamp(Effective(body, level, forward) / share * along, -brake, brake);
            float grip = -Mathf.Clamp(Effective(body, level, side) / share * across * Mathf.Clamp01(sidewaysFriction.stiffness), -normal, normal);
            pushes.Add((body, hit.normal * normal, p));
            pushes.Add((body, forward * drive + side * grip, body.worldCenterOfMass + level));
            hit.force = normal / dt;
            hit.sidewaysSlip = across;
            rpm = along / (2f * Mathf.PI * radius) * 60f;
        }
        /// <summary>The mass a push along n at offset r from the centre of mass meets.</summary>
        static float Effective(Rigidbody body, Vector3 r, Vector3 n)
        {
            return body.mass / (1f + Vector3.Cross(r, n).sqrMagnitude);
        }
    }

    /// <summary>
    /// Holds its body within maxDistance of the connected body's anchor, as a rope: the spring is
    /// left out, so the body hangs slack, swings (without turning) and is dragged at the rope's end.
    /// </summary>
    public class SpringJoint : Component
    {
        public Rigidbody connectedBody;
        public Vector3 connectedAnchor;
        public float maxDistance;
        internal void Hold()
        {
            Rigidbody body = GetComponent<Rigidbody>();
            if (body == null || body.isKinematic || !connectedBody) return;
            Vector3 d = transform.position - connectedBody.transform.TransformPoint(connectedAnchor);
            float over = d.magnitude - maxDistance;
            if (over <= 0f) return;
            Vector3 n = d.normalized;
            transform.position -= n * over;
            float outward = Vector3.Dot(body.velocity - connectedBody.velocity, n);
            if (outward > 0f) body.velocity -= n * outward;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
        public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
    }
    public struct ContactPoint { public Vector3 point, normal; public Collider thisCollider, otherCollider; }
    /// <summary>As in Unity, gameObject and transform are the other body's when it has a Rigidbody.</summary>
    public class Collision
    {
        public Vector3 relativeVelocity;
        public Collider collider;
        /// <summary>
        /// Stays empty in this stub, unlike Unity, which fills in the contact points of the
        /// collision.
        /// </summary>
        public ContactPoint[] contacts = new ContactPoint[0];
        public GameObject gameObject { get { return rigidbody != null ? rigidbody.gameObject : collider.gameObject; } }
        public Transform transform { get { return gameObject.transform; } }
        public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        public const int DefaultRaycastLayers = -5;

        /// <summary>Colliders touching at the last step, each pair once, with whether it was a trigger pair.</summary>
        static Dictionary<(Collider, Collider), bool> touching = new Dictionary<(Collider, Collider), bool>();

        /// <summary>Enabled colliders on active objects.</summary>
        static List<Collider> Live()
        {
            return Engine.Active<Collider>().FindAll(c => c.enabled);
        }
        static bool IsLive(Collider c) { return c && c.enabled && c.gameObject.activeInHierarchy; }

        /// <summary>One fixed step: the engine loop calls this after FixedUpdate.</summary>
        internal static void Simulate(float step)
        {
            List<Rigidbody> bodies = Engine.Active<Rigidbody>();
            foreach (Rigidbody rb in bodies) rb.Accelerate(step);

            // Wheels: find the ground first, then share each body's load among its grounded wheels.
            List<Collider> all = Live();
            List<Collider> colliders = new List<Collider>();
            List<Rigidbody> owners = new List<Rigidbody>();
            Dictionary<Rigidbody, int> grounded = new Dictionary<Rigidbody, int>();
            List<WheelCollider> wheels = new List<WheelCollider>();
            foreach (Collider c in all)
            {
                Rigidbody rb = c.attachedRigidbody;
                if (c is WheelCollider w)
                {
                    if (rb == null) continue;
                    w.Sense(rb);
                    if (!w.isGrounded || rb.isKinematic) continue;
                    wheels.Add(w);
                    grounded.TryGetValue(rb, out int n);
                    grounded[rb] = n + 1;
                }
                else if (rb == null || rb.detectCollisions)
                {
                    colliders.Add(c);
                    owners.Add(rb);
                }
            }
            List<(Rigidbody, Vector3, Vector3)> pushes = new List<(Rigidbody, Vector3, Vector3)>();
            foreach (WheelCollider w in wheels)
            {
                Rigidbody rb = w.attachedRigidbody;
                w.Drive(rb, step, grounded[rb], pushes);
            }
            foreach (var (rb, impulse, point) in pushes) rb.Push(impulse, point);
            foreach (Rigidbody rb in bodies) rb.Move(step);
            foreach (SpringJoint j in Engine.Active<SpringJoint>()) j.Hold();

            // Overlapping bounds: pairs with at least one body; a body stops against static colliders.
            Dictionary<(Collider, Collider), bool> now = new Dictionary<(Collider, Collider), bool>();
            List<(Collider, Collider, string, Vector3)> messages = new List<(Collider, Collider, string, Vector3)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                Rigidbody a = owners[i];
                if (a == null) continue;
                for (int j = 0; j < colliders.Count; j++)
                {
                    Rigidbody b = owners[j];
                    if (b == a || (b != null && j < i)) continue;
                    Collider ca = colliders[i], cb = colliders[j];
                    Bounds ba = ca.bounds, bb = cb.bounds;
                    if (!ba.Intersects(bb)) continue;
                    bool trigger = ca.isTrigger || cb.isTrigger;
                    if (!trigger && a.isKinematic && (b == null || b.isKinematic)) continue;
                    var key = ca.GetInstanceID() < cb.GetInstanceID() ? (ca, cb) : (cb, ca);
                    bool was = touching.TryGetValue(key, out bool wasTrigger) && wasTrigger == trigger;
                    now[key] = trigger;
                    Vector3 relative = (b == null ? Vector3.zero : b.velocity) - a.velocity;
                    if (trigger) messages.Add((ca, cb, was ? "OnTriggerStay" : "OnTriggerEnter", relative));
                    else if (!was) messages.Add((ca, cb, "OnCollisionEnter", relative));
                    if (!trigger && b == null && !a.isKinematic) PushOut(a, ba, bb);
                }
            }
            foreach (var pair in touching)
                if (pair.Value && !now.ContainsKey(pair.Key) && IsLive(pair.Key.Item1) && IsLive(pair.Key.Item2))
                    messages.Add((pair.Key.Item1, pair.Key.Item2, "OnTriggerExit", Vector3.zero));
            touching = now;

            foreach (var (ca, cb, message, relative) in messages)
            {
                if (!ca || !cb) continue;
                bool collision = message == "OnCollisionEnter";
                Send(ca, message, collision ? new Collision { collider = cb, relativeVelocity = relative } : (object)cb);
                Send(cb, message, collision ? new Collision { collider = ca, relativeVelocity = -relative } : (object)ca);
            }
        }

        /// <summary>Moves the body out along the axis of least overlap and stops its motion into the other.</summary>
        static void PushOut(Rigidbody body, Bounds mine, Bounds other)
        {
            int axis = 0;
            float depth = float.MaxValue, sign = 1f;
            for (int k = 0; k < 3; k++)
            {
                float overlap = Mathf.Min(At(mine.max, k), At(other.max, k)) - Mathf.Max(At(mine.min, k), At(other.min, k));
                if (overlap >= depth) continue;
                depth = overlap;
                axis = k;
                sign = At(mine.center, k) < At(other.center, k) ? -1f : 1f;
            }
            body.transform.position += Axis(axis, sign * depth);
            if (At(body.velocity, axis) * sign < 0f) body.velocity -= Axis(axis, At(body.velocity, axis));
        }
        static float At(Vector3 v, int k) { return k == 0 ? v.x : k == 1 ? v.y : v.z; }
        static Vector3 Axis(int k, float s) { return new Vector3(k == 0 ? s : 0f, k == 1 ? s : 0f, k == 2 ? s : 0f); }

        /// <summary>To the behaviours on the collider's object and on its body's object, enabled or not, as Unity does.</summary>
        static void Send(Collider c, string message, object arg)
        {
            Rigidbody rb = c.attachedRigidbody;
            GameObject own = c.gameObject, bodyObject = rb == null ? own : rb.gameObject;
            foreach (GameObject go in bodyObject == own ? new[] { own } : new[] { own, bodyObject })
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component m in go.components.ToArray())
                    if (m is MonoBehaviour && !m.destroyed) Engine.Call(m, message, arg);
            }
        }

        /// <summary>The nearest enabled, non-trigger collider bounds on the ray, skipping the given body's colliders.</summary>
        internal static bool Cast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask, Rigidbody ignore)
        {
            hitInfo = new RaycastHit();
            Ray ray = new Ray(origin, direction);
            bool found = false;
            foreach (Collider c in Live())
            {
                // Triggers are always skipped here, whereas Unity's raycasts by default also hit
                // trigger colliders.
                if (c.isTrigger || c is WheelCollider || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Bounds b = c.bounds;
                float d;
                if (!b.IntersectRay(ray, out d) || d < 0f || d > maxDistance || (found && d >= hitInfo.distance)) continue;
                if (ignore != null && c.attachedRigidbody == ignore) continue;
                found = true;
                hitInfo.distance = d;
                hitInfo.point = ray.GetPoint(d);
                hitInfo.collider = c;
                hitInfo.normal = Face(b, hitInfo.point, ray.direction);
            }
            return found;
        }
        /// <summary>The outward normal of the box face nearest the point among the faces the ray can enter.</summary>
        static Vector3 Face(Bounds b, Vector3 p, Vector3 direction)
        {
            Vector3 normal = Vector3.up;
            float best = float.MaxValue;
            for (int k = 0; k < 3; k++)
                for (int s = -1; s <= 1; s += 2)
                {
                    if (s * At(direction, k) > 0f) continue;
                    float gap = Mathf.Abs(At(p, k) - At(s < 0 ? b.min : b.max, k));
                    if (gap < best) { best = gap; normal = Axis(k, s); }
                }
            return normal;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(origin, direction, out hitInfo, maxDistance, layerMask, null);
        }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit h;
            return Raycast(origin, direction, out h, maxDistance, layerMask);
        }
    }
}
