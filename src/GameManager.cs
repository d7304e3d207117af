/*
 * The in-game state shared by every gameplay script: mode and state, ammo per option, waves,
 * stage quests, per-game counters and the flags of the pet, radio, fox and helicopter. SceneSwitch
 * raises bStartGame; once the Game screen is up Update starts the game (ammo, skill timers, score,
 * sheep, quests, first wave). While the game runs it spawns the wolves from enemyPrefabs at
 * spawnPoints toward targetPoints, the fox on request, keeps SheepLeft, and ends the game: the last
 * sheep gone brings up the SheepAddBuy countdown, the last story wave finished calls GameOver.
 * The scene sets the prefabs and points below.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameManager : MonoBehaviour
{
	private static GameManager _instance;

	public enum bulletGrade
	{
		STONE,
		MACE,
		WEIGHT,
		EGG,
		FRUIT,
		TOOL,
	};

	public enum bulletOption
	{
		NULL = 0,
		NORMAL = 0,
		SHOT = 1,
		PIERCE = 2,
		DOG = 3,
		BOMB = 4,
	};

	public enum gameMode
	{
		TUTORIAL,
		ENDLESS,
		STAGE,
		STORY = STAGE,
	};

	public enum gameState
	{
		MENU,
		GAME,
		PAUSE,
		GAMEOVER,
	};

	public enum gameQuestStatus
	{
		PROGRESS,
		FINISHED,
		FAILED,
	};

	public enum gameSkillStatus
	{
		DEFAULT,
		FORBIDDEN,
		OPEN,
	};

	// 0 = MoneySystem.Australility (diamonds, store), 1 = MoneySystem.Norland (wool).
	public static int moneySystem = 0;

	//======== set by the scene
	// Wolf prefab per enemyKind: 0 classic, 1 hidden, 2 sheep wolf, 3 big, 4 SWAT, 5 golden.
	public GameObject[] enemyPrefabs = new GameObject[6];
	// Given to a wolf whose prefab has none.
	public GameObject healthBarPrefab;
	public GameObject helgiShadowPrefab;
	// Wolves enter (and leave) at the spawn points and walk to a target point (TargetPosScript).
	public Transform[] spawnPoints;
	public Transform[] targetPoints;
	// One sheep is placed on each sheep point when a game starts.
	public GameObject sheepPrefab;
	public Transform[] sheepPoints;
	// A fox crosses from one fox point to another.
	public GameObject foxPrefab;
	public Transform[] foxPoints;
	// Where the helicopter shadow of the SWAT wolves appears.
	public Transform heliRespwan;
	// The countdown popup shown when the last sheep is gone (a SheepAddBuy).
	public GameObject sheepAddBuyPrefab;

	//======== mode and state
	public gameMode currentGameMode;
	public gameState currState = gameState.MENU;
	public gameState preState = gameState.MENU;
	public bool bStartGame;
	public bool gamePausing;
	public bool bPopup;
	public bool bWolfStarted;
	public int currentScene = 1;
	public int currentStage = 1;
	public int currentWave = 1;
	public int currLevel = 1;
	public int tutorStep;
	public bool tutorWolfAlive;
	public int startNightWave = 3;
	public int endNightWave = 4;

	//======== weapons and ammo
	public bulletGrade itemSlot1 = bulletGrade.STONE;
	public bulletOption itemSlot2 = bulletOption.SHOT;
	public bulletOption itemSlot3 = bulletOption.PIERCE;
	public bulletOption itemSlot4 = bulletOption.DOG;
	public bulletOption itemSlot5 = bulletOption.BOMB;
	public bulletOption activeSlot1 = bulletOption.NULL;
	public bulletOption activeSlot2 = bulletOption.NULL;
	public bulletGrade currBulletGrade = bulletGrade.STONE;
	public bulletOption currBulletOption = bulletOption.NULL;
	public bulletOption prevBulletOption = bulletOption.NULL;
	// Ammo per bulletOption index: [0] all basic shots left (the clip included), [1..4] skills.
	public int[] bulletCounts = new int[5];
	public int clipCounts;
	public int extraBulletsCounts;
	public bool bReload;

	public gameSkillStatus normalWeaponStatus;
	public gameSkillStatus foxSkillStatus;
	public gameSkillStatus multiSkillStatus;
	public gameSkillStatus pierceSkillStatus;
	public gameSkillStatus dogSkillStatus;
	public gameSkillStatus bombSkillStatus;

	//======== waves and wolves
	public int currentEnemyCount;
	public int killedEnemyCount;
	public int destroyedEnemyCount;
	public int injuredEnemyCount;
	public int frightenCount;
	public int fullKillFromStartWaveCount;
	public int currSWATNum;
	public bool bInBonus;
	public bool bInSpecialWave;
	public bool bBossGenerated;
	public bool bHelgiStop;

	//======== pet, radio, fox, sheep
	public bool bDogsLive;
	public bool bDogSpecial;
	public bool bOnPetSkillMode;
	public bool bOnRadioMode;
	public bool bFoxRegen;
	public bool bFoxLive;
	public int SheepLeft;
	public bool bQuitSheepAddPopup;

	//======== quests
	public gameQuestStatus currentQuestOneStatus;
	public gameQuestStatus currentQuestTwoStatus;
	// Per stage: { quest 1 kind, quest 1 target, quest 2 kind, quest 2 target } (kinds: getCountOfQuest).
	public int[,] arrayQuest = {
		{ 0, 10,  1, 3 },	{ 2, 3,  3, 2 },	{ 4, 3,  5, 2 },	{ 6, 5,  7, 2 },	{ 8, 5,  9, 5 },
		{ 10, 3,  4, 10 },	{ 0, 30,  2, 5 },	{ 11, 3,  4, 5 },	{ 12, 10,  13, 0 },	{ 14, 2,  15, 1 },
		{ 16, 5,  17, 30 },	{ 2, 8,  18, 8 },	{ 9, 15,  19, 8 },	{ 0, 45,  20, 15 },	{ 4, 15,  10, 5 },
		{ 21, 20,  7, 3 },	{ 3, 8,  22, 30 },	{ 23, 5,  0, 60 },	{ 24, 5,  20, 25 },	{ 14, 4,  13, 0 },
		{ 0, 70,  7, 4 },	{ 2, 10,  17, 60 },	{ 18, 15,  9, 30 },	{ 12, 25,  2, 12 },	{ 4, 20,  10, 8 },
		{ 21, 40,  25, 10 },	{ 8, 15,  14, 5 },	{ 26, 50,  27, 2 },	{ 16, 20,  7, 5 },	{ 2, 15,  28, 3 },
	};

	//======== per-game counters
	public ProtectType p_hitWolfNum;
	public ProtectType p_saveSheep;
	public float currExp;
	public int coinInPlay;
	public int skillUsedCount;
	public int useItemAddAmmoCount;
	public int useItemCallSheepCount;
	public int useItemPowerupCount;
	public int useItemRadioCount;
	public int useItemBigCoinCount;
	public int sheepCatchedCount;
	public int foxKillCount;
	public int fastFoxKillCount;

	//======== tables
	// Waves of each story stage (bonus stages 6, 15 and 25 are shorter).
	private readonly int[] stageWaves = { 3, 3, 4, 4, 4, 3, 5, 5, 5, 5,  5, 5, 5, 5, 4, 6, 6, 6, 6, 6,  6, 6, 6, 6, 5, 7, 7, 7, 7, 7 };
	// Wolves in the first wave of each stage; every later wave brings waveEnemyStep more.
	private readonly int[] stageEnemyBase = { 4, 4, 5, 5, 6, 4, 6, 6, 7, 7,  7, 8, 8, 8, 5, 9, 9, 9, 10, 10,  10, 11, 11, 11, 6, 12, 12, 12, 13, 13 };
	private readonly int waveEnemyStep = 2;
	private readonly bool[] bonusStages = { false, false, false, false, false, true, false, false, false, false,
		false, false, false, false, true, false, false, false, false, false,
		false, false, false, false, true, false, false, false, false, false };
	// First stage (story) and wave (endless) where each wolf kind comes.
	private readonly int[] enemyKindStage = { 1, 2, 4, 3, 11, 30 };
	private readonly int[] enemyKindWave = { 1, 2, 3, 3, 5, 10 };
	// Seconds between two wolves at the start of a wave, by wave; each wolf shortens it a little.
	private readonly float[] enemyGenIntervals = { 3.0f, 2.8f, 2.6f, 2.4f, 2.2f, 2.0f, 1.9f, 1.8f, 1.7f, 1.6f, 1.5f };
	private readonly float minEnemyGenInterval = 0.8f;
	private readonly int maxEnemiesOnField = 15;
	// Experience points from level n to n + 1 (index n - 1); the last level is expTable.Length + 1.
	private readonly int[] expTable = { 100, 150, 200, 260, 330, 400, 480, 560, 650, 750,
		850, 960, 1080, 1200, 1330, 1460, 1600, 1750, 1900, 2060,
		2220, 2400, 2580, 2770, 2960, 3160, 3370, 3580, 3800 };
	private readonly float radioTime = 5.0f;
	private readonly float petSkillTime = 3.0f;
	private readonly float stageClearDelay = 2.0f;
	private readonly float swatDropHeight = 6.0f;

	//======== running game
	private List<enemyManager> enemyList = new List<enemyManager>();
	private List<MySheepManager> sheepList = new List<MySheepManager>();
	private GameObject sheepAddPopup;
	private bool bSheepPopupShown;
	private int placedSheep;
	private int spawnedEnemyCount;
	private float enemyGenInterval;
	private float nextEnemyGenTime;
	private bool bStageClear;
	private float stageClearTime;
	private bool bRadioStarted;
	private float radioStartTime;
	private bool bPetSkillStarted;
	private float petSkillStartTime;
	private gameState lastState = gameState.MENU;
	private float tutorTime;
	private float bossSpawnTime;
	private float lastKillTime;
	private float[] lastSkillTime = new float[4];
	private int[] killsOfKind = new int[6];
	private int killDay;
	private int killNight;
	private int killNightSheepWolf;
	private int killByDogs;
	private int fullKills;
	private int fullKillsBig;
	private int quickKills3;
	private int quickKills15;
	private int quickBigKills;
	private int pierceHiddenKills;
	private int multiKills;
	private int bombKills;

	public static GameManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(GameManager)) as GameManager;

				if (_instance == null)
				{
					_instance = new GameObject("Game Manager").AddComponent<GameManager>();
				}
			}

			return _instance;
		}
	}

	public void OnApplicationQuit()
	{
		_instance = null;
	}

	void Awake()
	{
		p_hitWolfNum = new ProtectType();
		p_saveSheep = new ProtectType();
	}

	// The state as of the last frame is kept for UIGameController, which restores it on resume.
	void OnApplicationPause(bool pause)
	{
		if (pause)
		{
			preState = lastState;
		}
	}

	void Update()
	{
		if (bStartGame)
		{
			// The HUD reads the skill timers as soon as the Game screen shows.
			if (TimerScript.Instance.countDownSeconds == null)
			{
				TimerScript.Instance.resetSkill();
			}

			if (UIController.CurScene() == UIController.EUIScene.Game)
			{
				bStartGame = false;
				StartGame();
			}
		}

		// The final wolf fought from the sheep popup (UIGameController.startFinalWolf): the popup is
		// quit, so its countdown ends nothing; continueGame / continueBuy settle the game.
		if (sheepAddPopup != null && UIGameController.Instance.bRevanging)
		{
			bQuitSheepAddPopup = true;
			Destroy(sheepAddPopup);
			sheepAddPopup = null;
		}

		if (currState == gameState.GAME && !gamePausing)
		{
			UpdateGame();
		}
		else if (currState == gameState.MENU || currState == gameState.GAMEOVER)
		{
			// Left or over: nothing of the game goes on.
			gamePausing = false;
			bDogsLive = false;
			bOnRadioMode = false;
			bOnPetSkillMode = false;
			if (sheepAddPopup != null)
			{
				Destroy(sheepAddPopup);
			}
			sheepAddPopup = null;
		}

		lastState = currState;
	}

	//====================================================
	// Starting a game
	//====================================================
	void StartGame()
	{
		currState = gameState.GAME;
		preState = gameState.GAME;
		gamePausing = false;
		bWolfStarted = false;
		bReload = false;

		currBulletGrade = itemSlot1;
		currBulletOption = bulletOption.NULL;
		prevBulletOption = bulletOption.NULL;

		// Basic ammo and clip from the clip tables, as UIGameController.refillBullets does.
		DataManager data = DataManager.Instance;
		data.clipMax = data.clipMaxData[data.clipLevel];
		data.clipSize = data.clipSizeData[data.clipLevel];
		bulletCounts[(int)bulletOption.NULL] = data.clipMax;
		clipCounts = System.Math.Min(data.clipSize, data.clipMax);
		for (int i = 1; i < bulletCounts.Length; i++)
		{
			bulletCounts[i] = data.GetBulletCounts(i - 1);
		}
		extraBulletsCounts = 0;

		TimerScript.Instance.resetSkill();
		TimerScript.Instance.bStart = true;

		currLevel = 1;
		currentWave = 1;
		tutorStep = 0;
		tutorWolfAlive = false;
		tutorTime = Time.time;

		ClearCounters();
		ClearField();
		PlaceSheep();

		currentQuestOneStatus = gameQuestStatus.PROGRESS;
		currentQuestTwoStatus = gameQuestStatus.PROGRESS;
		SetSkillStatus();

		spawnedEnemyCount = 0;
		currentEnemyCount = 0;
		if (currentGameMode == gameMode.STAGE)
		{
			newWave();
		}
		ResetEnemyGenSpeed();

		// Last, as they reach into other objects of the scene.
		if (ScoreManager.Instance.p_gameScore != null)
		{
			ScoreManager.Instance.InitScore();
		}
		PlayerController.Instance.InitCharacter();
	}

	void ClearCounters()
	{
		p_hitWolfNum.Value = 0;
		p_saveSheep.Value = 0;
		currExp = 0;
		coinInPlay = 0;
		skillUsedCount = 0;
		useItemAddAmmoCount = 0;
		useItemCallSheepCount = 0;
		useItemPowerupCount = 0;
		useItemRadioCount = 0;
		useItemBigCoinCount = 0;
		sheepCatchedCount = 0;
		foxKillCount = 0;
		fastFoxKillCount = 0;

		killedEnemyCount = 0;
		destroyedEnemyCount = 0;
		injuredEnemyCount = 0;
		frightenCount = 0;
		fullKillFromStartWaveCount = 0;
		currSWATNum = 0;

		bInBonus = false;
		bInSpecialWave = false;
		bBossGenerated = false;
		bHelgiStop = false;
		bDogsLive = false;
		bDogSpecial = false;
		bOnPetSkillMode = false;
		bOnRadioMode = false;
		bRadioStarted = false;
		bPetSkillStarted = false;
		bFoxRegen = false;
		bFoxLive = false;
		bQuitSheepAddPopup = false;
		bSheepPopupShown = false;
		bStageClear = false;

		lastKillTime = -100f;
		bossSpawnTime = -100f;
		for (int i = 0; i < lastSkillTime.Length; i++)
		{
			lastSkillTime[i] = -100f;
		}
		for (int i = 0; i < killsOfKind.Length; i++)
		{
			killsOfKind[i] = 0;
		}
		killDay = 0;
		killNight = 0;
		killNightSheepWolf = 0;
		killByDogs = 0;
		fullKills = 0;
		fullKillsBig = 0;
		quickKills3 = 0;
		quickKills15 = 0;
		quickBigKills = 0;
		pierceHiddenKills = 0;
		multiKills = 0;
		bombKills = 0;
	}

	// Wolves of an earlier game destroy themselves on MENU/GAMEOVER; the sheep are placed anew.
	void ClearField()
	{
		enemyList.Clear();
		foreach (MySheepManager sheep in sheepList)
		{
			if (sheep != null)
			{
				Destroy(sheep.gameObject);
			}
		}
		sheepList.Clear();
		if (sheepAddPopup != null)
		{
			Destroy(sheepAddPopup);
		}
		sheepAddPopup = null;
	}

	void PlaceSheep()
	{
		sheepList.Clear();
		if (sheepPrefab != null && sheepPoints != null)
		{
			foreach (Transform point in sheepPoints)
			{
				if (point == null)
				{
					continue;
				}
				GameObject sheep = Instantiate(sheepPrefab, point.position, sheepPrefab.transform.rotation) as GameObject;
				MySheepManager sheepScript = sheep.GetComponent<MySheepManager>();
				if (sheepScript != null)
				{
					sheepList.Add(sheepScript);
				}
			}
		}
		SheepLeft = sheepList.Count;
		placedSheep = SheepLeft;
	}

	// Story stages open the slot their quest needs; the tutorial shows the stone only.
	void SetSkillStatus()
	{
		normalWeaponStatus = gameSkillStatus.DEFAULT;
		foxSkillStatus = gameSkillStatus.DEFAULT;
		multiSkillStatus = gameSkillStatus.DEFAULT;
		pierceSkillStatus = gameSkillStatus.DEFAULT;
		dogSkillStatus = gameSkillStatus.DEFAULT;
		bombSkillStatus = gameSkillStatus.DEFAULT;

		if (currentGameMode == gameMode.TUTORIAL)
		{
			foxSkillStatus = gameSkillStatus.FORBIDDEN;
			multiSkillStatus = gameSkillStatus.FORBIDDEN;
			pierceSkillStatus = gameSkillStatus.FORBIDDEN;
			dogSkillStatus = gameSkillStatus.FORBIDDEN;
			bombSkillStatus = gameSkillStatus.FORBIDDEN;
		}
		else if (currentGameMode == gameMode.STAGE)
		{
			for (int i = 0; i < questCountOfStage(currentStage); i++)
			{
				int kind = arrayQuest[StageIndex(), 2 * i];
				if (kind == 3)
				{
					pierceSkillStatus = gameSkillStatus.OPEN;
				}
				else if (kind == 8)
				{
					dogSkillStatus = gameSkillStatus.OPEN;
				}
				else if (kind == 18)
				{
					multiSkillStatus = gameSkillStatus.OPEN;
				}
				else if (kind == 19)
				{
					bombSkillStatus = gameSkillStatus.OPEN;
				}
			}
		}
	}

	//====================================================
	// The running game
	//====================================================
	void UpdateGame()
	{
		enemyList.RemoveAll(e => e == null);
		sheepList.RemoveAll(s => s == null);
		SheepLeft = sheepList.Count;
		bFoxLive = FindObjectOfType(typeof(FoxManager)) != null;

		if (bFoxRegen && !bFoxLive)
		{
			bFoxRegen = false;
			callFox();
		}

		if (currSWATNum <= 0)
		{
			bHelgiStop = false;
		}

		UpdateRadioMode();
		UpdatePetSkillMode();

		if (currentGameMode == gameMode.TUTORIAL)
		{
			UpdateTutorial();
		}
		else
		{
			UpdateEnemyGen();
		}

		if (currentGameMode == gameMode.STAGE)
		{
			CheckQuests(false);
			CheckStageClear();
		}

		if (SheepLeft <= 0 && placedSheep > 0 && !bSheepPopupShown)
		{
			ShowSheepAddBuy();
		}
	}

	// The radio sends every wolf off (and makes it drop its sheep) for radioTime.
	void UpdateRadioMode()
	{
		if (bOnRadioMode && !bRadioStarted)
		{
			bRadioStarted = true;
			radioStartTime = Time.time;
			foreach (enemyManager enemy in enemyList)
			{
				enemy.StartRadioMode();
			}
		}
		else if (bRadioStarted && (!bOnRadioMode || Time.time - radioStartTime >= radioTime))
		{
			bOnRadioMode = false;
			bRadioStarted = false;
		}
	}

	void UpdatePetSkillMode()
	{
		if (bOnPetSkillMode && !bPetSkillStarted)
		{
			bPetSkillStarted = true;
			petSkillStartTime = Time.time;
		}
		else if (bPetSkillStarted && (!bOnPetSkillMode || Time.time - petSkillStartTime >= petSkillTime))
		{
			bOnPetSkillMode = false;
			bPetSkillStarted = false;
		}
	}

	// Step 0 greets, step 1 shows a standing wolf to shoot, step 2 praises, step 3 (the wolf king)
	// warns; then the game goes on as an endless game.
	void UpdateTutorial()
	{
		if (tutorStep == 0)
		{
			if (Time.time - tutorTime > 3.0f)
			{
				tutorStep = 1;
				tutorWolfAlive = SpawnEnemy(0) != null;
			}
		}
		else if (tutorStep == 1)
		{
			if (!tutorWolfAlive)
			{
				tutorStep = 2;
				tutorTime = Time.time;
			}
		}
		else if (tutorStep == 2 || tutorStep == 3)
		{
			if (Time.time - tutorTime > 3.0f)
			{
				tutorStep++;
				tutorTime = Time.time;
			}
		}
		else
		{
			currentGameMode = gameMode.ENDLESS;
			SetSkillStatus();
			TimerScript.Instance.bStart = true;
			currLevel = 1;
			ResetEnemyGenSpeed();
		}
	}

	void UpdateEnemyGen()
	{
		if (Time.time < nextEnemyGenTime || bStageClear)
		{
			return;
		}
		if (currentGameMode == gameMode.STAGE && spawnedEnemyCount >= currentEnemyCount)
		{
			return;
		}
		// No wolves in an endless bonus wave (the foxes come instead); golden ones only in a special wave.
		if (currentGameMode == gameMode.ENDLESS && (bInBonus || (bInSpecialWave && EnemyPrefab(5) == null)))
		{
			return;
		}
		if (enemyList.Count >= maxEnemiesOnField)
		{
			return;
		}

		SpawnEnemy(ChooseEnemyKind());
		nextEnemyGenTime = Time.time + enemyGenInterval;
		enemyGenInterval = System.Math.Max(minEnemyGenInterval, enemyGenInterval * 0.97f);
	}

	public void ResetEnemyGenSpeed()
	{
		int index = System.Math.Min(System.Math.Max(currLevel - 1, 0), enemyGenIntervals.Length - 1);
		enemyGenInterval = enemyGenIntervals[index];
		nextEnemyGenTime = Time.time + enemyGenInterval;
	}

	int ChooseEnemyKind()
	{
		if (currentGameMode == gameMode.STAGE)
		{
			bool bLastOfWave = spawnedEnemyCount == currentEnemyCount - 1;
			if (bLastOfWave && currentStage >= enemyKindStage[5])
			{
				return 5;
			}
			if (bLastOfWave && (currentStage >= 10 || (currentStage >= enemyKindStage[3] && isLastWave())))
			{
				return 3;
			}
			return ChooseNormalKind(currentStage, enemyKindStage);
		}

		if (bInSpecialWave)
		{
			return 5;
		}
		if (!bBossGenerated && currLevel >= enemyKindWave[3] && currLevel % 3 == 0)
		{
			bBossGenerated = true;
			return 3;
		}
		return ChooseNormalKind(currLevel, enemyKindWave);
	}

	// Half the wolves are classic ones; the rest are of the other kinds open at this point.
	int ChooseNormalKind(int progress, int[] kindFrom)
	{
		List<int> kinds = new List<int>();
		int[] candidates = { 1, 2, 4 };
		foreach (int kind in candidates)
		{
			if (progress >= kindFrom[kind])
			{
				kinds.Add(kind);
			}
		}
		if (kinds.Count == 0 || Random.Range(0, 100) < 50)
		{
			return 0;
		}
		return kinds[Random.Range(0, kinds.Count)];
	}

	GameObject SpawnEnemy(int kind)
	{
		if (EnemyPrefab(kind) == null)
		{
			kind = 0;
		}
		// A SWAT wolf needs the helicopter.
		if (kind == 4 && (heliRespwan == null
			|| (EnemyPrefab(4).GetComponent<enemyManager>().helgiShadowPrefab == null && helgiShadowPrefab == null)))
		{
			kind = 0;
		}
		GameObject prefab = EnemyPrefab(kind);
		if (prefab == null || spawnPoints == null || spawnPoints.Length == 0 || targetPoints == null || targetPoints.Length == 0)
		{
			return null;
		}

		int targetIndex = Random.Range(0, targetPoints.Length);
		Transform target = targetPoints[targetIndex];
		Transform spawn = spawnPoints[Random.Range(0, spawnPoints.Length)];
		Vector3 pos = spawn.position;
		if (kind == 4)
		{
			// SWAT wolves hang above their target until the helicopter drops them.
			pos = target.position + Vector3.up * swatDropHeight;
		}
		else if (currentGameMode == gameMode.TUTORIAL)
		{
			// The tutorial wolf stands half way, in sight.
			pos = (spawn.position + target.position) * 0.5f;
		}

		GameObject enemy = Instantiate(prefab, pos, prefab.transform.rotation) as GameObject;
		enemyManager enemyScript = enemy.GetComponent<enemyManager>();
		enemyScript.enemyKind = kind;
		enemyScript.spwanPos = pos;
		enemyScript.targetPos = target.position;
		TargetPosScript targetScript = target.GetComponent<TargetPosScript>();
		enemyScript.targetNum = targetScript != null ? targetScript.targetNum : targetIndex;
		if (currentGameMode == gameMode.STAGE)
		{
			enemyScript.enemyLevel = (currentStage - 1) / 5;
		}
		else
		{
			enemyScript.enemyLevel = (currLevel - 1) / 5;
		}
		enemyScript.speed *= 1.0f + 0.03f * System.Math.Min(currLevel - 1, 15);
		if (enemyScript.healthBarPrefab == null)
		{
			enemyScript.healthBarPrefab = healthBarPrefab;
		}
		if (enemyScript.helgiShadowPrefab == null)
		{
			enemyScript.helgiShadowPrefab = helgiShadowPrefab;
		}

		if (kind == 3)
		{
			bossSpawnTime = Time.time;
		}
		enemyList.Add(enemyScript);
		spawnedEnemyCount++;
		return enemy;
	}

	GameObject EnemyPrefab(int kind)
	{
		if (enemyPrefabs == null || kind >= enemyPrefabs.Length)
		{
			return null;
		}
		return enemyPrefabs[kind];
	}

	// A wolf that the pet can bite: one that carries a sheep first, else the first one standing.
	public enemyManager findTargetEnemy()
	{
		enemyManager found = null;
		foreach (enemyManager enemy in enemyList)
		{
			if (enemy == null || enemy.currState == enemyManager.state.HITED || enemy.bHit)
			{
				continue;
			}
			if (enemy.bKidnap)
			{
				return enemy;
			}
			if (found == null)
			{
				found = enemy;
			}
		}
		return found;
	}

	// The whistle: every lost sheep walks home, counted as a rescue.
	public void callSheepBack()
	{
		foreach (MySheepManager sheep in sheepList)
		{
			if (sheep != null && sheep.currState == MySheepManager.sheepState.LOST)
			{
				addExtraBullets(1);
				p_saveSheep.Value++;
				DataManager.Instance.rescueTotal++;
				sheep.bBack = true;
				sheep.changeSheepToBack();
			}
		}
	}

	//====================================================
	// Story waves
	//====================================================
	public void newWave()
	{
		int wave = System.Math.Max(currLevel, 1);
		currentEnemyCount = stageEnemyBase[StageIndex()] + waveEnemyStep * (wave - 1);
		spawnedEnemyCount = 0;
		killedEnemyCount = 0;
		destroyedEnemyCount = 0;
	}

	public bool waveFinished()
	{
		enemyList.RemoveAll(e => e == null);
		return spawnedEnemyCount >= currentEnemyCount && enemyList.Count == 0;
	}

	public bool isLastWave()
	{
		return currLevel >= maxWaves();
	}

	public int maxWaves()
	{
		return stageWaves[StageIndex()];
	}

	public bool currentInBonusStage()
	{
		return currentGameMode == gameMode.STAGE && bonusStages[StageIndex()];
	}

	int StageIndex()
	{
		return System.Math.Min(System.Math.Max(currentStage, 1), stageWaves.Length) - 1;
	}

	// The last wave cleared: a short pause without shooting, then the game is over.
	void CheckStageClear()
	{
		if (!bStageClear)
		{
			if (isLastWave() && waveFinished())
			{
				bStageClear = true;
				bWolfStarted = true;
				stageClearTime = Time.time;
			}
		}
		else if (Time.time - stageClearTime >= stageClearDelay)
		{
			// The same count TimerScript makes at its next wave tick (it is done only once).
			if (fullKillFromStartWaveCount == currLevel - 1 && killedEnemyCount == currentEnemyCount)
			{
				fullKillFromStartWaveCount++;
			}
			GameOver();
		}
	}

	//====================================================
	// Quests
	//====================================================
	public int questCountOfStage(int stage)
	{
		int index = System.Math.Min(System.Math.Max(stage, 1), arrayQuest.GetLength(0)) - 1;
		return arrayQuest[index, 2] < 0 ? 1 : 2;
	}

	// Kinds: 0 wolves killed, 1 sheep caught (at most), 2 sheep saved, 3 hidden wolves killed with
	// pierce, 4 foxes, 5 items used, 6 sheep wolves, 7 waves killed whole, 8 killed by the dogs,
	// 9 kills within 3 s of the one before, 10 fast foxes, 11 sheep kept (to the end), 12 hidden
	// wolves, 13 skills used (at most), 14 big wolves, 15 big wolves within 10 s of coming,
	// 16 flying (SWAT) wolves, 17 by day, 18 with the multi shot, 19 with the bomb, 20 sheep
	// wolves, 21 at night, 22 kills within 15 s of the one before, 23 frightened by the radio,
	// 24 wolves escaped injured, 25 sheep wolves at night, 26 one-shot kills, 27 big wolves in
	// one shot, 28 golden wolves.
	public int getCountOfQuest(int questKind)
	{
		switch (questKind)
		{
			case 0: return p_hitWolfNum.Value;
			case 1: return sheepCatchedCount;
			case 2: return p_saveSheep.Value;
			case 3: return pierceHiddenKills;
			case 4: return foxKillCount;
			case 5: return useItemAddAmmoCount + useItemCallSheepCount + useItemPowerupCount + useItemRadioCount + useItemBigCoinCount;
			case 6: return killsOfKind[2];
			case 7: return fullKillFromStartWaveCount;
			case 8: return killByDogs;
			case 9: return quickKills3;
			case 10: return fastFoxKillCount;
			case 11: return SheepLeft;
			case 12: return killsOfKind[1];
			case 13: return skillUsedCount;
			case 14: return killsOfKind[3];
			case 15: return quickBigKills;
			case 16: return killsOfKind[4];
			case 17: return killDay;
			case 18: return multiKills;
			case 19: return bombKills;
			case 20: return killsOfKind[2];
			case 21: return killNight;
			case 22: return quickKills15;
			case 23: return frightenCount;
			case 24: return injuredEnemyCount;
			case 25: return killNightSheepWolf;
			case 26: return fullKills;
			case 27: return fullKillsBig;
			case 28: return killsOfKind[5];
		}
		return 0;
	}

	// 'At most' quests and the sheep kept are only settled when the stage is over.
	bool IsEndQuest(int questKind)
	{
		return questKind == 1 || questKind == 11 || questKind == 13;
	}

	void CheckQuests(bool bEnd)
	{
		currentQuestOneStatus = QuestStatus(0, currentQuestOneStatus, bEnd);
		if (questCountOfStage(currentStage) == 2)
		{
			currentQuestTwoStatus = QuestStatus(1, currentQuestTwoStatus, bEnd);
		}
	}

	gameQuestStatus QuestStatus(int index, gameQuestStatus status, bool bEnd)
	{
		if (status != gameQuestStatus.PROGRESS)
		{
			return status;
		}
		int kind = arrayQuest[StageIndex(), 2 * index];
		int target = arrayQuest[StageIndex(), 2 * index + 1];
		int count = getCountOfQuest(kind);
		if (kind == 11)
		{
			if (count < target)
			{
				return gameQuestStatus.FAILED;
			}
		}
		else if (IsEndQuest(kind))
		{
			if (count > target)
			{
				return gameQuestStatus.FAILED;
			}
		}
		else if (count >= target)
		{
			return gameQuestStatus.FINISHED;
		}

		if (bEnd && IsEndQuest(kind))
		{
			return bStageClear ? gameQuestStatus.FINISHED : gameQuestStatus.FAILED;
		}
		return gameQuestStatus.PROGRESS;
	}

	//====================================================
	// Ammo
	//====================================================
	public void startReload()
	{
		bReload = true;
	}

	public void reloadButtletCounts()
	{
		clipCounts = System.Math.Min(DataManager.Instance.clipSize, bulletCounts[(int)bulletOption.NULL]);
	}

	public void addExtraBullets(int count)
	{
		extraBulletsCounts += count;
		bulletCounts[(int)bulletOption.NULL] += count;
	}

	public void logBullet(int optionIndex)
	{
		lastSkillTime[optionIndex] = Time.time;
	}

	// A projectile is gone: once the chosen skill has no shot left, back to the basic shot.
	public void SkillCountCheck()
	{
		if (currBulletOption != bulletOption.NULL && currBulletOption != bulletOption.DOG
			&& bulletCounts[(int)currBulletOption] <= 0)
		{
			currBulletOption = bulletOption.NULL;
			UIGameController.Instance.SlotItemZero();
		}
	}

	// A tap with nothing to fire: offer what is missing.
	public void skillCheckBuy()
	{
		if (currBulletOption == bulletOption.NULL)
		{
			if (bulletCounts[(int)bulletOption.NULL] <= 0)
			{
				UIGameController.Instance.showBuyBullets();
			}
			else if (clipCounts <= 0)
			{
				startReload();
			}
		}
		else if (currBulletOption == itemSlot2)
		{
			UIGameController.Instance.Slot1Select();
		}
		else if (currBulletOption == itemSlot3)
		{
			UIGameController.Instance.Slot2Select();
		}
		else if (currBulletOption == itemSlot4)
		{
			UIGameController.Instance.Slot3Select();
		}
		else if (currBulletOption == itemSlot5)
		{
			UIGameController.Instance.Slot4Select();
		}
	}

	//====================================================
	// Wolves, foxes
	//====================================================
	public void hitEnemy(int enemyKind, bool byDogs, bool fullKill)
	{
		if (enemyKind >= 0 && enemyKind < killsOfKind.Length)
		{
			killsOfKind[enemyKind]++;
		}
		bool bNight = ChangeDayScript.Instance.bNightSkin;
		if (bNight)
		{
			killNight++;
			if (enemyKind == 2)
			{
				killNightSheepWolf++;
			}
		}
		else
		{
			killDay++;
		}
		if (byDogs)
		{
			killByDogs++;
		}
		if (fullKill)
		{
			fullKills++;
			if (enemyKind == 3)
			{
				fullKillsBig++;
			}
		}

		float now = Time.time;
		if (now - lastKillTime <= 3.0f)
		{
			quickKills3++;
		}
		if (now - lastKillTime <= 15.0f)
		{
			quickKills15++;
		}
		lastKillTime = now;
		if (enemyKind == 3 && now - bossSpawnTime <= 10.0f)
		{
			quickBigKills++;
		}

		// A kill soon after a skill shot is that skill's.
		if (now - lastSkillTime[(int)bulletOption.PIERCE - 1] <= 2.0f && enemyKind == 1)
		{
			pierceHiddenKills++;
		}
		if (now - lastSkillTime[(int)bulletOption.SHOT - 1] <= 2.0f)
		{
			multiKills++;
		}
		if (now - lastSkillTime[(int)bulletOption.BOMB - 1] <= 2.0f)
		{
			bombKills++;
		}
	}

	public void callFox()
	{
		if (foxPrefab == null || foxPoints == null || foxPoints.Length == 0)
		{
			return;
		}
		int from = Random.Range(0, foxPoints.Length);
		Vector3 start = foxPoints[from].position;
		Vector3 end;
		if (foxPoints.Length >= 2)
		{
			int to = Random.Range(0, foxPoints.Length - 1);
			if (to >= from)
			{
				to++;
			}
			end = foxPoints[to].position;
		}
		else
		{
			end = new Vector3(-start.x, start.y, start.z);
		}

		GameObject fox = Instantiate(foxPrefab, start, foxPrefab.transform.rotation) as GameObject;
		FoxManager foxScript = fox.GetComponent<FoxManager>();
		if (foxScript != null)
		{
			foxScript.targetPos = end;
			foxScript.bFast = Random.Range(0, 4) == 0;
		}
		bFoxLive = true;
	}

	//====================================================
	// Ending
	//====================================================
	void ShowSheepAddBuy()
	{
		bSheepPopupShown = true;
		bQuitSheepAddPopup = false;
		if (sheepAddBuyPrefab == null)
		{
			GameOver();
			return;
		}
		if (sheepAddPopup != null)
		{
			Destroy(sheepAddPopup);
		}
		gamePausing = true;
		Time.timeScale = 0.0f;
		sheepAddPopup = NGUITools.AddChild(GameObject.Find("Popup Pos"), sheepAddBuyPrefab);
	}

	// The final wolf beaten: the sheep come back and the game goes on.
	public void continueGame()
	{
		if (sheepAddPopup != null)
		{
			Destroy(sheepAddPopup);
		}
		sheepAddPopup = null;
		bQuitSheepAddPopup = false;
		bSheepPopupShown = false;
		sheepList.RemoveAll(s => s == null);
		if (sheepList.Count == 0)
		{
			PlaceSheep();
		}
		gamePausing = false;
		Time.timeScale = 1.0f;
		currState = gameState.GAME;
	}

	// The final wolf not beaten: the buy offer again, whose countdown ends the game.
	public void continueBuy()
	{
		ShowSheepAddBuy();
	}

	public void GameOver()
	{
		// Once per game, and not after the player has gone back to the lobby.
		if (currState == gameState.GAMEOVER || currState == gameState.MENU)
		{
			return;
		}
		if (currState == gameState.GAME)
		{
			sheepList.RemoveAll(s => s == null);
			SheepLeft = sheepList.Count;
		}
		if (currentGameMode == gameMode.STAGE)
		{
			CheckQuests(true);
		}

		currState = gameState.GAMEOVER;
		gamePausing = false;
		bWolfStarted = false;
		Time.timeScale = 1.0f;

		// Records; the game-over screen computes stars, stage unlocks and skill unlocks itself.
		DataManager data = DataManager.Instance;
		int score = ScoreManager.Instance.GetGameScore() + ScoreManager.Instance.GetBonusScore();
		if (p_hitWolfNum.Value > data.mostWolfKill.Value)
		{
			data.mostWolfKill.Value = p_hitWolfNum.Value;
		}
		if (p_saveSheep.Value > data.rescueSheeps.Value)
		{
			data.rescueSheeps.Value = p_saveSheep.Value;
		}
		int combo = System.Math.Max(ScoreManager.Instance.p_bestCombo.Value, ScoreManager.Instance.p_combo.Value);
		if (combo > data.BestCombo)
		{
			data.BestCombo = combo;
		}
		GainExp(score / 10);
		// The best is the score the game-over screen shows: with the bonus of the level now reached.
		score = ScoreManager.Instance.GetGameScore() + ScoreManager.Instance.GetBonusScore();
		if (score > data.bestScore.Value)
		{
			data.bestScore.Value = score;
		}
		data.addGainedMoney();
		data.GameCount++;

		UIController.SwitchScene(UIController.EUIScene.GameOver);
	}

	// Experience is kept as the percent of the current level (UIController.m_prevExp, which the
	// game-over screen stores from currExp); points carry over into the next levels.
	void GainExp(int points)
	{
		int level = System.Math.Max(DataManager.Instance.gameLevel.Value, 1);
		float percent = UIController.Instance.m_prevExp;
		float gained = points;
		while (gained > 0 && level <= expTable.Length)
		{
			float need = expTable[level - 1];
			float have = percent * need / 100.0f;
			if (have + gained >= need)
			{
				gained -= need - have;
				level++;
				percent = 0;
			}
			else
			{
				percent = (have + gained) * 100.0f / need;
				gained = 0;
			}
		}
		if (level > expTable.Length)
		{
			percent = 100.0f;
		}
		DataManager.Instance.gameLevel.Value = level;
		currExp = percent;
	}
}
