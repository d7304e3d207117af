/*
 * Shows one-shot effects: ShowEffect puts the kind's prefab (effectPrefabs, by EFFECT) at a position
 * and removes it effectTime seconds later. A kind without a prefab shows nothing.
 */
using UnityEngine;
using System.Collections;

public class EffectManager : MonoBehaviour
{
	private static EffectManager _instance;

	public enum EFFECT
	{
		MISS,
		HIT,
		EGG_HIT,
		BOMB,
		SHEEP_TOUCH,
	};

	public GameObject[] effectPrefabs = new GameObject[5];
	public float effectTime = 1.0f;

	public static EffectManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(EffectManager)) as EffectManager;

				if (_instance == null)
				{
					_instance = new GameObject("Effect Manager").AddComponent<EffectManager>();
				}
			}

			return _instance;
		}
	}

	public void OnApplicationQuit()
	{
		_instance = null;
	}

	public void ShowEffect(EFFECT effect, Vector3 pos)
	{
		int index = (int)effect;
		if (effectPrefabs == null || index >= effectPrefabs.Length || effectPrefabs[index] == null)
		{
			return;
		}

		GameObject effectObj = Instantiate(effectPrefabs[index], pos, effectPrefabs[index].transform.rotation) as GameObject;
		StartCoroutine(RemoveEffect(effectObj));
	}

	IEnumerator RemoveEffect(GameObject effectObj)
	{
		yield return new WaitForSeconds(effectTime);

		if (effectObj != null)
		{
			Destroy(effectObj);
		}
	}
}
