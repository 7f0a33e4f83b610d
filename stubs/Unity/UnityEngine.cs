// Stand-in for the Unity engine's scripting API (UnityEngine): only the members that the game's
// scripts call. Nothing is drawn and no sound is made; Host.cs plays the engine's frame loop.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;

namespace UnityEngine {

	public class Object {
		internal bool destroyed;
		private string objectName;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		// As in Unity, a destroyed object compares equal to null.
		public static bool operator ==(Object a, Object b) {
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) {
			return !(a == b);
		}

		public override bool Equals(object other) {
			return this == other as Object;
		}

		public override int GetHashCode() {
			return base.GetHashCode();
		}

		public static T Instantiate<T>(T original) where T : Object {
			// Only a GameObject can be copied here, while Unity also accepts a component and then
			// copies its whole object.
			return (T)(Object)Host.Clone(original as GameObject, null);
		}

		public static void Destroy(Object obj) {
			GameObject go = obj as GameObject;
			// Destroying takes effect at once, whereas Unity destroys at the end of the frame's
			// update. Here the object equals null right after the call, and a component leaves its
			// object's list immediately.
			if (go == null) {
				obj.destroyed = true;
				((Component)obj).gameObject.components.Remove((Component)obj);
				return;
			}
			Host.MarkDestroyed(go);
			go.transform.SetParent(null, false);
		}

		public static void DontDestroyOnLoad(Object obj) {
			((GameObject)obj).keep = true;
		}

		public static T FindObjectOfType<T>() where T : Object {
			return Host.Scene().SelectMany(go => go.components.OfType<T>()).FirstOrDefault();
		}
	}

	public class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool keep;

		public string tag = "Untagged";
		public bool activeSelf { get; private set; } = true;
		public Transform transform { get; private set; }

		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<RectTransform>();
			Host.roots.Add(this);
		}

		public bool activeInHierarchy {
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value) {
			// Only the flag changes, whereas Unity would also call OnEnable or OnDisable on the
			// object's scripts.
			activeSelf = value;
		}

		public T AddComponent<T>() where T : Component, new() {
			return (T)AddComponent(typeof(T));
		}

		internal Component AddComponent(Type type) {
			Component component = (Component)Activator.CreateInstance(type);
			component.gameObject = this;
			components.Add(component);
			if (component is MonoBehaviour) {
				Host.behaviours.Add((MonoBehaviour)component);
			}
			return component;
		}

		public T GetComponent<T>() {
			return components.OfType<T>().FirstOrDefault();
		}

		public T GetComponentInChildren<T>() {
			return GetComponentsInChildren<T>().FirstOrDefault();
		}

		// The object itself first, then its children depth first; inactive objects are left out.
		public T[] GetComponentsInChildren<T>() {
			return Host.Active(this).SelectMany(go => go.components.OfType<T>()).ToArray();
		}

		public static GameObject FindWithTag(string tag) {
			return Host.Scene().FirstOrDefault(go => go.tag == tag);
		}

		public static GameObject FindGameObjectWithTag(string tag) {
			return FindWithTag(tag);
		}

		public void SendMessage(string methodName, object value = null) {
			bool received = false;
			foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList()) {
				received |= Host.Call(behaviour, methodName, value, out object result);
			}
			if (!received) {
				Debug.Log("SendMessage " + methodName + " has no receiver on " + name);
			}
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T>() {
			return gameObject.GetComponent<T>();
		}

		public T GetComponentInChildren<T>() {
			return gameObject.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>() {
			return gameObject.GetComponentsInChildren<T>();
		}
	}

	public class Behaviour : Component {
		/// <summary>
		/// enabled is a plain field, so setting it calls no OnEnable or OnDisable as Unity's
		/// property does, and Host only reads it each frame.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken;
		internal bool started;

		public void Invoke(string methodName, float time) {
			Host.invokes.Add(new Host.Invocation { target = this, method = methodName, time = Time.time + time });
		}

		public void CancelInvoke(string methodName) {
			Host.invokes.RemoveAll(i => i.target == this && i.method == methodName);
		}

		public void StartCoroutine(string methodName, object value = null) {
			Host.Call(this, methodName, value, out object routine);
			Host.StartCoroutine(this, (System.Collections.IEnumerator)routine);
		}
	}

	public class Transform : Component {
		internal readonly List<Transform> children = new List<Transform>();

		public Transform parent { get; private set; }
		public Vector3 position;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Vector3 eulerAngles;

		// No layout is computed, so worldPositionStays changes nothing.
		public void SetParent(Transform newParent, bool worldPositionStays) {
			if (parent != null) {
				parent.children.Remove(this);
			} else {
				Host.roots.Remove(gameObject);
			}
			parent = newParent;
			if (parent != null) {
				parent.children.Add(this);
			} else if (!destroyed) {
				Host.roots.Add(gameObject);
			}
		}

		public void Rotate(float x, float y, float z) {
			eulerAngles = new Vector3(eulerAngles.x + x, eulerAngles.y + y, eulerAngles.z + z);
		}

		public void Rotate(Vector3 angles) {
			Rotate(angles.x, angles.y, angles.z);
		}
	}

	public class RectTransform : Transform {
		public Vector2 anchoredPosition;
	}

	public struct Vector2 {
		public float x;
		public float y;

		public Vector2(float x, float y) {
			this.x = x;
			this.y = y;
		}

		public static Vector2 operator +(Vector2 a, Vector2 b) {
			return new Vector2(a.x + b.x, a.y + b.y);
		}
	}

	public struct Vector3 {
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}
	}

	public struct Color {
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	public static class Mathf {
		// Halves go to the even number, as in Unity.
		public static float Round(float f) {
			return (float)Math.Round(f);
		}
	}

	public static class Random {
		private static System.Random random = new System.Random();

		public static int Range(int min, int max) {
			return random.Next(min, max);
		}

		public static void InitState(int seed) {
			random = new System.Random(seed);
		}
	}

	public static class Time {
		/// <summary>
		/// Time counts the frames Host has stepped, 0.02 s each, rather than real time as in Unity,
		/// so it stands still between the player's commands.
		/// </summary>
		public static float time { get { return Host.frame * Host.FrameTime; } }
	}

	public enum KeyCode { LeftArrow, RightArrow, UpArrow, DownArrow }

	public static class Input {
		public static bool GetKeyDown(KeyCode key) {
			return Host.keys.Contains(key);
		}
	}

	public static class Debug {
		public static void Log(object message) {
			Console.WriteLine(message);
		}
	}

	public class AudioClip : Object {
	}

	public class Sprite : Object {
	}

	public class Camera : Behaviour {
	}

	public class AudioSource : Behaviour {
		public bool isPlaying { get; private set; }

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) {
		}

		public void Play() {
			isPlaying = true;
		}

		public void Stop() {
			isPlaying = false;
		}

		public void Pause() {
			isPlaying = false;
		}

		public void UnPause() {
			isPlaying = true;
		}
	}

	public interface ICanvasRaycastFilter {
		bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera);
	}

	public static class Application {
		public static string loadedLevelName { get; internal set; }

		// As in Unity, the level changes at the end of the frame.
		public static void LoadLevel(string name) {
			Host.pendingLevel = name;
		}

		public static void OpenURL(string url) {
			Console.WriteLine("Open URL: " + url);
		}
	}

	// The request is answered before the constructor returns, so a coroutine that yields it
	// resumes on the next frame with text or error set.
	public class WWW {
		private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };

		public string text;
		public string error;

		public WWW(string url) {
			try {
				using (HttpResponseMessage response = client.GetAsync(url).GetAwaiter().GetResult()) {
					text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
					if (!response.IsSuccessStatusCode) {
						error = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
			} catch (Exception e) {
				error = e.Message;
			}
		}

		public static string EscapeURL(string s) {
			return WebUtility.UrlEncode(s);
		}
	}
}
