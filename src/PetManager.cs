/*
 * The dog (tag "pet"). While dog charges are left (GameManager.bulletCounts[DOG]) it is READY, or
 * NEWPET for a moment after a charge arrives, and a tap on it uses the DOG slot. Using the slot sets
 * bUseSazawhoo: one charge is spent and the dogs go for the wolves for attackTime
 * (GameManager.bDogsLive, every wolf hittable), biting one wolf every biteInterval.
 */
using UnityEngine;

public class PetManager : MonoBehaviour
{
	private static PetManager _instance;

	public enum petState
	{
		SLEEP,
		NEWPET,
		READY,
		ATTACK,
	};

	public petState curState;
	public bool bUseSazawhoo;
	public float attackTime = 5.0f;
	public float biteInterval = 0.5f;
	public float biteDamage = 100.0f;

	private float attackStartTime;
	private float nextBiteTime;
	private float newPetTime;

	public static PetManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(PetManager)) as PetManager;

				if (_instance == null)
				{
					_instance = new GameObject("Pet").AddComponent<PetManager>();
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
		GameManager game = GameManager.Instance;
		int dogIndex = (int)GameManager.bulletOption.DOG;

		if (game.currState != GameManager.gameState.GAME)
		{
			if (game.currState != GameManager.gameState.PAUSE)
			{
				bUseSazawhoo = false;
				curState = petState.SLEEP;
			}
			return;
		}

		if (bUseSazawhoo)
		{
			bUseSazawhoo = false;
			if (curState != petState.ATTACK && game.bulletCounts[dogIndex] > 0)
			{
				game.bulletCounts[dogIndex]--;
				DataManager.Instance.setBulletCounts(dogIndex - 1, game.bulletCounts[dogIndex]);
				game.logBullet(dogIndex - 1);
				game.bDogsLive = true;
				curState = petState.ATTACK;
				attackStartTime = Time.time;
				nextBiteTime = Time.time;
				SoundManager.Instance.PlayEffectSound(SoundManager.EFFECTLIST.DOG, 1.0f, 1.0f);
			}
			// The dogs are not fired: the shot chosen before stays.
			if (game.currBulletOption == GameManager.bulletOption.DOG)
			{
				game.currBulletOption = game.prevBulletOption == GameManager.bulletOption.DOG ? GameManager.bulletOption.NULL : game.prevBulletOption;
			}
		}

		if (curState == petState.ATTACK)
		{
			if (Time.time - attackStartTime >= attackTime)
			{
				game.bDogsLive = false;
				curState = game.bulletCounts[dogIndex] > 0 ? petState.READY : petState.SLEEP;
			}
			else if (Time.time >= nextBiteTime)
			{
				nextBiteTime = Time.time + biteInterval;
				Bite(game.findTargetEnemy());
			}
		}
		else if (game.bulletCounts[dogIndex] <= 0)
		{
			curState = petState.SLEEP;
		}
		else if (curState == petState.SLEEP)
		{
			curState = petState.NEWPET;
			newPetTime = Time.time;
		}
		else if (curState == petState.NEWPET && Time.time - newPetTime > 3.0f)
		{
			curState = petState.READY;
		}
	}

	void Bite(enemyManager wolf)
	{
		if (wolf == null)
		{
			return;
		}
		wolf.bHit = true;
		wolf.bHitByDogs = true;
		// Raised by the dog skill level's percent, as the shop's upgrade panel tells the player.
		wolf.hitDamage = biteDamage * (100 + DataManager.Instance.skillUpgradePercentage[2, DataManager.Instance.GetUnlockSkills(2)]) / 100.0f;
		Vector3 dir = wolf.transform.position - transform.position;
		dir.y = 0;
		wolf.hitDir = dir.normalized;
	}
}
