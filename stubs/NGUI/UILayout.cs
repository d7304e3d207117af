// Stand-in for NGUI 2.x layout (UIGrid, UIDraggablePanel), not the real NGUI library.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public int maxPerLine = 0;
	public bool sorted = false;

	// Lays the active children out left to right, then top to bottom after maxPerLine (0: one row).
	public void Reposition()
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform child = transform.GetChild(i);
			if (child.gameObject.activeSelf)
			{
				list.Add(child);
			}
		}
		if (sorted)
		{
			list = list.OrderBy(t => t.name, System.StringComparer.Ordinal).ToList();
		}
		for (int i = 0; i < list.Count; ++i)
		{
			int x = maxPerLine > 0 ? i % maxPerLine : i;
			int y = maxPerLine > 0 ? i / maxPerLine : 0;
			float z = list[i].localPosition.z;
			list[i].localPosition = new Vector3(cellWidth * x, 0f - cellHeight * y, z);
		}
	}
}

public class UIDraggablePanel : IgnoreTimeScale
{
	Vector3 mStartPosition;
	bool mHasStart;

	void Awake()
	{
		mStartPosition = transform.localPosition;
		mHasStart = true;
	}

	// Scrolls the panel back to where it started.
	public void ResetPosition()
	{
		if (!mHasStart)
		{
			Awake();
		}
		transform.localPosition = mStartPosition;
	}
}
