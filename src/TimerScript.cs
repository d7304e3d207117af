/*
 * Drives the in-game clock. Each unpaused frame it ticks skill refills once per elapsed second. In
 * endless or stage mode it also counts seconds since the round started, to time fox spawns and
 * wave changes on GameManager. Setting bStart restarts the clock and resets the level to 1, and
 * resetSkill must fill countDownSeconds before the first tick.
 */
using UnityEngine;

public class TimerScript : MonoBehaviour {

	private static TimerScript _instance;

	float startTime;
	float pastSeconds;
	/// <summary>
	/// Whole seconds elapsed since startTime, rounded up, so 2.3 s reads 3.
	/// </summary>
	public int roundedRestSeconds;
	public int[] countDownSecondsMax = { 120, 120, 210, 300 };

	float previousTime;
	public int[] countDownSeconds;
	public bool bStart=false;


	/// <summary>
	/// Latches a wave change so it fires once per qualifying whole second, not on every frame in
	/// that second. It is cleared when the count moves off the mark.
	/// </summary>
	bool bChangeWave = false; 

	public static TimerScript Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(TimerScript)) as TimerScript;
				
				if (_instance == null)
				{
					_instance = new GameObject("Timer").AddComponent<TimerScript>();
				}
			}
			
			return _instance;
		}
	}

	public void OnApplicationQuit()
	{
		_instance = null;
	}

	// Use this for initialization
	void Start () {
		bStart = false;
		bChangeWave = false;
		pastSeconds = 0;
	}
	
	// Update is called once per frame
	void Update () {
		if ( GameManager.Instance.gamePausing )
			return;

		if ( bStart )
		{
			// The restart frame stamps startTime and skips the skill tick for that frame.
			startTime = Time.time;
			bStart = false;
			GameManager.Instance.currLevel = 1;
		}else if( GameManager.Instance.currState == GameManager.gameState.GAME )
		{
			// At most one tick happens per frame, so a gap of several seconds still yields one
			// tick, and previousTime restarts from this frame.
			int elapsedSeconds = Mathf.FloorToInt(Time.time - previousTime);
			if (elapsedSeconds >= 1)
			{
				previousTime = Time.time;
				tickSkill();
			}
		}

		if ( (GameManager.Instance.currState == GameManager.gameState.GAME) && GameManager.Instance.currentGameMode == GameManager.gameMode.TUTORIAL )
		{
		}else if ( GameManager.Instance.currState == GameManager.gameState.GAME && GameManager.Instance.currentGameMode == GameManager.gameMode.ENDLESS )
		{
			pastSeconds =  Time.time - startTime ;
			float prevRestSeconds = roundedRestSeconds;
			roundedRestSeconds = Mathf.CeilToInt (pastSeconds );

			if ( GameManager.Instance.bInBonus ) {

				// During a bonus the fox is called each time the rounded count changes, so once
				// per second.
				if ( roundedRestSeconds != prevRestSeconds && roundedRestSeconds % 1 == 0 ) {

					GameManager.Instance.callFox();
				}
			}else
			{
				// Outside a bonus, a spawn is requested only on multiples of 15 and only when no
				// fox is pending or alive.
				if (roundedRestSeconds % 15 == 0 && !GameManager.Instance.bFoxRegen && !GameManager.Instance.bFoxLive && !GameManager.Instance.bInBonus) {
						GameManager.Instance.bFoxRegen = true;
				}
			}

			// Every 30 seconds, an active bonus or special wave ends without raising the level.
			// Otherwise level 5, 15 or 25 starts a bonus, 10 or 20 starts a special wave, and the
			// level rises. For example, level 5 becomes 6 with a bonus that ends at the next mark.
			if ( roundedRestSeconds != 0 && roundedRestSeconds % 30 == 0 && !bChangeWave )
			{
				if( GameManager.Instance.bInBonus )
				{
					GameManager.Instance.bInBonus = false;
				}else if( GameManager.Instance.bInSpecialWave )
				{
					GameManager.Instance.bInSpecialWave = false;
				}else 
				{
					if ( GameManager.Instance.currLevel % 5 == 0&& GameManager.Instance.currLevel%10 != 0 && GameManager.Instance.currLevel != 0)
						GameManager.Instance.bInBonus = true;
					else if ( GameManager.Instance.currLevel % 10 == 0 && GameManager.Instance.currLevel != 0 )
					{
						GameManager.Instance.bInSpecialWave = true;
					}

					GameManager.Instance.currLevel++;
				}
				
				UIGameController.Instance.ChangeWaveAnimation();
				SoundManager.Instance.PlayBGM(SoundManager.BGMLIST.HOWLING,true,false,1);
				GameManager.Instance.ResetEnemyGenSpeed();
				bChangeWave = true;
				UIGameController.Instance.showTalk();

			}else if ( roundedRestSeconds % 30 != 0 && bChangeWave )
			{
				bChangeWave = false;
				GameManager.Instance.bBossGenerated = false;
			}
		}else if ( GameManager.Instance.currState == GameManager.gameState.GAME && GameManager.Instance.currentGameMode == GameManager.gameMode.STAGE )
		{
			pastSeconds =  Time.time - startTime ;
			float prevRestSeconds = roundedRestSeconds;
			roundedRestSeconds = Mathf.CeilToInt (pastSeconds );

			if ( GameManager.Instance.currentInBonusStage() ) {
				
				if ( roundedRestSeconds != prevRestSeconds && roundedRestSeconds % 2 == 0 ) {
					
					print ("call fox");
					GameManager.Instance.callFox();
				}
			}else
			{
				if (roundedRestSeconds % 15 == 0 && !GameManager.Instance.bFoxRegen && !GameManager.Instance.bFoxLive
				    	&& !GameManager.Instance.currentInBonusStage()) {
					GameManager.Instance.bFoxRegen = true;
				}
			}
			
			// Stage waves are checked every 5 seconds and advance only once waveFinished reports
			// true. The full-kill counter grows only while every earlier wave was a full kill:
			// with the counter at 3 at level 4 and all enemies killed, it becomes 4.
			if ( roundedRestSeconds != 0 && roundedRestSeconds % 5 == 0 && !bChangeWave )
			{
				if (!GameManager.Instance.isLastWave ()) {
						if (GameManager.Instance.waveFinished ()) {
								print ("wavaFinished " + GameManager.Instance.fullKillFromStartWaveCount + ":" + GameManager.Instance.currLevel);
								if (GameManager.Instance.fullKillFromStartWaveCount == GameManager.Instance.currLevel - 1 && GameManager.Instance.killedEnemyCount == GameManager.Instance.currentEnemyCount) {
										GameManager.Instance.fullKillFromStartWaveCount ++;
								}

								GameManager.Instance.currLevel ++;
								GameManager.Instance.currentWave = GameManager.Instance.currLevel;
								GameManager.Instance.newWave ();
								UIGameController.Instance.ChangeWaveAnimation ();
								SoundManager.Instance.PlayBGM (SoundManager.BGMLIST.HOWLING, true, false, 1);
								GameManager.Instance.ResetEnemyGenSpeed ();
								bChangeWave = true;

						}
				} else if ( GameManager.Instance.waveFinished() )
				{
						print("lastWaveFinished");
						// On the last wave only the counter is updated; once it equals currLevel,
						// this guard stops further increments on later checks.
						if ( GameManager.Instance.fullKillFromStartWaveCount == GameManager.Instance.currLevel-1 && GameManager.Instance.killedEnemyCount == GameManager.Instance.currentEnemyCount )
						{
								GameManager.Instance.fullKillFromStartWaveCount ++;
						}

				}

			}else if ( roundedRestSeconds % 5 != 0 && bChangeWave )
			{
				bChangeWave = false;
			}

		}
	}

	public int secondsToNextWave() {
		// Counts down to the next 30-second mark: at 45 s it returns 15, and exactly on a mark it
		// returns 30.
		return 30 - roundedRestSeconds % 30;

	}

	public void resetSkill() {
		countDownSeconds = new int[countDownSecondsMax.Length];
		for (int i = 0; i < 4; i++) {
			countDownSeconds[i] = countDownSecondsMax[i];
		}
	}



	
	void tickSkill() {
		
		// Each countdown drops by one per tick. At 0 the skill is granted only if it is unlocked,
		// and the countdown restarts from its maximum, so skill 0 refills every 120 ticks.
		for (int i = 0; i < 4; i++) {
			countDownSeconds[i]--;
			if (countDownSeconds[i] == 0) {
				int unlock = DataManager.Instance.GetUnlockSkills(i);
				if ( unlock > 0 ) {
					addSkill(i);
				}
				countDownSeconds[i] = countDownSecondsMax[i];
			} 
		}
	}

	/// <summary>
	/// Raises both the saved count in DataManager and the in-round bulletCounts: 5 multi or pierce
	/// shots, 1 dog or 2 bombs. Any other index changes nothing.
	/// </summary>
	void addSkill(int index) {
		
		if (index == 0) {//Multi
			Debug.Log("add skill 0");
			DataManager.Instance.m_curMultiCount.Value += 5;
			GameManager.Instance.bulletCounts[(int)GameManager.bulletOption.SHOT] += 5;
		} else if (index == 1) {//Pierce
			DataManager.Instance.m_curPierceCount.Value += 5;
			GameManager.Instance.bulletCounts[(int)GameManager.bulletOption.PIERCE] += 5;
		} else if (index == 2) {//Dog
			DataManager.Instance.m_curDogCount.Value ++;
			GameManager.Instance.bulletCounts[(int)GameManager.bulletOption.DOG] ++;
		} else if (index == 3) {//Bomb
			DataManager.Instance.m_curBombCount.Value += 2;
			GameManager.Instance.bulletCounts[(int)GameManager.bulletOption.BOMB] += 2;
		}
	}

}
