// Stand-in of the Unity engine (not Unity): the player loop driven by the host (tests, example) through
// Host, and the engine's static services: Time, Application, Debug, Screen, Random, UnityException.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Host
	{
		internal static readonly List<Object> allObjects = new List<Object>();
		internal static readonly List<GameObject> gameObjects = new List<GameObject>();
		internal static readonly List<Object> pendingDestroy = new List<Object>();
		internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();

		// Real seconds per frame (Time.time advances by FrameTime * timeScale).
		public static float FrameTime = 0.02f;
		public static readonly List<string> Errors = new List<string>();
		public static readonly List<string> Logs = new List<string>();
		public static bool QuitRequested;

		// Clears the world: every object destroyed (no messages), resources, time, input, PlayerPrefs (memory
		// only; the file is left as it is), screen 1280x720, Errors and Logs.
		public static void Reset()
		{
			foreach (Object o in allObjects)
				o.destroyed = true;
			allObjects.Clear();
			gameObjects.Clear();
			pendingDestroy.Clear();
			resources.Clear();
			Coroutines.all.Clear();
			Physics.Clear();
			Time.Reset();
			Input.Reset();
			PlayerPrefs.FilePath = null;
			PlayerPrefs.DeleteAll();
			Random.Reset();
			QuitRequested = false;
			FrameTime = 0.02f;
			Screen.width = 1280;
			Screen.height = 720;
			Errors.Clear();
			Logs.Clear();
		}

		// One frame: time; Start for new scripts; FixedUpdate and the physics step for each 0.02 s of scaled
		// time; Update; coroutines; LateUpdate; pending Destroy(); one-frame input cleared.
		public static void Frame()
		{
			Time.BeginFrame(FrameTime);
			Input.BeginFrame();
			Messages.RunStarts();
			Time.fixedAccum += Time.dt;
			while (Time.fixedAccum >= Time.fixedStep - 1e-7)
			{
				Time.fixedAccum -= Time.fixedStep;
				Time.dt = Time.fixedStep;
				Messages.Broadcast("FixedUpdate");
				Physics.Step(Time.fixedStep);
				Time.dt = FrameTime * Time.scale;
			}
			Messages.Broadcast("Update");
			Coroutines.Run();
			Messages.Broadcast("LateUpdate");
			ApplyDestroys();
			Input.EndFrame();
		}

		public static void Frames(int n)
		{
			for (int i = 0; i < n; i++)
				Frame();
		}

		// Frames of FrameTime real seconds until s seconds have passed.
		public static void Seconds(float s)
		{
			int n = (int)Math.Ceiling(s / FrameTime - 1e-4);
			Frames(Math.Max(n, 0));
		}

		internal static void ApplyDestroys()
		{
			for (int guard = 0; guard < 100 && pendingDestroy.Count > 0; guard++)
			{
				Object[] batch = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				foreach (Object o in batch)
					Messages.DestroyNow(o);
			}
			gameObjects.RemoveAll(g => g.destroyed);
		}

		// As NGUI's UICamera: an active object without a disabled collider gets OnClick.
		public static bool Click(GameObject go)
		{
			if (go == null || !go.activeInHierarchy)
				return false;
			foreach (Component c in go.components)
			{
				Collider col = c as Collider;
				if (col != null && !col.enabled)
					return false;
			}
			Messages.Send(go, "OnClick", false, null, false);
			return true;
		}

		public static void Tap(Vector3 screenPos)
		{
			Input.Queue(delegate { Input.mousePos = screenPos; Input.down[0] = true; });
		}

		public static void MouseDown(Vector3 screenPos)
		{
			Input.Queue(delegate { Input.mousePos = screenPos; Input.down[0] = true; });
		}

		public static void MouseUp(Vector3 screenPos)
		{
			Input.Queue(delegate { Input.mousePos = screenPos; Input.up[0] = true; });
		}

		public static void PressKey(KeyCode key)
		{
			Input.Queue(delegate { Input.keysDown.Add(key); });
		}

		public static void Pause()
		{
			SendToAll("OnApplicationPause", true, true);
		}

		public static void Resume()
		{
			SendToAll("OnApplicationPause", true, false);
		}

		public static void Quit()
		{
			SendToAll("OnApplicationQuit", false, null);
		}

		static void SendToAll(string name, bool hasValue, object value)
		{
			foreach (GameObject go in gameObjects.ToArray())
			{
				if (go.destroyed || !go.activeInHierarchy)
					continue;
				foreach (Component c in go.components.ToArray())
				{
					if (c.awoken)
						Messages.Call(c, name, hasValue, value);
				}
			}
		}

		// A GameObject that is an asset: not in the scene, no messages, not found by Find/FindObjectOfType.
		public static GameObject NewPrefab(string name)
		{
			GameObject go = new GameObject(name);
			go.isAsset = true;
			return go;
		}

		// Resources.Load(path) returns the asset; a scene GameObject registered becomes an asset.
		public static void RegisterResource(string path, Object asset)
		{
			GameObject go = asset as GameObject;
			if (asset is Component)
				go = ((Component)asset).gameObject;
			if (go != null && !go.isAsset)
			{
				Transform.SetAsset(go, true);
				Messages.Refresh(go);
			}
			resources[path] = asset;
		}

		public static void SetScreen(int w, int h)
		{
			Screen.width = w;
			Screen.height = h;
		}

		internal static void ReportException(Exception e)
		{
			string text = e.GetType().FullName + ": " + e.Message + "\n" + e.StackTrace;
			Errors.Add(text);
			Console.Error.WriteLine(text);
		}
	}

	public static class Time
	{
		internal static double t;
		internal static double real;
		internal static double fixedAccum;
		internal static float dt;
		internal static float scale = 1f;
		internal static int frames;
		internal const float fixedStep = 0.02f;

		public static float time { get { return (float)t; } }
		public static float deltaTime { get { return dt; } }
		public static float realtimeSinceStartup { get { return (float)real; } }
		public static int frameCount { get { return frames; } }

		public static float timeScale
		{
			get { return scale; }
			set { scale = value < 0f ? 0f : value; }
		}

		internal static double timeD { get { return t; } }

		internal static void BeginFrame(float frameTime)
		{
			real += frameTime;
			dt = frameTime * scale;
			t += dt;
			frames++;
		}

		internal static void Reset()
		{
			t = 0;
			real = 0;
			fixedAccum = 0;
			dt = 0f;
			scale = 1f;
			frames = 0;
		}
	}

	public static class Application
	{
		// The host sees it as Host.QuitRequested.
		public static void Quit()
		{
			Host.QuitRequested = true;
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			string text = message == null ? "Null" : message.ToString();
			Host.Logs.Add(text);
			Console.WriteLine(text);
		}

		public static void LogWarning(object message)
		{
			string text = message == null ? "Null" : message.ToString();
			Host.Logs.Add(text);
			Console.WriteLine("Warning: " + text);
		}

		public static void LogError(object message)
		{
			string text = message == null ? "Null" : message.ToString();
			Host.Logs.Add(text);
			Console.Error.WriteLine("Error: " + text);
		}
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 1280;
		public static int height { get; internal set; } = 720;
	}

	// Seeded the same on every Host.Reset, so runs repeat.
	public static class Random
	{
		static System.Random rng = new System.Random(1);

		internal static void Reset()
		{
			rng = new System.Random(1);
		}

		// max excluded.
		public static int Range(int min, int max)
		{
			return max <= min ? min : rng.Next(min, max);
		}

		// A float from min up to max.
		public static float Range(float min, float max)
		{
			return min + (float)rng.NextDouble() * (max - min);
		}
	}

	public class UnityException : Exception
	{
		public UnityException(string message) : base(message)
		{
		}
	}
}
