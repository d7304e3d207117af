/*
 * Creates one inactive copy of each support prefab at this position on Start. While the game is in
 * GAME or PAUSE, it activates the copy that matches the current bullet grade, once. Outside those
 * states it hides that copy and re-arms, so the next game picks the grade again.
 */
using UnityEngine;

public class BulletSupportScript : MonoBehaviour {

	public GameObject[] supportPrefabs;
	private GameObject[] supportObj;
	
	/// <summary>
	/// SetSupport uses literal indices 0 to 5, so supportPrefabs must follow this order.
	/// </summary>
	enum bullet { STONE = 0, MACE = 1, WEIGHT = 2, EGG = 3, FRUIT = 4, TOOL = 5 };
	private bullet curBullet;
	
	private bool bSetSupport;
	
	void Start () {
		
		bSetSupport = false;
		
		CreateSupports();
	}
	
	void Update () {
		
		// 인 게임, 일시정지 상태에서만
		if(GameManager.Instance.currState == GameManager.gameState.GAME ||
			GameManager.Instance.currState == GameManager.gameState.PAUSE) {
			
			// 한 번만 호출
			if(!bSetSupport) {
				bSetSupport = true;
				// A grade change during a game is only picked up after the state leaves GAME and
				// PAUSE and comes back.
				SetSupport();
			}
		}
		else {
			bSetSupport = false;
			// curBullet stays STONE (0) until SetSupport first runs, so index 0 is hidden every
			// frame outside the game; supportPrefabs needs at least one entry.
			supportObj[(int)curBullet].SetActive(false);
		}
		
	}
	
	// 총알 서포트 생성
	private void CreateSupports() {
		
		supportObj = new GameObject[supportPrefabs.Length];
		
		for(int i=0; i < supportObj.Length; i++) {
			supportObj[i] = Instantiate(supportPrefabs[i], transform.position, supportPrefabs[i].transform.rotation) as GameObject;		
			supportObj[i].SetActive(false);
		}
		
	}
	
	// 서포터 설정
	private void SetSupport() {

		if(GameManager.Instance.currBulletGrade == GameManager.bulletGrade.STONE) {

			curBullet = bullet.STONE;
			supportObj[0].SetActive(true);
		}
		else if(GameManager.Instance.currBulletGrade == GameManager.bulletGrade.MACE) {
			
			curBullet = bullet.MACE;
			supportObj[1].SetActive(true);
		}
		else if(GameManager.Instance.currBulletGrade == GameManager.bulletGrade.WEIGHT) {
			
			curBullet = bullet.WEIGHT;
			supportObj[2].SetActive(true);
		}
		else if(GameManager.Instance.currBulletGrade == GameManager.bulletGrade.EGG) {
			
			curBullet = bullet.EGG;
			supportObj[3].SetActive(true);
		}
		else if(GameManager.Instance.currBulletGrade == GameManager.bulletGrade.FRUIT) {
			
			curBullet = bullet.FRUIT;
			supportObj[4].SetActive(true);
		}
		else if(GameManager.Instance.currBulletGrade == GameManager.bulletGrade.TOOL) {
			
			curBullet = bullet.TOOL;
			supportObj[5].SetActive(true);
		}
	}
	
}
