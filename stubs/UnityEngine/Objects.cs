// Stand-in for the game engine (UnityEngine): objects, components and their shortcuts, kept as plain
// bookkeeping so that the scripts run. Nothing is rendered or played: renderers, audio and animations
// only keep the state that the host prints.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		private string _name;
		public virtual string name { get { return _name; } set { _name = value; } }
		internal bool destroyed;

		public static implicit operator bool(Object o) { return o != null && !o.destroyed; }

		/// <summary>A GameObject leaves the scene at once, with its children.</summary>
		public static void Destroy(Object o)
		{
			if (o is GameObject g) g.Remove();
			else if (o != null) o.destroyed = true;
		}

		public static void DontDestroyOnLoad(Object o)
		{
			GameObject g = o as GameObject ?? (o as Component)?.gameObject;
			if (g != null) g.keep = true;
		}

		/// <summary>Copies the object (its components, not its children) into the scene at a place.</summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			GameObject copy = new GameObject(source.name + "(Clone)") { layer = source.layer };
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			foreach (Component c in source.components.Where(c => !(c is Transform)))
			{
				Component clone = c.Copy();
				clone.gameObject = copy;
				if (clone is MonoBehaviour b) b.started = false;
				copy.components.Add(clone);
				Engine.Loaded(clone);
			}
			return original is Component ? copy.GetComponent(original.GetType()) : copy;
		}

		public override string ToString() { return name; }
	}

	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> all = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		internal bool keep;
		private bool active = true;
		public int layer;

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			all.Add(this);
		}

		public Transform transform { get; }
		public bool activeSelf { get { return active; } }
		public void SetActive(bool value) { active = value; }

		/// <summary>Only active objects still in the scene are found.</summary>
		public static GameObject Find(string name) { return all.FirstOrDefault(g => g.active && g.name == name); }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			Engine.Loaded(c);
			return c;
		}

		public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		/// <summary>A script is found by the name of its class.</summary>
		public Component GetComponent(string type) { return components.FirstOrDefault(c => c.GetType().Name == type); }

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		internal bool alive { get { return !destroyed && active; } }

		internal void Remove()
		{
			destroyed = true;
			all.Remove(this);
			foreach (Transform child in transform.children.ToList()) child.gameObject.Remove();
			transform.parent = null;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public Transform transform { get { return gameObject.transform; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public AudioSource audio { get { return gameObject.audio; } }
		public Animation animation { get { return gameObject.animation; } }
		public Camera camera { get { return gameObject.camera; } }
		public GUIText guiText { get { return gameObject.guiText; } }
		internal Component Copy() { return (Component)MemberwiseClone(); }
	}

	public class Behaviour : Component
	{
		private bool _enabled = true;
		public bool enabled { get { return _enabled; } set { _enabled = value; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		/// <summary>Runs the routine to its first yield; the engine resumes it each frame after Update.</summary>
		public Coroutine StartCoroutine(System.Collections.IEnumerator routine) { return Engine.Start(this, routine); }
		public Coroutine StartCoroutine_Auto(System.Collections.IEnumerator routine) { return StartCoroutine(routine); }
		public static void print(object message) { Debug.Log(message); }
	}

	/// <summary>World position; a child keeps its offset when its parent moves.</summary>
	public class Transform : Component
	{
		private Vector3 _position;
		private Transform _parent;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 eulerAngles;
		public Vector3 localScale = new Vector3(1, 1, 1);

		public Vector3 position
		{
			get { return _position; }
			set
			{
				Vector3 moved = value - _position;
				_position = value;
				foreach (Transform child in children) child.position = child.position + moved;
			}
		}

		public Transform parent
		{
			get { return _parent; }
			set
			{
				_parent?.children.Remove(this);
				_parent = value;
				value?.children.Add(this);
			}
		}

		public Quaternion rotation { get { return new Quaternion(eulerAngles); } set { eulerAngles = value.eulerAngles; } }
		public Transform Find(string name) { return children.FirstOrDefault(c => c.name == name); }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		/// <summary>The scripts translate in world space only, so the object's own rotation is not applied.</summary>
		public void Translate(Vector3 translation, Space relativeTo) { position = position + translation; }
		public void Rotate(Vector3 eulers, Space relativeTo) { eulerAngles = eulerAngles + eulers; }
	}

	public class Rigidbody : Component
	{
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
	}

	/// <summary>The only collider kind: a sphere round the object's position.</summary>
	public class SphereCollider : Component
	{
		public float radius = 0.5f;
	}

	public class Material
	{
		private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }
		public Color GetColor(string propertyName) { return colors.TryGetValue(propertyName, out Color c) ? c : Color.white; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();
	}

	public class AudioClip : Object { public float length = 1; }

	/// <summary>A clip plays for its length; a source without a clip plays until stopped.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		private bool playing;
		private float startedAt;
		public bool isPlaying { get { return playing && (!clip || Time.time - startedAt < clip.length); } }
		public void Play() { playing = true; startedAt = Time.time; }
		public void Stop() { playing = false; }
	}

	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	/// <summary>Keeps the name of the clip last played.</summary>
	public class Animation : Behaviour
	{
		public string playing;
		public void CrossFade(string animation) { playing = animation; }
		public bool Play(string animation, PlayMode mode) { playing = animation; return true; }
	}

	public class Camera : Behaviour
	{
		/// <summary>A plain orthographic projection: ten pixels a unit from the screen's centre.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 offset = position - transform.position;
			return new Vector3(Screen.width / 2f + offset.x * 10, Screen.height / 2f + offset.y * 10, offset.z);
		}
	}

	public class GUIText : Behaviour { public string text; }
	public class GUITexture : Behaviour { }
	public class Texture : Object { }
	/// <summary>A blank placeholder image.</summary>
	public class Texture2D : Texture { }
	public class ScriptableObject : Object { }
	public class GUISkin : ScriptableObject { }
}
