// Stand-in for the Unity engine (namespace UnityEngine): only the members that the scripts in src/
// call, with Unity's object model, and Engine, which does the host's part (scene load, frames, keys).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;

		public virtual string name { get; set; }

		public static implicit operator bool(Object obj) { return obj != null && !obj.destroyed; }

		/// <summary>
		/// Destroy takes effect at once in this stub, removing the object and its children from the
		/// scene immediately, unlike Unity, which delays destruction to the end of the current
		/// frame.
		/// </summary>
		public static void Destroy(Object obj) { if (obj) obj.Remove(); }

		public static void DestroyImmediate(Object obj) { Destroy(obj); }

		internal virtual void Remove() { destroyed = true; }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			// Only a GameObject can be copied in this stub, as any other original fails the cast,
			// unlike Unity, which also clones a component passed on its own.
			GameObject copy = ((GameObject)original).Copy(original.name + "(Clone)");
			copy.transform.localPosition = position;
			copy.transform.localRotation = rotation;
			return copy;
		}

		public static Object FindObjectOfType(Type type)
		{
			return GameObject.Live().SelectMany(g => g.components).FirstOrDefault(type.IsInstanceOfType);
		}
	}

	public class GameObject : Object
	{
		internal static List<GameObject> all = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		internal bool asset;

		public bool activeSelf { get; private set; } = true;
		public Transform transform { get; }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		internal bool InScene { get { return !destroyed && activeSelf && (transform.parent == null ? !asset : transform.parent.gameObject.InScene); } }

		public GameObject(string name)
		{
			this.name = name;
			transform = Attach(new Transform());
			all.Add(this);
		}

		internal static List<GameObject> Live() { return all.Where(g => g.InScene).ToList(); }

		public static GameObject Find(string name) { return Live().FirstOrDefault(g => g.name == name); }

		T Attach<T>(T component) where T : Component
		{
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = Attach(new T());
			if (InScene && component is MonoBehaviour behaviour) Engine.Wake(behaviour);
			return component;
		}

		public void SetActive(bool value)
		{
			bool wasActive = InScene;
			activeSelf = value;
			if (!wasActive && InScene)
				foreach (MonoBehaviour behaviour in GetComponentsInChildren<MonoBehaviour>()) Engine.Wake(behaviour);
		}

		public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			if (!activeInHierarchy) return new T[0];
			return components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();
		}

		public void SendMessage(string methodName, object value)
		{
			bool received = false;
			foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
				received |= Engine.Call(behaviour, methodName, value);
			if (!received) Engine.Log("SendMessage " + methodName + " has no receiver!");
		}

		internal GameObject Copy(string copyName)
		{
			GameObject copy = new GameObject(copyName) { activeSelf = activeSelf };
			foreach (Component component in components.Where(c => !(c is Transform))) copy.Attach(component.CopyFor(copy));
			foreach (Transform child in transform.children) child.gameObject.Copy(child.name).transform.parent = copy.transform;
			if (copy.InScene) foreach (MonoBehaviour behaviour in copy.GetComponentsInChildren<MonoBehaviour>()) Engine.Wake(behaviour);
			return copy;
		}

		internal override void Remove()
		{
			base.Remove();
			all.Remove(this);
			transform.parent = null;
			foreach (Transform child in transform.children.ToList()) child.gameObject.Remove();
			foreach (Component component in components) component.destroyed = true;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }

		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }

		internal virtual Component CopyFor(GameObject copy) { return (Component)MemberwiseClone(); }

		internal override void Remove()
		{
			base.Remove();
			gameObject.components.Remove(this);
		}
	}

	public class Transform : Component
	{
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition;
		public Quaternion localRotation;

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
			}
		}

		public T GetComponentInChildren<T>() where T : Component { return gameObject.GetComponentsInChildren<T>().FirstOrDefault(); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		internal override Component CopyFor(GameObject copy)
		{
			MonoBehaviour behaviour = (MonoBehaviour)base.CopyFor(copy);
			behaviour.awoken = behaviour.started = false;
			return behaviour;
		}
	}

	public enum RigidbodyConstraints { FreezePositionX = 2, FreezePositionZ = 8 }

	public class Rigidbody : Component
	{
		public RigidbodyConstraints constraints;
		public Vector3 inertiaTensor = new Vector3(1, 1, 1);
	}

	public class MeshRenderer : Component
	{
		/// <summary>
		/// A plain field in this stub, so reading it gives the stored array and materials, unlike
		/// Unity's getter, which hands out instanced copies.
		/// </summary>
		public Material[] materials;

		internal override Component CopyFor(GameObject copy)
		{
			MeshRenderer renderer = (MeshRenderer)base.CopyFor(copy);
			renderer.materials = materials.Select(m => new Material(m.shader) { colors = new Dictionary<string, Color>(m.colors) }).ToArray();
			return renderer;
		}
	}

	public class Material : Object
	{
		internal Dictionary<string, Color> colors = new Dictionary<string, Color>();

		public Shader shader;

		public Material(Shader shader) { this.shader = shader; }

		public void SetColor(string name, Color color) { colors[name] = color; }

		public Color GetColor(string name) { return colors.TryGetValue(name, out Color color) ? color : new Color(); }
	}

	public class Shader : Object { }

	public class Font : Object { }

	public class Texture2D : Object
	{
		/// <summary>
		/// The size is ignored in this stub; Unity creates a texture of that size.
		/// </summary>
		public Texture2D(int width, int height) { }
	}

	public enum LightShadows { None, Hard }

	public class Light : Behaviour
	{
		public LightShadows shadows;
	}

	public struct Vector3
	{
		public float x, y, z;

		public static Vector3 zero { get { return new Vector3(); } }

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 operator *(Vector3 v, float d) { return new Vector3(v.x * d, v.y * d, v.z * d); }
	}

	public struct Quaternion { }

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public struct Color32
	{
		public byte r, g, b, a;

		public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static implicit operator Color(Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	/// <summary>
	/// Kept in a plain text file in the working folder, one key=value a line, read and written on each call.
	/// </summary>
	public static class PlayerPrefs
	{
		const string file = "PlayerPrefs.txt";

		static Dictionary<string, string> Read()
		{
			Dictionary<string, string> prefs = new Dictionary<string, string>();
			if (File.Exists(file))
				foreach (string line in File.ReadAllLines(file).Where(l => l.Contains('=')))
					prefs[line.Substring(0, line.IndexOf('='))] = line.Substring(line.IndexOf('=') + 1);
			return prefs;
		}

		public static string GetString(string key) { return Read().TryGetValue(key, out string value) ? value : ""; }

		public static int GetInt(string key) { return int.TryParse(GetString(key), out int value) ? value : 0; }

		public static void SetString(string key, string value)
		{
			Dictionary<string, string> prefs = Read();
			prefs[key] = value;
			File.WriteAllLines(file, prefs.Select(p => p.Key + "=" + p.Value));
		}

		public static void SetInt(string key, int value) { SetString(key, "" + value); }
	}

	public static class Resources
	{
		internal static Dictionary<string, List<Object>> folders = new Dictionary<string, List<Object>>();

		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			return folders.TryGetValue(path, out List<Object> found) ? found.Where(systemTypeInstance.IsInstanceOfType).ToArray() : new Object[0];
		}
	}

	public static class Time
	{
		public static float timeScale = 1;
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed, writable size in this stub, unlike Unity, which reports the actual window size.
		/// </summary>
		public static int width = 1280, height = 720;
	}

	public enum KeyCode { Escape, LeftArrow, RightArrow }

	public static class Input
	{
		public static bool GetKeyUp(KeyCode key) { return Engine.keysUp.Contains(key); }
	}

	public static class Application
	{
		/// <summary>
		/// Only records the asked scene in this stub, unlike Unity, which loads that scene and
		/// unloads the current one.
		/// </summary>
		public static void LoadLevel(string name) { Engine.sceneAsked = name; }

		public static void LoadLevel(int index) { Engine.sceneAsked = "" + index; }

		public static void LoadLevelAsync(string name) { Engine.sceneAsked = name; }
	}

	public static class GUI
	{
		/// <summary>
		/// Only keeps the text in this stub, while Unity draws it on screen.
		/// </summary>
		public static void Label(Rect position, string text) { Engine.label = text; }
	}

	/// <summary>
	/// The host's part: loads a scene built in code, runs its frames and passes key releases on.
	/// </summary>
	public static class Engine
	{
		const BindingFlags anyMethod = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		static bool loading;
		static HashSet<KeyCode> released = new HashSet<KeyCode>();
		internal static HashSet<KeyCode> keysUp = new HashSet<KeyCode>();

		/// <summary>The scene that a script asked for, or null.</summary>
		public static string sceneAsked;
		/// <summary>The text of the last GUI.Label, or null.</summary>
		public static string label;

		/// <summary>Clears the scene, runs build and then wakes the scene's active behaviours, as a scene load does.</summary>
		public static void Load(Action build)
		{
			GameObject.all.Clear();
			Resources.folders.Clear();
			sceneAsked = label = null;
			loading = true;
			build();
			loading = false;
			foreach (MonoBehaviour behaviour in Behaviours()) Wake(behaviour);
		}

		/// <summary>Puts a prefab asset under a Resources folder; it is not in the scene.</summary>
		public static void AddPrefab(string folder, GameObject prefab)
		{
			prefab.asset = true;
			if (!Resources.folders.ContainsKey(folder)) Resources.folders[folder] = new List<Object>();
			Resources.folders[folder].Add(prefab);
		}

		/// <summary>The key is up for the next frame only.</summary>
		public static void Release(KeyCode key) { released.Add(key); }

		/// <summary>
		/// Unlike Unity's frame loop, this calls no FixedUpdate or OnGUI.
		/// </summary>
		public static void Frame()
		{
			keysUp = released;
			released = new HashSet<KeyCode>();
			foreach (MonoBehaviour behaviour in Behaviours().Where(b => !b.started))
				if (Running(behaviour))
				{
					behaviour.started = true;
					Call(behaviour, "Start");
				}
			foreach (string method in new[] { "Update", "LateUpdate" })
				foreach (MonoBehaviour behaviour in Behaviours())
					if (Running(behaviour)) Call(behaviour, method);
			keysUp.Clear();
		}

		static List<MonoBehaviour> Behaviours() { return GameObject.Live().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList(); }

		static bool Running(MonoBehaviour behaviour) { return behaviour && behaviour.enabled && behaviour.gameObject.InScene; }

		internal static void Wake(MonoBehaviour behaviour)
		{
			if (loading || behaviour.awoken) return;
			behaviour.awoken = true;
			Call(behaviour, "Awake");
		}

		/// <summary>Calls the named method if the target has it; an exception is logged, as Unity does. False when there is no such method.</summary>
		public static bool Call(object target, string method, params object[] args)
		{
			MethodInfo found = target.GetType().GetMethod(method, anyMethod);
			if (found == null || found.GetParameters().Length != args.Length) return false;
			try
			{
				found.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Log(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
			}
			return true;
		}

		internal static void Log(string text) { Console.WriteLine(text); }
	}
}
