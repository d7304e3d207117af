// Stand-in of the Unity engine (not Unity): how the engine calls scripts — messages found by reflection
// (public or private, the most-derived declaration winning), activation (Awake, OnEnable, OnDisable),
// SendMessage, the coroutine scheduler, and exceptions inside scripts logged while the frame goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> cache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

		// The overloads of the most-derived class that declares the name (below MonoBehaviour), or null.
		internal static MethodInfo[] Find(Type type, string name)
		{
			Dictionary<string, MethodInfo[]> byName;
			if (!cache.TryGetValue(type, out byName))
			{
				byName = new Dictionary<string, MethodInfo[]>();
				cache[type] = byName;
			}
			MethodInfo[] found;
			if (byName.TryGetValue(name, out found))
				return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				var list = new List<MethodInfo>();
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
						list.Add(m);
				}
				if (list.Count > 0)
				{
					found = list.ToArray();
					break;
				}
			}
			byName[name] = found;
			return found;
		}

		// Calls the message on a script; with a value, a one-parameter overload gets it (a parameterless one is
		// called otherwise). Returns whether the script has the method.
		internal static bool Call(Component c, string name, bool hasValue, object value)
		{
			if (!(c is MonoBehaviour) || c.destroyed)
				return false;
			MethodInfo[] methods = Find(c.GetType(), name);
			if (methods == null)
				return false;
			MethodInfo method = methods[0];
			foreach (MethodInfo m in methods)
			{
				if (m.GetParameters().Length == (hasValue ? 1 : 0))
				{
					method = m;
					break;
				}
			}
			ParameterInfo[] ps = method.GetParameters();
			object[] args = null;
			if (ps.Length == 1)
			{
				Type pt = ps[0].ParameterType;
				object arg = hasValue ? value : null;
				if (arg == null && pt.IsValueType)
					arg = Activator.CreateInstance(pt);
				args = new object[] { arg };
			}
			try
			{
				object result = method.Invoke(c, args);
				IEnumerator routine = result as IEnumerator;
				if (routine != null)
					Coroutines.Start((MonoBehaviour)c, routine);
			}
			catch (TargetInvocationException e)
			{
				Host.ReportException(e.InnerException ?? e);
			}
			catch (Exception e)
			{
				Host.ReportException(e);
			}
			return true;
		}

		internal static bool Call(Component c, string name)
		{
			return Call(c, name, false, null);
		}

		// SendMessage: every script on the object that has the method; inactive objects get nothing.
		internal static void Send(GameObject go, string name, bool hasValue, object value, bool requireReceiver)
		{
			if ((object)go == null || !go.activeInHierarchy)
				return;
			bool received = false;
			foreach (Component c in go.components.ToArray())
			{
				if (Call(c, name, hasValue, value))
					received = true;
			}
			if (!received && requireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver! (" + go.name + ")");
		}

		// After anything that may change whether the object's scripts are active: Awake (then OnApplicationPause(false))
		// once when the object is first active in the hierarchy, then OnEnable/OnDisable as they turn on or off; children too.
		internal static void Refresh(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				RefreshComponent(c);
			foreach (Transform child in go.transform.children.ToArray())
				Refresh(child.go);
		}

		internal static void RefreshComponent(Component c)
		{
			if (c.destroyed || c.go == null)
				return;
			bool goActive = c.go.activeInHierarchy;
			if (goActive && !c.awoken)
			{
				c.awoken = true;
				Call(c, "Awake");
				// As Unity at start: each script hears that the application is not paused.
				Call(c, "OnApplicationPause", true, false);
				if (c.destroyed)
					return;
				goActive = c.go.activeInHierarchy;
			}
			Behaviour b = c as Behaviour;
			bool on = goActive && c.awoken && (b == null || b.enabledFlag);
			if (on && !c.isOn)
			{
				c.isOn = true;
				Call(c, "OnEnable");
			}
			else if (!on && c.isOn)
			{
				c.isOn = false;
				Call(c, "OnDisable");
			}
			if (!c.go.activeInHierarchy && c is MonoBehaviour)
				Coroutines.StopAll((MonoBehaviour)c);
		}

		// The scripts that get Update-like messages now: on active objects, enabled, started.
		internal static List<Component> Running()
		{
			var list = new List<Component>();
			foreach (GameObject go in Host.gameObjects.ToArray())
			{
				if (go.destroyed || !go.activeInHierarchy)
					continue;
				foreach (Component c in go.components)
				{
					if (c is MonoBehaviour && c.isOn && !c.destroyed)
						list.Add(c);
				}
			}
			return list;
		}

		internal static void Broadcast(string name)
		{
			foreach (Component c in Running())
			{
				if (c.isOn && c.started && !c.destroyed && Find(c.GetType(), name) != null)
					Call(c, name);
			}
		}

		// Start once, before the first Update, for every script that is on and not started yet.
		internal static void RunStarts()
		{
			for (int pass = 0; pass < 100; pass++)
			{
				bool any = false;
				foreach (Component c in Running())
				{
					if (c.started || !c.isOn || c.destroyed)
						continue;
					c.started = true;
					any = true;
					Call(c, "Start");
				}
				if (!any)
					break;
			}
		}

		// Destroy(): OnDisable for the whole tree, then OnDestroy, then the objects are gone.
		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed)
				return;
			GameObject go = obj as GameObject;
			Component comp = obj as Component;
			if (go != null)
			{
				var all = new List<GameObject>();
				CollectTree(go, all);
				foreach (GameObject g in all)
				{
					foreach (Component c in g.components.ToArray())
						Disable(c);
				}
				foreach (GameObject g in all)
				{
					foreach (Component c in g.components.ToArray())
						Kill(c);
					g.destroyed = true;
				}
				Transform parent = go.transform.parentT;
				if (parent != null)
					parent.children.Remove(go.transform);
			}
			else if (comp != null)
			{
				if (comp is Transform)
					return;
				Disable(comp);
				Kill(comp);
				comp.go.components.Remove(comp);
			}
			else
				obj.destroyed = true;
		}

		static void CollectTree(GameObject go, List<GameObject> all)
		{
			all.Add(go);
			foreach (Transform child in go.transform.children.ToArray())
				CollectTree(child.go, all);
		}

		static void Disable(Component c)
		{
			if (c.isOn && !c.destroyed)
			{
				c.isOn = false;
				Call(c, "OnDisable");
			}
		}

		static void Kill(Component c)
		{
			if (c.destroyed)
				return;
			if (c.awoken)
				Call(c, "OnDestroy");
			if (c is MonoBehaviour)
				Coroutines.StopAll((MonoBehaviour)c);
			c.destroyed = true;
		}
	}

	internal static class Coroutines
	{
		internal static readonly List<Coroutine> all = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null)
				return null;
			if (owner.destroyed || !owner.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine();
			co.owner = owner;
			co.routine = routine;
			owner.routines.Add(co);
			all.Add(co);
			Step(co);
			return co;
		}

		internal static Coroutine Start(MonoBehaviour owner, string methodName)
		{
			MethodInfo[] methods = Messages.Find(owner.GetType(), methodName);
			if (methods == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			try
			{
				ParameterInfo[] ps = methods[0].GetParameters();
				object[] args = ps.Length == 0 ? null : new object[] { ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null };
				return Start(owner, methods[0].Invoke(owner, args) as IEnumerator);
			}
			catch (TargetInvocationException e)
			{
				Host.ReportException(e.InnerException ?? e);
			}
			return null;
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			if (owner.routines.Count == 0)
				return;
			foreach (Coroutine co in owner.routines)
				co.done = true;
			owner.routines.Clear();
		}

		// Runs the routine to its next yield and notes what it waits for.
		static void Step(Coroutine co)
		{
			if (co.done)
				return;
			bool more;
			try
			{
				more = co.routine.MoveNext();
			}
			catch (Exception e)
			{
				Host.ReportException(e);
				more = false;
			}
			if (co.done)
				return;
			if (!more)
			{
				Finish(co);
				return;
			}
			object current = co.routine.Current;
			co.yieldFrame = Time.frameCount;
			co.resumeAt = -1;
			co.waitFor = null;
			if (current is WaitForSeconds)
				co.resumeAt = Time.timeD + ((WaitForSeconds)current).seconds;
			else if (current is Coroutine)
				co.waitFor = (Coroutine)current;
			else if (current is IEnumerator)
				co.waitFor = Start(co.owner, (IEnumerator)current);
		}

		// A finished routine resumes the routines waiting for it at once.
		static void Finish(Coroutine co)
		{
			co.done = true;
			co.owner.routines.Remove(co);
			foreach (Coroutine waiter in all.ToArray())
			{
				if (!waiter.done && waiter.waitFor == co)
				{
					waiter.waitFor = null;
					Step(waiter);
				}
			}
		}

		// Once a frame, after Update: yield null resumes the next frame, WaitForSeconds once its scaled time passed.
		internal static void Run()
		{
			foreach (Coroutine co in all.ToArray())
			{
				if (co.done)
					continue;
				if (co.owner.destroyed || !co.owner.go.activeInHierarchy)
				{
					StopAll(co.owner);
					continue;
				}
				if (co.waitFor != null && !co.waitFor.done)
					continue;
				if (Time.frameCount <= co.yieldFrame)
					continue;
				if (co.resumeAt >= 0 && Time.timeD + 1e-5 < co.resumeAt)
					continue;
				Step(co);
			}
			all.RemoveAll(c => c.done);
		}
	}
}
