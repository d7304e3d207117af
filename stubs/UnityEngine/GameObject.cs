// Stand-in of the Unity engine (not Unity): GameObject — components by type and by class name, activation
// (SetActive, activeSelf, activeInHierarchy, the Unity 4 `active`), tags, SendMessage, the Unity 4 shortcut
// properties and GameObject.Find by name or "a/b" path.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool selfActive = true;
		internal bool isAsset;
		readonly Transform trans;
		string tagName = "Untagged";

		public GameObject() : this("New Game Object")
		{
		}

		// A new object is an active scene root.
		public GameObject(string name)
		{
			this.name = name;
			trans = new Transform();
			trans.go = this;
			components.Add(trans);
			Host.gameObjects.Add(this);
		}

		public Transform transform { get { return trans; } }
		public GameObject gameObject { get { return this; } }
		public string tag { get { return tagName; } set { tagName = value; } }
		public bool activeSelf { get { return selfActive; } }

		public bool activeInHierarchy
		{
			get
			{
				if (isAsset || destroyed || !selfActive)
					return false;
				Transform p = trans.parentT;
				return p == null || p.go.activeInHierarchy;
			}
		}

		// Unity 4 (obsolete): reads activeInHierarchy.
		public bool active
		{
			get { return activeInHierarchy; }
		}

		public void SetActive(bool value)
		{
			if (selfActive == value)
				return;
			selfActive = value;
			Messages.Refresh(this);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		// Components named by [RequireComponent] are added first; an active object gets Awake and OnEnable at once.
		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (r.type != null && GetComponent(r.type) == null)
					AddComponent(r.type);
			}
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.go = this;
			components.Add(c);
			Messages.RefreshComponent(c);
			return c;
		}

		// The class is looked up by name across the loaded assemblies, UnityEngine first.
		public Component AddComponent(string className)
		{
			Type type = typeof(GameObject).Assembly.GetType("UnityEngine." + className);
			if (type == null)
			{
				foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				{
					Type found = a.GetType(className);
					if (found == null)
					{
						try
						{
							foreach (Type t in a.GetTypes())
							{
								if (t.Name == className && typeof(Component).IsAssignableFrom(t))
								{
									found = t;
									break;
								}
							}
						}
						catch (ReflectionTypeLoadException)
						{
						}
					}
					if (found != null && typeof(Component).IsAssignableFrom(found))
					{
						type = found;
						break;
					}
				}
			}
			if (type == null || !typeof(Component).IsAssignableFrom(type))
			{
				Debug.LogError("AddComponent: no component class named '" + className + "'");
				return null;
			}
			return AddComponent(type);
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (!c.destroyed && type.IsInstanceOfType(c))
					return c;
			}
			return null;
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			var result = new List<T>();
			Collect(this, includeInactive, result);
			return result.ToArray();
		}

		static void Collect<T>(GameObject go, bool includeInactive, List<T> result) where T : Component
		{
			if (!includeInactive && !go.selfActive)
				return;
			foreach (Component c in go.components)
			{
				if (!c.destroyed && c is T)
					result.Add((T)c);
			}
			foreach (Transform child in go.trans.children)
				Collect(child.go, includeInactive, result);
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		// Reaches every script on the object that has the method (not on inactive objects, as in Unity).
		public void SendMessage(string methodName)
		{
			Messages.Send(this, methodName, false, null, true);
		}

		public void SendMessage(string methodName, object value)
		{
			Messages.Send(this, methodName, true, value, true);
		}

		// Active objects only; "a/b" finds b under an object named a ("/a/b": a is a root).
		public static GameObject Find(string name)
		{
			if (name == null)
				return null;
			if (name.IndexOf('/') < 0)
			{
				foreach (GameObject go in Host.gameObjects)
				{
					if (!go.destroyed && go.name == name && go.activeInHierarchy)
						return go;
				}
				return null;
			}
			bool rooted = name.StartsWith("/");
			string path = name.TrimStart('/');
			int slash = path.IndexOf('/');
			string first = slash < 0 ? path : path.Substring(0, slash);
			string rest = slash < 0 ? "" : path.Substring(slash + 1);
			foreach (GameObject go in Host.gameObjects)
			{
				if (go.destroyed || go.name != first || (rooted && go.trans.parentT != null))
					continue;
				Transform t = rest.Length == 0 ? go.trans : go.trans.Find(rest);
				if (t != null && t.go.activeInHierarchy)
					return t.go;
			}
			return null;
		}
	}
}
