// Stand-in for the Unity engine (UnityEngine and its namespaces), which is not part of the project.
// Plain: no drawing, physics, animation clips or sound output. Objects, hierarchy, the life cycle on
// frames of game time, coroutines, mouse input, the camera and canvas mapping, raycasts over Images,
// Resources, PlayerPrefs and scenes work as the scripts expect. Engine is not Unity API: the player
// steps frames and sets the pointer through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static float Distance(Vector2 a, Vector2 b) { return (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y)); }
		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y); }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public Vector3(float x, float y) { this.x = x; this.y = y; z = 0; }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z); }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public float xMin { get { return x; } }
		public float yMin { get { return y; } }
		public float xMax { get { return x + width; } }
		public float yMax { get { return y + height; } }
		public bool Contains(Vector2 p) { return p.x >= xMin && p.x < xMax && p.y >= yMin && p.y < yMax; }
		public bool Contains(Vector3 p) { return Contains((Vector2)p); }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color black { get { return new Color(0, 0, 0, 1); } }
		public static Color white { get { return new Color(1, 1, 1, 1); } }
	}

	public static class Mathf
	{
		public static float Abs(float f) { return Math.Abs(f); }
		public static float Min(float a, float b) { return Math.Min(a, b); }
		public static float Max(float a, float b) { return Math.Max(a, b); }
	}

	public static class Random
	{
		static System.Random rnd = new System.Random();
		public static float Range(float min, float max) { return min + (float)rnd.NextDouble() * (max - min); }
		// Like Unity's: the upper bound is excluded, and the bounds may come in either order.
		public static int Range(int min, int max) { return min <= max ? (min == max ? min : rnd.Next(min, max)) : rnd.Next(max + 1, min + 1); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public static class Time
	{
		/// <summary>
		/// Fixed at one frame of 1/30 s here, where Unity reports the measured length of the last
		/// frame; time is the frames stepped times that.
		/// </summary>
		public static float deltaTime { get { return Engine.FrameTime; } }
		public static float time { get { return Engine.frame * Engine.FrameTime; } }
	}

	public static class Screen
	{
		/// <summary>
		/// Always 1280 by 720 in this stub; Unity reports the real window size.
		/// </summary>
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}

	/// <summary>
	/// Unlike Unity's Object, == is not overloaded here, so a destroyed object does not compare
	/// equal to null; only the internal destroyed flag marks it.
	/// </summary>
	public class Object
	{
		public virtual string name { get; set; }
		internal bool destroyed;
		static int lastId;
		readonly int id = ++lastId;

		public int GetInstanceID() { return id; }

		/// <summary>
		/// Destroying a component takes its whole GameObject here, where Unity removes only that
		/// component.
		/// </summary>
		public static void Destroy(Object o) { Engine.Destroy(o is Component c ? c.gameObject : (GameObject)o); }
		public static void DontDestroyOnLoad(Object o) { Engine.keep.Add(o is Component c ? c.gameObject : (GameObject)o); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		public string tag = "Untagged";
		public Transform transform { get; private set; }
		public GameObject gameObject { get { return this; } }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			// Every object gets a RectTransform here, so casts to RectTransform always work; in
			// Unity a plain GameObject has a Transform.
			transform = new RectTransform();
			transform.go = this;
			components.Add(transform);
			Engine.roots.Add(transform);
		}

		public T GetComponent<T>() where T : class { return components.OfType<T>().FirstOrDefault(); }
		public Component GetComponent(string type) { return components.FirstOrDefault(c => c.GetType().Name == type); }

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.go = this;
			components.Add(c);
			if (c is MonoBehaviour) {
				Engine.Call(c, "Awake");
			}
			return c;
		}

		public T[] GetComponentsInChildren<T>() where T : class
		{
			List<T> found = new List<T>();
			foreach (Transform t in Engine.Tree(transform)) {
				found.AddRange(t.go.components.OfType<T>());
			}
			return found.ToArray();
		}

		public void SendMessage(string method) { SendMessage(method, null); }
		public void SendMessage(string method, object value)
		{
			// A method that no component declares is skipped silently here, where Unity's default
			// options log an error for a message with no receiver.
			foreach (Component c in components.ToArray()) {
				Engine.Call(c, method, value);
			}
		}

		// Follows a path when the name holds '/', otherwise finds the object by name anywhere in the scene.
		public static GameObject Find(string name)
		{
			string[] path = name.Split('/');
			Transform t = Engine.All().FirstOrDefault(o => o.name == path[0]);
			for (int i = 1; t != null && i < path.Length; i++) {
				t = t.Find(path[i]);
			}
			return t != null ? t.go : null;
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public T GetComponent<T>() where T : class { return go.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>() where T : class { return go.GetComponentsInChildren<T>(); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = this, routine = routine };
			Engine.coroutines.Add(c);
			c.Step();
			return c;
		}
	}

	public class Transform : Component
	{
		internal Transform parentT;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Vector3 localEulerAngles;

		public Transform parent { get { return parentT; } }
		public Transform GetChild(int i) { return children[i]; }

		public Vector3 lossyScale
		{
			get { return parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale); }
		}

		// World position = parent position + parent scale x local position (rotation is not applied).
		public Vector3 position
		{
			get { return parentT == null ? localPosition : parentT.position + Vector3.Scale(parentT.lossyScale, localPosition); }
			set { localPosition = parentT == null ? value : Unscale(value - parentT.position, parentT.lossyScale); }
		}

		static Vector3 Unscale(Vector3 v, Vector3 s)
		{
			return new Vector3(s.x != 0 ? v.x / s.x : 0, s.y != 0 ? v.y / s.y : 0, s.z != 0 ? v.z / s.z : 0);
		}

		public void SetParent(Transform p)
		{
			Vector3 world = position;
			if (parentT != null) {
				parentT.children.Remove(this);
			} else {
				Engine.roots.Remove(this);
			}
			parentT = p;
			if (p != null) {
				p.children.Add(this);
			} else {
				Engine.roots.Add(this);
			}
			// Only position keeps its world value; localScale and localEulerAngles stay as they
			// were, where Unity adjusts them too so that world scale and rotation hold.
			position = world;
		}

		public void SetSiblingIndex(int i)
		{
			List<Transform> list = parentT != null ? parentT.children : Engine.roots;
			list.Remove(this);
			list.Insert(Math.Min(i, list.Count), this);
		}

		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string n in path.Split('/')) {
				t = t.children.FirstOrDefault(c => c.name == n);
				if (t == null) {
					return null;
				}
			}
			return t;
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta = new Vector2(100, 100);
		// Local rect around the pivot, which is the centre.
		public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal float wakeAt;
		internal bool done;

		internal void Step()
		{
			try {
				if (!routine.MoveNext()) {
					done = true;
					return;
				}
				WaitForSeconds w = routine.Current as WaitForSeconds;
				// Any other yielded value, a Coroutine included, resumes on the next frame; Unity
				// waits for a yielded Coroutine to finish.
				wakeAt = Time.time + (w != null ? w.seconds : 0);
			} catch (Exception e) {
				done = true;
				Engine.Print(e);
			}
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Camera : Behaviour
	{
		/// <summary>
		/// Orthographic with half-height 5, centred on the world origin; the camera's own transform
		/// is never read. With aspect 1280/720 the screen spans world x from about -8.89 to 8.89
		/// and y from -5 to 5, so world (0, 0) maps to screen (640, 360).
		/// </summary>
		const float size = 5f;
		static float aspect { get { return (float)Screen.width / Screen.height; } }

		public static Camera main
		{
			get { return Engine.All().Where(t => t.tag == "MainCamera").Select(t => t.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			return new Vector3((p.x / Screen.width - 0.5f) * 2 * size * aspect, (p.y / Screen.height - 0.5f) * 2 * size, p.z);
		}

		public Vector3 WorldToViewportPoint(Vector3 w)
		{
			return new Vector3(w.x / (2 * size * aspect) + 0.5f, w.y / (2 * size) + 0.5f, w.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Vector3 v = WorldToViewportPoint(w);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}
	}

	public class Canvas : Behaviour { }

	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public void Play() { }
		public void Play(ulong delay) { }
	}

	public class ParticleSystem : Component
	{
		public bool enableEmission;
		public void Play() { }
	}

	public class RuntimeAnimatorController : Object { }

	public class Animator : Behaviour
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		public RuntimeAnimatorController runtimeAnimatorController;
		public void SetBool(string n, bool v) { parameters[n] = v; }
		public void SetInteger(string n, int v) { parameters[n] = v; }
		// No animation consumes a trigger here, so it stays set and reads as a true bool.
		public void SetTrigger(string n) { parameters[n] = true; }
		public bool GetBool(string n) { return parameters.TryGetValue(n, out object v) && (bool)v; }
		public int GetInteger(string n) { return parameters.TryGetValue(n, out object v) ? (int)v : 0; }
		public void Stop() { }
	}

	public struct AnimatorStateInfo { }

	public class StateMachineBehaviour : Object
	{
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	public class TextAsset : Object
	{
		public string text;
	}

	public class Texture : Object { }

	public class Texture2D : Texture
	{
		public static Texture2D whiteTexture { get; } = new Texture2D();
	}

	public class Sprite : Object
	{
		public Rect textureRect;
	}

	public static class GUI
	{
		public static Color color;
		public static void DrawTexture(Rect position, Texture image) { }
	}

	public enum EventType { MouseDown, MouseUp, MouseDrag, Repaint, mouseDrag = MouseDrag }

	public class Event
	{
		public EventType type;
		public static Event current { get; } = new Event();
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 position;
	}

	public static class Input
	{
		internal static bool down, up;
		public static Vector3 mousePosition { get; internal set; }
		/// <summary>
		/// No touch is ever reported; input arrives only as mouse button 0.
		/// </summary>
		public static int touchCount { get { return 0; } }
		public static Touch GetTouch(int i) { throw new ArgumentException("Index out of bounds."); }
		public static bool GetMouseButtonDown(int b) { return b == 0 && down; }
		public static bool GetMouseButtonUp(int b) { return b == 0 && up; }
	}

	public static class Resources
	{
		static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static Object Load(string path, Type type)
		{
			// Assets are files under a Resources folder beside the program, tried as .json, .txt,
			// .wav, then .png, and the first that exists wins; Unity loads built assets instead.
			string file = new[] { ".json", ".txt", ".wav", ".png" }.Select(e => Path.Combine(Root, path + e)).FirstOrDefault(File.Exists);
			if (file == null) {
				return null;
			}
			Object o = LoadFile(file);
			return type.IsInstanceOfType(o) ? o : null;
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			string dir = Path.Combine(Root, path);
			if (!Directory.Exists(dir)) {
				return new T[0];
			}
			// Files come back in ordinal name order; those whose loaded type is not T are dropped.
			return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal).Select(LoadFile).OfType<T>().ToArray();
		}

		static Object LoadFile(string file)
		{
			string name = Path.GetFileNameWithoutExtension(file);
			byte[] data = File.ReadAllBytes(file);
			switch (Path.GetExtension(file)) {
			case ".wav":
				// Byte rate at offset 28 and the data chunk's size at offset 40 of a plain PCM header.
				return new AudioClip { name = name, length = (float)BitConverter.ToInt32(data, 40) / BitConverter.ToInt32(data, 28) };
			case ".png":
				// Width and height, big-endian, at offsets 16 and 20 of the IHDR chunk.
				int w = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
				int h = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
				return new Sprite { name = name, textureRect = new Rect(0, 0, w, h) };
			default:
				return new TextAsset { name = name, text = System.Text.Encoding.UTF8.GetString(data) };
			}
		}
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Kept in memory only and cleared by Engine.Reset; Unity writes them to disk.
		/// </summary>
		internal static Dictionary<string, object> values = new Dictionary<string, object>();
		public static void SetString(string key, string v) { values[key] = v; }
		public static void SetInt(string key, int v) { values[key] = v; }
		public static string GetString(string key, string def) { return values.TryGetValue(key, out object v) ? (string)v : def; }
		public static int GetInt(string key, int def) { return values.TryGetValue(key, out object v) ? (int)v : def; }
	}

	public enum SystemLanguage { English, Russian, Unknown }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static SystemLanguage systemLanguage
		{
			get
			{
				CultureInfo c = CultureInfo.CurrentUICulture;
				while (!c.IsNeutralCulture && c.Parent != c && c.Parent != CultureInfo.InvariantCulture) {
					c = c.Parent;
				}
				return Enum.TryParse(c.EnglishName, out SystemLanguage l) ? l : SystemLanguage.Unknown;
			}
		}

		public static NetworkReachability internetReachability
		{
			get { return System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable() ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
		}
	}

	/// <summary>
	/// Not Unity API: what the player uses to fill the scene table, step frames and move the pointer.
	/// </summary>
	public static class Engine
	{
		public const float FrameTime = 1f / 30f;
		public static int frame;
		internal static List<Transform> roots = new List<Transform>();
		internal static List<GameObject> keep = new List<GameObject>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		static List<GameObject> doomed = new List<GameObject>();
		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static string activeScene = string.Empty;
		static string pendingScene;
		static bool moved;

		public static void AddScene(string name, Action build) { scenes[name] = build; }

		// Every object of the scene, in drawing order (parents before children, later siblings after).
		public static IEnumerable<Transform> All() { return roots.ToArray().SelectMany(Tree).Where(t => !t.go.destroyed); }

		internal static IEnumerable<Transform> Tree(Transform t)
		{
			yield return t;
			foreach (Transform c in t.children.ToArray()) {
				foreach (Transform d in Tree(c)) {
					yield return d;
				}
			}
		}

		/// <summary>Forgets everything, as a new run of the program starts.</summary>
		public static void Reset()
		{
			foreach (Transform t in roots.ToArray()) {
				Destroy(t.go);
			}
			EndOfFrame();
			keep.Clear();
			coroutines.Clear();
			PlayerPrefs.values.Clear();
			DG.Tweening.DOTween.tweens.Clear();
			frame = 0;
			pendingScene = null;
			activeScene = string.Empty;
			Input.down = Input.up = moved = false;
		}

		public static void LoadNow(string name)
		{
			SceneManagement.SceneManager.LoadScene(name);
			Load();
		}

		public static void Press(Vector2 p) { Input.mousePosition = p; Input.down = true; Frame(); }
		public static void Move(Vector2 p) { Input.mousePosition = p; moved = true; Frame(); }
		public static void Release() { Input.up = true; Frame(); }

		internal static void Request(string name)
		{
			if (!scenes.ContainsKey(name)) {
				Console.WriteLine("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
				return;
			}
			pendingScene = name;
		}

		public static void Frame()
		{
			frame++;
			List<MonoBehaviour> behaviours = All().SelectMany(t => t.go.components.OfType<MonoBehaviour>()).ToList();
			// Start runs here even for a disabled behaviour, which Unity holds back until it is
			// enabled.
			foreach (MonoBehaviour b in behaviours.Where(b => !b.started)) {
				b.started = true;
				Call(b, "Start");
			}
			Each(behaviours, "Update");
			foreach (Coroutine c in coroutines.ToArray()) {
				if (!c.done && Time.time + 0.0001f >= c.wakeAt) {
					c.Step();
				}
			}
			coroutines.RemoveAll(c => c.done || c.owner.go.destroyed);
			DG.Tweening.DOTween.Update(FrameTime);
			Each(behaviours, "LateUpdate");
			// OnGUI runs once per frame with one event type here, MouseDown winning over MouseUp
			// over MouseDrag, else Repaint; Unity calls it once for each event, Layout and Repaint
			// included.
			Event.current.type = Input.down ? EventType.MouseDown : Input.up ? EventType.MouseUp : moved ? EventType.MouseDrag : EventType.Repaint;
			Each(behaviours, "OnGUI");
			Input.down = Input.up = moved = false;
			EndOfFrame();
			Load();
		}

		static void Each(List<MonoBehaviour> behaviours, string method)
		{
			foreach (MonoBehaviour b in behaviours) {
				if (b.started && b.enabled && !b.go.destroyed) {
					Call(b, method);
				}
			}
		}

		static void Load()
		{
			if (pendingScene == null) {
				return;
			}
			foreach (Transform t in roots.ToArray()) {
				if (!keep.Contains(t.go)) {
					Destroy(t.go);
				}
			}
			EndOfFrame();
			activeScene = pendingScene;
			pendingScene = null;
			scenes[activeScene]();
			Console.WriteLine("scene " + activeScene);
		}

		internal static void Destroy(GameObject o)
		{
			if (!doomed.Contains(o)) {
				doomed.Add(o);
			}
		}

		static void EndOfFrame()
		{
			foreach (GameObject o in doomed.ToArray()) {
				foreach (Transform t in Tree(o.transform).ToArray()) {
					foreach (Component c in t.go.components.ToArray()) {
						if (c is MonoBehaviour) {
							Call(c, "OnDestroy");
						}
					}
					t.go.destroyed = true;
				}
				if (o.transform.parentT != null) {
					o.transform.parentT.children.Remove(o.transform);
				} else {
					roots.Remove(o.transform);
				}
				keep.Remove(o);
			}
			doomed.Clear();
		}

		/// <summary>Calls a method by name, public or not, most derived first; prints what it throws.</summary>
		public static void Call(Component c, string method, object arg = null)
		{
			for (Type t = c.GetType(); t != null; t = t.BaseType) {
				MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == method && x.GetParameters().Length <= 1);
				if (m == null) {
					continue;
				}
				try {
					m.Invoke(c, m.GetParameters().Length == 1 ? new[] { arg } : null);
				} catch (TargetInvocationException e) {
					Print(e.InnerException);
				} catch (ArgumentException e) {
					Print(e);
				}
				return;
			}
		}

		public static void Print(Exception e)
		{
			Console.WriteLine(e.GetType().Name + ": " + e.Message);
		}
	}
}

namespace UnityEngine.UI
{
	public class Image : Behaviour
	{
		public Sprite sprite;
		public Color color = Color.white;
		public RectTransform rectTransform { get { return (RectTransform)transform; } }
	}
}

namespace UnityEngine.EventSystems
{
	using UnityEngine.UI;

	public class PointerEventData
	{
		public Vector2 position;
		public PointerEventData(EventSystem eventSystem) { }
	}

	public struct RaycastResult
	{
		public GameObject gameObject;
	}

	public class EventSystem
	{
		public static EventSystem current { get; } = new EventSystem();

		// Every Image whose rect holds the pointer, the one drawn last (front) first.
		public void RaycastAll(PointerEventData data, List<RaycastResult> results)
		{
			Vector3 p = Camera.main.ScreenToWorldPoint(data.position);
			foreach (Transform t in Engine.All().Reverse()) {
				RectTransform rt = t as RectTransform;
				if (rt == null || t.GetComponent<Image>() == null) {
					continue;
				}
				Vector3 s = t.lossyScale, c = t.position;
				Rect r = rt.rect;
				Rect world = new Rect(c.x + r.x * s.x, c.y + r.y * s.y, r.width * s.x, r.height * s.y);
				if (world.Contains(p)) {
					results.Add(new RaycastResult { gameObject = t.gameObject });
				}
			}
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name;
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene() { return new Scene { name = Engine.activeScene }; }
		// Takes effect at the end of the frame.
		public static void LoadScene(string name) { Engine.Request(name); }
	}
}

namespace UnityEngine.Events { }
namespace UnityEngine.Audio { }
namespace UnityEngine.Experimental.Director { }
