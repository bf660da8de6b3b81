// Stand-in for the Unity engine's assets, rendering, camera, particles, audio and animation (plain values, nothing drawn or played): engine not available here.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    // ------------------------------------------------------------------ assets

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(string className)
        {
            foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                foreach (Type t in a.GetTypes())
                    if (t.Name == className && typeof(ScriptableObject).IsAssignableFrom(t)) return CreateInstance(t);
            return null;
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            if (type.IsAbstract) return null;
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            MonoBehaviourless.Send(so, "Awake");
            MonoBehaviourless.Send(so, "OnEnable");
            return so;
        }

        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
    }

    // Messages of objects that are not components (ScriptableObject).
    internal static class MonoBehaviourless
    {
        internal static void Send(Object o, string name)
        {
            for (Type t = o.GetType(); t != null && t != typeof(ScriptableObject); t = t.BaseType)
            {
                System.Reflection.MethodInfo m = t.GetMethod(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m == null) continue;
                try { m.Invoke(o, null); }
                catch (System.Reflection.TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
                return;
            }
        }
    }

    public class Shader : Object
    {
        public static int globalMaximumLOD { get; set; } = int.MaxValue;
        public int maximumLOD { get; set; } = int.MaxValue;
        public static Shader Find(string name) { Shader s = new Shader(); s.name = name; return s; }
        public static int PropertyToID(string name) { return name.GetHashCode(); }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();

        public Material() { }

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            if (source == null) return;
            shader = source.shader;
            renderQueue = source.renderQueue;
            name = source.name;
            foreach (KeyValuePair<string, object> p in source.m_Values) m_Values[p.Key] = p.Value;
        }

        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public Vector2 mainTextureOffset { get; set; }
        public Vector2 mainTextureScale { get; set; } = Vector2.one;

        T Get<T>(string key, T fallback)
        {
            object v;
            return m_Values.TryGetValue(key, out v) && v is T ? (T)v : fallback;
        }

        public bool HasProperty(string propertyName) { return m_Values.ContainsKey(propertyName); }
        public void SetFloat(string propertyName, float value) { m_Values[propertyName] = value; }
        public float GetFloat(string propertyName) { return Get(propertyName, 0f); }
        public void SetInt(string propertyName, int value) { m_Values[propertyName] = (float)value; }
        public int GetInt(string propertyName) { return (int)Get(propertyName, 0f); }
        public void SetColor(string propertyName, Color value) { m_Values[propertyName] = value; }
        public Color GetColor(string propertyName) { return Get(propertyName, Color.white); }
        public void SetVector(string propertyName, Vector4 value) { m_Values[propertyName] = value; }
        public Vector4 GetVector(string propertyName) { return Get(propertyName, Vector4.zero); }
        public void SetTexture(string propertyName, Texture value) { m_Values[propertyName] = value; }
        public Texture GetTexture(string propertyName) { return Get<Texture>(propertyName, null); }
        public void SetTextureOffset(string propertyName, Vector2 offset) { m_Values[propertyName + "_ST_offset"] = offset; }
        public void SetTextureScale(string propertyName, Vector2 scale) { m_Values[propertyName + "_ST_scale"] = scale; }
        public void EnableKeyword(string keyword) { }
        public void DisableKeyword(string keyword) { }
        public void CopyPropertiesFromMaterial(Material mat) { foreach (KeyValuePair<string, object> p in mat.m_Values) m_Values[p.Key] = p.Value; }
    }

    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, BGRA32 = 14 }

    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }

    public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

    public class Texture : Object
    {
        internal int m_Width;
        internal int m_Height;

        public virtual int width { get { return m_Width; } set { m_Width = value; } }
        public virtual int height { get { return m_Height; } set { m_Height = value; } }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
        public int anisoLevel { get; set; } = 1;
    }

    public class Texture2D : Texture
    {
        Color[] m_Pixels;

        internal Texture2D() { m_Width = 2; m_Height = 2; m_Pixels = new Color[4]; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            m_Width = width;
            m_Height = height;
            format = textureFormat;
            m_Pixels = new Color[Math.Max(0, width * height)];
        }

        public TextureFormat format { get; private set; } = TextureFormat.RGBA32;

        public Color GetPixel(int x, int y) { return x >= 0 && y >= 0 && x < m_Width && y < m_Height ? m_Pixels[y * m_Width + x] : Color.clear; }

        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < m_Width && y < m_Height) m_Pixels[y * m_Width + x] = color; }

        public Color[] GetPixels() { return (Color[])m_Pixels.Clone(); }

        public void SetPixels(Color[] colors) { if (colors != null && colors.Length == m_Pixels.Length) m_Pixels = (Color[])colors.Clone(); }

        public void Apply() { }

        public void Apply(bool updateMipmaps) { }

        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }

        public void ReadPixels(Rect source, int destX, int destY) { }

        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }

        public bool Resize(int width, int height)
        {
            m_Width = width;
            m_Height = height;
            m_Pixels = new Color[width * height];
            return true;
        }

        public bool LoadImage(byte[] data) { return data != null && data.Length > 0; }

        // A minimal valid PNG header and the raw size (no image encoder here).
        public byte[] EncodeToPNG()
        {
            return new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
        }

        public byte[] EncodeToJPG() { return new byte[0]; }

        public static Texture2D whiteTexture { get { return new Texture2D(4, 4); } }

        public static Texture2D blackTexture { get { return new Texture2D(4, 4); } }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { m_Width = width; m_Height = height; }
        public static RenderTexture active { get; set; }
    }

    public class Sprite : Object
    {
        public Rect rect { get; internal set; }
        public Texture2D texture { get; internal set; }
        public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f)); } }
        public float pixelsPerUnit { get; internal set; } = 100f;
        public Vector2 pivot { get; internal set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            Sprite s = new Sprite();
            s.texture = texture;
            s.rect = rect;
            s.pivot = pivot;
            return s;
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            Sprite s = Create(texture, rect, pivot);
            s.pixelsPerUnit = pixelsPerUnit;
            return s;
        }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Bounds bounds { get; set; }
        public int vertexCount { get { return vertices.Length; } }
        public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; uv = new Vector2[0]; colors = new Color[0]; normals = new Vector3[0]; }
        public void RecalculateBounds() { }
        public void RecalculateNormals() { }
    }

    public class Font : Object
    {
        public Material material { get; set; }
        public int fontSize { get; set; }
        public bool dynamic { get { return true; } }
    }

    public sealed class GUITexture : Behaviour
    {
        public Rect pixelInset { get; set; }
        public Texture texture { get; set; }
        public Color color { get; set; } = Color.gray;
    }

    // ------------------------------------------------------------------ rendering components

    public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }

    public class Renderer : Component
    {
        bool m_Enabled = true;
        Material m_SharedMaterial;
        bool m_Instanced;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isVisible { get { return m_Enabled && gameObject.activeInHierarchy; } }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        public bool receiveShadows { get; set; } = true;
        public ShadowCastingMode shadowCastingMode { get; set; }
        public bool castShadows { get; set; }
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }

        public Material sharedMaterial
        {
            get { return m_SharedMaterial; }
            set { m_SharedMaterial = value; m_Instanced = false; }
        }

        // As Unity: reading .material makes (once) an instance of the shared material for this renderer.
        public Material material
        {
            get
            {
                if (m_SharedMaterial == null) { m_SharedMaterial = new Material(); m_SharedMaterial.name = "Default-Material (Instance)"; m_Instanced = true; }
                if (!m_Instanced)
                {
                    Material inst = new Material(m_SharedMaterial);
                    inst.name = m_SharedMaterial.name + " (Instance)";
                    m_SharedMaterial = inst;
                    m_Instanced = true;
                }
                return m_SharedMaterial;
            }
            set { m_SharedMaterial = value; m_Instanced = true; }
        }

        public Material[] sharedMaterials
        {
            get { return m_SharedMaterial == null ? new Material[0] : new[] { m_SharedMaterial }; }
            set { sharedMaterial = value != null && value.Length > 0 ? value[0] : null; }
        }

        public Material[] materials
        {
            get { return new[] { material }; }
            set { material = value != null && value.Length > 0 ? value[0] : null; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
    }

    public class LineRenderer : Renderer
    {
        public int positionCount { get; set; }
        public void SetPosition(int index, Vector3 position) { }
    }

    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public void Clear() { }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
        public Mesh sharedMesh { get { return mesh; } set { mesh = value; } }
    }

    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        static readonly List<Camera> s_Cameras = new List<Camera>();

        public Camera() { s_Cameras.Add(this); }

        static IEnumerable<Camera> Live()
        {
            s_Cameras.RemoveAll(c => c.m_Destroyed);
            foreach (Camera c in s_Cameras)
                if (c.m_GameObject != null && c.m_GameObject.IsInScene) yield return c;
        }

        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Camera c in Live())
                {
                    if (!c.isActiveAndEnabled) continue;
                    if (c.gameObject.tag == "MainCamera") return c;
                    if (first == null) first = c;
                }
                return first;
            }
        }

        public static Camera current { get { return main; } }

        public static Camera[] allCameras
        {
            get
            {
                List<Camera> list = new List<Camera>();
                foreach (Camera c in Live())
                    if (c.isActiveAndEnabled) list.Add(c);
                return list.ToArray();
            }
        }

        public static int allCamerasCount { get { return allCameras.Length; } }

        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float aspect { get { return (float)pixelWidth / pixelHeight; } set { } }
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public Rect pixelRect { get { return new Rect(0f, 0f, pixelWidth, pixelHeight); } set { } }
        public RenderTexture targetTexture { get; set; }
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        public bool useOcclusionCulling { get; set; } = true;
        public int eventMask { get; set; } = -1;

        // Simple maps: viewport (0..1) <-> screen pixels; world x/y taken as viewport-centred units in front of the camera.
        public Vector3 ViewportToScreenPoint(Vector3 position) { return new Vector3(position.x * pixelWidth, position.y * pixelHeight, position.z); }

        public Vector3 ScreenToViewportPoint(Vector3 position) { return new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z); }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = transform.InverseTransformPoint(position);
            float half = orthographic ? orthographicSize : Mathf.Max(0.01f, local.z) * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            if (half == 0f) half = 1f;
            return new Vector3(0.5f + local.x / (2f * half * aspect), 0.5f + local.y / (2f * half), local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float half = orthographic ? orthographicSize : Mathf.Max(0.01f, position.z) * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            Vector3 local = new Vector3((position.x - 0.5f) * 2f * half * aspect, (position.y - 0.5f) * 2f * half, position.z);
            return transform.TransformPoint(local);
        }

        public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }

        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 far = ScreenToWorldPoint(new Vector3(position.x, position.y, Mathf.Max(nearClipPlane, 1f)));
            return new Ray(transform.position, far - transform.position);
        }

        public Ray ViewportPointToRay(Vector3 position) { return ScreenPointToRay(ViewportToScreenPoint(position)); }

        public void Render() { }
    }

    public enum LightType { Spot = 0, Directional = 1, Point = 2 }

    public class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Point;
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
    }

    public static class QualitySettings
    {
        public static int antiAliasing { get; set; }
        public static int pixelLightCount { get; set; } = 4;
        public static int vSyncCount { get; set; } = 1;
        public static int masterTextureLimit { get; set; }
        public static int GetQualityLevel() { return 2; }
        public static void SetQualityLevel(int index) { }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { }
    }

    public static class StaticBatchingUtility
    {
        public static void Combine(GameObject staticBatchRoot) { }
        public static void Combine(GameObject[] gos, GameObject staticBatchRoot) { }
    }

    // ------------------------------------------------------------------ particles

    public enum ParticleSystemSimulationSpace { Local = 0, World = 1, Custom = 2 }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }

    public class ParticleSystem : Component
    {
        bool m_Playing;
        int m_Particles;

        public bool playOnAwake { get; set; } = true;
        public float emissionRate { get; set; } = 10f;
        public bool loop { get; set; } = true;
        public float gravityModifier { get; set; }
        public ParticleSystemSimulationSpace simulationSpace { get; set; }
        public float startSize { get; set; } = 1f;
        public float startSpeed { get; set; } = 5f;
        public float startLifetime { get; set; } = 5f;
        public Color startColor { get; set; } = Color.white;
        public float playbackSpeed { get; set; } = 1f;
        public int maxParticles { get; set; } = 1000;
        public float duration { get; set; } = 5f;
        public float time { get; set; }
        public bool isPlaying { get { return m_Playing; } }
        public bool isStopped { get { return !m_Playing; } }
        public bool isPaused { get; private set; }
        public bool isEmitting { get { return m_Playing; } }
        public int particleCount { get { return m_Particles; } }

        public void Play() { Play(true); }

        public void Play(bool withChildren)
        {
            m_Playing = true;
            isPaused = false;
            if (withChildren) foreach (ParticleSystem p in Children()) p.Play(false);
        }

        public void Stop() { Stop(true); }

        public void Stop(bool withChildren)
        {
            m_Playing = false;
            if (withChildren) foreach (ParticleSystem p in Children()) p.Stop(false);
        }

        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            Stop(withChildren);
            if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) Clear(withChildren);
        }

        public void Pause() { Pause(true); }

        public void Pause(bool withChildren) { isPaused = true; m_Playing = false; }

        public void Clear() { Clear(true); }

        public void Clear(bool withChildren)
        {
            m_Particles = 0;
            if (withChildren) foreach (ParticleSystem p in Children()) p.Clear(false);
        }

        public void Emit(int count) { m_Particles += Math.Max(0, count); }

        public void Simulate(float t) { }

        public void Simulate(float t, bool withChildren) { }

        public bool IsAlive() { return IsAlive(true); }

        public bool IsAlive(bool withChildren)
        {
            if (m_Playing || m_Particles > 0) return true;
            if (withChildren) foreach (ParticleSystem p in Children()) if (p.IsAlive(false)) return true;
            return false;
        }

        IEnumerable<ParticleSystem> Children()
        {
            foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true))
                if (!ReferenceEquals(p, this)) yield return p;
        }
    }

    public class ParticleSystemRenderer : Renderer
    {
        public float lengthScale { get; set; } = 2f;
    }

    // ------------------------------------------------------------------ audio

    public class AudioClip : Object
    {
        public float length { get; internal set; } = 1f;
        public int samples { get { return (int)(length * frequency); } }
        public int frequency { get; internal set; } = 44100;
        public int channels { get; internal set; } = 2;
        public bool LoadAudioData() { return true; }
        public bool UnloadAudioData() { return true; }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public class AudioSource : Behaviour
    {
        bool m_Playing;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public float time { get; set; }
        public float spatialBlend { get; set; }
        public int priority { get; set; } = 128;
        public bool ignoreListenerPause { get; set; }

        public bool isPlaying { get { return m_Playing && clip != null && isActiveAndEnabled; } }

        public void Play() { m_Playing = true; time = 0f; }

        public void Play(ulong delay) { Play(); }

        public void PlayDelayed(float delay) { Play(); }

        public void Stop() { m_Playing = false; }

        public void Pause() { m_Playing = false; }

        public void UnPause() { m_Playing = true; }

        public void PlayOneShot(AudioClip clip) { }

        public void PlayOneShot(AudioClip clip, float volumeScale) { }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
    }

    // ------------------------------------------------------------------ animation

    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }

    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

    public class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
        public float frameRate { get; set; } = 60f;
        public WrapMode wrapMode { get; set; }
        public bool legacy { get; set; }
        public AnimationEvent[] events { get; set; } = new AnimationEvent[0];
        public void SampleAnimation(GameObject go, float time) { }

        public void AddEvent(AnimationEvent evt)
        {
            List<AnimationEvent> list = new List<AnimationEvent>(events);
            list.Add(evt);
            events = list.ToArray();
        }
    }

    // A call at a time of a clip: the Animator playing the clip sends functionName to its GameObject.
    public sealed class AnimationEvent
    {
        public string functionName { get; set; }
        public float time { get; set; }
        public string stringParameter { get; set; }
        public float floatParameter { get; set; }
        public int intParameter { get; set; }
        public Object objectReferenceParameter { get; set; }
        public SendMessageOptions messageOptions { get; set; }
    }

    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = 0f; outTangent = 0f; }

        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
    }

    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve() { keys = new Keyframe[0]; }

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }

        public int length { get { return keys.Length; } }

        public WrapMode preWrapMode { get; set; }

        public WrapMode postWrapMode { get; set; }

        public Keyframe this[int index] { get { return keys[index]; } }

        public int AddKey(float time, float value)
        {
            List<Keyframe> list = new List<Keyframe>(keys);
            list.Add(new Keyframe(time, value));
            list.Sort((a, b) => a.time.CompareTo(b.time));
            keys = list.ToArray();
            return list.FindIndex(k => k.time == time);
        }

        // Hermite evaluation between keys, clamped at the ends.
        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0f;
            if (time <= keys[0].time) return keys[0].value;
            if (time >= keys[keys.Length - 1].time) return keys[keys.Length - 1].value;
            for (int i = 0; i < keys.Length - 1; i++)
            {
                Keyframe a = keys[i], b = keys[i + 1];
                if (time > b.time) continue;
                float dt = b.time - a.time;
                if (dt <= 0f) return b.value;
                float t = (time - a.time) / dt;
                float t2 = t * t, t3 = t2 * t;
                return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * a.outTangent * dt + (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * b.inTangent * dt;
            }
            return keys[keys.Length - 1].value;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }
    }

    [Serializable]
    public class Gradient
    {
        public Color Evaluate(float time) { return Color.white; }
    }

    public sealed class AnimationState
    {
        public string name { get; internal set; }
        public AnimationClip clip { get; internal set; }
        public float speed { get; set; } = 1f;
        public float time { get; set; }
        public float normalizedTime { get; set; }
        public float weight { get; set; }
        public bool enabled { get; set; }
        public WrapMode wrapMode { get; set; }
        public float length { get { return clip == null ? 0f : clip.length; } }
        public int layer { get; set; }
    }

    public class Animation : Behaviour, IEnumerable
    {
        readonly Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();
        string m_Playing;

        // The scene's default clip is art that is missing here: a blank placeholder clip.
        public AnimationClip clip { get; set; } = new AnimationClip { name = "Default" };
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }
        public bool animatePhysics { get; set; }
        public bool isPlaying { get { return m_Playing != null; } }

        public AnimationState this[string name]
        {
            get
            {
                AnimationState s;
                if (!m_States.TryGetValue(name, out s))
                {
                    AnimationClip c = clip != null && clip.name == name ? clip : null;
                    if (c == null) { c = new AnimationClip(); c.name = name; }
                    s = new AnimationState();
                    s.name = name;
                    s.clip = c;
                    m_States[name] = s;
                }
                return s;
            }
        }

        public int GetClipCount() { return m_States.Count; }

        public AnimationClip GetClip(string name) { return this[name].clip; }

        public void AddClip(AnimationClip clip, string newName) { this[newName].clip = clip; }

        public void RemoveClip(string clipName) { m_States.Remove(clipName); }

        public bool Play() { return Play(clip == null ? null : clip.name); }

        public bool Play(PlayMode mode) { return Play(); }

        public bool Play(string animation)
        {
            if (animation == null) return false;
            this[animation].enabled = true;
            m_Playing = animation;
            return true;
        }

        public bool Play(string animation, PlayMode mode) { return Play(animation); }

        public void CrossFade(string animation) { Play(animation); }

        public void CrossFade(string animation, float fadeLength) { Play(animation); }

        public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation); }

        public AnimationState PlayQueued(string animation) { Play(animation); return this[animation]; }

        public AnimationState PlayQueued(string animation, QueueMode queue) { return PlayQueued(animation); }

        public void Stop() { m_Playing = null; }

        public void Stop(string name) { if (m_Playing == name) m_Playing = null; }

        public void Rewind() { }

        public void Rewind(string name) { }

        public void Sample() { }

        public bool IsPlaying(string name) { return m_Playing == name; }

        public IEnumerator GetEnumerator() { return new List<AnimationState>(m_States.Values).GetEnumerator(); }
    }

    public class RuntimeAnimatorController : Object
    {
        // The controller asset's clips, one a state, named after the state (the scene sets them).
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public struct AnimatorStateInfo
    {
        internal string m_Name;
        internal float m_NormalizedTime;

        public bool IsName(string name) { return m_Name != null && (m_Name == name || m_Name.EndsWith("." + name)); }
        public int fullPathHash { get { return m_Name == null ? 0 : Animator.StringToHash(m_Name); } }
        public int shortNameHash { get { return fullPathHash; } }
        public int nameHash { get { return fullPathHash; } }
        public float normalizedTime { get { return m_NormalizedTime; } }
        public float length { get { return 1f; } }
        public float speed { get { return 1f; } }
        public bool loop { get { return false; } }
        public bool IsTag(string tag) { return false; }
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
        public float weight { get; internal set; }
    }

    // Unity 4's clip info (returned by Animator.GetCurrentAnimationClipState).
    public struct AnimationInfo
    {
        public AnimationClip clip { get; internal set; }
        public float weight { get; internal set; }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        readonly Dictionary<string, int> m_Ints = new Dictionary<string, int>();
        readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
        readonly HashSet<string> m_Triggers = new HashSet<string>();
        string m_State;
        float m_StateTime;
        AnimationClip m_Clip;
        bool m_FirstTick;
        static readonly HashSet<Animator> s_Playing = new HashSet<Animator>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        public int layerCount { get { return 1; } }
        public bool isInitialized { get { return true; } }

        public static int StringToHash(string name) { return name == null ? 0 : name.GetHashCode(); }

        public void Play(string stateName) { Play(stateName, -1, 0f); }

        public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            m_State = stateName;
            m_StateTime = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
            m_Clip = null;
            if (runtimeAnimatorController != null)
                m_Clip = Array.Find(runtimeAnimatorController.animationClips, c => c != null && c.name == stateName);
            m_FirstTick = true;
            if (m_Clip != null)
                s_Playing.Add(this);
        }

        public void Play(int stateNameHash) { }

        public void CrossFade(string stateName, float transitionDuration) { Play(stateName); }

        public void CrossFade(string stateName, float transitionDuration, int layer) { Play(stateName, layer); }

        public void SetTrigger(string name) { m_Triggers.Add(name); }

        public void ResetTrigger(string name) { m_Triggers.Remove(name); }

        public void SetBool(string name, bool value) { m_Bools[name] = value; }

        public bool GetBool(string name) { bool v; return m_Bools.TryGetValue(name, out v) && v; }

        public void SetFloat(string name, float value) { m_Floats[name] = value; }

        public float GetFloat(string name) { float v; return m_Floats.TryGetValue(name, out v) ? v : 0f; }

        public void SetInteger(string name, int value) { m_Ints[name] = value; }

        public int GetInteger(string name) { int v; return m_Ints.TryGetValue(name, out v) ? v : 0; }

        public void Update(float deltaTime)
        {
            float length = m_Clip != null && m_Clip.length > 0f ? m_Clip.length : 1f;
            float from = m_StateTime * length;
            m_StateTime += deltaTime * speed / length;
            if (m_Clip == null)
                return;
            float to = m_StateTime * length;
            AnimationClip clip = m_Clip;
            bool first = m_FirstTick;
            m_FirstTick = false;
            foreach (AnimationEvent evt in clip.events)
            {
                if ((evt.time > from || (first && evt.time == from)) && evt.time <= to && m_Clip == clip && Engine.Alive(this))
                    gameObject.SendMessage(evt.functionName, Parameter(evt), SendMessageOptions.DontRequireReceiver);
            }
            if (to >= clip.length && m_Clip == clip)
                s_Playing.Remove(this);
        }

        static object Parameter(AnimationEvent evt)
        {
            if (evt.objectReferenceParameter != null) return evt.objectReferenceParameter;
            if (evt.stringParameter != null) return evt.stringParameter;
            return evt.intParameter != 0 ? (object)evt.intParameter : evt.floatParameter != 0f ? (object)evt.floatParameter : null;
        }

        // As Unity's animation update between Update and LateUpdate: the animators of active objects that play a clip
        // advance, and the clip's events reach their GameObject.
        internal static void UpdateAll(float deltaTime)
        {
            foreach (Animator animator in new List<Animator>(s_Playing))
            {
                if (!Engine.Alive(animator))
                    s_Playing.Remove(animator);
                else if (animator.isActiveAndEnabled)
                    animator.Update(deltaTime);
            }
        }

        public void Rebind() { m_State = null; m_StateTime = 0f; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            AnimatorStateInfo info = new AnimatorStateInfo();
            info.m_Name = m_State;
            info.m_NormalizedTime = m_StateTime;
            return info;
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) { return new AnimatorClipInfo[0]; }

        public AnimationInfo[] GetCurrentAnimationClipState(int layerIndex) { return new AnimationInfo[0]; }
    }
}
