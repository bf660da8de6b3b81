// Stand-in for the Unity engine's player loop and scene loading (plus Time): engine not available here.
//
// EngineHost is the stand-in's OWN API (not Unity's): the host program plays the Unity player with it.
//   EngineHost.FrameStep                      seconds one frame lasts (default 1/30); Time advances by it each Step.
//   EngineHost.RegisterScene(name, build, afterFill = null)
//                                             a scene of the build: `build` creates its root GameObjects and components
//                                             (no Awake/OnEnable while it runs); the stand-in then fills the scene
//                                             references of every component (see Engine.FillObject), runs `afterFill`
//                                             (values the scene file would hold), then Awake/OnEnable, OnLevelWasLoaded;
//                                             Start comes on the first Step.
//   EngineHost.LoadScene(name)                loads a scene now: every object not marked DontDestroyOnLoad is destroyed first.
//   EngineHost.Step()                         one frame: Time, input, pending native callbacks, Start, FixedUpdate,
//                                             Update, coroutines, Invoke, LateUpdate, end-of-frame coroutines,
//                                             destroys, a scene load asked by Application.LoadLevel(Async).
//   EngineHost.Run(seconds)                   Steps until that much game time (unscaled) has passed.
//   EngineHost.Quit()                         Unity's quit: OnApplicationPause(true), OnApplicationQuit to every behaviour
//                                             of active objects, objects destroyed (OnDisable/OnDestroy), PlayerPrefs.Save().
//   EngineHost.QuitRequested                  true once Application.Quit() or Quit() ran (Application.Quit() runs the
//                                             quit path at the end of the current frame).
//   EngineHost.Pause(bool paused)             app to background / foreground: OnApplicationFocus / OnApplicationPause.
//   EngineHost.QueueKeyDown(KeyCode)          a key press: GetKeyDown true during exactly one frame (the next Step).
//   EngineHost.QueueTap(GameObject target)    a finger tap on target's collider: touch Began in one frame, Ended in the next;
//                                             meanwhile Physics.Raycast answers with the target's Collider.
//   EngineHost.Trigger(obj, detector)         physics contact report: OnTriggerEnter on the detector and on obj.
//   EngineHost.TriggerExit(obj, detector)     the same with OnTriggerExit.
//   EngineHost.Collide(a, b)                  a collision report: OnCollisionEnter(Collision) on both objects.
//   (Input.QueueKeyDown / Input.QueueTap are the same as the EngineHost ones.)
//   EngineHost.SendMessageLater(frames, objectName, method, arg)
//                                             what UnitySendMessage does from native code: on a later frame, finds the
//                                             active GameObject by name and SendMessage(method, arg).
//   EngineHost.CurrentScene, EngineHost.FindPath(path) (active or not), EngineHost.AllSceneObjects(), EngineHost.SceneRoots().
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class EngineHost
    {
        sealed class SceneEntry
        {
            public string Name;
            public int Index;
            public Action Build;
            public Action AfterFill;
        }

        sealed class LaterMessage
        {
            public int Frame;
            public string ObjectName;
            public string Method;
            public object Arg;
            public SendMessageOptions Options;
        }

        static readonly Dictionary<string, SceneEntry> s_Scenes = new Dictionary<string, SceneEntry>();
        static readonly List<LaterMessage> s_Later = new List<LaterMessage>();
        static string s_PendingScene;
        static AsyncOperation s_PendingOp;
        static bool s_QuitDone;
        static bool s_QuitPending;

        internal static double s_Time;
        internal static double s_UnscaledTime;
        internal static double s_RealTime;
        internal static double s_LevelLoadTime;
        internal static bool InStep;

        public static float FrameStep = 1f / 30f;

        public static bool QuitRequested { get; internal set; }

        public static string CurrentScene { get; private set; } = "";

        internal static int CurrentSceneIndex { get; private set; } = -1;

        public static void RegisterScene(string name, Action build, Action afterFill = null)
        {
            SceneEntry e = new SceneEntry();
            e.Name = name;
            e.Index = s_Scenes.Count;
            e.Build = build;
            e.AfterFill = afterFill;
            if (s_Scenes.ContainsKey(name)) e.Index = s_Scenes[name].Index;
            s_Scenes[name] = e;
        }

        internal static bool HasScene(string name) { return name != null && s_Scenes.ContainsKey(name); }

        internal static string SceneName(int index)
        {
            foreach (SceneEntry e in s_Scenes.Values)
                if (e.Index == index) return e.Name;
            return null;
        }

        public static void LoadScene(string name)
        {
            SceneEntry scene;
            if (name == null || !s_Scenes.TryGetValue(name, out scene))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return;
            }
            foreach (GameObject root in Engine.SceneRoots())
                if (!root.m_DontDestroyOnLoad && Engine.Alive(root)) Engine.DestroyNow(root);

            Engine.CurrentSceneHandle++;
            int handle = Engine.CurrentSceneHandle;
            CurrentScene = name;
            CurrentSceneIndex = scene.Index;
            Engine.s_Loading++;
            try
            {
                try { scene.Build(); }
                catch (Exception ex) { Debug.LogException(ex); }
                HashSet<Component> done = new HashSet<Component>();
                foreach (GameObject go in Engine.AllObjects())
                    if (Engine.Alive(go) && go.m_Scene == handle && go.IsInScene) Engine.FillObject(go, 0, done);
                if (scene.AfterFill != null)
                {
                    try { scene.AfterFill(); }
                    catch (Exception ex) { Debug.LogException(ex); }
                }
            }
            finally
            {
                Engine.s_Loading--;
            }
            s_LevelLoadTime = s_Time;
            // New scene roots (and anything the build added to objects kept from the last scene).
            foreach (GameObject root in Engine.SceneRoots())
                if (Engine.Alive(root)) Engine.ActivateTree(root);
            Engine.SendToAll("OnLevelWasLoaded", scene.Index, true);
        }

        // Asked by Application.LoadLevel / LoadLevelAsync: the scene loads at the end of the current frame.
        internal static AsyncOperation RequestSceneLoad(string name)
        {
            if (!HasScene(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            s_PendingScene = name;
            s_PendingOp = new AsyncOperation();
            return s_PendingOp;
        }

        public static void Step()
        {
            InStep = true;
            try
            {
                Time.frameCount++;
                float dt = FrameStep;
                Time.unscaledDeltaTime = dt;
                Time.deltaTime = dt * Time.timeScale;
                s_UnscaledTime += dt;
                s_RealTime += dt;
                s_Time += dt * Time.timeScale;

                Input.BeginFrame();
                RunLaterMessages();
                Engine.RunStarts();
                Engine.RunUpdate("FixedUpdate", Engine.Phase.FixedUpdate);
                Engine.ResumeCoroutines(Engine.Phase.FixedUpdate);
                Engine.RunStarts();
                Engine.RunUpdate("Update", Engine.Phase.Update);
                Engine.ResumeCoroutines(Engine.Phase.Update);
                Engine.RunInvokes();
                Animator.UpdateAll(Time.deltaTime);
                Engine.RunUpdate("LateUpdate", Engine.Phase.LateUpdate);
                Engine.ResumeCoroutines(Engine.Phase.EndOfFrame);
                Engine.ProcessDestroys();
                if (s_QuitPending)
                {
                    s_QuitPending = false;
                    Quit();
                    return;
                }
                if (s_PendingScene != null)
                {
                    string name = s_PendingScene;
                    AsyncOperation op = s_PendingOp;
                    s_PendingScene = null;
                    s_PendingOp = null;
                    LoadScene(name);
                    op.m_Done = true;
                }
            }
            finally
            {
                Engine.s_Phase = Engine.Phase.None;
                InStep = false;
            }
        }

        public static void Run(float seconds)
        {
            double end = s_UnscaledTime + seconds - 1e-6;
            while (s_UnscaledTime < end && !QuitRequested) Step();
        }

        public static void Quit()
        {
            QuitRequested = true;
            if (s_QuitDone) return;
            s_QuitDone = true;
            Engine.SendToAll("OnApplicationPause", true, true);
            Engine.SendToAll("OnApplicationQuit", null, false);
            foreach (GameObject root in Engine.SceneRoots())
                if (Engine.Alive(root)) Engine.DestroyNow(root);
            PlayerPrefs.Save();
        }

        // Application.Quit(): as Unity, the player quits at the end of the current frame.
        internal static void RequestQuit()
        {
            QuitRequested = true;
            if (InStep) s_QuitPending = true;
            else Quit();
        }

        public static void Pause(bool paused)
        {
            if (paused)
            {
                Engine.SendToAll("OnApplicationFocus", false, true);
                Engine.SendToAll("OnApplicationPause", true, true);
            }
            else
            {
                Engine.SendToAll("OnApplicationPause", false, true);
                Engine.SendToAll("OnApplicationFocus", true, true);
            }
        }

        // ---- input and physics contacts ----
        public static void QueueKeyDown(KeyCode key) { Input.QueueKeyDown(key); }

        public static void QueueTap(GameObject target) { Input.QueueTap(target); }

        public static void Trigger(GameObject obj, GameObject detector) { Contact(obj, detector, "OnTriggerEnter"); }

        public static void TriggerExit(GameObject obj, GameObject detector) { Contact(obj, detector, "OnTriggerExit"); }

        public static void Collide(GameObject a, GameObject b)
        {
            Collider ca = a.GetComponent<Collider>() ?? a.AddComponent<BoxCollider>();
            Collider cb = b.GetComponent<Collider>() ?? b.AddComponent<BoxCollider>();
            SendContact(a, "OnCollisionEnter", new Collision(cb));
            SendContact(b, "OnCollisionEnter", new Collision(ca));
        }

        static void Contact(GameObject obj, GameObject detector, string message)
        {
            // An inactive object is not in the physics scene: it touches nothing.
            if (!obj.activeInHierarchy || !detector.activeInHierarchy) return;
            // The collider that touches is an enabled one, as in Unity's physics.
            Collider objCollider = Array.Find(obj.GetComponents<Collider>(), c => c.enabled) ?? obj.GetComponent<Collider>();
            if (objCollider == null) objCollider = obj.AddComponent<BoxCollider>();
            Collider detectorCollider = detector.GetComponent<Collider>();
            if (detectorCollider == null)
            {
                detectorCollider = detector.AddComponent<BoxCollider>();
                detectorCollider.isTrigger = true;
            }
            SendContact(detector, message, objCollider);
            SendContact(obj, message, detectorCollider);
        }

        // Contact messages also reach disabled behaviours, as in Unity.
        static void SendContact(GameObject go, string message, object other)
        {
            if (!Engine.Alive(go) || !go.activeInHierarchy) return;
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && Engine.Alive(mb)) Engine.Send(mb, message, other, true);
            }
        }

        // ---- native callbacks (UnitySendMessage) ----
        public static void SendMessageLater(int frames, string objectName, string method, object arg)
        {
            SendMessageLater(frames, objectName, method, arg, SendMessageOptions.RequireReceiver);
        }

        internal static void SendMessageLater(int frames, string objectName, string method, object arg, SendMessageOptions options)
        {
            LaterMessage m = new LaterMessage();
            m.Frame = Time.frameCount + Math.Max(1, frames);
            m.ObjectName = objectName;
            m.Method = method;
            m.Arg = arg;
            m.Options = options;
            s_Later.Add(m);
        }

        static void RunLaterMessages()
        {
            foreach (LaterMessage m in s_Later.ToArray())
            {
                if (m.Frame > Time.frameCount) continue;
                s_Later.Remove(m);
                GameObject go = GameObject.Find(m.ObjectName);
                if (go == null)
                {
                    Debug.Log("UnitySendMessage: object " + m.ObjectName + " not found");
                    continue;
                }
                go.SendMessage(m.Method, m.Arg, m.Options);
            }
        }

        // ---- lookups for the host ----
        // Finds a scene GameObject by path "A/B/C" (or a unique name), active or not.
        public static GameObject FindPath(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            string[] parts = path.Trim('/').Split('/');
            foreach (GameObject root in Engine.SceneRoots())
            {
                if (root.name != parts[0]) continue;
                if (parts.Length == 1) return root;
                Transform t = root.transform.Find(string.Join("/", parts, 1, parts.Length - 1));
                if (t != null) return t.gameObject;
            }
            if (parts.Length == 1)
                foreach (GameObject go in Engine.SceneObjects())
                    if (go.name == path) return go;
            return null;
        }

        public static List<GameObject> AllSceneObjects() { return Engine.SceneObjects(); }

        public static List<GameObject> SceneRoots() { return Engine.SceneRoots(); }

        // A prefab asset made in code, as a scene file's prefab reference holds it: outside every scene, no messages;
        // its component references are filled as for a Resources prefab. Instantiate makes a scene copy.
        public static GameObject CreatePrefab(string name, params Type[] components)
        {
            GameObject go = Engine.NewAsset(name);
            foreach (Type t in components) Engine.AddComponent(go, t);
            Engine.FillTree(go, 1, new HashSet<Component>());
            return go;
        }

        // Fills the references of what was added to a prefab or a scene object after the filling ran.
        public static void Fill(GameObject go) { Engine.FillTree(go, 1, new HashSet<Component>()); }
    }

    public static class Time
    {
        public static float time { get { return (float)EngineHost.s_Time; } }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get { return (float)EngineHost.s_UnscaledTime; } }
        public static float unscaledDeltaTime { get; internal set; }
        public static float realtimeSinceStartup { get { return (float)EngineHost.s_RealTime; } }
        public static float timeSinceLevelLoad { get { return (float)(EngineHost.s_Time - EngineHost.s_LevelLoadTime); } }
        public static float fixedTime { get { return (float)EngineHost.s_Time; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedUnscaledDeltaTime { get { return fixedDeltaTime; } }
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
        public static int captureFramerate { get; set; }
    }
}
