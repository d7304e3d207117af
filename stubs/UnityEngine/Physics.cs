// Stand-in of the Unity engine (not Unity): plain box physics — Collider/BoxCollider (axis-aligned boxes from
// position + center and size * lossyScale), Rigidbody.velocity moving its object each fixed step, trigger
// enters when boxes begin to overlap, Physics.Raycast to the nearest box; Ray, RaycastHit.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		[SerializeField] bool colliderEnabled = true;
		[SerializeField] bool trigger;

		public bool enabled { get { return colliderEnabled; } set { colliderEnabled = value; } }
		public bool isTrigger { get { return trigger; } set { trigger = value; } }

		// A collider that is not a box counts as a unit box.
		internal virtual void GetBox(out Vector3 min, out Vector3 max)
		{
			// Every collider other than BoxCollider is a unit box here, while Unity's sphere,
			// capsule and mesh colliders keep their own shapes.
			Box(Vector3.zero, Vector3.one, out min, out max);
		}

		protected void Box(Vector3 center, Vector3 size, out Vector3 min, out Vector3 max)
		{
			// The box ignores the transform's rotation and stays axis-aligned, while a Unity
			// BoxCollider turns with its object.
			Vector3 scale = transform.lossyScale;
			Vector3 c = transform.position + Vector3.Scale(center, scale);
			Vector3 s = Vector3.Scale(size, scale);
			Vector3 half = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)) * 0.5f;
			min = c - half;
			max = c + half;
		}
	}

	public class BoxCollider : Collider
	{
		[SerializeField] Vector3 boxCenter = Vector3.zero;
		[SerializeField] Vector3 boxSize = Vector3.one;

		public Vector3 size { get { return boxSize; } set { boxSize = value; } }

		internal override void GetBox(out Vector3 min, out Vector3 max)
		{
			Box(boxCenter, boxSize, out min, out max);
		}
	}

	public class Rigidbody : Component
	{
		[SerializeField] Vector3 bodyVelocity;

		public Vector3 velocity { get { return bodyVelocity; } set { bodyVelocity = value; } }
	}

	public struct Ray
	{
		Vector3 rayOrigin;
		Vector3 rayDirection;

		public Ray(Vector3 origin, Vector3 direction)
		{
			rayOrigin = origin;
			rayDirection = direction.normalized;
		}

		public Vector3 origin { get { return rayOrigin; } }
		public Vector3 direction { get { return rayDirection; } }

		public Vector3 GetPoint(float distance)
		{
			return rayOrigin + rayDirection * distance;
		}
	}

	public struct RaycastHit
	{
		internal Collider hitCollider;
		internal Vector3 hitPoint;

		public Collider collider { get { return hitCollider; } }
		public Vector3 point { get { return hitPoint; } }
	}

	public static class Physics
	{
		static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		// Nearest enabled collider on an active object hit by the ray within distance (triggers included).
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			float best = float.PositiveInfinity;
			foreach (Collider c in Colliders())
			{
				Vector3 min, max;
				c.GetBox(out min, out max);
				float t;
				if (Hit(ray, min, max, out t) && t <= distance && t < best)
				{
					best = t;
					hitInfo.hitCollider = c;
					hitInfo.hitPoint = ray.GetPoint(t);
				}
			}
			return hitInfo.hitCollider != null;
		}

		// Slab test; a ray starting inside a box does not hit it.
		static bool Hit(Ray ray, Vector3 min, Vector3 max, out float distance)
		{
			double tmin = double.NegativeInfinity;
			double tmax = double.PositiveInfinity;
			distance = 0f;
			float[] o = { ray.origin.x, ray.origin.y, ray.origin.z };
			float[] d = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] lo = { min.x, min.y, min.z };
			float[] hi = { max.x, max.y, max.z };
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-9f)
				{
					if (o[i] < lo[i] || o[i] > hi[i])
						return false;
					continue;
				}
				double t1 = (lo[i] - o[i]) / (double)d[i];
				double t2 = (hi[i] - o[i]) / (double)d[i];
				if (t1 > t2)
				{
					double tmp = t1;
					t1 = t2;
					t2 = tmp;
				}
				tmin = Math.Max(tmin, t1);
				tmax = Math.Min(tmax, t2);
				if (tmin > tmax)
					return false;
			}
			if (tmin < 0)
				return false;
			distance = (float)tmin;
			return true;
		}

		static List<Collider> Colliders()
		{
			var list = new List<Collider>();
			foreach (GameObject go in Host.gameObjects)
			{
				if (go.destroyed || !go.activeInHierarchy)
					continue;
				foreach (Component c in go.components)
				{
					Collider col = c as Collider;
					if (col != null && col.enabled && !col.destroyed)
						list.Add(col);
				}
			}
			return list;
		}

		// One fixed step: velocities move their objects, then pairs (one a trigger) that begin to overlap get
		// OnTriggerEnter(other) on both objects.
		internal static void Step(float dt)
		{
			foreach (GameObject go in Host.gameObjects.ToArray())
			{
				if (go.destroyed || !go.activeInHierarchy)
					continue;
				Rigidbody body = go.GetComponent<Rigidbody>();
				// Velocity moves the object in a straight line with no gravity and no collision
				// response, unlike a Unity Rigidbody, which falls under gravity by default.
				if (body != null && body.velocity != Vector3.zero)
					go.transform.position = go.transform.position + body.velocity * dt;
			}
			List<Collider> colliders = Colliders();
			var boxes = new KeyValuePair<Vector3, Vector3>[colliders.Count];
			for (int i = 0; i < colliders.Count; i++)
			{
				Vector3 min, max;
				colliders[i].GetBox(out min, out max);
				boxes[i] = new KeyValuePair<Vector3, Vector3>(min, max);
			}
			var now = new List<KeyValuePair<Collider, Collider>>();
			var entered = new List<KeyValuePair<Collider, Collider>>();
			for (int i = 0; i < colliders.Count; i++)
			{
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider a = colliders[i];
					Collider b = colliders[j];
					// No Rigidbody is needed for a trigger pair here, whereas Unity sends trigger
					// messages only when one of the two has one; only OnTriggerEnter is sent,
					// never Stay or Exit.
					if ((!a.isTrigger && !b.isTrigger) || a.gameObject == b.gameObject || !Overlap(boxes[i], boxes[j]))
						continue;
					var pair = new KeyValuePair<Collider, Collider>(a, b);
					now.Add(pair);
					if (!WasTouching(a, b))
						entered.Add(pair);
				}
			}
			touching.Clear();
			foreach (var pair in now)
				touching.Add((pair.Key, pair.Value));
			foreach (var pair in entered)
			{
				if (pair.Key && pair.Value && pair.Key.gameObject.activeInHierarchy)
					Messages.Send(pair.Key.gameObject, "OnTriggerEnter", true, pair.Value, false);
				if (pair.Key && pair.Value && pair.Value.gameObject.activeInHierarchy)
					Messages.Send(pair.Value.gameObject, "OnTriggerEnter", true, pair.Key, false);
			}
		}

		static bool WasTouching(Collider a, Collider b)
		{
			return touching.Contains((a, b)) || touching.Contains((b, a));
		}

		static bool Overlap(KeyValuePair<Vector3, Vector3> a, KeyValuePair<Vector3, Vector3> b)
		{
			return a.Key.x <= b.Value.x && b.Key.x <= a.Value.x && a.Key.y <= b.Value.y && b.Key.y <= a.Value.y && a.Key.z <= b.Value.z && b.Key.z <= a.Value.z;
		}

		internal static void Clear()
		{
			touching.Clear();
		}
	}
}
