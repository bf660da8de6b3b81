// Stand-in for UnityGameFramework's DebuggerComponent and GameFramework.Debugger.IDebuggerWindow (Ellan Jiang's Game Framework, not available here): a registry of named debugger windows; drawing a window records its items as "title+content" lines instead of an IMGUI screen.
using System;
using System.Collections.Generic;
using GameFramework.Debugger;
using UnityEngine;

namespace GameFramework.Debugger
{
	public interface IDebuggerWindow
	{
		void Initialize(params object[] args);

		void Shutdown();

		void OnEnter();

		void OnLeave();

		void OnUpdate(float elapseSeconds, float realElapseSeconds);

		void OnDraw();
	}
}

public class DebuggerComponent : MonoBehaviour
{
	readonly Dictionary<string, IDebuggerWindow> m_Windows = new Dictionary<string, IDebuggerWindow>();
	readonly List<string> m_Paths = new List<string>();

	public void RegisterDebuggerWindow(string path, IDebuggerWindow debuggerWindow, params object[] args)
	{
		if (string.IsNullOrEmpty(path)) throw new ArgumentException("Path is invalid.");
		if (debuggerWindow == null) throw new ArgumentNullException("debuggerWindow");
		if (m_Windows.ContainsKey(path)) throw new InvalidOperationException("Debugger window '" + path + "' has been registered.");

		m_Windows.Add(path, debuggerWindow);
		m_Paths.Add(path);
		debuggerWindow.Initialize(args);
	}

	// The registered window paths, in registration order.
	public IList<string> DebuggerWindowPaths
	{
		get { return m_Paths.AsReadOnly(); }
	}

	public IDebuggerWindow GetDebuggerWindow(string path)
	{
		IDebuggerWindow window;
		return m_Windows.TryGetValue(path, out window) ? window : null;
	}

	// Draws the window at this path once; returns false when there is none.
	public bool DrawDebuggerWindow(string path)
	{
		IDebuggerWindow window = GetDebuggerWindow(path);
		if (window == null) return false;
		window.OnDraw();
		return true;
	}

	void Update()
	{
		for (int i = 0; i < m_Paths.Count; ++i) m_Windows[m_Paths[i]].OnUpdate(Time.deltaTime, Time.unscaledDeltaTime);
	}

	void OnDestroy()
	{
		for (int i = 0; i < m_Paths.Count; ++i) m_Windows[m_Paths[i]].Shutdown();
	}

	public abstract class ScrollableDebuggerWindowBase : IDebuggerWindow
	{
		readonly List<string> m_Items = new List<string>();

		// The items of the last draw, each title followed by its content.
		public IList<string> DrawnItems
		{
			get { return m_Items.AsReadOnly(); }
		}

		public virtual void Initialize(params object[] args) { }

		public virtual void Shutdown() { }

		public virtual void OnEnter() { }

		public virtual void OnLeave() { }

		public virtual void OnUpdate(float elapseSeconds, float realElapseSeconds) { }

		public void OnDraw()
		{
			m_Items.Clear();
			OnDrawScrollableWindow();
		}

		protected abstract void OnDrawScrollableWindow();

		protected void DrawItem(string title, string content)
		{
			m_Items.Add(title + content);
		}
	}
}
