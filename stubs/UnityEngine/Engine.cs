// Stand-in for the Unity engine's native core (object registry, lifecycle messages, coroutine scheduler, destroy, instantiate): engine not available here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    // The stand-in's internal machinery. Unity does this natively; nothing here is Unity API.
    internal static class Engine
    {
        internal enum Wait { None, NextFrame, Seconds, Realtime, EndOfFrame, FixedUpdate, Coroutine, Child, AsyncOp }

        internal enum Phase { None, Start, FixedUpdate, Update, LateUpdate, EndOfFrame }

        internal sealed class InvokeEntry
        {
            public string MethodName;
            public double Due;
            public float Repeat;
        }

        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly HashSet<MonoBehaviour> s_Invokers = new HashSet<MonoBehaviour>();
        static readonly List<Object> s_PendingDestroy = new List<Object>();
        static readonly List<KeyValuePair<double, Object>> s_DelayedDestroy = new List<KeyValuePair<double, Object>>();
        static readonly Dictionary<(Type, string, int, Type), MethodInfo> s_MethodCache = new Dictionary<(Type, string, int, Type), MethodInfo>();

        internal static int CurrentSceneHandle = 1;
        internal static int s_Loading;      // > 0 while a scene is built and filled: no Awake/OnEnable yet
        internal static int s_Suspend;      // > 0 while an Instantiate copy is assembled
        internal static Phase s_Phase = Phase.None;
        static int s_AdvanceDepth;

        static bool MessagesHeld { get { return s_Loading > 0 || s_Suspend > 0; } }

        internal static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.m_Destroyed; }

        // ---------------------------------------------------------------- registry
        internal static void Register(GameObject go) { s_Objects.Add(go); }

        internal static void MoveToRootEnd(GameObject go)
        {
            if (s_Objects.Remove(go)) s_Objects.Add(go);
        }

        internal static List<GameObject> AllObjects() { return new List<GameObject>(s_Objects); }

        internal static List<GameObject> SceneObjects()
        {
            List<GameObject> list = new List<GameObject>(s_Objects.Count);
            foreach (GameObject go in s_Objects)
                if (go.IsInScene) list.Add(go);
            return list;
        }

        internal static List<GameObject> SceneRoots()
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in s_Objects)
                if (!go.m_Destroyed && go.transform.parent == null && !go.m_IsAsset) list.Add(go);
            return list;
        }

        internal static List<MonoBehaviour> Behaviours() { return new List<MonoBehaviour>(s_Behaviours); }

        internal static List<Object> FindObjects(Type type, bool firstOnly)
        {
            List<Object> result = new List<Object>();
            foreach (GameObject go in s_Objects)
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go))
                {
                    result.Add(go);
                    if (firstOnly) return result;
                    continue;
                }
                foreach (Component c in go.m_Components)
                {
                    if (c.m_Destroyed || !type.IsInstanceOfType(c)) continue;
                    result.Add(c);
                    if (firstOnly) return result;
                }
            }
            return result;
        }

        internal static GameObject FindGameObject(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool rooted = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            string last = parts[parts.Length - 1];
            foreach (GameObject go in s_Objects)
            {
                if (go.name != last || !go.activeInHierarchy) continue;
                Transform t = go.transform;
                bool ok = true;
                for (int i = parts.Length - 2; i >= 0; i--)
                {
                    t = t.parent;
                    if (t == null || t.name != parts[i]) { ok = false; break; }
                }
                if (ok && rooted && t.parent != null) ok = false;
                if (ok) return go;
            }
            return null;
        }

        internal static void CollectInChildren(GameObject go, Type type, bool includeInactive, List<Component> list, bool firstOnly)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (Component c in go.m_Components)
            {
                if (c.m_Destroyed || !type.IsInstanceOfType(c)) continue;
                list.Add(c);
                if (firstOnly) return;
            }
            foreach (Transform child in go.transform.m_Children)
            {
                CollectInChildren(child.gameObject, type, includeInactive, list, firstOnly);
                if (firstOnly && list.Count > 0) return;
            }
        }

        internal static T[] Cast<T>(Component[] components)
        {
            T[] result = new T[components.Length];
            for (int i = 0; i < components.Length; i++) result[i] = (T)(object)components[i];
            return result;
        }

        // ---------------------------------------------------------------- messages
        // Finds a message method by name as Unity does: any visibility, walking base classes; any return type.
        internal static MethodInfo FindMethod(Type type, string name, int argCount, object arg)
        {
            (Type, string, int, Type) key = (type, name, argCount, arg == null ? null : arg.GetType());
            MethodInfo found;
            if (s_MethodCache.TryGetValue(key, out found)) return found;
            MethodInfo fallback = null;
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (argCount == 0)
                    {
                        if (ps.Length == 0) { found = m; break; }
                    }
                    else if (ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType || Nullable.GetUnderlyingType(ps[0].ParameterType) != null : ps[0].ParameterType.IsInstanceOfType(arg)))
                    {
                        found = m; break;
                    }
                    else if (ps.Length == 0 && fallback == null) fallback = m;
                }
                if (found != null) break;
            }
            if (found == null) found = fallback;
            s_MethodCache[key] = found;
            return found;
        }

        internal static object InvokeMethod(MonoBehaviour target, MethodInfo m, object arg)
        {
            object[] args = m.GetParameters().Length == 0 ? null : new object[] { arg };
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        // Sends a message to one behaviour. Returns whether it had a receiver.
        internal static bool Send(MonoBehaviour mb, string name) { return Send(mb, name, null, false); }

        internal static bool Send(MonoBehaviour mb, string name, object arg, bool hasArg)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, hasArg ? 1 : 0, arg);
            if (m == null) return false;
            object result = InvokeMethod(mb, m, arg);
            IEnumerator routine = result as IEnumerator;
            if (routine != null && typeof(IEnumerator).IsAssignableFrom(m.ReturnType) && !s_NotCoroutines.Contains(name) && Alive(mb)) StartCoroutine(mb, routine, null);
            return true;
        }

        // Messages that Unity does not run as coroutines when they return an IEnumerator.
        static readonly HashSet<string> s_NotCoroutines = new HashSet<string> { "Awake", "OnEnable", "OnDisable", "OnDestroy", "Update", "LateUpdate", "FixedUpdate", "OnApplicationQuit" };

        internal static bool HasMethod(MonoBehaviour mb, string name)
        {
            return FindMethod(mb.GetType(), name, 0, null) != null;
        }

        // As Unity: every behaviour of the object, enabled or not; an inactive object gets no messages.
        internal static bool SendMessageTo(GameObject go, string name, object arg)
        {
            bool received = false;
            if (!go.activeInHierarchy) return false;
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.m_Destroyed) continue;
                received |= Send(mb, name, arg, arg != null);
            }
            return received;
        }

        // Sends a message to every behaviour of every active scene object (OnApplicationPause, OnApplicationQuit...).
        internal static void SendToAll(string name, object arg, bool hasArg)
        {
            foreach (MonoBehaviour mb in Behaviours())
                if (Alive(mb) && mb.m_Awoken && mb.gameObject.activeInHierarchy) Send(mb, name, arg, hasArg);
        }

        // ---------------------------------------------------------------- components and activation
        internal static Component AddComponent(GameObject go, Type type)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface)
            {
                Debug.LogError("AddComponent asking for invalid type" + (type == null ? "" : " '" + type.Name + "'"));
                return null;
            }
            if (go.m_Destroyed) return null;
            if (type == typeof(Transform)) return go.transform;
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (t != null && !t.IsAbstract && go.GetComponent(t) == null) AddComponent(go, t);

            Component c;
            try
            {
                c = (Component)Activator.CreateInstance(type, true);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
            c.m_GameObject = go;
            go.m_Components.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                s_Behaviours.Add(mb);
                if (!MessagesHeld && go.activeInHierarchy) Activate(mb);
            }
            return c;
        }

        // Awake (once) then OnEnable for one behaviour on an active object.
        static void Activate(MonoBehaviour mb)
        {
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Send(mb, "Awake");
            }
            if (Alive(mb) && mb.m_Enabled && !mb.m_OnEnableCalled && mb.gameObject.activeInHierarchy)
            {
                mb.m_OnEnableCalled = true;
                Send(mb, "OnEnable");
            }
        }

        // Runs Awake/OnEnable over a subtree that is now active: parent first, components in order.
        internal static void ActivateTree(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || !Alive(mb)) continue;
                if (!go.activeInHierarchy) return;
                Activate(mb);
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
                if (Alive(child)) ActivateTree(child.gameObject);
        }

        internal static void OnBecameActive(GameObject go)
        {
            if (MessagesHeld) return;
            ActivateTree(go);
        }

        // OnDisable for enabled behaviours of a subtree that goes inactive; their coroutines die.
        internal static void DeactivateTree(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.m_Destroyed) continue;
                StopAll(mb);
                if (mb.m_OnEnableCalled)
                {
                    mb.m_OnEnableCalled = false;
                    Send(mb, "OnDisable");
                }
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
                DeactivateTree(child.gameObject);
        }

        internal static void OnBecomingInactive(GameObject go) { DeactivateTree(go); }

        internal static void OnParentChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (wasActive && !now) DeactivateTree(go);
            else if (!wasActive && now) OnBecameActive(go);
        }

        internal static void OnEnabledChanged(Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null || mb.m_Destroyed || !mb.gameObject.activeInHierarchy) return;
            if (mb.m_Enabled)
            {
                if (mb.m_Awoken && !mb.m_OnEnableCalled)
                {
                    mb.m_OnEnableCalled = true;
                    Send(mb, "OnEnable");
                }
            }
            else if (mb.m_OnEnableCalled)
            {
                mb.m_OnEnableCalled = false;
                Send(mb, "OnDisable");
            }
        }

        // ---------------------------------------------------------------- destroy
        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (t > 0f) s_DelayedDestroy.Add(new KeyValuePair<double, Object>(EngineHost.s_Time + t, obj));
            else if (!s_PendingDestroy.Contains(obj)) s_PendingDestroy.Add(obj);
        }

        internal static void ProcessDestroys()
        {
            for (int i = s_DelayedDestroy.Count - 1; i >= 0; i--)
            {
                if (s_DelayedDestroy[i].Key > EngineHost.s_Time + 1e-6) continue;
                ScheduleDestroy(s_DelayedDestroy[i].Value, 0f);
                s_DelayedDestroy.RemoveAt(i);
            }
            while (s_PendingDestroy.Count > 0)
            {
                Object[] batch = s_PendingDestroy.ToArray();
                s_PendingDestroy.Clear();
                foreach (Object o in batch)
                    if (Alive(o)) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            GameObject go = obj as GameObject;
            if (go != null) { DestroyGameObject(go); return; }
            Component c = obj as Component;
            if (c != null)
            {
                if (c is Transform)
                {
                    Debug.LogError("Can't destroy Transform component of '" + c.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead. Destroying the transform component is not allowed.");
                    return;
                }
                DestroyComponent(c);
                return;
            }
            obj.m_Destroyed = true;
        }

        static void CollectTree(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform child in go.transform.m_Children) CollectTree(child.gameObject, list);
        }

        static readonly HashSet<GameObject> s_Destroying = new HashSet<GameObject>();

        static void DestroyGameObject(GameObject go)
        {
            if (!s_Destroying.Add(go)) return;
            try
            {
                if (go.activeInHierarchy) DeactivateTree(go);
                List<GameObject> tree = new List<GameObject>();
                CollectTree(go, tree);
                foreach (GameObject node in tree)
                    foreach (Component c in node.m_Components.ToArray())
                    {
                        MonoBehaviour mb = c as MonoBehaviour;
                        if (mb == null || mb.m_Destroyed) continue;
                        StopAll(mb);
                        mb.m_Invokes.Clear();
                        if (mb.m_Awoken) Send(mb, "OnDestroy");
                    }
                tree.Clear();
                CollectTree(go, tree);
                Transform parent = go.transform.parent;
                if (parent != null) parent.m_Children.Remove(go.transform);
                foreach (GameObject node in tree)
                {
                    foreach (Component c in node.m_Components)
                    {
                        c.m_Destroyed = true;
                        MonoBehaviour mb = c as MonoBehaviour;
                        if (mb != null)
                        {
                            StopAll(mb);
                            s_Behaviours.Remove(mb);
                            s_Invokers.Remove(mb);
                        }
                    }
                    node.m_Destroyed = true;
                    s_Objects.Remove(node);
                }
            }
            finally
            {
                s_Destroying.Remove(go);
            }
        }

        static void DestroyComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                StopAll(mb);
                mb.m_Invokes.Clear();
                if (mb.m_OnEnableCalled)
                {
                    mb.m_OnEnableCalled = false;
                    Send(mb, "OnDisable");
                }
                if (mb.m_Awoken) Send(mb, "OnDestroy");
                StopAll(mb);
                s_Behaviours.Remove(mb);
                s_Invokers.Remove(mb);
            }
            c.m_Destroyed = true;
            if (c.m_GameObject != null) c.m_GameObject.m_Components.Remove(c);
        }

        // ---------------------------------------------------------------- frame passes
        internal static void RunStarts()
        {
            s_Phase = Phase.Start;
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (!Alive(mb) || mb.m_Started || !mb.m_Awoken || !mb.isActiveAndEnabled) continue;
                mb.m_Started = true;
                Send(mb, "Start");
            }
        }

        internal static void RunUpdate(string message, Phase phase)
        {
            s_Phase = phase;
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (!Alive(mb) || !mb.m_Started || !mb.isActiveAndEnabled) continue;
                MethodInfo m = FindMethod(mb.GetType(), message, 0, null);
                if (m != null) InvokeMethod(mb, m, null);
            }
        }

        // ---------------------------------------------------------------- coroutines
        internal static bool CanStartCoroutine(MonoBehaviour mb)
        {
            if (!Alive(mb) || !mb.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + (mb.m_GameObject == null ? "" : mb.m_GameObject.name) + "' is inactive!");
                return false;
            }
            return true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string methodName)
        {
            if (!CanStartCoroutine(mb)) return null;
            Coroutine c = new Coroutine();
            c.m_Owner = mb;
            c.m_Routine = routine;
            c.m_MethodName = methodName;
            mb.m_Coroutines.Add(c);
            s_Coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            if (c.m_Finished) return;
            MonoBehaviour owner = c.m_Owner;
            if (!Alive(owner) || !owner.gameObject.activeInHierarchy) { Kill(c); return; }
            c.m_Wait = Wait.None;
            bool more;
            s_AdvanceDepth++;
            try
            {
                more = c.m_Routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            finally
            {
                s_AdvanceDepth--;
            }
            if (c.m_Finished) return;
            if (!more) { Finish(c); return; }
            SetWait(c, c.m_Routine.Current);
        }

        static int FrameFor(Phase phase)
        {
            // The earliest frame whose `phase` can resume a wait that begins now.
            return EngineHost.InStep && s_Phase < phase ? Time.frameCount : Time.frameCount + 1;
        }

        static void SetWait(Coroutine c, object y)
        {
            c.m_WaitObject = null;
            if (y == null) { c.m_Wait = Wait.NextFrame; c.m_WaitFrame = Time.frameCount + 1; return; }
            WaitForSeconds ws = y as WaitForSeconds;
            if (ws != null) { c.m_Wait = Wait.Seconds; c.m_WaitFrame = Time.frameCount + 1; c.m_ResumeTime = EngineHost.s_Time + ws.m_Seconds; return; }
            WaitForSecondsRealtime wr = y as WaitForSecondsRealtime;
            if (wr != null) { c.m_Wait = Wait.Realtime; c.m_WaitFrame = Time.frameCount + 1; c.m_ResumeTime = EngineHost.s_RealTime + wr.m_Seconds; return; }
            if (y is WaitForEndOfFrame) { c.m_Wait = Wait.EndOfFrame; c.m_WaitFrame = FrameFor(Phase.EndOfFrame); return; }
            if (y is WaitForFixedUpdate) { c.m_Wait = Wait.FixedUpdate; c.m_WaitFrame = FrameFor(Phase.FixedUpdate); return; }
            Coroutine other = y as Coroutine;
            if (other != null)
            {
                if (other.m_Finished) { c.m_Wait = Wait.NextFrame; c.m_WaitFrame = Time.frameCount + 1; return; }
                c.m_Wait = Wait.Coroutine;
                c.m_WaitObject = other;
                other.m_Waiters.Add(c);
                return;
            }
            AsyncOperation op = y as AsyncOperation;
            if (op != null) { c.m_Wait = Wait.AsyncOp; c.m_WaitObject = op; c.m_WaitFrame = Time.frameCount + 1; return; }
            IEnumerator nested = y as IEnumerator;
            if (nested != null && s_AdvanceDepth < 64)
            {
                Coroutine child = new Coroutine();
                child.m_Owner = c.m_Owner;
                child.m_Routine = nested;
                child.m_Parent = c;
                c.m_Child = child;
                c.m_Wait = Wait.Child;
                c.m_Owner.m_Coroutines.Add(child);
                s_Coroutines.Add(child);
                Advance(child);
                return;
            }
            c.m_Wait = Wait.NextFrame;
            c.m_WaitFrame = Time.frameCount + 1;
        }

        static void Finish(Coroutine c)
        {
            Remove(c);
            Coroutine parent = c.m_Parent;
            if (parent != null && ReferenceEquals(parent.m_Child, c))
            {
                parent.m_Child = null;
                Advance(parent);
            }
            foreach (Coroutine w in c.m_Waiters.ToArray())
                if (!w.m_Finished && ReferenceEquals(w.m_WaitObject, c)) Advance(w);
            c.m_Waiters.Clear();
        }

        static void Remove(Coroutine c)
        {
            c.m_Finished = true;
            c.m_Owner.m_Coroutines.Remove(c);
            s_Coroutines.Remove(c);
        }

        // Stops a coroutine and the sub-coroutine it runs; a parent waiting on it goes on next frame.
        static void Kill(Coroutine c)
        {
            if (c.m_Finished) return;
            Remove(c);
            if (c.m_Child != null) Kill(c.m_Child);
            Coroutine parent = c.m_Parent;
            if (parent != null && !parent.m_Finished && ReferenceEquals(parent.m_Child, c))
            {
                parent.m_Child = null;
                parent.m_Wait = Wait.NextFrame;
                parent.m_WaitFrame = Time.frameCount + 1;
            }
            foreach (Coroutine w in c.m_Waiters)
                if (!w.m_Finished && ReferenceEquals(w.m_WaitObject, c)) { w.m_Wait = Wait.NextFrame; w.m_WaitFrame = Time.frameCount + 1; }
            c.m_Waiters.Clear();
        }

        internal static void StopCoroutine(Coroutine c)
        {
            Kill(c);
        }

        internal static void StopAll(MonoBehaviour mb)
        {
            if (mb.m_Coroutines.Count == 0) return;
            foreach (Coroutine c in mb.m_Coroutines.ToArray())
            {
                c.m_Finished = true;
                s_Coroutines.Remove(c);
            }
            mb.m_Coroutines.Clear();
        }

        internal static void ResumeCoroutines(Phase phase)
        {
            s_Phase = phase;
            int frame = Time.frameCount;
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (c.m_Finished || frame < c.m_WaitFrame) continue;
                bool ready;
                switch (c.m_Wait)
                {
                    case Wait.NextFrame: ready = phase == Phase.Update; break;
                    case Wait.Seconds: ready = phase == Phase.Update && EngineHost.s_Time >= c.m_ResumeTime - 1e-6; break;
                    case Wait.Realtime: ready = phase == Phase.Update && EngineHost.s_RealTime >= c.m_ResumeTime - 1e-6; break;
                    case Wait.EndOfFrame: ready = phase == Phase.EndOfFrame; break;
                    case Wait.FixedUpdate: ready = phase == Phase.FixedUpdate; break;
                    case Wait.AsyncOp: ready = phase == Phase.Update && ((AsyncOperation)c.m_WaitObject).isDone; break;
                    default: ready = false; break;
                }
                if (ready) Advance(c);
            }
        }

        // ---------------------------------------------------------------- invoke
        internal static void AddInvoke(MonoBehaviour mb, string methodName, float time, float repeatRate)
        {
            if (repeatRate == 0f)
            {
                Debug.LogError("Invoke repeat rate has to be larger than 0.00001F)");
                return;
            }
            InvokeEntry e = new InvokeEntry();
            e.MethodName = methodName;
            e.Due = EngineHost.s_Time + Math.Max(0f, time);
            e.Repeat = repeatRate;
            mb.m_Invokes.Add(e);
            s_Invokers.Add(mb);
        }

        internal static void RunInvokes()
        {
            foreach (MonoBehaviour mb in new List<MonoBehaviour>(s_Invokers))
            {
                if (!Alive(mb)) { s_Invokers.Remove(mb); continue; }
                foreach (InvokeEntry e in mb.m_Invokes.ToArray())
                {
                    if (e.Due > EngineHost.s_Time + 1e-6 || !mb.m_Invokes.Contains(e)) continue;
                    if (e.Repeat < 0f) mb.m_Invokes.Remove(e);
                    else e.Due += e.Repeat;
                    MethodInfo m = FindMethod(mb.GetType(), e.MethodName, 0, null);
                    if (m == null || m.GetParameters().Length != 0)
                    {
                        Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + e.MethodName + " couldn't be called.");
                        continue;
                    }
                    InvokeMethod(mb, m, null);
                    if (!Alive(mb)) break;
                }
                if (mb.m_Invokes.Count == 0) s_Invokers.Remove(mb);
            }
        }

        // ---------------------------------------------------------------- serialized fields
        static readonly Dictionary<Type, List<FieldInfo>> s_SerializedFields = new Dictionary<Type, List<FieldInfo>>();

        // The fields Unity's serializer keeps: public or [SerializeField], not [NonSerialized], not static/const/readonly,
        // declared on the type and its bases up to MonoBehaviour (or up to object for a plain [Serializable] class).
        internal static List<FieldInfo> SerializedFields(Type type)
        {
            List<FieldInfo> list;
            if (s_SerializedFields.TryGetValue(type, out list)) return list;
            list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                    if (!IsSerializableType(f.FieldType)) continue;
                    list.Add(f);
                }
            }
            s_SerializedFields[type] = list;
            return list;
        }

        internal static bool IsPlainSerializable(Type t)
        {
            return !t.IsPrimitive && !t.IsEnum && t != typeof(string) && !t.IsArray && !t.IsAbstract && !t.IsInterface
                && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericType
                && (t.Attributes & TypeAttributes.Serializable) != 0;
        }

        internal static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsElementSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsElementSerializable(t.GetGenericArguments()[0]);
            if (t == typeof(AnimationCurve) || t == typeof(Gradient)) return true;
            return IsPlainSerializable(t);
        }

        static bool IsElementSerializable(Type t)
        {
            if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))) return false;
            return IsSerializableType(t);
        }

        // The empty value Unity's serializer gives a null field of this type (or null when it gives none).
        internal static object EmptyValue(Type t, int depth)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
            if (t == typeof(AnimationCurve)) return new AnimationCurve();
            if (t == typeof(Gradient)) return new Gradient();
            if (!t.IsValueType && IsPlainSerializable(t) && depth < 7)
            {
                object o = NewPlain(t);
                if (o != null) FillPlain(o, depth + 1);
                return o;
            }
            return null;
        }

        static object NewPlain(Type t)
        {
            try
            {
                if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                    return Activator.CreateInstance(t, true);
                return RuntimeHelpers.GetUninitializedObject(t);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        // Gives null strings, lists, arrays and [Serializable] class fields of a plain object their empty values.
        static void FillPlain(object o, int depth)
        {
            foreach (FieldInfo f in SerializedFields(o.GetType()))
            {
                if (typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                object v = f.GetValue(o);
                if (v == null)
                {
                    object empty = EmptyValue(f.FieldType, depth);
                    if (empty != null) f.SetValue(o, empty);
                }
                else if (depth < 7 && !f.FieldType.IsValueType && IsPlainSerializable(v.GetType())) FillPlain(v, depth + 1);
            }
        }

        // ---------------------------------------------------------------- scene reference filling
        const int MaxFillDepth = 6;

        internal static void FillObject(GameObject go, int depth, HashSet<Component> done)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && Alive(mb)) FillComponent(mb, depth, done);
            }
        }

        internal static void FillTree(GameObject go, int depth, HashSet<Component> done)
        {
            FillObject(go, depth, done);
            foreach (Transform child in go.transform.m_Children.ToArray()) FillTree(child.gameObject, depth, done);
        }

        static void FillComponent(MonoBehaviour mb, int depth, HashSet<Component> done)
        {
            if (!done.Add(mb)) return;
            foreach (FieldInfo f in SerializedFields(mb.GetType()))
            {
                object v = f.GetValue(mb);
                Type ft = f.FieldType;
                if (typeof(Object).IsAssignableFrom(ft))
                {
                    if (!ReferenceEquals(v, null)) continue;
                    Object filled = ResolveReference(mb, f.Name, ft, depth, done);
                    if (!ReferenceEquals(filled, null)) f.SetValue(mb, filled);
                }
                else if (v == null)
                {
                    object empty = EmptyValue(ft, 0);
                    if (empty != null) f.SetValue(mb, empty);
                }
                else if (!ft.IsValueType && IsPlainSerializable(v.GetType())) FillPlain(v, 1);
            }
        }

        internal static bool IsPrefabName(string fieldName)
        {
            string n = fieldName.ToLowerInvariant();
            return n.Contains("prefab") || n.Contains("template");
        }

        static Object ResolveReference(MonoBehaviour owner, string fieldName, Type type, int depth, HashSet<Component> done)
        {
            if (type == typeof(Object) || type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour)) return null;
            if (type.IsAbstract || type.IsInterface) return null;
            bool isObject = type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
            // A child of the owner named after the field is the object the scene file points at.
            Transform named = isObject ? owner.transform.Find(fieldName) : null;
            if (named != null)
            {
                GameObject target = named.gameObject;
                if (IsPrefabName(fieldName))
                {
                    target.transform.SetParent(null, false);
                    target.m_IsAsset = true;
                }
                if (type == typeof(GameObject)) return target;
                if (type == typeof(Transform)) return target.transform;
                Component c = target.GetComponent(type) ?? AddComponent(target, type);
                FillTree(target, depth + 1, done);
                return c;
            }
            if (isObject && IsPrefabName(fieldName))
            {
                if (depth >= MaxFillDepth) return null;
                GameObject asset = NewAsset(fieldName);
                Component held = type == typeof(GameObject) || type == typeof(Transform) ? null : AddComponent(asset, type);
                FillTree(asset, depth + 1, done);
                return type == typeof(GameObject) ? asset : type == typeof(Transform) ? asset.transform : (Object)held;
            }
            GameObject go = owner.gameObject;
            if (type == typeof(GameObject) || type == typeof(Transform))
            {
                if (depth >= MaxFillDepth) return null;
                GameObject child = NewChild(go, fieldName);
                return type == typeof(GameObject) ? (Object)child : child.transform;
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                Component found = go.GetComponent(type);
                for (Transform p = go.transform.parent; found == null && p != null; p = p.parent) found = p.gameObject.GetComponent(type);
                if (found == null && go.IsInScene)
                {
                    int scene = go.transform.root.gameObject.m_Scene;
                    foreach (GameObject root in SceneRoots())
                    {
                        if (root.m_Scene != scene) continue;
                        found = root.GetComponent(type);
                        if (found != null) break;
                    }
                }
                if (found != null) return found;
                // An asset (prefab) cannot point into a scene: a type held by a scene root (a manager) stays null there.
                if (!go.IsInScene)
                    foreach (GameObject root in SceneRoots())
                        if (root.activeInHierarchy && root.GetComponent(type) != null) return null;
                if (depth >= MaxFillDepth) return null;
                GameObject child = NewChild(go, fieldName);
                Component added = AddComponent(child, type);
                FillTree(child, depth + 1, done);
                return added;
            }
            return NewPlaceholderAsset(type, fieldName);
        }

        static GameObject NewChild(GameObject parent, string name)
        {
            GameObject child = new GameObject(name);
            child.m_Scene = parent.m_Scene;
            child.transform.SetParent(parent.transform, false);
            child.layer = parent.layer;
            return child;
        }

        // A GameObject outside every scene (a prefab asset): no messages, not found by Find.
        internal static GameObject NewAsset(string name)
        {
            GameObject go = new GameObject(name);
            go.m_IsAsset = true;
            return go;
        }

        internal static Object NewPlaceholderAsset(Type type, string name)
        {
            if (type.IsAbstract || type.IsInterface || typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject)) return null;
            Object o;
            if (typeof(ScriptableObject).IsAssignableFrom(type)) o = ScriptableObject.CreateInstance(type);
            else
            {
                try { o = (Object)Activator.CreateInstance(type, true); }
                catch (Exception) { return null; }
            }
            if (o != null) o.name = name;
            return o;
        }

        // ---------------------------------------------------------------- instantiate
        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3 position, Quaternion rotation, bool hasPose)
        {
            if (ReferenceEquals(original, null) || original.m_Destroyed)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcRoot = original as GameObject;
            if (srcRoot == null && original is Component) srcRoot = ((Component)original).gameObject;
            if (srcRoot == null) return CloneAsset(original);

            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy;
            s_Suspend++;
            try
            {
                copy = CloneTree(srcRoot, map);
                foreach (KeyValuePair<Object, Object> pair in new List<KeyValuePair<Object, Object>>(map))
                {
                    MonoBehaviour src = pair.Key as MonoBehaviour;
                    if (src != null) CopySerialized(src, pair.Value, map);
                    else if (pair.Key is Component && !(pair.Key is Transform)) CopyAllFields(pair.Key, pair.Value);
                }
                copy.name = srcRoot.name + "(Clone)";
                Transform t = copy.transform, st = srcRoot.transform;
                if (parent != null)
                {
                    t.localPosition = st.localPosition;
                    t.localRotation = st.localRotation;
                    t.localScale = st.localScale;
                    if (worldSpace && !hasPose)
                    {
                        Vector3 p = st.position;
                        Quaternion r = st.rotation;
                        t.SetParent(parent, false);
                        t.position = p;
                        t.rotation = r;
                    }
                    else t.SetParent(parent, false);
                }
                else
                {
                    t.position = st.position;
                    t.rotation = st.rotation;
                    t.localScale = st.localScale;
                }
                if (hasPose)
                {
                    t.position = position;
                    t.rotation = rotation;
                }
            }
            finally
            {
                s_Suspend--;
            }
            OnBecameActive(copy);
            Object result;
            return map.TryGetValue(original, out result) ? result : copy;
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(src.name);
            map[src] = go;
            map[src.transform] = go.transform;
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.layer = src.layer;
            go.tag = src.tag;
            go.hideFlags = src.hideFlags;
            foreach (Component c in src.m_Components)
            {
                if (c.m_Destroyed || c is Transform) continue;
                Component nc;
                try
                {
                    nc = (Component)Activator.CreateInstance(c.GetType(), true);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException ?? e);
                    continue;
                }
                nc.m_GameObject = go;
                go.m_Components.Add(nc);
                if (nc is MonoBehaviour) s_Behaviours.Add((MonoBehaviour)nc);
                Behaviour sb = c as Behaviour;
                if (sb != null) ((Behaviour)nc).m_Enabled = sb.m_Enabled;
                map[c] = nc;
            }
            foreach (Transform child in src.transform.m_Children)
            {
                if (child.m_Destroyed) continue;
                GameObject cc = CloneTree(child.gameObject, map);
                Transform ct = cc.transform;
                ct.ParentInternal = go.transform;
                go.transform.m_Children.Add(ct);
                ct.localPosition = child.localPosition;
                ct.localRotation = child.localRotation;
                ct.localScale = child.localScale;
            }
            return go;
        }

        static void CopySerialized(object src, object dst, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(src.GetType()))
                f.SetValue(dst, CloneValue(f.GetValue(src), map, 0));
        }

        static object CloneValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            Object uo = v as Object;
            if (!ReferenceEquals(uo, null))
            {
                Object mapped;
                return map.TryGetValue(uo, out mapped) ? mapped : uo;
            }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return v;
            if (t.IsArray)
            {
                Array a = (Array)v;
                Array na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CloneValue(a.GetValue(i), map, depth + 1), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList l = (IList)v;
                IList nl = (IList)Activator.CreateInstance(t);
                foreach (object e in l) nl.Add(CloneValue(e, map, depth + 1));
                return nl;
            }
            if (t.IsValueType || depth > 10) return v;
            if (IsPlainSerializable(t))
            {
                object n = NewPlain(t);
                if (n == null) return v;
                CopySerialized(v, n, map);
                return n;
            }
            return v;
        }

        // Engine components (Rigidbody, Collider...) keep their state in private fields: copy them all.
        static void CopyAllFields(Object src, Object dst)
        {
            for (Type t = src.GetType(); t != null && t != typeof(Component) && t != typeof(Behaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly) f.SetValue(dst, f.GetValue(src));
        }

        static Object CloneAsset(Object original)
        {
            Object copy;
            if (original is ScriptableObject) copy = ScriptableObject.CreateInstance(original.GetType());
            else copy = (Object)Activator.CreateInstance(original.GetType(), true);
            for (Type t = original.GetType(); t != null && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly) f.SetValue(copy, f.GetValue(original));
            copy.name = original.name + "(Clone)";
            return copy;
        }
    }
}
