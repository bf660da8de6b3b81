// Stand-in for the Unity engine's MonoBehaviour, coroutines and yield instructions: engine not available here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_OnEnableCalled;
        internal bool m_Started;
        internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();
        internal readonly List<Engine.InvokeEntry> m_Invokes = new List<Engine.InvokeEntry>();

        public bool useGUILayout { get; set; } = true;

        // ---- coroutines ----
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            return Engine.StartCoroutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Engine.FindMethod(GetType(), methodName, value == null ? 0 : 1, value);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            if (!Engine.CanStartCoroutine(this)) return null;
            IEnumerator routine = (IEnumerator)Engine.InvokeMethod(this, m, value);
            if (routine == null) return null;
            return Engine.StartCoroutine(this, routine, methodName);
        }

        public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) Engine.StopCoroutine(routine);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in m_Coroutines.ToArray())
                if (ReferenceEquals(c.m_Routine, routine)) Engine.StopCoroutine(c);
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in m_Coroutines.ToArray())
                if (c.m_MethodName == methodName) Engine.StopCoroutine(c);
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in m_Coroutines.ToArray()) Engine.StopCoroutine(c);
        }

        // ---- invoke ----
        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }

        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }

        public void CancelInvoke() { m_Invokes.Clear(); }

        public void CancelInvoke(string methodName) { m_Invokes.RemoveAll(e => e.MethodName == methodName); }

        public bool IsInvoking() { return m_Invokes.Count > 0; }

        public bool IsInvoking(string methodName) { return m_Invokes.Exists(e => e.MethodName == methodName); }

        public static void print(object message) { Debug.Log(message); }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;

        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public class WaitForSecondsRealtime
    {
        internal float m_Seconds;

        public WaitForSecondsRealtime(float time) { m_Seconds = time; }

        public float waitTime
        {
            get { return m_Seconds; }
            set { m_Seconds = value; }
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal string m_MethodName;
        internal bool m_Finished;
        internal Engine.Wait m_Wait;
        internal int m_WaitFrame;          // frame in which the current wait began
        internal double m_ResumeTime;
        internal object m_WaitObject;      // Coroutine or AsyncOperation waited for
        internal Coroutine m_Child;        // nested IEnumerator run as a sub-coroutine
        internal Coroutine m_Parent;       // set on a nested sub-coroutine
        internal readonly List<Coroutine> m_Waiters = new List<Coroutine>();

        internal Coroutine() { }
    }
}
