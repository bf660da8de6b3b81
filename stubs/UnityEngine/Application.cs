// Stand-in for the Unity engine's Application, PlayerPrefs, Resources, Debug, Screen, SystemInfo and Android bridge: engine not available here.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
    }

    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }

    public enum SystemLanguage { English = 10, Chinese = 6, ChineseSimplified = 40, ChineseTraditional = 41, Japanese = 22, Korean = 23, German = 15, French = 14, Spanish = 34, Unknown = 42 }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_Done;

        public bool isDone { get { return m_Done; } }
        public float progress { get { return m_Done ? 1f : 0.9f; } }
        public int priority { get; set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    public static class Application
    {
        static string s_PersistentDataPath;

        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static bool isMobilePlatform { get { return true; } }
        public static bool isFocused { get { return true; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static string version { get { return "1.0"; } }
        public static string unityVersion { get { return "5.6.7f1"; } }
        public static string identifier { get { return "com.standin.coinpusher"; } }
        public static string bundleIdentifier { get { return identifier; } }
        public static string productName { get { return "Coin Pusher"; } }
        public static string companyName { get { return ""; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static int levelCount { get { return 2; } }

        public static string dataPath
        {
            get { return Path.GetDirectoryName(typeof(Application).Assembly.Location) ?? AppContext.BaseDirectory; }
        }

        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }

        public static string temporaryCachePath { get { return Path.Combine(persistentDataPath, "cache"); } }

        public static string persistentDataPath
        {
            get
            {
                if (s_PersistentDataPath == null)
                {
                    string p = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                    if (string.IsNullOrEmpty(p)) p = Path.Combine(Directory.GetCurrentDirectory(), "UserData");
                    Directory.CreateDirectory(p);
                    s_PersistentDataPath = p;
                }
                return s_PersistentDataPath;
            }
        }

        public static string loadedLevelName { get { return EngineHost.CurrentScene; } }

        public static int loadedLevel { get { return EngineHost.CurrentSceneIndex; } }

        public static void LoadLevel(string name) { EngineHost.RequestSceneLoad(name); }

        public static void LoadLevel(int index) { EngineHost.RequestSceneLoad(EngineHost.SceneName(index)); }

        public static AsyncOperation LoadLevelAsync(string levelName) { return EngineHost.RequestSceneLoad(levelName); }

        public static AsyncOperation LoadLevelAsync(int index) { return EngineHost.RequestSceneLoad(EngineHost.SceneName(index)); }

        public static void Quit() { EngineHost.RequestQuit(); }

        public static void OpenURL(string url) { Debug.Log("[Application] OpenURL " + url); }
    }

    public static class PlayerPrefs
    {
        sealed class Entry
        {
            public string Type { get; set; }
            public string Value { get; set; }
        }

        static Dictionary<string, Entry> s_Prefs;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

        static Dictionary<string, Entry> Prefs
        {
            get
            {
                if (s_Prefs == null)
                {
                    s_Prefs = new Dictionary<string, Entry>();
                    if (File.Exists(FilePath))
                    {
                        try
                        {
                            s_Prefs = JsonSerializer.Deserialize<Dictionary<string, Entry>>(File.ReadAllText(FilePath)) ?? s_Prefs;
                        }
                        catch (JsonException e)
                        {
                            Debug.LogWarning("PlayerPrefs file unreadable: " + e.Message);
                        }
                    }
                }
                return s_Prefs;
            }
        }

        static void Set(string key, string type, string value)
        {
            Entry e = new Entry();
            e.Type = type;
            e.Value = value;
            Prefs[key] = e;
        }

        static Entry Get(string key, string type)
        {
            Entry e;
            return Prefs.TryGetValue(key, out e) && e.Type == type ? e : null;
        }

        public static void SetInt(string key, int value) { Set(key, "int", value.ToString(CultureInfo.InvariantCulture)); }

        public static int GetInt(string key, int defaultValue)
        {
            Entry e = Get(key, "int");
            return e == null ? defaultValue : int.Parse(e.Value, CultureInfo.InvariantCulture);
        }

        public static int GetInt(string key) { return GetInt(key, 0); }

        public static void SetFloat(string key, float value) { Set(key, "float", value.ToString("R", CultureInfo.InvariantCulture)); }

        public static float GetFloat(string key, float defaultValue)
        {
            Entry e = Get(key, "float");
            return e == null ? defaultValue : float.Parse(e.Value, CultureInfo.InvariantCulture);
        }

        public static float GetFloat(string key) { return GetFloat(key, 0f); }

        public static void SetString(string key, string value) { Set(key, "string", value ?? ""); }

        public static string GetString(string key, string defaultValue)
        {
            Entry e = Get(key, "string");
            return e == null ? defaultValue : e.Value;
        }

        public static string GetString(string key) { return GetString(key, ""); }

        public static bool HasKey(string key) { return Prefs.ContainsKey(key); }

        public static void DeleteKey(string key) { Prefs.Remove(key); }

        public static void DeleteAll() { Prefs.Clear(); }

        public static void Save()
        {
            string tmp = FilePath + ".tmp";
            File.WriteAllText(tmp, JsonSerializer.Serialize(Prefs, new JsonSerializerOptions { WriteIndented = true }));
            File.Move(tmp, FilePath, true);
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;

        public TextAsset() : this("") { }

        public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }

        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }

        public string text
        {
            get
            {
                int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
            }
        }

        public byte[] bytes { get { return m_Bytes; } }

        public override string ToString() { return text; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
        static readonly string[] s_TextExtensions = { ".txt", ".csv", ".json", ".bytes", ".xml" };

        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            Type type = systemTypeInstance ?? typeof(Object);
            string key = path + "|" + type.FullName;
            Object cached;
            if (s_Cache.TryGetValue(key, out cached) && Engine.Alive(cached)) return cached;
            Object result = LoadFile(path, type);
            if (result == null && type != typeof(Object) && type != typeof(GameObject) && type != typeof(TextAsset) && !typeof(Component).IsAssignableFrom(type))
                result = Engine.NewPlaceholderAsset(type, Path.GetFileName(path));
            if (result != null) s_Cache[key] = result;
            return result;
        }

        static Object LoadFile(string path, Type type)
        {
            string basePath = Path.Combine(Root, path.Replace('/', Path.DirectorySeparatorChar));
            if (type == typeof(Object) || type == typeof(TextAsset))
            {
                foreach (string ext in s_TextExtensions)
                {
                    if (!File.Exists(basePath + ext)) continue;
                    TextAsset ta = new TextAsset(File.ReadAllBytes(basePath + ext));
                    ta.name = Path.GetFileName(path);
                    return ta;
                }
            }
            // An image file: a blank texture of its size (a PNG's width and height stand at bytes 16 and 20).
            if (type.IsAssignableFrom(typeof(Texture2D)) && File.Exists(basePath + ".png"))
            {
                byte[] png = File.ReadAllBytes(basePath + ".png");
                Texture2D texture = new Texture2D(BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(16)), BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(20)));
                texture.name = Path.GetFileName(path);
                return texture;
            }
            if ((type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) && File.Exists(basePath + ".prefab"))
            {
                string prefabKey = path + "|prefab";
                Object cached;
                GameObject prefab;
                if (s_Cache.TryGetValue(prefabKey, out cached) && Engine.Alive(cached)) prefab = (GameObject)cached;
                else
                {
                    prefab = BuildPrefab(Path.GetFileName(path), File.ReadAllLines(basePath + ".prefab"));
                    s_Cache[prefabKey] = prefab;
                }
                if (typeof(Component).IsAssignableFrom(type)) return prefab.GetComponent(type);
                return prefab;
            }
            return null;
        }

        // The stand-in's prefab text format: each line "ComponentType, ComponentType" (root) or
        // "child/path: ComponentType, ..." (a child); '#' starts a comment line. A line
        // "[child/path:] ComponentType.field = value" sets a serialized value ("GameObject.layer = 9" the layer;
        // "ComponentType[1].field" the second component of that type; a Vector3[] as "(x, y, z); (x, y, z)").
        static GameObject BuildPrefab(string name, string[] lines)
        {
            GameObject root = Engine.NewAsset(name);
            var values = new List<string>();
            foreach (string raw in lines)
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                if (line.Contains("=")) { values.Add(line); continue; }
                GameObject target = root;
                string types = line;
                int colon = line.IndexOf(':');
                if (colon >= 0)
                {
                    target = root;
                    foreach (string part in line.Substring(0, colon).Trim().Trim('/').Split('/'))
                    {
                        Transform child = target.transform.Find(part);
                        if (child == null)
                        {
                            GameObject go = new GameObject(part);
                            go.transform.SetParent(target.transform, false);
                            child = go.transform;
                        }
                        target = child.gameObject;
                    }
                    types = line.Substring(colon + 1);
                }
                var listed = new Dictionary<Type, int>();
                foreach (string typeName in types.Split(','))
                {
                    string tn = typeName.Trim();
                    if (tn.Length == 0) continue;
                    Type t = FindType(tn);
                    if (t == null) { Debug.LogError("Prefab " + name + ": unknown component type " + tn); continue; }
                    // A type named twice is added twice; one already there (a RequireComponent) counts.
                    listed[t] = listed.TryGetValue(t, out int n) ? n + 1 : 1;
                    if (target.GetComponents(t).Length < listed[t] && t != typeof(Transform)) target.AddComponent(t);
                }
            }
            foreach (string line in values)
            {
                int colon = line.IndexOf(':');
                int eq = line.IndexOf('=');
                GameObject target = root;
                if (colon >= 0 && colon < eq)
                {
                    Transform child = root.transform.Find(line.Substring(0, colon).Trim().Trim('/'));
                    if (child == null) { Debug.LogError("Prefab " + name + ": no child in " + line); continue; }
                    target = child.gameObject;
                }
                string member = line.Substring(colon >= 0 && colon < eq ? colon + 1 : 0, eq - (colon >= 0 && colon < eq ? colon + 1 : 0)).Trim();
                string value = line.Substring(eq + 1).Trim();
                int dot = member.LastIndexOf('.');
                string typeName = member.Substring(0, dot), fieldName = member.Substring(dot + 1);
                if (typeName == "GameObject" && fieldName == "layer") { target.layer = int.Parse(value); continue; }
                int index = 0, bracket = typeName.IndexOf('[');
                if (bracket >= 0) { index = int.Parse(typeName.Substring(bracket + 1).TrimEnd(']')); typeName = typeName.Substring(0, bracket); }
                Type t = FindType(typeName);
                Component[] all = t == null ? new Component[0] : target.GetComponents(t);
                Component c = index < all.Length ? all[index] : null;
                System.Reflection.FieldInfo field = null;
                for (Type ft = t; field == null && ft != null; ft = ft.BaseType)
                    field = ft.GetField(fieldName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
                if (c == null || field == null) { Debug.LogError("Prefab " + name + ": cannot set " + member); continue; }
                Type vt = field.FieldType;
                if (vt == typeof(Vector3[])) { field.SetValue(c, Array.ConvertAll(value.Split(';'), ParseVector3)); continue; }
                field.SetValue(c, vt == typeof(string) ? value : vt.IsEnum ? Enum.Parse(vt, value) : Convert.ChangeType(value, vt, System.Globalization.CultureInfo.InvariantCulture));
            }
            Engine.FillTree(root, 1, new HashSet<Component>());
            return root;
        }

        static Vector3 ParseVector3(string text)
        {
            float[] v = Array.ConvertAll(text.Trim().Trim('(', ')').Split(','), x => float.Parse(x, CultureInfo.InvariantCulture));
            return new Vector3(v[0], v[1], v[2]);
        }

        static Type FindType(string name)
        {
            foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = a.GetType(name, false);
                if (t != null && typeof(Component).IsAssignableFrom(t)) return t;
            }
            foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = a.GetTypes(); }
                catch (System.Reflection.ReflectionTypeLoadException e) { types = e.Types; }
                foreach (Type t in types)
                    if (t != null && t.Name == name && typeof(Component).IsAssignableFrom(t)) return t;
            }
            return null;
        }

        public static Object[] LoadAll(string path) { return new Object[0]; }

        public static T[] LoadAll<T>(string path) where T : Object { return new T[0]; }

        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }

        public static ResourceRequest LoadAsync(string path, Type type)
        {
            ResourceRequest r = new ResourceRequest();
            r.m_Asset = Load(path, type);
            r.m_Done = true;
            return r;
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            if (assetToUnload == null) return;
            foreach (KeyValuePair<string, Object> pair in new List<KeyValuePair<string, Object>>(s_Cache))
                if (ReferenceEquals(pair.Value, assetToUnload) && !(pair.Value is GameObject)) s_Cache.Remove(pair.Key);
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation op = new AsyncOperation();
            op.m_Done = true;
            return op;
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object m_Asset;

        public Object asset { get { return m_Asset; } }
    }

    public static class Debug
    {
        public static bool isDebugBuild { get { return false; } }

        public static bool developerConsoleVisible { get; set; }

        static string Text(object message) { return message == null ? "Null" : message.ToString(); }

        static void Write(string line)
        {
            Console.Out.WriteLine(line);
        }

        public static void Log(object message) { Write(Text(message)); }

        public static void Log(object message, Object context) { Write(Text(message)); }

        public static void LogFormat(string format, params object[] args) { Write(string.Format(format, args)); }

        public static void LogFormat(Object context, string format, params object[] args) { Write(string.Format(format, args)); }

        public static void LogWarning(object message) { Write("Warning: " + Text(message)); }

        public static void LogWarning(object message, Object context) { Write("Warning: " + Text(message)); }

        public static void LogWarningFormat(string format, params object[] args) { Write("Warning: " + string.Format(format, args)); }

        public static void LogError(object message) { Write("Error: " + Text(message)); }

        public static void LogError(object message, Object context) { Write("Error: " + Text(message)); }

        public static void LogErrorFormat(string format, params object[] args) { Write("Error: " + string.Format(format, args)); }

        // As Unity: one line "Type: message" (inner exceptions appended) on standard output;
        // the stack trace goes to standard error (the stand-in's reflection frames left out).
        public static void LogException(Exception exception)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(exception.GetType().Name).Append(": ").Append(exception.Message);
            for (Exception inner = exception.InnerException; inner != null; inner = inner.InnerException)
                sb.Append(" ---> ").Append(inner.GetType().Name).Append(": ").Append(inner.Message);
            Write(sb.ToString().Replace('\n', ' ').Replace("\r", ""));
            Exception deepest = exception;
            while (deepest.InnerException != null) deepest = deepest.InnerException;
            if (deepest.StackTrace != null)
                foreach (string frame in deepest.StackTrace.Split('\n'))
                    if (!frame.Contains("System.Reflection.") && !frame.Contains("InvokeStub_") && frame.Trim().Length > 0)
                        Console.Error.WriteLine(frame.TrimEnd('\r'));
        }

        public static void LogException(Exception exception, Object context) { LogException(exception); }

        public static void Assert(bool condition) { }

        public static void Assert(bool condition, object message) { }

        public static void Assert(bool condition, string message) { }

        public static void DrawLine(Vector3 start, Vector3 end) { }

        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }

        public static void DrawRay(Vector3 start, Vector3 dir) { }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }

        public static void Break() { }
    }

    // Legacy web request: there is no network here, so a request ends at once with an error and no text.
    public class WWW : IDisposable
    {
        public WWW(string url) { this.url = url; }

        public WWW(string url, byte[] postData) { this.url = url; }

        public string url { get; private set; }
        public bool isDone { get { return true; } }
        public float progress { get { return 1f; } }
        public string error { get { return "Cannot resolve destination host (no network in the stand-in)"; } }
        public string text { get { return ""; } }
        public byte[] bytes { get { return new byte[0]; } }
        public Texture2D texture { get { return new Texture2D(2, 2); } }
        public void Dispose() { }

        public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? ""); }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
    }

    public static class Screen
    {
        public static int width { get { return 720; } }
        public static int height { get { return 1280; } }
        public static float dpi { get { return 320f; } }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
        public static int sleepTimeout { get; set; } = -2;
        public static bool fullScreen { get; set; } = true;
        public static bool autorotateToPortrait { get; set; } = true;
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; }
        public static bool autorotateToLandscapeRight { get; set; }
        public static Resolution currentResolution { get { Resolution r = new Resolution(); r.width = width; r.height = height; r.refreshRate = 60; return r; } }
        public static void SetResolution(int width, int height, bool fullscreen) { }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class SystemInfo
    {
        public static int graphicsMemorySize { get { return 1024; } }
        public static int graphicsShaderLevel { get { return 50; } }
        public static int processorCount { get { return 8; } }
        public static int supportedRenderTargetCount { get { return 8; } }
        public static int systemMemorySize { get { return 4096; } }
        public static string deviceModel { get { return "StandIn"; } }
        public static string deviceName { get { return "StandIn"; } }
        public static string deviceUniqueIdentifier { get { return "standin-device"; } }
        public static string operatingSystem { get { return "Android OS 11 / API-30"; } }
        public static string graphicsDeviceName { get { return "StandIn GPU"; } }
        public static string processorType { get { return "ARM64"; } }
        public static bool supportsVibration { get { return true; } }
    }

    public static class Handheld
    {
        public static void Vibrate() { Debug.Log("[Handheld] Vibrate"); }
    }

    // ------------------------------------------------------------------ Android bridge

    public class AndroidJavaObject : IDisposable
    {
        protected readonly string m_ClassName;

        public AndroidJavaObject(string className, params object[] args) { m_ClassName = className; }

        public void Dispose() { }

        public void Call(string methodName, params object[] args) { OnCall(methodName, args, typeof(void)); }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            object r = OnCall(methodName, args, typeof(ReturnType));
            if (r == null) return default(ReturnType);
            if (r is ReturnType) return (ReturnType)r;
            return (ReturnType)Convert.ChangeType(r, typeof(ReturnType), CultureInfo.InvariantCulture);
        }

        public void CallStatic(string methodName, params object[] args) { OnCall(methodName, args, typeof(void)); }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { return Call<ReturnType>(methodName, args); }

        public FieldType Get<FieldType>(string fieldName) { return default(FieldType); }

        public void Set<FieldType>(string fieldName, FieldType val) { }

        public virtual FieldType GetStatic<FieldType>(string fieldName) { return default(FieldType); }

        public void SetStatic<FieldType>(string fieldName, FieldType val) { }

        public IntPtr GetRawObject() { return IntPtr.Zero; }

        // Answers a Java call; the base logs it and returns nothing.
        protected virtual object OnCall(string methodName, object[] args, Type returnType)
        {
            Debug.Log("[Android] " + m_ClassName + "." + methodName + "(" + FormatArgs(args) + ")");
            return null;
        }

        protected static string FormatArgs(object[] args)
        {
            if (args == null) return "";
            string[] parts = new string[args.Length];
            for (int i = 0; i < args.Length; i++) parts[i] = args[i] == null ? "null" : Convert.ToString(args[i], CultureInfo.InvariantCulture);
            return string.Join(", ", parts);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }

        public override FieldType GetStatic<FieldType>(string fieldName)
        {
            if (m_ClassName == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity" && typeof(FieldType).IsAssignableFrom(typeof(AndroidActivityStandIn)))
                return (FieldType)(object)AndroidActivityStandIn.Current;
            return default(FieldType);
        }
    }
}
