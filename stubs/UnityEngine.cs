// Stand-in for the Unity engine: only the members this project calls, and a small frame loop (Engine)
// that starts and updates behaviours, steps coroutines and loads scenes through the host's builders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine {
	public class Object { public string name; }
	public class PropertyAttribute : Attribute { }
	public class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
	public class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
	public class RequireComponent : Attribute { public RequireComponent(Type type) { } }

	public class GameObject : Object {
		internal List<Component> components = new List<Component>();
		public Transform transform;
		public bool activeSelf { get; private set; } = true;
		/// <summary>
		/// Every object gets a RectTransform in this stub, unlike Unity, where a new GameObject
		/// gets a plain Transform.
		/// </summary>
		public GameObject(string name) { this.name = name; transform = AddComponent<RectTransform>(); Engine.objects.Add(this); }
		/// <summary>
		/// Only the flag changes in this stub, with no OnEnable or OnDisable calls and no effect on
		/// children, unlike Unity.
		/// </summary>
		public void SetActive(bool value) => activeSelf = value;
		public T AddComponent<T>() where T : Component, new() { var c = new T { gameObject = this }; components.Add(c); return c; }
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}
	public class Transform : Component { public Vector3 localPosition, localScale = new Vector3(1, 1, 1); }
	public class RectTransform : Transform { public Rect rect; }
	public class MonoBehaviour : Component {
		/// <summary>
		/// This stub runs the routine even on an inactive object and keeps it running after
		/// deactivation, unlike Unity, which refuses to start it there and stops it on
		/// deactivation.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine) => Engine.Run(routine);
	}

	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
		public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
	}
	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 right => new Vector3(1, 0, 0);
		public static Vector3 forward => new Vector3(0, 0, 1);
	}
	public struct Vector4 {
		public float x, y, z, w;
		public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static implicit operator Color(Vector4 v) => new Color(v.x, v.y, v.z, v.w);
	}
	public struct Color {
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}
	public struct Rect { public Vector2 size; }
	public struct Quaternion {
		float angle; Vector3 axis;
		public static Quaternion AngleAxis(float degrees, Vector3 axis) => new Quaternion { angle = degrees * MathF.PI / 180, axis = axis };
		// Rodrigues' rotation of v about a unit axis.
		public static Vector3 operator *(Quaternion q, Vector3 v) {
			float c = MathF.Cos(q.angle), s = MathF.Sin(q.angle);
			var k = q.axis;
			float d = (k.x * v.x + k.y * v.y + k.z * v.z) * (1 - c);
			return new Vector3(v.x * c + (k.y * v.z - k.z * v.y) * s + k.x * d,
				v.y * c + (k.z * v.x - k.x * v.z) * s + k.y * d,
				v.z * c + (k.x * v.y - k.y * v.x) * s + k.z * d);
		}
	}
	public struct Matrix4x4 {
		Vector3 diagonal;
		public static Matrix4x4 Scale(Vector3 v) => new Matrix4x4 { diagonal = v };
		public static Vector3 operator *(Matrix4x4 m, Vector3 v) => new Vector3(m.diagonal.x * v.x, m.diagonal.y * v.y, m.diagonal.z * v.z);
	}
	public static class Mathf {
		public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
	}
	public static class Random {
		static readonly System.Random random = new System.Random();
		public static int Range(int min, int max) => random.Next(min, max);
	}
	public static class Time { public static float time { get; internal set; } }
	public static class Debug {
		public static void LogErrorFormat(string format, params object[] args) => Console.WriteLine("ERROR: " + format, args);
		public static void LogException(Exception e) => Console.WriteLine("EXCEPTION: " + e.GetType().Name + ": " + e.Message);
	}
	public static class Application {
		public static string persistentDataPath = Path.GetTempPath();
		/// <summary>
		/// Always false in this stub.
		/// </summary>
		public static bool isMobilePlatform => false;
		public static string openedUrl;
		public static void OpenURL(string url) => Console.WriteLine("OPEN URL: " + (openedUrl = url));
	}
	public static class Screen { public static bool fullScreen; }
	public enum KeyCode { Escape }
	public static class Input {
		internal static KeyCode? released;
		public static bool GetKeyUp(KeyCode key) => released == key;
		// The host lets a key go; it reads as released for the next frame.
		public static void Release(KeyCode key) => released = key;
	}
	public class AudioClip : Object { }
	public class Sprite : Object { }
	public class TextAsset : Object {
		public string text;
		public TextAsset(string text) { this.text = text; }
	}
	public class AudioSource : Component {
		public AudioClip clip;
		public float volume = 1, pitch = 1;
		public bool loop, isPlaying;
		public void Play() => isPlaying = clip != null;
		public void Stop() => isPlaying = false;
	}
	public static class AudioListener { public static float volume = 1; }
	public class CanvasGroup : Component { public float alpha = 1; }

	public static class Resources {
		public static string root;
		/// <summary>
		/// This stub reads files under root; only .json and .txt become text assets, while Unity
		/// accepts further text extensions such as .xml and .csv.
		/// </summary>
		public static T Load<T>(string path) where T : Object {
			var file = Path.Combine(root, path);
			if (typeof(T) == typeof(Sprite) && File.Exists(file + ".png")) return new Sprite { name = Path.GetFileName(path) } as T;
			foreach (var ext in new[] { ".json", ".txt" }) {
				if (typeof(T) == typeof(TextAsset) && File.Exists(file + ext)) return new TextAsset(File.ReadAllText(file + ext)) as T;
			}
			return null;
		}
		/// <summary>
		/// In this stub it finishes at once and frees nothing.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true };
	}

	public class WaitForFixedUpdate { }
	public class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public class AsyncOperation { public bool isDone; }
	public class Coroutine {
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal Func<bool> wait;
		internal bool done;
	}

	// The frame loop that the host drives.
	public static class Engine {
		public static List<GameObject> objects = new List<GameObject>();
		public static Dictionary<string, Action> builders = new Dictionary<string, Action>();
		internal static string scene = "", pendingScene;
		internal static AsyncOperation sceneLoad;
		static List<Coroutine> routines = new List<Coroutine>();
		static HashSet<Component> started = new HashSet<Component>();

		public static void Reset() {
			objects.Clear(); routines.Clear(); started.Clear(); builders.Clear();
			scene = ""; pendingScene = null; Time.time = 0;
			Screen.fullScreen = false; AudioListener.volume = 1; Application.openedUrl = null;
		}

		public static void Frame() {
			foreach (var behaviour in objects.Where(o => o.activeSelf).SelectMany(o => o.components).OfType<MonoBehaviour>().ToList()) {
				if (started.Add(behaviour)) Call(behaviour, "Start");
				Call(behaviour, "Update");
			}
			foreach (var routine in routines.ToList()) Step(routine);
			routines.RemoveAll(r => r.done);
			Input.released = null;
			// Game time advances by a fixed 0.02 seconds a frame in this stub, unlike Unity, where
			// it follows real elapsed time.
			Time.time += 0.02f;
			Thread.Sleep(1);
			if (pendingScene == null) return;
			objects.Clear(); routines.Clear(); started.Clear();
			scene = pendingScene;
			pendingScene = null;
			sceneLoad.isDone = true;
			if (builders.TryGetValue(scene, out var build)) build();
		}

		static void Call(MonoBehaviour behaviour, string method) {
			try {
				behaviour.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null)?.Invoke(behaviour, null);
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException);
			}
		}

		internal static Coroutine Run(IEnumerator routine) {
			var coroutine = new Coroutine();
			coroutine.stack.Push(routine);
			routines.Add(coroutine);
			Step(coroutine);
			return coroutine;
		}

		static void Step(Coroutine c) {
			while (!c.done && (c.wait == null || c.wait())) {
				c.wait = null;
				var top = c.stack.Peek();
				try {
					if (!top.MoveNext()) {
						c.stack.Pop();
						c.done = c.stack.Count == 0;
						continue;
					}
				} catch (Exception e) {
					Debug.LogException(e);
					c.done = true;
					return;
				}
				switch (top.Current) {
				case IEnumerator nested: c.stack.Push(nested); break;
				case WaitForSeconds w: var until = Time.time + w.seconds; c.wait = () => Time.time >= until; return;
				case Coroutine other: c.wait = () => other.done; return;
				case AsyncOperation operation: c.wait = () => operation.isDone; return;
				default: c.wait = () => true; return;
				}
			}
		}
	}
}

namespace UnityEngine.SceneManagement {
	public struct Scene { public string name; }
	public static class SceneManager {
		public static Scene GetActiveScene() => new Scene { name = Engine.scene };
		public static AsyncOperation LoadSceneAsync(string name) {
			Engine.pendingScene = name;
			return Engine.sceneLoad = new AsyncOperation();
		}
	}
}

namespace UnityEngine.Events {
	public class UnityEvent {
		List<Action> listeners = new List<Action>();
		public void AddListener(Action listener) => listeners.Add(listener);
		public void Invoke() => listeners.ForEach(l => l());
	}
}

namespace UnityEngine.UI {
	public class Image : Component { public Sprite sprite; public Color color; }
	public class Button : Component { public bool interactable = true; public Events.UnityEvent onClick = new Events.UnityEvent(); }
}
