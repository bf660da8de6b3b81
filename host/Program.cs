// The host: plays Unity's part for the game's scripts. It holds the build's scene list (Scenes.cs), starts the engine
// stand-in on scene "Loading" (or on the scene named by the first argument: `-- Test`), runs the frames and reads typed
// commands, one a line, from standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		Console.OutputEncoding = Encoding.UTF8;
		Scenes.Register();
		EngineHost.LoadScene(args.Length > 0 ? args[0] : "Loading");
		StartUp(args.Length > 0 ? args[0] : "Main");
		string line;
		while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
				continue;
			Console.WriteLine("> " + line);
			try
			{
				Run(line);
			}
			catch (Exception ex)
			{
				Console.WriteLine("[host] " + ex.Message);
			}
		}
		if (!EngineHost.QuitRequested)
			EngineHost.Quit();
	}

	// Frames until the scene is loaded and its start-up has run (the loading bar, the welcome back).
	static void StartUp(string scene)
	{
		for (int i = 0; i < 3000 && EngineHost.CurrentScene != scene; i++)
			EngineHost.Step();
		EngineHost.Run(3f);
		Console.WriteLine("[host] scene " + EngineHost.CurrentScene + " ready");
	}

	static void Run(string line)
	{
		string[] words = line.Split(new[] { ' ' }, 2);
		string rest = words.Length > 1 ? words[1].Trim() : "";
		switch (words[0])
		{
			case "click":
				Click(rest);
				break;
			case "key":
				EngineHost.QueueKeyDown((KeyCode)Enum.Parse(typeof(KeyCode), rest, true));
				EngineHost.Step();
				break;
			case "tap":
				// The open popups, pages and tutorial prompts lie over the board: their UI takes the touch.
				string cover = Cover();
				if (cover != null)
				{
					Console.WriteLine("[host] the board is covered by " + cover);
					break;
				}
				EngineHost.QueueTap(Find(rest));
				EngineHost.Step();
				EngineHost.Step();
				break;
			case "trigger":
				{
					int cut = rest.LastIndexOf(' ');
					EngineHost.Trigger(Find(rest.Substring(0, cut)), Find(rest.Substring(cut + 1)));
					EngineHost.Step();
					break;
				}
			case "wait":
				EngineHost.Run(float.Parse(rest, CultureInfo.InvariantCulture));
				break;
			case "show":
				Show();
				break;
			case "quit":
				EngineHost.Quit();
				break;
			default:
				Console.WriteLine("[host] unknown command: " + words[0]);
				break;
		}
	}

	// The object at that path, or the first active one whose path ends so (the oldest coin of a kind, the first day);
	// "PATH[N]" the N-th of them (the N-th day).
	static GameObject Find(string path)
	{
		Match nth = Regex.Match(path, @"^(.+)\[(\d+)\]$");
		int skip = nth.Success ? int.Parse(nth.Groups[2].Value) - 1 : 0;
		path = nth.Success ? nth.Groups[1].Value : path;
		GameObject go = skip == 0 ? EngineHost.FindPath(path) : null;
		if (go == null || !go.activeInHierarchy)
			go = EngineHost.AllSceneObjects().Where(o => o.activeInHierarchy && ("/" + PathOf(o.transform, null)).EndsWith("/" + path)).Skip(skip).FirstOrDefault() ?? go;
		if (go == null)
			throw new ArgumentException("no object " + path);
		return go;
	}

	// As NGUI's UICamera does for a finger on a widget: the "OnClick" message to the object's behaviours
	// (UIButton runs its onClick delegates, UIEventListener its onClick).
	static void Click(string path)
	{
		if (EngineHost.FindPath(path) == null && (ClickDebugger(path) || ClickGUI(path)))
			return;
		GameObject go = Find(path);
		if (!go.activeInHierarchy)
		{
			Console.WriteLine("[host] " + path + " is not shown");
			return;
		}
		go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		EngineHost.Step();
	}

	// An IMGUI button that a behaviour's OnGUI draws (TestPlatform's): "click OBJECT/BUTTON TEXT" runs the object's OnGUI
	// with that button pressed.
	static bool ClickGUI(string path)
	{
		int cut = path.LastIndexOf('/');
		GameObject go = cut > 0 ? EngineHost.FindPath(path.Substring(0, cut)) : null;
		if (go == null || !go.GetComponents<MonoBehaviour>().Any(b => b.GetType().GetMethod("OnGUI", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null))
			return false;
		GUILayout.PressNext(path.Substring(cut + 1));
		go.SendMessage("OnGUI");
		RefuseUnpressed("no button " + path);
		EngineHost.Step();
		return true;
	}

	// A queued IMGUI press that no drawn button took: dropped, and the command refused.
	static void RefuseUnpressed(string message)
	{
		if (!GUILayout.PressPending)
			return;
		GUILayout.PressNext(null);
		throw new ArgumentException(message);
	}

	static string Cover()
	{
		if (GUIPopup.PopupStack.Count > 0)
			return GUIPopup.PopupStack.Peek().name;
		if (GUIPage.CurrentPage != null && !(GUIPage.CurrentPage is MainPage))
			return GUIPage.CurrentPage.name;
		return TutorialManager.Instance.IsTutorialShowing ? "a tutorial prompt" : null;
	}

	// The debugger's windows (DebuggerComponent, drawn with IMGUI): "click Debugger/<window path>" opens a window and
	// prints its items; "click Debugger/<window path>/<row>" presses the button of that row.
	static bool ClickDebugger(string path)
	{
		DebuggerComponent debugger = UnityEngine.Object.FindObjectOfType<DebuggerComponent>();
		if (debugger == null || !path.StartsWith(debugger.name + "/"))
			return false;
		string window = path.Substring(debugger.name.Length + 1);
		if (debugger.GetDebuggerWindow(window) == null)
		{
			int cut = window.LastIndexOf('/');
			GUILayout.PressNext(window.Substring(cut + 1));
			window = window.Substring(0, cut);
		}
		if (!debugger.DrawDebuggerWindow(window))
			throw new ArgumentException("no debugger window " + window);
		RefuseUnpressed("no row " + path);
		if (debugger.GetDebuggerWindow(window) is DebuggerComponent.ScrollableDebuggerWindowBase drawn)
			foreach (string item in drawn.DrawnItems)
				Console.WriteLine("[debugger] " + item);
		EngineHost.Step();
		return true;
	}

	// The screen stand-in: the open page and popups (GUIManager's, and the Doodle windows) and the text of their active labels.
	static void Show()
	{
		Console.WriteLine("[screen] page: " + (GUIPage.CurrentPage != null ? GUIPage.CurrentPage.name : "none"));
		var shown = new List<MonoBehaviour>();
		if (GUIPage.CurrentPage != null)
			shown.Add(GUIPage.CurrentPage);
		shown.AddRange(GUIPopup.PopupStack.Reverse().Where(p => p != null));
		shown.AddRange(UnityEngine.Object.FindObjectsOfType<Doodle.UIWindowBase>());
		if (TutorialManager.Instance != null)
			shown.AddRange(TutorialManager.Instance.GetComponentsInChildren<TutorialPrompt>());
		foreach (MonoBehaviour window in shown.Distinct())
		{
			Console.WriteLine("[screen] " + (window is GUIPage ? "page " : window is TutorialPrompt ? "tutorial " : "popup ") + window.name);
			foreach (UILabel label in window.GetComponentsInChildren<UILabel>())
			{
				if (!string.IsNullOrEmpty(label.text))
					Console.WriteLine("[screen]   " + PathOf(label.transform, window.transform) + ": " + label.text.Replace("\n", " | "));
			}
		}
	}

	static string PathOf(Transform t, Transform top)
	{
		string path = t.name;
		for (Transform p = t.parent; p != null && t != top && p != top; p = p.parent)
			path = p.name + "/" + path;
		return path;
	}
}
