/*
 * A sheep of the field (tag "sheep", a trigger collider). A wolf that touches it carries it off:
 * the sheep follows the wolf, and is destroyed with it when the wolf leaves the field (enemyManager
 * does that), which lowers GameManager.SheepLeft. If the wolf falls or lets go, the sheep is LOST
 * where it dropped until the player taps it; changeSheepToBack() then walks it home.
 */
using UnityEngine;

public class MySheepManager : MonoBehaviour
{
	public enum sheepState
	{
		IDLE,
		CAUGHT,
		LOST,
		BACK,
	};

	public sheepState currState;
	public bool bBack;
	public float walkSpeed = 2.0f;

	private Vector3 homePos;
	private enemyManager catcher;
	private readonly float carryHeight = 0.5f;

	void Start()
	{
		homePos = transform.position;
	}

	void OnTriggerEnter(Collider _col)
	{
		if (_col.tag != "enemy" || currState == sheepState.CAUGHT || GameManager.Instance.bOnRadioMode)
		{
			return;
		}
		enemyManager wolf = _col.GetComponent<enemyManager>();
		if (wolf == null || wolf.bKidnap || wolf.currState == enemyManager.state.HITED)
		{
			return;
		}

		wolf.bKidnap = true;
		wolf.kidnappedSheep = gameObject;
		catcher = wolf;
		currState = sheepState.CAUGHT;
		bBack = false;
		GameManager.Instance.sheepCatchedCount++;
	}

	void Update()
	{
		if (GameManager.Instance.currState == GameManager.gameState.GAMEOVER
			|| GameManager.Instance.currState == GameManager.gameState.MENU)
		{
			Destroy(gameObject);
			return;
		}

		if (currState == sheepState.CAUGHT)
		{
			if (catcher == null || !catcher.bKidnap || catcher.kidnappedSheep != gameObject)
			{
				// The wolf fell or let go: the sheep stays where it dropped.
				catcher = null;
				currState = sheepState.LOST;
				Vector3 pos = transform.position;
				pos.y = homePos.y;
				transform.position = pos;
			}
			else
			{
				Vector3 pos = catcher.transform.position;
				pos.y += carryHeight;
				transform.position = pos;
			}
		}
		else if (currState == sheepState.BACK)
		{
			Vector3 toHome = homePos - transform.position;
			float distance = (float)System.Math.Sqrt(toHome.x * toHome.x + toHome.y * toHome.y + toHome.z * toHome.z);
			float step = walkSpeed * Time.deltaTime;
			if (distance <= step)
			{
				transform.position = homePos;
				currState = sheepState.IDLE;
				bBack = false;
			}
			else
			{
				transform.position = transform.position + toHome.normalized * step;
			}
		}
	}

	// Tapped while lost: the sheep walks home and counts as saved.
	public void changeSheepToBack()
	{
		catcher = null;
		currState = sheepState.BACK;
		ScoreManager.Instance.AddSaveScore();
	}
}
