// Stand-in of the Unity engine (not Unity): Transform — the hierarchy (parent keeping the world placement,
// children, Find/FindChild by name or "a/b" path, inactive children included), local and world position,
// rotation and scale, Translate, RotateAroundLocal, TransformDirection.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 localPos = Vector3.zero;
		Quaternion localRot = Quaternion.identity;
		Vector3 localScl = Vector3.one;

		internal Transform()
		{
		}

		public Transform parent
		{
			get { return parentT; }
			set { SetParent(value); }
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index)
		{
			if (index < 0 || index >= children.Count)
				throw new UnityException("Transform child out of bounds");
			return children[index];
		}

		public IEnumerator GetEnumerator()
		{
			return children.ToArray().GetEnumerator();
		}

		// By name or "a/b" path below this transform; inactive children are found too.
		public Transform Find(string name)
		{
			Transform current = this;
			foreach (string part in name.Split('/'))
			{
				if (part.Length == 0)
					continue;
				Transform next = null;
				foreach (Transform child in current.children)
				{
					if (!child.destroyed && child.go.name == part)
					{
						next = child;
						break;
					}
				}
				if (next == null)
					return null;
				current = next;
			}
			return current;
		}

		public Transform FindChild(string name)
		{
			return Find(name);
		}

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
		public Vector3 localScale { get { return localScl; } set { localScl = value; } }

		public Vector3 position
		{
			get { return parentT == null ? localPos : parentT.TransformPoint(localPos); }
			set { localPos = parentT == null ? value : parentT.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentT == null ? localRot : parentT.rotation * localRot; }
			set { localRot = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}

		public Vector3 lossyScale
		{
			// Scales multiply axis by axis and ignore rotation, while Unity's lossyScale comes
			// from the world matrix and differs under a rotated, unevenly scaled parent.
			get { return parentT == null ? localScl : Vector3.Scale(parentT.lossyScale, localScl); }
		}

		// Moves along the object's own axes (Space.Self).
		public void Translate(Vector3 translation)
		{
			position = position + rotation * translation;
		}

		// Unity 4 (obsolete): angle in radians around a local axis.
		public void RotateAroundLocal(Vector3 axis, float angle)
		{
			localRot = localRot * Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis);
		}

		public Vector3 TransformDirection(Vector3 direction)
		{
			return rotation * direction;
		}

		internal Vector3 TransformPoint(Vector3 point)
		{
			Vector3 p = localRot * Vector3.Scale(localScl, point) + localPos;
			return parentT == null ? p : parentT.TransformPoint(p);
		}

		internal Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 p = parentT == null ? point : parentT.InverseTransformPoint(point);
			p = Quaternion.Inverse(localRot) * (p - localPos);
			return new Vector3(Divide(p.x, localScl.x), Divide(p.y, localScl.y), Divide(p.z, localScl.z));
		}

		static float Divide(float a, float b)
		{
			return b == 0f ? 0f : a / b;
		}

		// Keeps the world position, rotation and scale. Under an asset the object becomes an asset too.
		void SetParent(Transform newParent)
		{
			if ((object)newParent == (object)parentT)
				return;
			for (Transform p = newParent; p != null; p = p.parentT)
			{
				if (p == this)
					return;
			}
			Vector3 worldPos = position;
			Quaternion worldRot = rotation;
			Vector3 worldScale = lossyScale;
			if (parentT != null)
				parentT.children.Remove(this);
			parentT = newParent;
			if (newParent != null)
				newParent.children.Add(this);
			position = worldPos;
			rotation = worldRot;
			if (newParent == null)
				localScale = worldScale;
			else
			{
				Vector3 ps = newParent.lossyScale;
				localScale = new Vector3(ps.x == 0f ? worldScale.x : worldScale.x / ps.x, ps.y == 0f ? worldScale.y : worldScale.y / ps.y, ps.z == 0f ? worldScale.z : worldScale.z / ps.z);
				if (newParent.go.isAsset != go.isAsset)
					SetAsset(go, newParent.go.isAsset);
			}
			Messages.Refresh(go);
		}

		internal static void SetAsset(GameObject go, bool asset)
		{
			go.isAsset = asset;
			foreach (Transform child in go.transform.children)
				SetAsset(child.go, asset);
		}
	}
}
