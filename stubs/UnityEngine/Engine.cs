// Stand-in of the game engine's runtime (frame loop, time, input, screen, quality, prefs, scenes,
// resources, log), written for this project. `Engine` is the driver that plays the engine's part
// for the example and the tests: it registers scenes and prefabs, feeds input and runs frames.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Engine
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<(Object obj, float at)> doomed = new List<(Object, float)>();
		static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
		internal static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();
		internal static readonly Dictionary<int, float> streamProgress = new Dictionary<int, float>();
		static int pendingLevel = -1;
		static float fixedClock;
		internal static bool Deferring;
		public static bool Quitted { get; internal set; }
		public static int Frame { get; private set; }
		public static readonly List<string> Log = new List<string>();
		public static bool Echo;

		public static IEnumerable<GameObject> Objects { get { return objects.Where(o => !o.destroyed); } }
		internal static void Register(GameObject go) { objects.Add(go); }
		internal static void Unregister(GameObject go) { objects.Remove(go); }
		internal static void ScheduleDestroy(Object o, float t) { doomed.Add((o, Time.time + t)); }

		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
		internal static Type FindType(string name)
		{
			if (!types.TryGetValue(name, out Type found))
			{
				found = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch { return new Type[0]; } })
					.FirstOrDefault(t => (t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t));
				types[name] = found;
			}
			return found;
		}

		/// <summary>Empties the world: objects, scenes, prefabs, prefs, input, time, screen and quality.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToList()) go.DestroyNow();
			objects.Clear(); doomed.Clear(); scenes.Clear(); prefabs.Clear(); streamProgress.Clear(); Log.Clear();
			pendingLevel = -1; fixedClock = 0; Frame = 0; Quitted = false; Deferring = false;
			Time.Reset(); Input.Reset(); PlayerPrefs.DeleteAll(); Screen.Reset(); QualitySettings.Reset(); Physics.Reset();
			Application.loadedLevel = -1; Application.platform = RuntimePlatform.WindowsPlayer;
		}

		public static void RegisterScene(string name, Action build) { scenes.Add((name, build)); }
		public static void RegisterPrefab(string path, Object prefab) { prefabs[path] = prefab; }
		public static void SetStreamProgress(int level, float progress) { streamProgress[level] = progress; }
		internal static int SceneIndex(string name) { return scenes.FindIndex(s => s.name == name); }
		internal static string SceneName(int index) { return index >= 0 && index < scenes.Count ? scenes[index].name : ""; }
		internal static void RequestLevel(int index)
		{
			if (index < 0 || index >= scenes.Count) { Debug.LogError("Level " + index + " couldn't be loaded"); return; }
			pendingLevel = index;
		}

		static void Deferred(Action build)
		{
			bool was = Deferring;
			Deferring = true;
			try { build(); }
			finally { Deferring = was; }
		}
		/// <summary>Builds objects as a scene load does: fields are set before any Awake runs.</summary>
		public static void Build(Action build)
		{
			bool nested = Deferring;
			int before = objects.Count;
			Deferred(build);
			if (!nested)
				foreach (GameObject go in objects.Skip(before).ToList()) if (!go.destroyed) go.AwakeTree();
		}
		/// <summary>Makes a prefab (an asset): built like a scene object, then taken out of the world, never awoken; Instantiate clones it.</summary>
		public static GameObject Prefab(Func<GameObject> build)
		{
			GameObject go = null;
			Deferred(() => go = build());
			foreach (Transform t in go.transform.AllInTree()) objects.Remove(t.gameObject);
			return go;
		}
		/// <summary>Loads a scene at once (as the engine does at start).</summary>
		public static void LoadNow(int index)
		{
			foreach (GameObject go in objects.Where(g => g.transform.parent == null).ToList()) go.DestroyNow();
			Application.loadedLevel = index;
			Build(scenes[index].build);
		}
		public static void LoadNow(string name) { LoadNow(SceneIndex(name)); }

		static IEnumerable<MonoBehaviour> Behaviours()
		{
			return objects.ToList().Where(g => !g.destroyed && g.activeInHierarchy).SelectMany(g => g.components.ToList()).OfType<MonoBehaviour>();
		}
		static void Each(string message, Func<MonoBehaviour, bool> when)
		{
			foreach (MonoBehaviour mb in Behaviours())
				if (mb && mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy && when(mb)) mb.Call(message, null);
		}

		/// <summary>Runs one frame of the given real length in seconds.</summary>
		public static void Step(float dt)
		{
			if (Quitted) return;
			Frame++;
			Time.realtimeSinceStartup += dt;
			float scaled = dt * Time.timeScale;
			foreach (MonoBehaviour mb in Behaviours().Where(m => m.awoken && !m.started && m.enabled).ToList())
			{
				if (!mb) continue;
				mb.started = true;
				mb.Call("Start", null);
			}
			fixedClock += scaled;
			while (Time.timeScale > 0 && fixedClock >= Time.fixedDeltaTime)
			{
				fixedClock -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				Time.time = (float)(Time.clock + Time.Exact(Time.fixedDeltaTime));
				Each("FixedUpdate", mb => mb.started);
				RunCoroutines(true);
				Physics.Step(Time.fixedDeltaTime);
				Time.fixedTime += Time.fixedDeltaTime;
			}
			Time.time = (float)(Time.clock += Time.Exact(scaled));
			Time.deltaTime = scaled;
			Each("Update", mb => mb.started);
			RunCoroutines(false);
			AudioSource.Advance(dt);
			Animation.Advance(scaled);
			Each("LateUpdate", mb => mb.started);
			Each("OnGUI", mb => mb.started);
			foreach (var d in doomed.Where(d => d.at <= Time.time).ToList()) { doomed.Remove(d); Object.DestroyImmediate(d.obj); }
			Input.EndFrame();
			if (pendingLevel >= 0) { int level = pendingLevel; pendingLevel = -1; LoadNow(level); }
		}
		static void RunCoroutines(bool fixedStep)
		{
			foreach (MonoBehaviour mb in Behaviours().ToList())
			{
				foreach (Coroutine co in mb.coroutines.ToList())
					if (!co.done && mb && mb.gameObject.activeInHierarchy && co.Ready(fixedStep)) co.Step();
				mb.coroutines.RemoveAll(c => c.done);
			}
		}
		public static void Run(float seconds, float dt = 0.02f) { for (float t = 0; t < seconds - 1e-5f && !Quitted; t += dt) Step(dt); }
		public static void Frames(int count, float dt = 0.02f) { for (int i = 0; i < count && !Quitted; i++) Step(dt); }
	}

	public static class Time
	{
		public static float time, deltaTime, fixedTime, realtimeSinceStartup;
		public static float timeScale = 1f, fixedDeltaTime = 0.02f;
		// The clock is summed in double precision from each step as written (0.02f as 0.02), so
		// that whole steps add up exactly.
		internal static double clock;
		internal static double Exact(float seconds) { return (double)(decimal)seconds; }
		internal static void Reset() { clock = 0; time = deltaTime = fixedTime = realtimeSinceStartup = 0; timeScale = 1; fixedDeltaTime = 0.02f; }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch
	{
		public int fingerId;
		public Vector2 position, deltaPosition;
		public TouchPhase phase;
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		public static Vector3 mousePosition;
		public static Touch[] touches = new Touch[0];
		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch(int index) { return touches[index]; }

		// Driver side.
		public static void Press(KeyCode key) { if (held.Add(key)) down.Add(key); }
		public static void Release(KeyCode key) { if (held.Remove(key)) up.Add(key); }
		public static void SetAxis(string axis, float value) { axes[axis] = value; }
		public static void SetTouches(params Touch[] current) { touches = current; }
		internal static void EndFrame() { down.Clear(); up.Clear(); axes.Remove("Mouse ScrollWheel"); }
		internal static void Reset() { held.Clear(); down.Clear(); up.Clear(); axes.Clear(); mousePosition = Vector3.zero; touches = new Touch[0]; }

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool anyKeyDown { get { return down.Count > 0; } }
		/// <summary>
		/// Only Jump and Fire1 map to keys. Any other name gives false here, unlike Unity, which
		/// throws for a button that is not set up.
		/// </summary>
		public static bool GetButton(string button) { return button == "Jump" ? GetKey(KeyCode.Space) : button == "Fire1" && GetKey(KeyCode.Mouse0); }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		/// <summary>
		/// An axis that was never set gives 0 here, unlike Unity, which throws for an axis that is
		/// not set up.
		/// </summary>
		public static float GetAxis(string axis) { return axes.TryGetValue(axis, out float v) ? v : 0f; }
	}

	public enum KeyCode
	{
		Tab = 9, Escape = 27, Space = 32,
		A = 97, D = 100, E, F, P = 112, Q, R, S, T, W = 119, Y = 121,
		World0 = 160, World1, World2, World3, World4, World5, World6, World7, World8, World9, World10, World11, World12,
		World13, World14, World15, World16, World17, World18, World19, World20, World21, World22,
		World_13 = World13,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		Mouse0 = 323, Mouse1, Mouse2,
	}


	public static class Screen
	{
		public static int width = 800, height = 600;
		public static bool fullScreen, showCursor = true, lockCursor;
		public static Resolution[] resolutions = new Resolution[0];
		/// <summary>
		/// The new size applies at once here, unlike Unity, which switches resolution when the
		/// current frame ends.
		/// </summary>
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
		internal static void Reset()
		{
			width = 800; height = 600; fullScreen = false; showCursor = true; lockCursor = false;
			resolutions = new[] { (640, 480), (720, 576), (800, 600), (1024, 768), (1280, 720), (1920, 1080) }
				.Select(r => new Resolution { width = r.Item1, height = r.Item2 }).ToArray();
		}
		static Screen() { Reset(); }
	}

	public static class QualitySettings
	{
		public static readonly string[] names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		static int level = 3;
		public static int antiAliasing;
		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int index) { SetQualityLevel(index, true); }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = Mathf.Clamp(index, 0, names.Length - 1); }
		public static QualityLevel currentLevel { get { return (QualityLevel)level; } set { level = (int)value; } }
		internal static void Reset() { level = 3; antiAliasing = 0; }
	}
	public enum QualityLevel { Fast = 1, Good = 3, Beautiful }

	public static class PlayerPrefs
	{
		/// <summary>
		/// Values live only in memory and are cleared by Engine.Reset, unlike Unity, which saves
		/// them to persistent storage.
		/// </summary>
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		static T Get<T>(string key, T fallback) { return values.TryGetValue(key, out object v) && v is T t ? t : fallback; }
		public static int GetInt(string key) { return Get(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static float GetFloat(string key) { return Get(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
		public static string GetString(string key) { return Get(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetFloat(string key, float value) { values[key] = value; }
		public static void SetString(string key, string value) { values[key] = value; }
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteKey(string key) { values.Remove(key); }
		public static void DeleteAll() { values.Clear(); }
	}

	public enum RuntimePlatform { WindowsPlayer = 2, Android = 11 }

	public static class Application
	{
		public static int loadedLevel { get; internal set; } = -1;
		public static string loadedLevelName { get { return Engine.SceneName(loadedLevel); } }
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsPlayer;
		public static string absoluteURL { get { return ""; } }
		public static void LoadLevel(int index) { Engine.RequestLevel(index); }
		public static void LoadLevel(string name) { Engine.RequestLevel(Engine.SceneIndex(name)); }
		public static float GetStreamProgressForLevel(int level) { return Engine.streamProgress.TryGetValue(level, out float p) ? p : 1f; }
		public static void Quit() { Engine.Quitted = true; Debug.Log("Application.Quit"); }
		/// <summary>
		/// Only logs the script here, unlike Unity, which runs it in the hosting browser page.
		/// </summary>
		public static void ExternalEval(string script) { Debug.Log("ExternalEval: " + script); }
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
	}

	public static class Resources
	{
		public static Object Load(string path) { return Engine.prefabs.TryGetValue(path, out Object o) ? o : null; }
		public static Object Load(string path, Type type) { Object o = Load(path); return o != null && type.IsInstanceOfType(o) ? o : null; }
	}

	public static class Debug
	{
		static void Write(string text) { Engine.Log.Add(text); if (Engine.Echo) Console.WriteLine(text); }
		public static void Log(object message) { Write(message == null ? "Null" : message.ToString()); }
		public static void LogError(object message) { Write("Error: " + message); }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}
}
