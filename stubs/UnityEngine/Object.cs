// Stand-in of the Unity engine (not Unity): UnityEngine.Object — names, destroyed objects comparing equal to
// null, Destroy (applied at the end of the frame), DontDestroyOnLoad, Instantiate (deep copy of a GameObject
// tree with references inside the tree remapped) and FindObjectOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	/// <summary>
	/// Every engine object registers with Host when constructed, compares equal to null once
	/// destroyed, and is only queued by Destroy. Instantiate goes through Cloner, which first
	/// copies the GameObject tree, mapping each source object to its copy. It then copies the
	/// component fields through that map, so references inside the tree point at the copies, and
	/// runs Messages.Refresh so the new scripts wake. Assets are copied field by field without
	/// remapping.
	/// </summary>
	public class Object
	{
		internal bool destroyed;
		string objectName = "";

		public Object()
		{
			Host.allObjects.Add(this);
		}

		public string name
		{
			get { return GetName(); }
			set { SetName(value); }
		}

		internal virtual string GetName()
		{
			return objectName;
		}

		internal virtual void SetName(string value)
		{
			objectName = value;
		}

		// Engine types with state that a plain field copy does not carry over copy it here (Instantiate).
		internal virtual void CopyFrom(Object source)
		{
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public static bool operator ==(Object x, Object y)
		{
			if ((object)x == null && (object)y == null)
				return true;
			if ((object)y == null)
				return x.destroyed;
			if ((object)x == null)
				return y.destroyed;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public static implicit operator bool(Object exists)
		{
			return (object)exists != null && !exists.destroyed;
		}

		public static void Destroy(Object obj)
		{
			if ((object)obj == null || obj.destroyed)
				return;
			if (!Host.pendingDestroy.Contains(obj))
				Host.pendingDestroy.Add(obj);
		}

		/// <summary>
		/// This stub does nothing here, unlike Unity, which keeps the target alive when a new scene
		/// loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Clone(original, true, position, rotation);
		}

		// Active scene objects only, in creation order.
		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in Host.gameObjects.ToArray())
			{
				if (go.destroyed || !go.activeInHierarchy)
					continue;
				if (type.IsInstanceOfType(go))
					return go;
				foreach (Component c in go.components)
				{
					if (!c.destroyed && type.IsInstanceOfType(c))
						return c;
				}
			}
			return null;
		}
	}

	// Instantiate: copies the GameObject tree, then the components' fields (public and private, not
	// [NonSerialized], not readonly, no delegates). Unity objects inside the copied tree are remapped to their
	// copies, arrays and List<T> are copied element by element, [Serializable] classes of the game are copied
	// deep, other references are kept.
	internal static class Cloner
	{
		public static Object Clone(Object original, bool placed, Vector3 position, Quaternion rotation)
		{
			if ((object)original == null || original.destroyed)
				throw new ArgumentException("The Object you want to instantiate is null.");
			Component sourceComponent = original as Component;
			GameObject sourceGo = sourceComponent != null ? sourceComponent.gameObject : original as GameObject;
			if (sourceGo == null)
				return CloneAsset(original);

			var map = new Dictionary<Object, Object>();
			var pairs = new List<KeyValuePair<Component, Component>>();
			GameObject copy = CopyTree(sourceGo, null, map, pairs);
			copy.name = sourceGo.name + "(Clone)";
			Transform t = copy.transform;
			Transform s = sourceGo.transform;
			t.localPosition = placed ? position : s.position;
			t.localRotation = placed ? rotation : s.rotation;
			t.localScale = s.localScale;
			foreach (var pair in pairs)
			{
				CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map);
				pair.Value.CopyFrom(pair.Key);
			}
			Messages.Refresh(copy);
			return sourceComponent != null ? map[sourceComponent] : copy;
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject go = new GameObject(source.name);
			go.selfActive = source.selfActive;
			go.tag = source.tag;
			Transform t = go.transform;
			Transform s = source.transform;
			map[source] = go;
			map[s] = t;
			if (parent != null)
			{
				t.parentT = parent;
				parent.children.Add(t);
			}
			t.localPosition = s.localPosition;
			t.localRotation = s.localRotation;
			t.localScale = s.localScale;
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed)
					continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.go = go;
				Behaviour b = c as Behaviour;
				if (b != null)
					((Behaviour)copy).enabledFlag = b.enabledFlag;
				go.components.Add(copy);
				map[c] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(c, copy));
			}
			foreach (Transform child in s.children)
				CopyTree(child.gameObject, t, map, pairs);
			return go;
		}

		static Object CloneAsset(Object original)
		{
			Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
			CopyFields(original, copy, original.GetType(), new Dictionary<Object, Object>());
			copy.CopyFrom(original);
			copy.name = original.name + "(Clone)";
			return copy;
		}

		static bool IsEngineBase(Type t)
		{
			return t == null || t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour);
		}

		static void CopyFields(object source, object target, Type type, Dictionary<Object, Object> map)
		{
			for (Type t = type; !IsEngineBase(t); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Private fields without [SerializeField] are copied too, unlike Unity, where
					// the clone keeps their initial values.
					if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType))
						continue;
					f.SetValue(target, CopyValue(f.GetValue(source), map, 0));
				}
			}
		}

		static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
		{
			if (value == null)
				return null;
			Object obj = value as Object;
			if ((object)obj != null)
			{
				Object mapped;
				return map.TryGetValue(obj, out mapped) ? mapped : obj;
			}
			Type t = value.GetType();
			if (t.IsValueType || value is string || depth > 8)
				return value;
			Array array = value as Array;
			if (array != null)
			{
				Array copy = (Array)array.Clone();
				if (copy.Rank == 1 && !t.GetElementType().IsValueType)
				{
					for (int i = 0; i < copy.Length; i++)
						copy.SetValue(CopyValue(copy.GetValue(i), map, depth + 1), i);
				}
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)value)
					list.Add(CopyValue(item, map, depth + 1));
				return list;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && !(value is Delegate) && t.Assembly == typeof(Cloner).Assembly && t.Namespace != "System")
			{
				object copy = RuntimeHelpers.GetUninitializedObject(t);
				for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
				{
					foreach (FieldInfo f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						f.SetValue(copy, CopyValue(f.GetValue(value), map, depth + 1));
				}
				return copy;
			}
			return value;
		}
	}
}
