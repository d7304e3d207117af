/*
 * A fox crossing the field (tag "fox", a collider) toward targetPos; GameManager.callFox places it.
 * A projectile that reaches it sets bEffHit (once, so its hit effect shows once): the fox is caught,
 * which gives the fox score and coins and counts for the quests, and it is gone a moment later. A
 * fox that reaches targetPos leaves. Fast foxes run twice as fast.
 */
using UnityEngine;

public class FoxManager : MonoBehaviour
{
	public bool bEffHit;
	public bool bFast;
	public Vector3 targetPos;
	public float speed = 3.0f;
	public float dieTime = 0.5f;

	private bool bCaught;
	private float caughtTime;

	void Start()
	{
		Vector3 moveDir = targetPos - transform.position;
		moveDir.y = 0;
		if (moveDir.x != 0 || moveDir.z != 0)
		{
			transform.rotation = Quaternion.LookRotation(moveDir.normalized);
		}
	}

	void Update()
	{
		if (GameManager.Instance.currState == GameManager.gameState.GAMEOVER
			|| GameManager.Instance.currState == GameManager.gameState.MENU)
		{
			Destroy(gameObject);
			return;
		}

		if (bCaught)
		{
			if (Time.time - caughtTime >= dieTime)
			{
				Destroy(gameObject);
			}
			return;
		}

		if (bEffHit)
		{
			Caught();
			return;
		}

		Vector3 toTarget = targetPos - transform.position;
		float distance = (float)System.Math.Sqrt(toTarget.x * toTarget.x + toTarget.y * toTarget.y + toTarget.z * toTarget.z);
		float step = speed * (bFast ? 2.0f : 1.0f) * Time.deltaTime;
		if (distance <= step)
		{
			Destroy(gameObject);
		}
		else
		{
			transform.position = transform.position + toTarget.normalized * step;
		}
	}

	void Caught()
	{
		bCaught = true;
		caughtTime = Time.time;

		GameManager.Instance.foxKillCount++;
		if (bFast)
		{
			GameManager.Instance.fastFoxKillCount++;
		}
		DataManager.Instance.killFoxTotal++;

		ScoreManager.Instance.AddFoxScore();
		ScoreManager.Instance.GetCoin("fox");
		int coin = ScoreManager.Instance.p_getCoin.Value;
		GameManager.Instance.coinInPlay += coin;
		DataManager.Instance.gainedMoney += coin;
		ScoreManager.Instance.CheckCombo(true, 5, 0);
		UIGameController.Instance.shiningCoins = coin;
		UIGameController.Instance.GetCoinAnimation();
		SoundManager.Instance.PlayEffectSound(SoundManager.EFFECTLIST.FOX_DEAD, 1.0f, 1.0f);
	}
}
