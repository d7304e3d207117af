/*
 * The shadow of the helicopter that brings the SWAT wolves. It flies along x from where it appears
 * (GameManager.heliRespwan) to dropX over the field, raises bDropSWAT there (the first SWAT wolf
 * drops; enemyManager clears the flag) and GameManager.bHelgiStop (the other SWAT wolves drop),
 * hovers for hoverTime, then flies on as far again and is gone.
 */
using UnityEngine;

public class HelgiScript : MonoBehaviour
{
	public bool bDropSWAT;
	public float speed = 4.0f;
	public float hoverTime = 3.0f;
	public float dropX = 0.0f;

	private enum helgiState
	{
		COMING,
		HOVERING,
		LEAVING,
	};

	private helgiState currState;
	private float direction;
	private float flyDistance;
	private float hoverStartTime;

	void Start()
	{
		currState = helgiState.COMING;
		bDropSWAT = false;
		direction = dropX >= transform.position.x ? 1.0f : -1.0f;
		flyDistance = System.Math.Abs(dropX - transform.position.x);
	}

	void Update()
	{
		if (GameManager.Instance.currState == GameManager.gameState.GAMEOVER
			|| GameManager.Instance.currState == GameManager.gameState.MENU)
		{
			Destroy(gameObject);
			return;
		}

		if (currState == helgiState.COMING)
		{
			Vector3 pos = transform.position;
			pos.x += direction * speed * Time.deltaTime;
			if ((pos.x - dropX) * direction >= 0)
			{
				pos.x = dropX;
				currState = helgiState.HOVERING;
				hoverStartTime = Time.time;
				bDropSWAT = true;
				GameManager.Instance.bHelgiStop = true;
			}
			transform.position = pos;
		}
		else if (currState == helgiState.HOVERING)
		{
			if (Time.time - hoverStartTime >= hoverTime)
			{
				currState = helgiState.LEAVING;
			}
		}
		else
		{
			Vector3 pos = transform.position;
			pos.x += direction * speed * Time.deltaTime;
			transform.position = pos;
			if ((pos.x - dropX) * direction >= flyDistance)
			{
				Destroy(gameObject);
			}
		}
	}
}
