/*
 * An item on the field (tag "item", a collider). It drops in from above (bAniStart, not tappable
 * meanwhile), lies for lifeTime, and acts once PlayerController sets bItemTouched, then goes.
 * itemKind: 0 bullets, 1 whistle (the lost sheep come home), 2 power-up (bigger shots),
 * 3 radio (the wolves flee), 4 big coin.
 */
using UnityEngine;

public class ItemScript : MonoBehaviour
{
	public int itemKind;
	public bool bAniStart;
	public bool bItemTouched;
	public float lifeTime = 10.0f;
	public float dropTime = 0.5f;
	public float dropHeight = 1.5f;
	public int bulletItemCount = 20;
	public int bigCoinValue = 50;

	private float startTime;
	private Vector3 groundPos;

	void Start()
	{
		startTime = Time.time;
		groundPos = transform.position;
		transform.position = groundPos + Vector3.up * dropHeight;
		bAniStart = true;
	}

	void Update()
	{
		if (GameManager.Instance.currState == GameManager.gameState.GAMEOVER
			|| GameManager.Instance.currState == GameManager.gameState.MENU)
		{
			Destroy(gameObject);
			return;
		}

		float pastTime = Time.time - startTime;
		if (bAniStart)
		{
			if (pastTime >= dropTime)
			{
				transform.position = groundPos;
				bAniStart = false;
			}
			else
			{
				transform.position = groundPos + Vector3.up * (dropHeight * (1.0f - pastTime / dropTime));
			}
			return;
		}

		if (bItemTouched)
		{
			bItemTouched = false;
			Destroy(gameObject);
			UseItem();
		}
		else if (pastTime >= lifeTime)
		{
			Destroy(gameObject);
		}
	}

	void UseItem()
	{
		switch (itemKind)
		{
			case 0:
			{
				GameManager.Instance.addExtraBullets(bulletItemCount);
				UIGameController.Instance.ShowBulletPlusParticle();
				break;
			}
			case 1:
			{
				GameManager.Instance.callSheepBack();
				break;
			}
			case 2:
			{
				PlayerController.Instance.bBiggerItemMode = true;
				PlayerController.Instance.bBiggerStart = true;
				if (PlayerController.Instance.powerUpEff != null)
				{
					PlayerController.Instance.powerUpEff.SetActive(true);
				}
				break;
			}
			case 3:
			{
				GameManager.Instance.bOnRadioMode = true;
				SoundManager.Instance.PlayEffectSound(SoundManager.EFFECTLIST.ITEM_RADIO, 1.0f, 1.0f);
				break;
			}
			case 4:
			{
				GameManager.Instance.coinInPlay += bigCoinValue;
				DataManager.Instance.gainedMoney += bigCoinValue;
				SoundManager.Instance.PlayEffectSound(SoundManager.EFFECTLIST.COIN_DROP, 1.0f, 1.0f);
				UIGameController.Instance.shiningCoins = bigCoinValue;
				UIGameController.Instance.GetCoinAnimation();
				break;
			}
		}
	}
}
