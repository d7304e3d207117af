/*
 * Drops the items: one of kinds 0..3 at a random item point every itemInterval seconds of play while
 * none lies on the field, and a random one where a golden wolf falls (gainBossItem).
 * itemPrefabs holds one prefab (with an ItemScript) per kind; a kind without one uses the first.
 */
using UnityEngine;

public class ItemManager : MonoBehaviour
{
	private static ItemManager _instance;

	public GameObject[] itemPrefabs = new GameObject[5];
	public Transform[] itemPoints;
	public float itemInterval = 20.0f;
	public bool bCurrItemExist;

	private float lastItemTime;

	public static ItemManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(ItemManager)) as ItemManager;

				if (_instance == null)
				{
					_instance = new GameObject("Item Manager").AddComponent<ItemManager>();
				}
			}

			return _instance;
		}
	}

	public void OnApplicationQuit()
	{
		_instance = null;
	}

	void Update()
	{
		bCurrItemExist = FindObjectOfType(typeof(ItemScript)) != null;

		if (GameManager.Instance.currState != GameManager.gameState.GAME || GameManager.Instance.gamePausing)
		{
			if (GameManager.Instance.currState != GameManager.gameState.PAUSE)
			{
				lastItemTime = Time.time;
			}
			return;
		}

		if (bCurrItemExist)
		{
			lastItemTime = Time.time;
		}
		else if (Time.time - lastItemTime >= itemInterval && itemPoints != null && itemPoints.Length > 0)
		{
			lastItemTime = Time.time;
			Transform point = itemPoints[Random.Range(0, itemPoints.Length)];
			DropItem(Random.Range(0, 4), point.position);
		}
	}

	public void gainBossItem(Vector3 pos)
	{
		DropItem(Random.Range(0, 5), pos);
	}

	void DropItem(int kind, Vector3 pos)
	{
		if (itemPrefabs == null || itemPrefabs.Length == 0)
		{
			return;
		}
		GameObject prefab = kind < itemPrefabs.Length ? itemPrefabs[kind] : null;
		if (prefab == null)
		{
			prefab = itemPrefabs[0];
		}
		if (prefab == null)
		{
			return;
		}

		GameObject item = Instantiate(prefab, pos, prefab.transform.rotation) as GameObject;
		ItemScript itemScript = item.GetComponent<ItemScript>();
		if (itemScript != null)
		{
			itemScript.itemKind = kind;
		}
		bCurrItemExist = true;
	}
}
