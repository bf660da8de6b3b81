// Stand-in for the Unity engine's physics (no simulation) and input (fed by the host): engine not available here.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezePosition = 14,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezeRotation = 112,
        FreezeAll = 126
    }

    public enum RigidbodyInterpolation { None = 0, Interpolate = 1, Extrapolate = 2 }

    public enum CollisionDetectionMode { Discrete = 0, Continuous = 1, ContinuousDynamic = 2, ContinuousSpeculative = 3 }

    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

    public class Rigidbody : Component
    {
        Vector3 m_Velocity;
        Vector3 m_AngularVelocity;
        bool m_Sleeping;

        public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
        public Vector3 angularVelocity { get { return m_AngularVelocity; } set { m_AngularVelocity = value; } }
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public float maxAngularVelocity { get; set; } = 7f;
        public bool detectCollisions { get; set; } = true;
        public bool freezeRotation { get; set; }
        public Vector3 centerOfMass { get; set; }
        public Vector3 inertiaTensor { get; set; } = Vector3.one;
        public RigidbodyConstraints constraints { get; set; }
        public RigidbodyInterpolation interpolation { get; set; }
        public CollisionDetectionMode collisionDetectionMode { get; set; }
        public float sleepThreshold { get; set; } = 0.005f;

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

        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic) return;
            m_Sleeping = false;
            switch (mode)
            {
                case ForceMode.Impulse: m_Velocity += force / Mathf.Max(mass, 1e-7f); break;
                case ForceMode.VelocityChange: m_Velocity += force; break;
                case ForceMode.Acceleration: m_Velocity += force * Time.fixedDeltaTime; break;
                default: m_Velocity += force * Time.fixedDeltaTime / Mathf.Max(mass, 1e-7f); break;
            }
        }

        public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z)); }

        public void AddForce(float x, float y, float z, ForceMode mode) { AddForce(new Vector3(x, y, z), mode); }

        public void AddRelativeForce(Vector3 force) { AddForce(transform.TransformDirection(force)); }

        public void AddRelativeForce(Vector3 force, ForceMode mode) { AddForce(transform.TransformDirection(force), mode); }

        public void AddTorque(Vector3 torque) { AddTorque(torque, ForceMode.Force); }

        public void AddTorque(Vector3 torque, ForceMode mode)
        {
            if (isKinematic) return;
            m_Sleeping = false;
            m_AngularVelocity += mode == ForceMode.Impulse || mode == ForceMode.VelocityChange ? torque : torque * Time.fixedDeltaTime;
        }

        public void AddTorque(float x, float y, float z) { AddTorque(new Vector3(x, y, z)); }

        public void AddTorque(float x, float y, float z, ForceMode mode) { AddTorque(new Vector3(x, y, z), mode); }

        public void AddRelativeTorque(Vector3 torque) { AddTorque(transform.TransformDirection(torque)); }

        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius) { AddExplosionForce(explosionForce, explosionPosition, explosionRadius, 0f, ForceMode.Force); }

        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier) { AddExplosionForce(explosionForce, explosionPosition, explosionRadius, upwardsModifier, ForceMode.Force); }

        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode)
        {
            Vector3 d = transform.position - explosionPosition;
            float dist = d.magnitude;
            if (explosionRadius > 0f && dist > explosionRadius) return;
            float falloff = explosionRadius > 0f ? 1f - dist / explosionRadius : 1f;
            Vector3 dir = dist > 0f ? d / dist : Vector3.up;
            AddForce((dir + Vector3.up * upwardsModifier).normalized * explosionForce * falloff, mode);
        }

        public void AddForceAtPosition(Vector3 force, Vector3 position) { AddForce(force); }

        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode) { AddForce(force, mode); }

        public void MovePosition(Vector3 position) { transform.position = position; }

        public void MoveRotation(Quaternion rot) { transform.rotation = rot; }

        public void Sleep() { m_Sleeping = true; m_Velocity = Vector3.zero; m_AngularVelocity = Vector3.zero; }

        public void WakeUp() { m_Sleeping = false; }

        public bool IsSleeping() { return m_Sleeping; }
    }

    public class PhysicMaterial : Object
    {
        public PhysicMaterial() { }
        public PhysicMaterial(string name) { this.name = name; }
        public float bounciness { get; set; }
        public float dynamicFriction { get; set; } = 0.6f;
        public float staticFriction { get; set; } = 0.6f;
    }

    public class Collider : Component
    {
        bool m_Enabled = true;
        PhysicMaterial m_Material;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isTrigger { get; set; }
        public float contactOffset { get; set; } = 0.01f;
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        public PhysicMaterial sharedMaterial { get { return m_Material; } set { m_Material = value; } }

        public PhysicMaterial material
        {
            get
            {
                if (m_Material == null) m_Material = new PhysicMaterial("Default (Instance)");
                return m_Material;
            }
            set { m_Material = value; }
        }

        public virtual Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }

        public Vector3 ClosestPoint(Vector3 position) { return transform.position; }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Physics.TapHit(this, out hitInfo); }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale)); } }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
        public bool convex { get; set; }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public Collider thisCollider { get; internal set; }
        public Collider otherCollider { get; internal set; }
    }

    public class Collision
    {
        internal Collider m_Collider;

        public Collision() { }

        internal Collision(Collider other) { m_Collider = other; }

        public Collider collider { get { return m_Collider; } }
        public GameObject gameObject { get { return m_Collider == null ? null : m_Collider.gameObject; } }
        public Transform transform { get { return m_Collider == null ? null : m_Collider.transform; } }
        public Rigidbody rigidbody { get { return m_Collider == null ? null : m_Collider.attachedRigidbody; } }
        public Vector3 relativeVelocity { get { return Vector3.zero; } }
        public ContactPoint[] contacts { get { return new ContactPoint[0]; } }
    }

    public struct RaycastHit
    {
        internal Collider m_Collider;
        internal Vector3 m_Point;
        internal float m_Distance;

        public Collider collider { get { return m_Collider; } }
        public Transform transform { get { return m_Collider == null ? null : m_Collider.transform; } }
        public Rigidbody rigidbody { get { return m_Collider == null ? null : m_Collider.attachedRigidbody; } }
        public Vector3 point { get { return m_Point; } set { m_Point = value; } }
        public Vector3 normal { get { return Vector3.up; } }
        public float distance { get { return m_Distance; } set { m_Distance = value; } }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;
        public const int IgnoreRaycastLayer = 4;

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public static float bounceThreshold { get; set; } = 2f;
        public static int solverIterationCount { get; set; } = 6;
        public static float sleepThreshold { get; set; } = 0.005f;
        public static bool queriesHitTriggers { get; set; } = true;

        // The collider the current tap names (set by the host through EngineHost.QueueTap), or null.
        internal static bool TapHit(Collider only, out RaycastHit hit)
        {
            hit = new RaycastHit();
            GameObject target = Input.TapTarget;
            if (!Engine.Alive(target) || !target.activeInHierarchy) return false;
            Collider c = target.GetComponent<Collider>();
            if (c == null || !c.enabled) return false;
            if (only != null && !ReferenceEquals(only, c)) return false;
            hit.m_Collider = c;
            hit.m_Point = target.transform.position;
            hit.m_Distance = Camera.main == null ? 10f : Vector3.Distance(Camera.main.transform.position, hit.m_Point);
            return true;
        }

        static bool LayerOk(int layerMask)
        {
            GameObject target = Input.TapTarget;
            return target != null && (layerMask & (1 << target.layer)) != 0;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return TapHit(null, out hitInfo); }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return TapHit(null, out hitInfo); }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            if (!LayerOk(layerMask)) { hitInfo = new RaycastHit(); return false; }
            return TapHit(null, out hitInfo);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction) { return Raycast(ray, out hitInfo, maxDistance, layerMask); }

        public static bool Raycast(Ray ray) { RaycastHit h; return TapHit(null, out h); }

        public static bool Raycast(Ray ray, float maxDistance) { RaycastHit h; return TapHit(null, out h); }

        public static bool Raycast(Ray ray, float maxDistance, int layerMask) { RaycastHit h; return Raycast(ray, out h, maxDistance, layerMask); }

        public static bool Raycast(Vector3 origin, Vector3 direction) { return false; }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) { return false; }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) { return false; }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { hitInfo = new RaycastHit(); return false; }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) { hitInfo = new RaycastHit(); return false; }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) { hitInfo = new RaycastHit(); return false; }

        public static RaycastHit[] RaycastAll(Ray ray)
        {
            RaycastHit h;
            return TapHit(null, out h) ? new[] { h } : new RaycastHit[0];
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance) { return RaycastAll(ray); }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask) { return LayerOk(layerMask) ? RaycastAll(ray) : new RaycastHit[0]; }

        public static Collider[] OverlapSphere(Vector3 position, float radius) { return OverlapSphere(position, radius, AllLayers); }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            List<Collider> list = new List<Collider>();
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
                if (Vector3.Distance(go.transform.position, position) > radius) continue;
                foreach (Component c in go.m_Components)
                {
                    Collider col = c as Collider;
                    if (col != null && !col.m_Destroyed && col.enabled) list.Add(col);
                }
            }
            return list.ToArray();
        }

        public static void IgnoreCollision(Collider collider1, Collider collider2) { }

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore) { }

        public static void IgnoreLayerCollision(int layer1, int layer2) { }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore) { }
    }

    // ------------------------------------------------------------------ input

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public enum TouchType { Direct = 0, Indirect = 1, Stylus = 2 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
        public TouchType type { get; set; }
        public float pressure { get; set; }
    }

    public enum DeviceOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, FaceUp = 5, FaceDown = 6 }

    public static class Input
    {
        static readonly Queue<KeyCode> s_QueuedKeys = new Queue<KeyCode>();
        static readonly Queue<GameObject> s_QueuedTaps = new Queue<GameObject>();
        static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Up = new HashSet<KeyCode>();
        static GameObject s_TapTarget;
        static TouchPhase s_TapPhase;
        static bool s_Touching;
        static int s_FingerId;

        internal static GameObject TapTarget { get { return s_Touching ? s_TapTarget : null; } }

        // Stand-in API (not Unity's): the host queues a key press for the next frame.
        public static void QueueKeyDown(KeyCode key) { s_QueuedKeys.Enqueue(key); }

        // Stand-in API (not Unity's): the host queues a finger tap on target's collider.
        public static void QueueTap(GameObject target) { s_QueuedTaps.Enqueue(target); }

        // Called by EngineHost.Step at the start of each frame.
        internal static void BeginFrame()
        {
            s_Up.Clear();
            foreach (KeyCode k in s_Down) s_Up.Add(k);
            s_Down.Clear();
            HashSet<KeyCode> taken = new HashSet<KeyCode>();
            while (s_QueuedKeys.Count > 0 && !taken.Contains(s_QueuedKeys.Peek()) && !s_Up.Contains(s_QueuedKeys.Peek()))
            {
                KeyCode k = s_QueuedKeys.Dequeue();
                taken.Add(k);
                s_Down.Add(k);
            }

            if (s_Touching && s_TapPhase == TouchPhase.Began) s_TapPhase = TouchPhase.Ended;
            else if (s_Touching) { s_Touching = false; s_TapTarget = null; }
            if (!s_Touching && s_QueuedTaps.Count > 0)
            {
                s_TapTarget = s_QueuedTaps.Dequeue();
                s_TapPhase = TouchPhase.Began;
                s_Touching = true;
                s_FingerId++;
            }
        }

        static Vector2 TapPosition
        {
            get
            {
                Camera cam = Camera.main;
                if (s_TapTarget != null && cam != null && Engine.Alive(s_TapTarget)) return cam.WorldToScreenPoint(s_TapTarget.transform.position);
                return new Vector2(Screen.width / 2f, Screen.height / 2f);
            }
        }

        public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }

        public static bool GetKey(KeyCode key) { return s_Down.Contains(key); }

        public static bool GetKeyUp(KeyCode key) { return s_Up.Contains(key); }

        public static bool GetKeyDown(string name) { return false; }

        public static bool GetKey(string name) { return false; }

        public static bool GetKeyUp(string name) { return false; }

        public static bool GetButton(string buttonName) { return false; }

        public static bool GetButtonDown(string buttonName) { return false; }

        public static bool GetButtonUp(string buttonName) { return false; }

        public static float GetAxis(string axisName) { return 0f; }

        public static float GetAxisRaw(string axisName) { return 0f; }

        public static bool GetMouseButtonDown(int button) { return button == 0 && s_Touching && s_TapPhase == TouchPhase.Began; }

        public static bool GetMouseButton(int button) { return button == 0 && s_Touching; }

        public static bool GetMouseButtonUp(int button) { return button == 0 && s_Touching && s_TapPhase == TouchPhase.Ended; }

        public static Vector3 mousePosition { get { return s_Touching ? (Vector3)TapPosition : Vector3.zero; } }

        public static Vector2 mouseScrollDelta { get { return Vector2.zero; } }

        public static bool anyKey { get { return s_Down.Count > 0 || s_Touching; } }

        public static bool anyKeyDown { get { return s_Down.Count > 0 || (s_Touching && s_TapPhase == TouchPhase.Began); } }

        public static int touchCount { get { return s_Touching ? 1 : 0; } }

        public static Touch[] touches { get { return s_Touching ? new[] { GetTouch(0) } : new Touch[0]; } }

        public static Touch GetTouch(int index)
        {
            if (!s_Touching || index != 0) throw new ArgumentException("Index out of bounds.");
            Touch t = new Touch();
            t.fingerId = s_FingerId;
            t.position = TapPosition;
            t.rawPosition = t.position;
            t.phase = s_TapPhase;
            t.tapCount = 1;
            t.deltaTime = Time.deltaTime;
            return t;
        }

        public static bool touchSupported { get { return true; } }

        public static bool multiTouchEnabled { get; set; } = true;

        public static Vector3 acceleration { get { return Vector3.zero; } }

        public static DeviceOrientation deviceOrientation { get { return DeviceOrientation.Portrait; } }

        public static bool simulateMouseWithTouches { get; set; } = true;
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Delete = 127,
        Tab = 9,
        Clear = 12,
        Return = 13,
        Pause = 19,
        Escape = 27,
        Space = 32,
        Keypad0 = 256, Keypad1 = 257, Keypad2 = 258, Keypad3 = 259, Keypad4 = 260,
        Keypad5 = 261, Keypad6 = 262, Keypad7 = 263, Keypad8 = 264, Keypad9 = 265,
        KeypadEnter = 271,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
        F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289, F9 = 290, F10 = 291, F11 = 292, F12 = 293,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Ampersand = 38, Quote = 39,
        LeftParen = 40, RightParen = 41, Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
        LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
        N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        Menu = 319,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }
}
