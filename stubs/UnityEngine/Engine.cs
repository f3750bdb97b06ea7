// Stand-in for the Unity engine: objects, components, the frame, coroutines, scenes and input.
// Written from what the game's scripts and the example host call; it is not the engine itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public class GameObject
	{
		internal static List<GameObject> all = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		public string name;
		public int layer;
		public Transform transform;
		public bool activeSelf { get; private set; } = true;

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			all.Add(this);
		}

		public void SetActive(bool value) => activeSelf = value;

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T { gameObject = this };
			components.Add(component);
			if(component is MonoBehaviour behaviour)
				Engine.fresh.Add(behaviour);
			return component;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public static GameObject Find(string name) => all.Find(o => o.activeSelf && o.name == name);
	}

	public class Component
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string name => gameObject.name;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	/// <summary>
	/// Position and rotation relative to the parent; a child follows its parent.
	/// </summary>
	public class Transform : Component
	{
		Transform parentTransform;
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1f, 1f, 1f);

		/// <summary>Setting the parent keeps the world position and rotation.</summary>
		public Transform parent
		{
			get => parentTransform;
			set
			{
				Vector3 worldPosition = position;
				Quaternion worldRotation = rotation;
				parentTransform = value;
				position = worldPosition;
				rotation = worldRotation;
			}
		}

		public Vector3 position
		{
			get => parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition;
			set => localPosition = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
		}

		public Quaternion rotation
		{
			get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
			set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
		}

		public Vector3 forward => rotation * new Vector3(0f, 0f, 1f);
	}

	public class MonoBehaviour : Component
	{
		/// <summary>Runs the routine at once up to its first yield; the frame resumes it.</summary>
		public void StartCoroutine(IEnumerator routine)
		{
			if(routine.MoveNext())
				Engine.coroutines.Add(routine);
		}

		internal void Call(string method) =>
			GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
	}

	public class WaitForSeconds
	{
		internal float end;
		public WaitForSeconds(float seconds) => end = Time.time + seconds;
	}

	public class WaitForEndOfFrame { }

	public static class Time
	{
		public static float deltaTime;
		public static float time;
	}

	public enum KeyCode { Space, Return, Escape }

	/// <summary>Keys and clicks are down only in the frame in which the host presses them.</summary>
	public static class Input
	{
		static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		static bool mouseDown;
		public static Vector3 mousePosition;

		public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
		public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
		public static void Press(KeyCode key) => keysDown.Add(key);

		public static void Click(float x, float y)
		{
			mousePosition = new Vector3(x, y, 0f);
			mouseDown = true;
		}

		internal static void Release()
		{
			keysDown.Clear();
			mouseDown = false;
		}
	}

	public static class Application
	{
		public static event Action quitting;
		public static void Quit() => quitting?.Invoke();
	}

	/// <summary>
	/// The host's side: runs frames and the gizmo pass, and is the screen and speakers.
	/// </summary>
	public static class Engine
	{
		internal static List<MonoBehaviour> fresh = new List<MonoBehaviour>();
		internal static List<IEnumerator> coroutines = new List<IEnumerator>();

		/// <summary>True while behaviours wait for Start, coroutines run or a scene waits to load.</summary>
		public static bool Busy => fresh.Count > 0 || coroutines.Count > 0 || SceneManager.pending != null;

		internal static void Show(string line) => Console.WriteLine(line);

		internal static List<T> Active<T>() => GameObject.all.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<T>()).ToList();

		public static void Frame(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			List<MonoBehaviour> started = new List<MonoBehaviour>(fresh);
			fresh.Clear();
			started.ForEach(b => b.Call("Awake"));
			started.ForEach(b => b.Call("Start"));
			Active<MonoBehaviour>().ForEach(b => b.Call("Update"));
			Active<Rigidbody>().ForEach(r => r.Step(deltaTime));
			Active<Animation>().ForEach(a => a.Step(deltaTime));
			foreach(IEnumerator routine in coroutines.ToArray())
				if(!(routine.Current is WaitForSeconds wait && wait.end > Time.time) && !routine.MoveNext())
					coroutines.Remove(routine);
			Input.Release();
			if(SceneManager.pending != null)
				SceneManager.Load();
		}

		/// <summary>Calls OnDrawGizmos on every active behaviour, as the editor's scene view does.</summary>
		public static void DrawGizmos() => Active<MonoBehaviour>().ForEach(b => b.Call("OnDrawGizmos"));
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		/// <summary>The host registers each scene by name as a method that builds it.</summary>
		public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static string pending;

		public static void LoadScene(string sceneName) => pending = sceneName;

		internal static void Load()
		{
			GameObject.all.Clear();
			Engine.fresh.Clear();
			Engine.coroutines.Clear();
			string sceneName = pending;
			pending = null;
			scenes[sceneName]();
		}
	}
}
