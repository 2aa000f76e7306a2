// Stand-in for the game engine (UnityEngine): the frame loop, messages called by name, coroutines,
// time, input, level loads, rays against sphere colliders and the static engine services that the
// scripts call. The host drives it through the Engine class, which the real engine does not have.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>The host's handle on the engine: scenes, frames, input and messages.</summary>
	public static class Engine
	{
		public static float frameLength = 0.02f;
		/// <summary>Builds the objects of the scene with the given name.</summary>
		public static Action<string> sceneBuilder;
		internal static int frame;
		internal static string pendingLevel;
		private static readonly List<Coroutine> coroutines = new List<Coroutine>();
		private static List<Component> loading;

		/// <summary>Empties the engine: no objects, no routines, the clock at zero.</summary>
		public static void Reset()
		{
			foreach (GameObject g in GameObject.all.ToList()) g.Remove();
			coroutines.Clear();
			frame = 0;
			pendingLevel = null;
			Time.time = Time.timeSinceLevelLoad = Time.deltaTime = 0;
			Time.timeScale = 1;
			Input.Clear();
			GUI.Clear();
			GUI.pressed = null;
		}

		/// <summary>All objects but those kept leave; the new scene's objects wake once all are built.</summary>
		public static void LoadScene(string name)
		{
			foreach (GameObject g in GameObject.all.Where(g => !g.keep).ToList()) g.Remove();
			Time.timeSinceLevelLoad = 0;
			Application.loadedLevelName = name;
			loading = new List<Component>();
			try { sceneBuilder(name); }
			finally
			{
				List<Component> built = loading;
				loading = null;
				foreach (Component c in built) Wake(c);
			}
		}

		internal static void Loaded(Component c)
		{
			if (loading != null) loading.Add(c);
			else Wake(c);
		}

		/// <summary>Code outside functions (Main), then Awake.</summary>
		private static void Wake(Component c)
		{
			Send(c, "Main");
			Send(c, "Awake");
		}

		/// <summary>Calls a method by name, public or not, as the engine does; an exception is logged.</summary>
		public static object Send(object target, string message, params object[] args)
		{
			MethodInfo method = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
				.FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
			if (method == null) return null;
			try { return method.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
		}

		public static void SendMessage(GameObject target, string message, params object[] args)
		{
			foreach (Component c in target.components.ToList()) Send(c, message, args);
		}

		private static List<MonoBehaviour> Behaviours()
		{
			return GameObject.all.Where(g => g.activeSelf).SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
		}

		private static bool Runs(MonoBehaviour b) { return b.enabled && b.gameObject.alive; }

		/// <summary>One frame: Start where due, Update, coroutines, a GUI pass, then a level load.</summary>
		public static void Step()
		{
			frame++;
			Time.deltaTime = frameLength * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.timeSinceLevelLoad += Time.deltaTime;
			List<MonoBehaviour> behaviours = Behaviours();
			foreach (MonoBehaviour b in behaviours.Where(b => !b.started && Runs(b)))
			{
				b.started = true;
				if (Send(b, "Start") is IEnumerator routine) b.StartCoroutine(routine);
			}
			foreach (MonoBehaviour b in behaviours.Where(Runs)) Send(b, "Update");
			foreach (Coroutine c in coroutines.ToList())
			{
				if (!c.owner.gameObject.alive) coroutines.Remove(c);
				else if (c.Ready()) c.MoveNext();
				if (c.done) coroutines.Remove(c);
			}
			GUI.Clear();
			foreach (MonoBehaviour b in Behaviours().Where(Runs)) Send(b, "OnGUI");
			Input.Clear();
			GUI.pressed = null;
			if (pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				LoadScene(level);
			}
		}

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine(owner, routine);
			c.MoveNext();
			if (!c.done) coroutines.Add(c);
			return c;
		}

		public static void PressKey(KeyCode key) { Input.keys.Add(key); }
		public static void MoveMouse(float x, float y) { Input.axes["Mouse X"] = x; Input.axes["Mouse Y"] = y; }
		public static void PressButton(string label) { GUI.pressed = label; }
		public static IEnumerable<GameObject> Objects { get { return GameObject.all; } }
		/// <summary>What the last GUI pass drew, a line an item.</summary>
		public static IReadOnlyList<string> Drawn { get { return GUI.drawn; } }
	}

	public sealed class Coroutine
	{
		internal readonly MonoBehaviour owner;
		private readonly IEnumerator routine;
		private object waitFor;
		private int waitFrame;
		private float waitUntil;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }

		internal void MoveNext()
		{
			try { done = !routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); done = true; }
			if (done) return;
			waitFor = routine.Current;
			waitFrame = Engine.frame;
			if (waitFor is WaitForSeconds w) waitUntil = Time.time + w.seconds;
		}

		/// <summary>A request's answer is awaited at once: the network takes no game time.</summary>
		internal bool Ready()
		{
			if (waitFor is Coroutine c) return c.done;
			if (Engine.frame <= waitFrame) return false;
			if (waitFor is WaitForSeconds) return Time.time >= waitUntil;
			if (waitFor is WWW www) return www.Finish();
			return true;
		}
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
		/// <summary>Scales the clock: at 0 game time stands still.</summary>
		public static float timeScale { get; set; } = 1;
	}

	public enum KeyCode { None = 0, BackQuote = 96, Mouse0 = 323 }

	/// <summary>What the host set for the coming frame.</summary>
	public static class Input
	{
		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
		public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0; }
		internal static void Clear() { keys.Clear(); axes.Clear(); }
	}

	public static class Screen
	{
		public static int width { get; set; } = 1100;
		public static int height { get; set; } = 700;
		public static bool lockCursor { get; set; }
		public static bool showCursor { get; set; } = true;
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4,
		WindowsWebPlayer = 5, WindowsEditor = 7, LinuxPlayer = 13
	}

	public static class Application
	{
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsWebPlayer;
		/// <summary>The address of the page that hosts a web player.</summary>
		public static string srcValue { get; set; } = "";
		public static string loadedLevelName { get; internal set; }

		/// <summary>The level is loaded at the end of the frame.</summary>
		public static void LoadLevel(string name) { Engine.pendingLevel = name; }

		/// <summary>A call into the web page: printed with its arguments.</summary>
		public static void ExternalCall(string functionName, params object[] args)
		{
			Debug.Log("ExternalCall " + functionName + "(" + string.Join(", ", args.Select(Format)) + ")");
		}

		private static string Format(object arg)
		{
			if (arg is IList list) return "[" + string.Join(", ", list.Cast<object>().Select(Format)) + "]";
			return "\"" + arg + "\"";
		}
	}

	public static class Debug
	{
		public static void Log(object message) { System.Console.Out.WriteLine(message); }
		public static void LogException(Exception e) { Log(e.GetType().Name + ": " + e.Message); }
	}

	public static class Random
	{
		private static readonly System.Random random = new System.Random();
		/// <summary>The upper bound is excluded.</summary>
		public static int Range(int min, int max) { return random.Next(min, max); }
	}

	public enum NetworkConnectionError { NoError = 0, ConnectionFailed = 15 }

	public static class MasterServer
	{
		public static string ipAddress { get; set; } = "";
		public static int port { get; set; }
	}

	public static class Network
	{
		public static string natFacilitatorIP { get; set; } = "";
		public static int natFacilitatorPort { get; set; }
		public static string connectionTesterIP { get; set; } = "";
		public static int connectionTesterPort { get; set; }
	}

	public enum Space { World = 0, Self = 1 }

	public struct LayerMask
	{
		/// <summary>The project's layer names by number; the host names its own.</summary>
		public static readonly string[] layerNames = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI",
			"", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "" };
		public int value;
		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
		public static int NameToLayer(string layerName) { return System.Array.IndexOf(layerNames, layerName); }
	}

	public struct RaycastHit
	{
		public float distance { get; internal set; }
		public Rigidbody rigidbody { get; internal set; }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);

		/// <summary>The nearest hit.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
		{
			RaycastHit[] hits = RaycastAll(origin, direction, float.PositiveInfinity);
			hitInfo = hits.OrderBy(h => h.distance).FirstOrDefault();
			return hits.Length > 0;
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance)
		{
			return RaycastAll(origin, direction, distance, DefaultRaycastLayers);
		}

		/// <summary>Every sphere collider on a layer of the mask that the ray enters within the distance;
		/// a ray that starts inside a collider does not hit it. In no set order.</summary>
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance, int layerMask)
		{
			Vector3 d = direction.normalized;
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (GameObject g in GameObject.all.Where(g => g.activeSelf && (layerMask & (1 << g.layer)) != 0))
			{
				foreach (SphereCollider collider in g.components.OfType<SphereCollider>())
				{
					Vector3 fromCentre = origin - g.transform.position;
					float b = Vector3.Dot(fromCentre, d);
					float c = Vector3.Dot(fromCentre, fromCentre) - collider.radius * collider.radius;
					if (c <= 0 || b * b - c < 0) continue;
					float t = -b - (float)Math.Sqrt(b * b - c);
					if (t < 0 || t > distance) continue;
					hits.Add(new RaycastHit { distance = t, rigidbody = g.rigidbody });
				}
			}
			return hits.ToArray();
		}
	}
}
