// Stands in for the Unity engine, which is not on these machines: only the members that the game's
// scripts call, with the behaviour they rely on, and a frame loop (Engine) that the host drives.
// No drawing, and no physics beyond box colliders for rays and triggers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	/// <summary>The host's side: the build list, scene loading, frames, keys and messages.</summary>
	public static class Engine
	{
		public static string[] Scenes = new string[0];
		public static Action<int> Build;
		public static List<GameObject> Objects = new List<GameObject>();
		internal static int scene, pending = -1;
		internal static bool loading;
		internal static AsyncOperation operation;
		internal static List<Job> jobs = new List<Job>();
		internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		internal class Job { public Object owner; public float at; public bool invoke; public Action act; }

		/// <summary>Replaces every object with the scene at this build index, then wakes it.</summary>
		public static void Load(int index)
		{
			foreach (var g in Objects.ToArray()) g.Kill();
			Objects = new List<GameObject>();
			jobs.Clear();
			pending = -1;
			scene = index;
			loading = true;
			Build(index);
			loading = false;
			if (operation != null) operation.progress = 1;
			operation = null;
			Wake();
		}

		/// <summary>Objects outside the scene, such as prefabs, are kept out of the frame loop.</summary>
		public static GameObject Prefab(GameObject g)
		{
			Objects.Remove(g);
			return g;
		}

		public static void Press(KeyCode key) { keys.Add(key); }

		/// <summary>Sends a message by name to every active behaviour, as the engine does.</summary>
		public static void Send(string message, object arg = null)
		{
			foreach (var b in Live()) Call(b, message, arg);
		}

		public static void Frame(float seconds)
		{
			Time.deltaTime = seconds * Time.timeScale;
			Time.time += Time.deltaTime;
			Wake();
			foreach (var b in Live().Where(b => !b.started)) { b.started = true; Call(b, "Start"); }
			foreach (var b in Live().Where(b => b.started)) Call(b, "Update");
			if (Time.deltaTime > 0)
			{
				var boxes = Boxes().ToList();
				// Only the trigger's own behaviours receive OnTriggerStay, and no Rigidbody is
				// needed; Unity also sends it to the other collider's object and needs a Rigidbody
				// on one of the two.
				foreach (var trigger in boxes.Where(c => c.isTrigger))
					foreach (var other in boxes.Where(c => c != trigger && c.gameObject != trigger.gameObject && trigger.Overlaps(c)))
						foreach (var b in trigger.gameObject.GetComponents<MonoBehaviour>()) if (b.enabled) Call(b, "OnTriggerStay", other);
			}
			var due = jobs.Where(j => j.at <= Time.time).OrderBy(j => j.at).ToList();
			jobs.RemoveAll(due.Contains);
			foreach (var j in due) if (j.owner) j.act();
			keys.Clear();
			if (pending >= 0) Load(pending);
		}

		internal static IEnumerable<BoxCollider> Boxes()
		{
			return Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<BoxCollider>());
		}

		/// <summary>The behaviours of active objects; Awake is sent to disabled ones too.</summary>
		public static List<MonoBehaviour> Behaviours()
		{
			return Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<MonoBehaviour>()).ToList();
		}

		static List<MonoBehaviour> Live() { return Behaviours().Where(b => b.enabled).ToList(); }

		internal static void Wake()
		{
			if (loading) return;
			foreach (var b in Behaviours())
				if (!b.awake) { b.awake = true; Call(b, "Awake"); }
		}

		internal static object Call(object target, string name, object arg = null)
		{
			var key = (target.GetType(), name);
			if (!methods.TryGetValue(key, out var m))
				methods[key] = m = target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m == null) return null;
			try { return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg }); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
		}

		internal static void Step(MonoBehaviour owner, IEnumerator routine)
		{
			if (!owner || !owner.gameObject.activeInHierarchy) return;
			try { if (!routine.MoveNext()) return; }
			catch (Exception e) { Debug.LogException(e); return; }
			var wait = routine.Current as WaitForSeconds;
			// A yield that is not WaitForSeconds resumes at Time.time, so a coroutine started in
			// Update resumes later in the same frame, where Unity waits for the next frame.
			jobs.Add(new Job { owner = owner, at = Time.time + (wait == null ? 0 : wait.seconds), act = () => Step(owner, routine) });
		}

		internal static AsyncOperation Request(int index, string name)
		{
			var op = new AsyncOperation();
			if (index < 0 || index >= Scenes.Length)
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it is not in the build list");
				return op;
			}
			pending = index;
			op.progress = 0.9f;
			return operation = op;
		}
	}

	public class Object
	{
		internal bool destroyed;

		/// <summary>
		/// Destroyed objects test false here, but with no == overload a check like x == null still
		/// sees the live reference, unlike Unity, where == null is true for a destroyed object.
		/// </summary>
		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

		internal virtual void Kill() { destroyed = true; }

		/// <summary>
		/// With no delay the object dies at once, before the caller's next line; Unity defers it to
		/// the end of the frame.
		/// </summary>
		public static void Destroy(Object obj, float t = 0)
		{
			if (t > 0) Engine.jobs.Add(new Engine.Job { owner = obj, at = Time.time + t, act = () => obj.Kill() });
			else obj.Kill();
		}

		/// <summary>
		/// Copies only this object's components, each shallowly; child objects are not copied,
		/// unlike Unity, which clones the whole hierarchy.
		/// </summary>
		public static GameObject Instantiate(GameObject original)
		{
			var copy = new GameObject(original.name + "(Clone)") { tag = original.tag };
			copy.transform.position = original.transform.position;
			foreach (var c in original.components)
			{
				var clone = (Component)c.MemberwiseClone();
				clone.gameObject = copy;
				copy.components.Add(clone);
			}
			Engine.Wake();
			return copy;
		}
	}

	public class GameObject : Object
	{
		public string name;
		public string tag = "Untagged";
		public Transform transform;
		internal List<Component> components = new List<Component>();
		bool self = true;

		public GameObject(string name = "GameObject")
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			Engine.Objects.Add(this);
		}

		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return self; } }
		public bool activeInHierarchy { get { return self && !destroyed && (!transform.parent || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			self = value;
			if (value) Engine.Wake();
		}

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
		public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (!components.Any(r.type.IsInstanceOfType)) AddComponent(r.type);
			var c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			Engine.Wake();
			return c;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			return Engine.Objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
		}

		internal override void Kill()
		{
			destroyed = true;
			foreach (var c in components) c.destroyed = true;
			Engine.Objects.Remove(this);
			foreach (var child in Engine.Objects.Where(g => g.transform.parent == transform).ToList()) child.Kill();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } }
		public string name { get { return gameObject.name; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

		public T GetComponentInParent<T>()
		{
			for (var t = transform; t; t = t.parent)
			{
				var c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}
	}

	public class Transform : Component
	{
		public Transform parent;
		public Quaternion rotation = Quaternion.identity;
		Vector3 local;

		public Vector3 position
		{
			// A child keeps only an offset, so the parent's rotation does not turn it, unlike
			// Unity's transforms.
			get { return parent ? parent.position + local : local; }
			set { local = parent ? value - parent.position : value; }
		}

		public Vector3 forward { get { return rotation * new Vector3(0, 0, 1); } }

		public void LookAt(Transform target) { rotation = Quaternion.LookRotation(target.position - position); }
	}

	public class Behaviour : Component { public bool enabled = true; }

	public class MonoBehaviour : Behaviour
	{
		internal bool awake, started;

		public void Invoke(string methodName, float time)
		{
			Engine.jobs.Add(new Engine.Job { owner = this, at = Time.time + time, invoke = true, act = () => Engine.Call(this, methodName) });
		}

		public void CancelInvoke() { Engine.jobs.RemoveAll(j => j.owner == this && j.invoke); }

		public void StartCoroutine(string methodName, object value = null)
		{
			Engine.Step(this, (IEnumerator)Engine.Call(this, methodName, value));
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class RequireComponent : Attribute
	{
		public Type type;
		public RequireComponent(Type type) { this.type = type; }
	}

	public class WaitForSeconds
	{
		public float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class AsyncOperation { public float progress; }

	public static class Time
	{
		public static float timeScale = 1;
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
	}

	public static class PlayerPrefs
	{
		static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
		/// <summary>
		/// Values live in memory only and are lost when the process ends; Unity saves them between
		/// runs.
		/// </summary>
		public static int GetInt(string key) { return ints.TryGetValue(key, out int v) ? v : 0; }
		public static void SetInt(string key, int value) { ints[key] = value; }
		public static void DeleteAll() { ints.Clear(); }
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();
		public static int Range(int min, int max) { return random.Next(min, max); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
		public static void LogException(Exception exception) { Console.Error.WriteLine(exception); }
	}

	public static class Application
	{
		public static bool quitRequested;
		/// <summary>
		/// Always 1.0, where Unity returns the version set for the build.
		/// </summary>
		public static string version { get { return "1.0"; } }
		/// <summary>
		/// Only sets a flag that the host's loop checks; Unity closes the player.
		/// </summary>
		public static void Quit() { quitRequested = true; }
		public static AsyncOperation LoadLevelAsync(string name) { return SceneManager.LoadSceneAsync(name); }
	}

	public enum KeyCode { Escape }

	public static class Input
	{
		public static bool GetKeyDown(KeyCode key) { return Engine.keys.Contains(key); }
	}

	public struct Vector2 { public float x, y; }

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
		/// <summary>
		/// Any index other than 0 or 1 gives z, where Unity throws for indexes past 2.
		/// </summary>
		public float this[int i] { get { return i == 0 ? x : i == 1 ? y : z; } }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
		public static Vector3 Cross(Vector3 a, Vector3 b) { return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }

		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
		{
			float distance = Distance(current, target);
			return distance <= maxDistanceDelta ? target : current + (target - current) * (maxDistanceDelta / distance);
		}
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

		/// <summary>Turns about y toward the direction, then pitches about x; no roll.</summary>
		public static Quaternion LookRotation(Vector3 forward)
		{
			double yaw = Math.Atan2(forward.x, forward.z) / 2, pitch = -Math.Atan2(forward.y, Math.Sqrt(forward.x * forward.x + forward.z * forward.z)) / 2;
			return new Quaternion((float)(Math.Cos(yaw) * Math.Sin(pitch)), (float)(Math.Sin(yaw) * Math.Cos(pitch)), (float)(-Math.Sin(yaw) * Math.Sin(pitch)), (float)(Math.Cos(yaw) * Math.Cos(pitch)));
		}

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			var u = new Vector3(q.x, q.y, q.z);
			var t = Vector3.Cross(u, v) * 2;
			return v + t * q.w + Vector3.Cross(u, t);
		}
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction * (1 / direction.magnitude); }
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public Collider collider;
	}

	public static class Physics
	{
		/// <summary>The nearest active, solid box collider in front of the ray; triggers are passed through.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
		{
			hit = new RaycastHit();
			// Triggers are skipped and boxes are axis-aligned, ignoring rotation; Unity rotates
			// box colliders and by default its rays hit triggers too.
			foreach (var box in Engine.Boxes().Where(c => !c.isTrigger))
			{
				Vector3 min = box.Min(), max = box.Max();
				float enter = 0, exit = maxDistance;
				int axis = -1;
				float side = 0;
				for (int i = 0; i < 3 && enter <= exit; i++)
				{
					float o = ray.origin[i], d = ray.direction[i];
					if (d == 0) { if (o < min[i] || o > max[i]) enter = float.MaxValue; continue; }
					float a = (min[i] - o) / d, b = (max[i] - o) / d, s = -1;
					if (a > b) { float swap = a; a = b; b = swap; s = 1; }
					if (a > enter) { enter = a; axis = i; side = s; }
					if (b < exit) exit = b;
				}
				if (axis < 0 || enter > exit) continue;
				maxDistance = enter;
				hit.point = ray.origin + ray.direction * enter;
				hit.normal = new Vector3(axis == 0 ? side : 0, axis == 1 ? side : 0, axis == 2 ? side : 0);
				hit.collider = box;
			}
			return hit.collider != null;
		}
	}

	public class Collider : Component { public bool isTrigger; }

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		internal Vector3 Min() { return transform.position + center - size * 0.5f; }
		internal Vector3 Max() { return transform.position + center + size * 0.5f; }

		internal bool Overlaps(BoxCollider other)
		{
			Vector3 a = Min(), b = Max(), c = other.Min(), d = other.Max();
			return a.x <= d.x && c.x <= b.x && a.y <= d.y && c.y <= b.y && a.z <= d.z && c.z <= b.z;
		}
	}

	public class Rigidbody : Component { public bool useGravity = true, isKinematic; }

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		/// <summary>
		/// A fixed 800 by 600 screen; in Unity these are properties that follow the camera's
		/// viewport.
		/// </summary>
		public const int pixelWidth = 800, pixelHeight = 600;

		public static Camera main
		{
			get { var g = GameObject.FindGameObjectWithTag("MainCamera"); return g ? g.GetComponent<Camera>() : null; }
		}

		/// <summary>A pinhole camera: the screen centre looks straight ahead, fieldOfView spans the height.</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			float focal = pixelHeight / 2f / (float)Math.Tan(fieldOfView * Math.PI / 360);
			return new Ray(transform.position, transform.rotation * new Vector3(position.x - pixelWidth / 2f, position.y - pixelHeight / 2f, focal));
		}
	}

	public class Animation : Behaviour
	{
		string playing;
		/// <summary>
		/// IsPlaying stays true until another CrossFade, where Unity's turns false when a
		/// non-looping clip ends.
		/// </summary>
		public void CrossFade(string animation) { playing = animation; }
		public bool IsPlaying(string name) { return playing == name; }
	}

	public class Animator : Behaviour { }

	public class AudioSource : Behaviour
	{
		public bool isPlaying { get; private set; }
		/// <summary>
		/// isPlaying stays true until Stop, unlike Unity, where it turns false once a non-looping
		/// clip ends.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class Material : Object { }

	public class Renderer : Component
	{
		public Material material;
		public bool enabled = true;
	}

	public class LineRenderer : Renderer
	{
		Vector3[] positions = new Vector3[0];
		public float startWidth, endWidth;
		public void SetVertexCount(int count) { Array.Resize(ref positions, count); }
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
		public Vector3 GetPosition(int index) { return positions[index]; }
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public int buildIndex;
		public string name;
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene() { return new Scene { buildIndex = Engine.scene, name = Engine.Scenes[Engine.scene] }; }
		public static void LoadScene(int sceneBuildIndex) { Engine.Request(sceneBuildIndex, "#" + sceneBuildIndex); }
		public static void LoadScene(string sceneName) { LoadSceneAsync(sceneName); }
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return Engine.Request(sceneBuildIndex, "#" + sceneBuildIndex); }
		public static AsyncOperation LoadSceneAsync(string sceneName) { return Engine.Request(Array.IndexOf(Engine.Scenes, sceneName), sceneName); }
	}
}

namespace UnityEngine.UI
{
	public class Text : MonoBehaviour { public string text = ""; }

	public class Image : MonoBehaviour { public float fillAmount = 1; }

	public class Button : MonoBehaviour { public bool interactable = true; }

	public class ScrollRect : MonoBehaviour { }

	public class Slider : MonoBehaviour
	{
		float current;
		public float minValue, maxValue = 1;
		public SliderEvent onValueChanged = new SliderEvent();

		public float value
		{
			get { return current; }
			set
			{
				value = Math.Clamp(value, minValue, maxValue);
				if (value == current) return;
				current = value;
				onValueChanged.Invoke(value);
			}
		}

		public class SliderEvent
		{
			readonly List<Action<float>> listeners = new List<Action<float>>();
			public void AddListener(Action<float> call) { listeners.Add(call); }
			public void Invoke(float value) { foreach (var call in listeners) call(value); }
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
		public static EventSystem current;
		public GameObject currentSelectedGameObject;
		void Awake() { current = this; }
		public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }
	}

	public class PointerEventData { public GameObject selectedObject; }
}
