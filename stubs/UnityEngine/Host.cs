// Stand-in for the game engine's player loop and its static services (time, input, screen,
// application, log). Host is not engine API: it is the side the host program and tests drive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Host
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static List<(MonoBehaviour owner, IEnumerator routine)> nextFrame = new List<(MonoBehaviour, IEnumerator)>();
		static List<(MonoBehaviour owner, IEnumerator routine)> endOfFrame = new List<(MonoBehaviour, IEnumerator)>();
		internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		static string pendingLevel;

		/// <summary>Scene builders by name, matched ignoring case; the order gives the level index.</summary>
		public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>(StringComparer.OrdinalIgnoreCase);
		public static float step = 1 / 30f;
		public static bool online = true, quit, mouseButton;
		public static Vector3 mousePosition;

		/// <summary>Empties the scene and starts over with the PlayerPrefs kept in prefsFile.</summary>
		public static void Reset(string prefsFile)
		{
			foreach (GameObject g in objects.ToList()) g.DestroyNow();
			nextFrame.Clear(); endOfFrame.Clear(); keysDown.Clear();
			pendingLevel = null; online = true; quit = false; mouseButton = false;
			Time.timeScale = 1; Time.time = Time.timeSinceLevelLoad = 0;
			Application.loadedLevelName = "";
			PlayerPrefs.Open(prefsFile);
		}

		public static IEnumerable<GameObject> SceneObjects() { return objects.Where(g => !g.asset && !g.destroyed).ToList(); }

		/// <summary>Turns a built object into an asset that no find, frame or scene unload sees.</summary>
		public static GameObject MakePrefab(GameObject go)
		{
			go.asset = true;
			objects.Remove(go);
			foreach (Transform child in go.transform) MakePrefab(child.gameObject);
			return go;
		}

		public static void PressKey(KeyCode key) { keysDown.Add(key); }

		/// <summary>One frame: Awake/OnEnable and Start of new scripts, Update, coroutines, then the
		/// end of frame with any level load.</summary>
		public static void Frame()
		{
			Time.deltaTime = step * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.timeSinceLevelLoad += Time.deltaTime;
			List<MonoBehaviour> scripts = SceneObjects().Where(g => g.active).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
			foreach (MonoBehaviour b in scripts.Where(s => !s.awoken))
			{
				b.awoken = true;
				b.Call("Awake");
				if (b.enabledSelf && !b.destroyed) b.Call("OnEnable");
			}
			foreach (MonoBehaviour b in scripts.Where(s => !s.started && s.enabledSelf && !s.destroyed))
			{
				b.started = true;
				b.Call("Start");
			}
			foreach (MonoBehaviour b in scripts)
				if (b.started && b.enabledSelf && !b.destroyed && b.gameObject.active) b.Call("Update");
			Resume(ref nextFrame);
			Resume(ref endOfFrame);
			keysDown.Clear();
			if (pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				LoadNow(level);
			}
		}

		/// <summary>Runs frames for the given seconds of unscaled frame time.</summary>
		public static void Run(float seconds)
		{
			for (float t = 0; t < seconds; t += step) Frame();
		}

		static void Resume(ref List<(MonoBehaviour owner, IEnumerator routine)> list)
		{
			var due = list;
			list = new List<(MonoBehaviour, IEnumerator)>();
			foreach (var c in due) if (c.owner) Step(c.owner, c.routine);
		}

		internal static void Step(MonoBehaviour owner, IEnumerator routine)
		{
			if (!routine.MoveNext()) return;
			(routine.Current is WaitForEndOfFrame ? endOfFrame : nextFrame).Add((owner, routine));
		}

		internal static void RequestLoad(string level) { pendingLevel = level; }

		/// <summary>Unloads the scene and builds the named one; an unknown name is reported and the
		/// current scene stays.</summary>
		public static bool LoadNow(string level)
		{
			string name = scenes.Keys.FirstOrDefault(k => string.Equals(k, level, StringComparison.OrdinalIgnoreCase));
			if (name == null)
			{
				Debug.LogError("Scene '" + level + "' is not in the host's scene table; staying in " + Application.loadedLevelName);
				return false;
			}
			foreach (GameObject g in SceneObjects()) g.DestroyNow();
			nextFrame.Clear(); endOfFrame.Clear();
			Application.loadedLevelName = name;
			Time.timeSinceLevelLoad = 0;
			scenes[name]();
			return true;
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
		public static float timeScale = 1;
	}

	public static class Input
	{
		public static bool GetKeyDown(KeyCode key) { return Host.keysDown.Contains(key); }
		public static bool GetMouseButton(int button) { return button == 0 && Host.mouseButton; }
		public static Vector3 mousePosition { get { return Host.mousePosition; } }
	}

	public static class Screen
	{
		public static int width = 800, height = 480;
	}

	public static class Application
	{
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static NetworkReachability internetReachability
		{
			get { return Host.online ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
		}
		public static string loadedLevelName { get; internal set; }
		public static int loadedLevel { get { return Host.scenes.Keys.ToList().IndexOf(loadedLevelName); } }
		public static void LoadLevel(string name) { Host.RequestLoad(name); }
		public static void LoadLevel(int index) { Host.RequestLoad(Host.scenes.Keys.ElementAt(index)); }
		public static void Quit() { Host.quit = true; Debug.Log("Application.Quit"); }
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.Error.WriteLine("error: " + message); }
	}

	public static class SystemInfo
	{
		/// <summary>Stable per machine: a hash of the machine's name.</summary>
		public static readonly string deviceUniqueIdentifier = Convert.ToHexString(
			System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant();
	}

	public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }
	public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }
	public enum KeyCode { Escape }
}
