// Stand-in for NGUI 2.x NGUITools, not the real NGUI library.
using UnityEngine;

public static class NGUITools
{
	// A copy of prefab under parent, with its local position, rotation and scale reset.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab, prefab.transform.position, prefab.transform.rotation) as GameObject;
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = new Vector3(0f, 0f, 0f);
			t.localRotation = Quaternion.identity;
			t.localScale = new Vector3(1f, 1f, 1f);
		}
		return go;
	}

	// Takes a GameObject out of its parent at once, then destroys it (at the end of the frame).
	public static void Destroy(Object obj)
	{
		if (obj == null)
		{
			return;
		}
		Transform t = obj as Transform;
		if (t != null)
		{
			obj = t.gameObject;
		}
		GameObject go = obj as GameObject;
		if (go != null)
		{
			go.transform.parent = null;
		}
		Object.Destroy(obj);
	}

	// true: the object becomes active (its children as Activate says).
	// false: the object is deactivated, which makes its whole tree inactive; the children keep their own state.
	public static void SetActive(GameObject go, bool state)
	{
		if (go == null)
		{
			return;
		}
		if (state)
		{
			Activate(go.transform);
		}
		else
		{
			go.SetActive(false);
		}
	}

	// As NGUI 2 on Unity 4: the children are activated only when none of them is active (a tree saved
	// inactive as a whole); otherwise they keep their own state.
	static void Activate(Transform t)
	{
		for (int i = 0; i < t.childCount; ++i)
		{
			if (t.GetChild(i).gameObject.activeSelf)
			{
				t.gameObject.SetActive(true);
				return;
			}
		}
		for (int i = 0; i < t.childCount; ++i)
		{
			Activate(t.GetChild(i));
		}
		t.gameObject.SetActive(true);
	}
}
