// The host's part, which the Unity engine plays and which is not Unity's API: a registry of scene
// builders, the frame loop that calls the scripts, and Player, the commands a person or a test types.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.UI;

namespace UnityEngine {

	public static class Host {
		public const float FrameTime = 0.02f;

		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		internal static int frame;
		internal static string pendingLevel;

		private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		private static readonly List<Routine> routines = new List<Routine>();
		private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		internal class Invocation {
			public MonoBehaviour target;
			public string method;
			public float time;
		}

		private class Routine {
			public MonoBehaviour owner;
			public IEnumerator steps;
			public int frame;
		}

		public static void Register(string name, Action build) {
			scenes[name] = build;
		}

		// Destroys every root object not kept by DontDestroyOnLoad, then builds the scene.
		public static void Load(string name) {
			pendingLevel = null;
			if (!scenes.ContainsKey(name)) {
				Debug.Log("Level '" + name + "' couldn't be loaded: no scene has that name");
				return;
			}
			foreach (GameObject root in roots.Where(root => !root.keep).ToList()) {
				Object.Destroy(root);
			}
			Application.loadedLevelName = name;
			scenes[name]();
		}

		// One frame: Awake and Start, Update, due Invokes, coroutines, then a pending LoadLevel.
		// Scripts created during the frame begin on the next one.
		public static void Step() {
			frame++;
			List<MonoBehaviour> current = behaviours.ToList();
			foreach (MonoBehaviour b in current.Where(b => Live(b) && !b.awoken)) {
				b.awoken = true;
				Call(b, "Awake", null, out object unused);
			}
			foreach (MonoBehaviour b in current.Where(b => Live(b) && b.awoken && b.enabled && !b.started)) {
				b.started = true;
				Call(b, "Start", null, out object result);
				if (result is IEnumerator) {
					StartCoroutine(b, (IEnumerator)result);
				}
			}
			foreach (MonoBehaviour b in current.Where(b => Live(b) && b.enabled && b.started)) {
				Call(b, "Update", null, out object unused);
			}
			foreach (Invocation i in invokes.Where(i => i.time <= Time.time).OrderBy(i => i.time).ToList()) {
				invokes.Remove(i);
				if (!i.target.destroyed) {
					Call(i.target, i.method, null, out object unused);
				}
			}
			foreach (Routine r in routines.Where(r => r.frame < frame).ToList()) {
				r.frame = frame;
				if (r.owner.destroyed || !Next(r)) {
					routines.Remove(r);
				}
			}
			keys.Clear();
			behaviours.RemoveAll(b => b.destroyed);
			if (pendingLevel != null) {
				Load(pendingLevel);
			}
		}

		// A phone app goes to the background before it quits, so the scripts hear both.
		public static void Quit() {
			foreach (MonoBehaviour b in behaviours.Where(b => !b.destroyed).ToList()) {
				Call(b, "OnApplicationPause", true, out object unused);
				Call(b, "OnApplicationQuit", null, out unused);
			}
		}

		// Calls a method by name, private ones too, as the engine sends its messages; an exception
		// is printed and the game goes on. False when the script has no such method.
		internal static bool Call(MonoBehaviour target, string name, object value, out object result) {
			result = null;
			(Type, string) key = (target.GetType(), name);
			if (!methods.TryGetValue(key, out MethodInfo method)) {
				methods[key] = method = target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			}
			if (method == null) {
				return false;
			}
			ParameterInfo[] parameters = method.GetParameters();
			object[] args = null;
			if (parameters.Length > 0) {
				Type type = parameters[0].ParameterType;
				args = new[] { value == null || type.IsInstanceOfType(value) ? value : Convert.ChangeType(value, type, CultureInfo.InvariantCulture) };
			}
			try {
				result = method.Invoke(target, args);
			} catch (TargetInvocationException e) {
				Console.WriteLine(e.InnerException);
			}
			return true;
		}

		// A coroutine runs to its first yield at once and resumes once a frame from the next one on.
		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator steps) {
			Routine routine = new Routine { owner = owner, steps = steps, frame = frame };
			if (Next(routine)) {
				routines.Add(routine);
			}
		}

		private static bool Next(Routine routine) {
			try {
				return routine.steps.MoveNext();
			} catch (Exception e) {
				Console.WriteLine(e);
				return false;
			}
		}

		private static bool Live(MonoBehaviour b) {
			return !b.destroyed && b.gameObject.activeInHierarchy;
		}

		internal static List<GameObject> Scene() {
			return roots.ToList().SelectMany(Active).ToList();
		}

		// The object and all below it, depth first, leaving out what is inactive.
		internal static IEnumerable<GameObject> Active(GameObject go) {
			if (!go.activeSelf) {
				return Enumerable.Empty<GameObject>();
			}
			return new[] { go }.Concat(go.transform.children.ToList().SelectMany(child => Active(child.gameObject)));
		}

		internal static void MarkDestroyed(GameObject go) {
			go.destroyed = true;
			foreach (Component component in go.components) {
				component.destroyed = true;
			}
			foreach (Transform child in go.transform.children) {
				MarkDestroyed(child.gameObject);
			}
		}

		// A deep copy with the components' field values; the copy of a prefab is active at the root.
		internal static GameObject Clone(GameObject original, Transform parent) {
			GameObject copy = new GameObject(parent == null ? original.name + "(Clone)" : original.name);
			copy.tag = original.tag;
			copy.SetActive(parent == null || original.activeSelf);
			RectTransform from = (RectTransform)original.transform;
			RectTransform to = (RectTransform)copy.transform;
			to.position = from.position;
			to.localScale = from.localScale;
			to.eulerAngles = from.eulerAngles;
			to.anchoredPosition = from.anchoredPosition;
			if (parent != null) {
				to.SetParent(parent, false);
			}
			foreach (Component component in original.components.Skip(1)) {
				Component clone = copy.AddComponent(component.GetType());
				for (Type type = component.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour); type = type.BaseType) {
					foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						field.SetValue(clone, field.GetValue(component));
					}
				}
				((Behaviour)clone).enabled = ((Behaviour)component).enabled;
			}
			foreach (Transform child in original.transform.children) {
				Clone(child.gameObject, to);
			}
			return copy;
		}
	}

	// The player's commands, read from a person's typing or a test.
	public static class Player {
		public static void Run(TextReader input) {
			string line;
			while ((line = input.ReadLine()) != null && Execute(line)) {
			}
			Host.Quit();
		}

		// Runs one command; false for quit. A touch, a message or a key takes its frame and the next,
		// so that a scene it loads has started.
		public static bool Execute(string line) {
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length > 0 && words[0] == "quit") {
				return false;
			}
			try {
				switch (words.Length == 0 ? "" : words[0]) {
				case "":
					break;
				case "click":
					Click(words[1]);
					Host.Step();
					Host.Step();
					break;
				case "send":
					Find(words[1])?.SendMessage(words[2], words.Length > 3 ? words[3] : null);
					Host.Step();
					Host.Step();
					break;
				case "key":
					Host.keys.Add(Enum.Parse<KeyCode>(words[1]));
					Host.Step();
					Host.Step();
					break;
				case "wait":
					for (int i = (int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) / Host.FrameTime); i > 0; i--) {
						Host.Step();
					}
					break;
				case "show":
					Show();
					break;
				default:
					throw new ArgumentException("unknown command " + words[0]);
				}
			} catch (Exception e) {
				Console.WriteLine(e.Message + "; commands: click NAME, send NAME METHOD [ARG], key KEYCODE, wait SECONDS, show, quit");
			}
			return true;
		}

		private static GameObject Find(string name) {
			GameObject found = Host.Scene().FirstOrDefault(go => go.name == name);
			if (found == null) {
				Console.WriteLine("no active object " + name);
			}
			return found;
		}

		private static void Click(string name) {
			GameObject target = Find(name);
			if (target == null) {
				return;
			}
			Button button = target.GetComponent<Button>();
			if (target.components.OfType<ICanvasRaycastFilter>().Any(filter => !filter.IsRaycastLocationValid(new Vector2(), null))) {
				Console.WriteLine("the touch goes through " + name);
			} else if (button == null) {
				Console.WriteLine(name + " is no button");
			} else if (!button.interactable) {
				Console.WriteLine(name + " is not interactable");
			} else {
				button.onClick.Invoke();
			}
		}

		// The level, each text that can be seen and each button that can't be pressed.
		private static void Show() {
			Console.WriteLine("level " + Application.loadedLevelName);
			foreach (GameObject go in Host.Scene()) {
				foreach (Text text in go.components.OfType<Text>().Where(text => text.enabled && text.color.a > 0)) {
					Console.WriteLine(PathOf(go) + ": " + text.text.Replace("\n", "\\n"));
				}
				if (go.components.OfType<Button>().Any(button => !button.interactable)) {
					Console.WriteLine(PathOf(go) + " is not interactable");
				}
			}
		}

		private static string PathOf(GameObject go) {
			return go.transform.parent == null ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name;
		}
	}
}
