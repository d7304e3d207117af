/*
 * An effect that flies with a projectile (the pierce trail): it keeps to bulletObj and goes when the
 * projectile is gone.
 */
using UnityEngine;

public class EffectScript : MonoBehaviour
{
	public GameObject bulletObj;

	void Update()
	{
		if (bulletObj == null)
		{
			Destroy(gameObject);
			return;
		}

		transform.position = bulletObj.transform.position;
	}
}
