// Stand-in for the engine's frame loop and its static services (Time, Input, Screen,
// Application, PlayerPrefs, Resources, Debug). Engine is the loop itself: the start registers
// scenes and templates with it and runs it frame by frame; nothing of the real engine is rebuilt.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>The length of one frame in game time, at a time scale of 1.</summary>
		public const float Step = 0.02f;

		/// <summary>Scene builders by the names Application.LoadLevel is given.</summary>
		public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
		/// <summary>What Resources.Load returns, by name.</summary>
		public static readonly Dictionary<string, Object> Assets = new Dictionary<string, Object>();
		/// <summary>What the last frame's OnGUI drew, one entry a label, button, text area or texture.</summary>
		public static readonly List<string> Drawn = new List<string>();
		/// <summary>Exceptions the scripts threw; each was logged and the frame went on, as in the engine.</summary>
		public static readonly List<Exception> Errors = new List<Exception>();
		public static bool Quit;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> doomed = new List<Object>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Timer> invokes = new List<Timer>();
		internal static readonly List<Action> later = new List<Action>();
		internal static readonly HashSet<string> held = new HashSet<string>();
		internal static readonly Dictionary<string, int> downAt = new Dictionary<string, int>(), upAt = new Dictionary<string, int>();
		internal static readonly Dictionary<string, string> prefs = new Dictionary<string, string>();
		internal static int frame;
		internal static string pendingScene, pendingClick, click;

		internal class Timer
		{
			public MonoBehaviour owner;
			public string method;
			public float due;
		}

		/// <summary>A prefab or resource: never live, so it gets no Awake, Start or Update, and it
		/// outlives scene loads. Its clones are live.</summary>
		public static GameObject Template(string name, params Type[] types)
		{
			GameObject g = new GameObject(name);
			g.template = true;
			foreach (Type t in types)
				g.AddComponent(t);
			return g;
		}

		/// <summary>A key held from the next frame on; names as the scripts use them.</summary>
		public static void Hold(string key)
		{
			held.Add(key.ToLower());
			downAt[key.ToLower()] = frame + 1;
		}

		public static void Release(string key)
		{
			held.Remove(key.ToLower());
			upAt[key.ToLower()] = frame + 1;
		}

		/// <summary>The button with this text is clicked on the next frame.</summary>
		public static void Click(string text) { pendingClick = text; }

		/// <summary>Empties the scene, the templates, time, input and the saved prefs.</summary>
		public static void Reset()
		{
			foreach (GameObject g in objects.ToArray())
				Kill(g);
			Scenes.Clear(); Assets.Clear(); Drawn.Clear(); Errors.Clear();
			doomed.Clear(); coroutines.Clear(); invokes.Clear(); later.Clear();
			held.Clear(); downAt.Clear(); upAt.Clear(); prefs.Clear();
			Physics.touching.Clear();
			frame = 0;
			Time.time = 0;
			Time.timeScale = 1;
			AudioListener.pause = false;
			GUI.skin = null;
			Quit = false;
			pendingScene = pendingClick = null;
		}

		/// <summary>One frame: Starts, physics, Update, coroutines and timers, LateUpdate, OnGUI,
		/// then the frame's Destroys and a scene load.</summary>
		public static void Frame()
		{
			frame++;
			Time.deltaTime = Step * Time.timeScale;
			Time.time += Time.deltaTime;
			Action[] answers = later.ToArray();
			later.Clear();
			foreach (Action a in answers)
				Guard(a);

			List<MonoBehaviour> fresh;
			while ((fresh = Running().Where(b => !b.started).ToList()).Count > 0)
				foreach (MonoBehaviour b in fresh) {
					b.started = true;
					Call(b, "Start", null);
				}

			if (Time.timeScale != 0) {
				CallAll("FixedUpdate");
				Physics.Simulate();
			}
			CallAll("Update");
			foreach (Coroutine c in coroutines.ToArray())
				if (!c.done && !c.owner)
					c.done = true;
				else if (!c.done && (c.waitFor == null || c.waitFor.done) && Time.time >= c.wakeTime - 1e-4f && frame >= c.wakeFrame)
					Resume(c);
			coroutines.RemoveAll(c => c.done);
			foreach (Timer t in invokes.Where(t => t.due <= Time.time + 1e-4f).OrderBy(t => t.due).ToArray()) {
				invokes.Remove(t);
				if (t.owner)
					Call(t.owner, t.method, null);
			}
			CallAll("LateUpdate");

			click = pendingClick;
			pendingClick = null;
			Drawn.Clear();
			CallAll("OnGUI");
			click = null;

			foreach (Object o in doomed.ToArray())
				Kill(o);
			doomed.Clear();
			if (pendingScene != null) {
				string scene = pendingScene;
				pendingScene = null;
				foreach (GameObject g in objects.Where(g => g.live && g.transform.parent == null && g.hideFlags != HideFlags.DontSave).ToArray())
					Kill(g);
				if (Scenes.ContainsKey(scene))
					Scenes[scene]();
				else
					Debug.LogError("Scene " + scene + " is not registered");
			}
		}

		internal static IEnumerable<GameObject> Live()
		{
			return objects.Where(g => g.live && g.activeInHierarchy).ToArray();
		}

		static IEnumerable<MonoBehaviour> Running()
		{
			return Live().SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToArray();
		}

		static void CallAll(string method)
		{
			foreach (MonoBehaviour b in Running().Where(b => b.started).ToArray())
				if (b.enabled && b.gameObject.activeInHierarchy)
					Call(b, method, null);
		}

		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		static MethodInfo Find(Type type, string name)
		{
			MethodInfo m;
			if (!methods.TryGetValue((type, name), out m)) {
				for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
				methods[(type, name)] = m;
			}
			return m;
		}

		/// <summary>Calls a script's method by name, with the argument if it takes one; false when it
		/// has none.</summary>
		internal static bool Call(MonoBehaviour b, string name, object arg)
		{
			MethodInfo m = Find(b.GetType(), name);
			if (m == null)
				return false;
			object[] args = m.GetParameters().Length == 1 ? new object[] { arg } : null;
			Guard(() => m.Invoke(b, args));
			return true;
		}

		/// <summary>Calls the method on each script of the object; returns how many had it.</summary>
		internal static int Send(GameObject g, string name, object arg)
		{
			return g.components.OfType<MonoBehaviour>().ToArray().Count(b => Call(b, name, arg));
		}

		static void Guard(Action a)
		{
			try {
				a();
			}
			catch (Exception e) {
				if (e is TargetInvocationException && e.InnerException != null)
					e = e.InnerException;
				Errors.Add(e);
				Debug.LogError(e);
			}
		}

		internal static void Later(Action a) { later.Add(a); }

		/// <summary>Runs Awake on each script of a live object that is active and not yet awake.</summary>
		internal static void Wake(GameObject root)
		{
			if (!root.live || !root.activeInHierarchy)
				return;
			foreach (GameObject g in root.Tree().Where(g => g.activeInHierarchy).ToArray())
				foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToArray())
					if (!b.awoken) {
						b.awoken = true;
						Call(b, "Awake", null);
					}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine { routine = routine, owner = owner };
			coroutines.Add(c);
			Resume(c);
			return c;
		}

		/// <summary>Runs a coroutine to its next yield and reads what it waits for.</summary>
		static void Resume(Coroutine c)
		{
			bool more = false;
			Guard(() => more = c.routine.MoveNext());
			if (!more) {
				c.done = true;
				return;
			}
			object y = c.routine.Current;
			c.waitFor = y as Coroutine;
			c.wakeTime = y is WaitForSeconds ? Time.time + ((WaitForSeconds)y).seconds : 0;
			c.wakeFrame = y is WaitForSeconds || y is Coroutine ? 0 : frame + 1;
		}

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			Component part = original as Component;
			GameObject source = part != null ? part.gameObject : (GameObject)original;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject root = Copy(source, map);
			root.name = source.name + "(Clone)";
			root.transform.localPosition = position ?? source.transform.position;
			root.transform.localRotation = rotation ?? source.transform.rotation;
			foreach (KeyValuePair<Object, Object> p in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToArray())
				foreach (FieldInfo f in p.Key.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public).Where(f => !f.IsInitOnly))
					f.SetValue(p.Value, Remap(f.GetValue(p.Key), map));
			Wake(root);
			return part != null ? map[part] : root;
		}

		static GameObject Copy(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject g = new GameObject(source.name);
			g.tag = source.tag;
			g.layer = source.layer;
			g.self = source.self;
			map[source] = g;
			map[source.transform] = g.transform;
			g.transform.localPosition = source.transform.localPosition;
			g.transform.localRotation = source.transform.localRotation;
			g.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components.Where(c => !(c is Transform))) {
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				g.Attach(copy);
				map[c] = copy;
			}
			foreach (Transform child in source.transform.children)
				Copy(child.gameObject, map).transform.SetParent(g.transform);
			return g;
		}

		/// <summary>A reference into the original's hierarchy points into the clone's.</summary>
		static object Remap(object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			if (!ReferenceEquals(o, null) && map.ContainsKey(o))
				return map[o];
			System.Array a = value as System.Array;
			if (a != null && typeof(Object).IsAssignableFrom(a.GetType().GetElementType())) {
				System.Array copy = System.Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
					copy.SetValue(Remap(a.GetValue(i), map), i);
				return copy;
			}
			return value;
		}

		static void Kill(Object o)
		{
			GameObject g = o as GameObject;
			if (g != null) {
				foreach (GameObject part in g.Tree().ToArray()) {
					part.destroyed = true;
					foreach (Component c in part.components)
						c.destroyed = true;
					objects.Remove(part);
				}
				g.transform.SetParent(null);
			}
			else if (o is Component) {
				o.destroyed = true;
				((Component)o).gameObject.components.Remove((Component)o);
			}
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float timeScale { get; set; } = 1;
	}

	public enum KeyCode { Escape }

	/// <summary>Keys come from Engine.Hold and Engine.Release; there is no mouse.</summary>
	public static class Input
	{
		public static bool GetKey(string name) { return Engine.held.Contains(name); }
		public static bool GetKeyDown(string name) { return Engine.held.Contains(name) && Engine.downAt[name] == Engine.frame; }
		public static bool GetKeyUp(string name) { int f; return Engine.upAt.TryGetValue(name, out f) && f == Engine.frame; }
		public static bool GetKeyDown(KeyCode key) { return GetKeyDown(key.ToString().ToLower()); }
		public static float GetAxis(string axisName) { return 0; }
	}

	public static class Screen
	{
		public static int width { get { return 1024; } }
		public static int height { get { return 768; } }
	}

	public enum RuntimePlatform { OSXWebPlayer, WindowsWebPlayer, LinuxPlayer }

	public static partial class Application
	{
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

		/// <summary>At the end of the frame the scene's objects go and the named scene is built.</summary>
		public static void LoadLevel(string name) { Engine.pendingScene = name; }
		public static void Quit() { Engine.Quit = true; }
	}

	/// <summary>Kept in memory for the run.</summary>
	public static class PlayerPrefs
	{
		public static int GetInt(string key) { string v; return Engine.prefs.TryGetValue(key, out v) ? int.Parse(v) : 0; }
		public static void SetInt(string key, int value) { Engine.prefs[key] = value.ToString(); }
		public static string GetString(string key) { string v; return Engine.prefs.TryGetValue(key, out v) ? v : ""; }
		public static void SetString(string key, string value) { Engine.prefs[key] = value; }
	}

	public static class Resources
	{
		public static Object Load(string path) { Object o; return Engine.Assets.TryGetValue(path, out o) ? o : null; }
	}

	/// <summary>Logs go to standard error; lines are drawn only in an editor, so not here.</summary>
	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}
}
