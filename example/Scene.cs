/*
 * The host's part of a scene: builds named objects and scripts in code, as the engine's scene and
 * prefab files would. The example and the tests use it; it builds only what they ask for.
 */
using System;
using System.Reflection;
using UnityEngine;

public static class Scene
{
	// The object at "a/b/c" under parent (under a new root when parent is null), made where missing.
	// A part may end in ":Type,Type" to add those components, e.g. "Coin/Count:UILabel".
	public static GameObject Obj(string path, GameObject parent = null)
	{
		GameObject current = parent;
		foreach (string part in path.Split('/'))
		{
			string[] nameAndTypes = part.Split(':');
			Transform found = current == null ? null : current.transform.FindChild(nameAndTypes[0]);
			GameObject next = found != null ? found.gameObject : MakeChild(nameAndTypes[0], current);
			if (nameAndTypes.Length > 1)
			{
				foreach (string typeName in nameAndTypes[1].Split(','))
				{
					Type type = TypeNamed(typeName);
					if (next.GetComponent(type) == null)
						next.AddComponent(type);
				}
			}
			current = next;
		}
		return current;
	}

	// Objects with the widgets a screen reads: a label, a sprite and a button, unless types are given.
	public static GameObject Widget(string path, GameObject parent = null)
	{
		return Obj(path.Contains(":") ? path : path + ":UILabel,UISlicedSprite,UIButton", parent);
	}

	public static void Widgets(GameObject parent, params string[] paths)
	{
		foreach (string path in paths)
			Widget(path, parent);
	}

	// A script as the scene loads it: its object is inactive while the script's empty public fields
	// get objects named after them (widgets for GameObject fields, the field's own type otherwise)
	// and setup runs, then Awake and OnEnable follow once it is active.
	public static T Script<T>(string path, GameObject parent = null, Action<T> setup = null) where T : Component
	{
		GameObject obj = Obj(path, parent);
		bool active = obj.activeSelf;
		obj.SetActive(false);
		T script = obj.GetComponent<T>() ?? obj.AddComponent<T>();
		Fill(script);
		if (setup != null)
			setup(script);
		obj.SetActive(active);
		return script;
	}

	public static void Fill(Component script)
	{
		foreach (FieldInfo field in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			if (field.DeclaringType.Namespace == "UnityEngine" || field.GetValue(script) as UnityEngine.Object != null)
				continue;
			if (field.FieldType == typeof(GameObject))
				field.SetValue(script, Widget(field.Name, script.gameObject));
			else if (field.FieldType == typeof(Transform))
				field.SetValue(script, Obj(field.Name, script.gameObject).transform);
			else if (!typeof(Component).IsAssignableFrom(field.FieldType) || field.FieldType.IsAbstract)
				continue;
			else if (field.FieldType.Namespace == "UnityEngine" || typeof(UIWidget).IsAssignableFrom(field.FieldType)
				|| typeof(UIButton).IsAssignableFrom(field.FieldType) || typeof(UISlider).IsAssignableFrom(field.FieldType)
				|| typeof(UICheckbox).IsAssignableFrom(field.FieldType) || field.FieldType == typeof(UIEventListener))
				field.SetValue(script, Obj(field.Name, script.gameObject).AddComponent(field.FieldType));
		}
	}

	// A prefab registered for Resources.Load under path, built by build.
	public static GameObject Prefab(string path, Action<GameObject> build = null)
	{
		GameObject prefab = Host.NewPrefab(path.Substring(path.LastIndexOf('/') + 1));
		if (build != null)
			build(prefab);
		Host.RegisterResource(path, prefab);
		return prefab;
	}

	static GameObject MakeChild(string name, GameObject parent)
	{
		GameObject child = new GameObject(name);
		if (parent != null)
			child.transform.parent = parent.transform;
		return child;
	}

	static Type TypeNamed(string name)
	{
		Type type = typeof(GameObject).Assembly.GetType("UnityEngine." + name) ?? typeof(UILabel).Assembly.GetType(name);
		if (type == null)
			throw new ArgumentException("no component type " + name);
		return type;
	}
}
