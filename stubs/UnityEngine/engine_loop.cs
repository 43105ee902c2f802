// Stand-in for the Unity engine loop (the stand-in's own class, not Unity API): loads scenes from
// layout files, runs frames and sends the script messages by reflection. Also stands in for
// UnityEngine.SceneManagement and Resources, which build objects from the same layout files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine {
	public static class engine_loop {
		internal static List<GameObject> objects_ = new List<GameObject>();
		internal static bool prefab_mode_;
		static List<MonoBehaviour> behaviours_ = new List<MonoBehaviour>();
		static List<MonoBehaviour> held_ = new List<MonoBehaviour>();
		static int hold_;
		static List<Tuple<MonoBehaviour, string, float>> invokes_ = new List<Tuple<MonoBehaviour, string, float>>();
		static Dictionary<string, GameObject> prefabs_ = new Dictionary<string, GameObject>();
		static string[] scenes_ = new string[0];
		static int pending_scene_ = -1;
		static bool paused_;
		public static event Action on_reset;

		/// <summary>Scene files in build order; scene 0 loads at the first frame.</summary>
		public static void start(params string[] scene_files) {
			scenes_ = scene_files;
			pending_scene_ = 0;
		}

		public static IEnumerable<GameObject> all_objects() { return objects_.ToArray(); }

		public static void frame(float dt) {
			if (paused_) return;
			if (pending_scene_ >= 0) load_scene_();
			Time.deltaTime = dt;
			Time.time += dt;
			prune_();
			MonoBehaviour[] list = behaviours_.ToArray();
			foreach (MonoBehaviour b in list)
				if (live_(b) && !b.started_) { b.started_ = true; call_(b, "Start"); }
			foreach (MonoBehaviour b in list) if (live_(b) && b.started_) call_(b, "Update");
			foreach (var inv in invokes_.ToArray()) {
				if (inv.Item3 > Time.time) continue;
				invokes_.Remove(inv);
				if (inv.Item1) call_(inv.Item1, inv.Item2);
			}
			foreach (MonoBehaviour b in list) if (live_(b) && b.started_) call_(b, "LateUpdate");
			// Sent once a frame here, while Unity may call OnGUI several times a frame, once for
			// each GUI event such as layout and repaint.
			foreach (MonoBehaviour b in list) if (live_(b) && b.started_) call_(b, "OnGUI");
		}

		public static void pause(bool pause_) {
			paused_ = pause_;
			foreach (MonoBehaviour b in behaviours_.ToArray()) if (b) call_(b, "OnApplicationPause", pause_);
		}

		public static void quit() {
			foreach (MonoBehaviour b in behaviours_.ToArray()) if (b) call_(b, "OnApplicationQuit");
		}

		/// <summary>Forgets every object, timer, scene and stand-in state (for tests).</summary>
		public static void reset() {
			foreach (GameObject go in objects_.ToArray()) if (go) go.destroy_();
			objects_.Clear(); behaviours_.Clear(); held_.Clear(); invokes_.Clear(); prefabs_.Clear();
			hold_ = 0; pending_scene_ = -1; paused_ = false; scenes_ = new string[0];
			Time.time = 0; Time.deltaTime = 0;
			SceneManager.reset_();
			if (on_reset != null) on_reset();
		}

		static bool live_(MonoBehaviour b) { return b && b.enabled && b.gameObject.activeInHierarchy; }

		static void prune_() { behaviours_.RemoveAll(b => !b); }

		internal static void load_scene(int index) { pending_scene_ = index; }

		static void load_scene_() {
			int index = pending_scene_;
			pending_scene_ = -1;
			foreach (GameObject go in objects_.ToArray())
				if (go && go.transform.parent == null && !go.keep_) go.destroy_();
			hold_awake();
			build_(File.ReadAllLines(scenes_[index]));
			release_awake();
			SceneManager.loaded_(index, Path.GetFileNameWithoutExtension(scenes_[index]));
		}

		internal static GameObject load_prefab_(string file) {
			GameObject go;
			if (prefabs_.TryGetValue(file, out go)) return go;
			prefab_mode_ = true;
			try { go = build_(File.ReadAllLines(file)); }
			finally { prefab_mode_ = false; }
			prefabs_[file] = go;
			return go;
		}

		// Layout: one object a line, "path/from/the/top Component Component tag=T". Parents are made
		// from the path; a path may hold spaces up to the first component or tag word.
		static GameObject build_(string[] lines) {
			Dictionary<string, GameObject> made = new Dictionary<string, GameObject>();
			GameObject first = null;
			foreach (string raw in lines) {
				string[] words = raw.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				if (words.Length == 0 || words[0].StartsWith("#")) continue;
				int i = 1;
				string path = words[0];
				while (i < words.Length && !words[i].StartsWith("tag=") && find_type_(words[i]) == null)
					path += " " + words[i++];
				GameObject go = make_path_(made, path);
				if (first == null) first = go;
				for (; i < words.Length; ++i) {
					if (words[i].StartsWith("tag=")) go.tag = words[i].Substring(4);
					else go.AddComponent(find_type_(words[i]));
				}
			}
			return first;
		}

		static GameObject make_path_(Dictionary<string, GameObject> made, string path) {
			GameObject go;
			if (made.TryGetValue(path, out go)) return go;
			int cut = path.LastIndexOf('/');
			go = new GameObject(path.Substring(cut + 1));
			if (cut > 0) go.transform.SetParent(make_path_(made, path.Substring(0, cut)).transform, false);
			made[path] = go;
			return go;
		}

		static Dictionary<string, Type> types_ = new Dictionary<string, Type>();

		static Type find_type_(string name) {
			Type t;
			if (types_.TryGetValue(name, out t)) return t;
			for (int pass = 0; pass < 2 && t == null; ++pass) {
				// The game's assembly may not be loaded yet: the second pass loads those beside the
				// running program.
				if (pass == 1)
					foreach (string dll in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
						try { Assembly.Load(AssemblyName.GetAssemblyName(dll)); } catch (Exception) { }
				t = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name) ?? a.GetType("UnityEngine." + name))
					.FirstOrDefault(x => x != null && typeof(Component).IsAssignableFrom(x));
			}
			if (t != null) types_[name] = t;
			return t;
		}

		internal static void hold_awake() { hold_++; }

		internal static void release_awake() {
			if (--hold_ > 0) return;
			MonoBehaviour[] list = held_.ToArray();
			held_.Clear();
			foreach (MonoBehaviour b in list) awake_(b);
		}

		internal static void added_(Component c) {
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null) return;
			if (hold_ > 0) held_.Add(b);
			else awake_(b);
		}

		static void awake_(MonoBehaviour b) {
			if (b.awoken_ || !b || !b.gameObject.activeInHierarchy) return;
			b.awoken_ = true;
			behaviours_.Add(b);
			call_(b, "Awake");
		}

		internal static void awake_tree_(GameObject go) {
			if (go.prefab_ || hold_ > 0) return;
			foreach (MonoBehaviour b in go.GetComponentsInChildren<MonoBehaviour>(false)) awake_(b);
		}

		internal static void invoke_(MonoBehaviour b, string method, float time) {
			invokes_.Add(Tuple.Create(b, method, Time.time + time));
		}

		internal static void cancel_invoke_(MonoBehaviour b, string method) {
			invokes_.RemoveAll(i => i.Item1 == b && i.Item2 == method);
		}

		internal static void send_(GameObject go, string method, object arg) {
			foreach (Component c in go.components_.ToArray()) call_(c, method, arg);
		}

		static Dictionary<Tuple<Type, string>, MethodInfo> methods_ = new Dictionary<Tuple<Type, string>, MethodInfo>();

		internal static MethodInfo method_(Type type, string name) {
			var key = Tuple.Create(type, name);
			MethodInfo m;
			if (methods_.TryGetValue(key, out m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name);
			return methods_[key] = m;
		}

		// As in Unity, an exception thrown by a script is logged and the frame goes on.
		internal static void call_(object target, string name, params object[] args) {
			MethodInfo m = method_(target.GetType(), name);
			if (m == null) return;
			object[] pass = m.GetParameters().Length == 0 ? null : args;
			try { m.Invoke(target, pass); }
			catch (TargetInvocationException e) { Debug.LogError(e.InnerException.ToString()); }
		}
	}

	public static class Resources {
		/// <summary>
		/// Without a type, this stub looks only for a GameObject layout file, while Unity's
		/// Resources.Load(path) returns the first asset of any type at that path.
		/// </summary>
		public static Object Load(string path) { return Load(path, typeof(GameObject)); }

		public static Object Load(string path, Type type) {
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			if (type == typeof(TextAsset))
				return File.Exists(file + ".txt") ? new TextAsset(File.ReadAllText(file + ".txt")) : null;
			return File.Exists(file + ".layout") ? engine_loop.load_prefab_(file + ".layout") : null;
		}
	}

	public class TextAsset : Object {
		public TextAsset(string text) { this.text = text; }
		public string text { get; private set; }
	}

	public static class Time {
		public static float deltaTime;
		public static float time;
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("ERROR " + message); }
	}

	public static class Application {
		public static string persistentDataPath {
			get {
				// The folder comes from PERSISTENT_DATA_PATH, or a persistent folder under the
				// working directory, and is created on each read; Unity returns a fixed folder
				// chosen per platform.
				string path = Path.GetFullPath(Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") ?? "persistent");
				Directory.CreateDirectory(path);
				return path;
			}
		}
	}

	public static class Screen {
		public static int sleepTimeout;
	}

	public static class SleepTimeout {
		public const int NeverSleep = -1;
	}

	public static class LayerMask {
		static List<string> names_ = new List<string> { "Default" };
		/// <summary>
		/// An unknown name is added and given the next index here, while Unity's NameToLayer
		/// returns -1 for a layer name that is not defined.
		/// </summary>
		public static int NameToLayer(string name) {
			lock (names_) {
				if (!names_.Contains(name)) names_.Add(name);
				return names_.IndexOf(name);
			}
		}
	}

	public class RangeAttribute : Attribute {
		public RangeAttribute(float min, float max) { }
	}

	public class Collider : Behaviour { }
	public class BoxCollider : Collider { }
	public class Collider2D : Behaviour { }

	public class Camera : Behaviour {
		/// <summary>Screen and world coincide in this stand-in.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
	}
}

namespace UnityEngine.SceneManagement {
	public struct Scene {
		public int buildIndex;
		public string name;
	}

	public enum LoadSceneMode { Single, Additive }

	public static class SceneManager {
		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		/// <summary>Takes effect at the start of the next frame, as in Unity.</summary>
		public static void LoadScene(int index) { engine_loop.load_scene(index); }

		internal static void loaded_(int index, string name) {
			if (sceneLoaded != null) sceneLoaded(new Scene { buildIndex = index, name = name }, LoadSceneMode.Single);
		}

		internal static void reset_() { sceneLoaded = null; }
	}
}
