/*
 * The player's saved data and the game's price and balance tables. Plain values live in
 * PlayerPrefs (array-like ones under the key with an index suffix); currencies and counters that
 * must resist editing are ProtectTypeSave values, encrypted with ProtectTypeSaveKey. Awake creates
 * those, and on the first run stores the defaults: music and effects on, 5 slingshots, level 1,
 * stage 1 open and the others locked, the stone weapon owned.
 */
using UnityEngine;

public class DataManager : MonoBehaviour
{
	private static DataManager _instance;

	public static DataManager Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = FindObjectOfType(typeof(DataManager)) as DataManager;
				if(_instance == null)
				{
					_instance = new GameObject("Data Manager").AddComponent<DataManager>();
				}
			}
			return _instance;
		}
	}

	// AES password of the ProtectTypeSave values (16 characters).
	public string ProtectTypeSaveKey = "Sh33pW0lfSl1ngK7";

	public ProtectTypeSave myMoney;
	public ProtectTypeSave myWool;
	public ProtectTypeSave m_numSlingshot;
	public ProtectTypeSave m_curAddSlingshotTime;
	public ProtectTypeSave gameLevel;
	public ProtectTypeSave bestScore;
	public ProtectTypeSave m_isAnnieGained;
	public ProtectTypeSave mostWolfKill;
	public ProtectTypeSave rescueSheeps;
	// Free boosters.
	public ProtectTypeSave m_curMultiCount;
	public ProtectTypeSave m_curPierceCount;
	public ProtectTypeSave m_curDogCount;
	public ProtectTypeSave m_curBombCount;

	// Values of the running session, not saved.
	public int gainedMoney;
	public int clipMax;
	public int clipSize;
	public int CurEquipPrice;
	public int prevWeapon;
	public int purchaseWay;
	public int buyAutoPoped;
	public int EndlessModeSceneStatus = 1;

	#region saved values
	public int Character { get { return PlayerPrefs.GetInt("Character"); } set { PlayerPrefs.SetInt("Character", value); } }
	public int swBGM { get { return PlayerPrefs.GetInt("swBGM"); } set { PlayerPrefs.SetInt("swBGM", value); } }
	public int swEffSound { get { return PlayerPrefs.GetInt("swEffSound"); } set { PlayerPrefs.SetInt("swEffSound", value); } }
	public int GameCount { get { return PlayerPrefs.GetInt("GameCount"); } set { PlayerPrefs.SetInt("GameCount", value); } }
	public int IsFirstGame { get { return PlayerPrefs.GetInt("IsFirstGame"); } set { PlayerPrefs.SetInt("IsFirstGame", value); } }
	public int IsGameReview { get { return PlayerPrefs.GetInt("IsGameReview"); } set { PlayerPrefs.SetInt("IsGameReview", value); } }
	public int BestCombo { get { return PlayerPrefs.GetInt("BestCombo"); } set { PlayerPrefs.SetInt("BestCombo", value); } }

	// Daily reward: consecutive launch day 1..7, dates as "dd-MM-yyyy".
	public int launchedDays { get { return PlayerPrefs.GetInt("launchedDays"); } set { PlayerPrefs.SetInt("launchedDays", value); } }
	public string lastLaunchDay { get { return PlayerPrefs.GetString("lastLaunchDay"); } set { PlayerPrefs.SetString("lastLaunchDay", value); } }
	public string lastRewardDay { get { return PlayerPrefs.GetString("lastRewardDay"); } set { PlayerPrefs.SetString("lastRewardDay", value); } }

	public bool hasGotGift1 { get { return PlayerPrefs.GetInt("hasGotGift1") == 1; } set { PlayerPrefs.SetInt("hasGotGift1", value ? 1 : 0); } }
	public bool hasGotGift2 { get { return PlayerPrefs.GetInt("hasGotGift2") == 1; } set { PlayerPrefs.SetInt("hasGotGift2", value ? 1 : 0); } }
	public bool hasGotGift3 { get { return PlayerPrefs.GetInt("hasGotGift3") == 1; } set { PlayerPrefs.SetInt("hasGotGift3", value ? 1 : 0); } }
	public bool hasGotGift { get { return hasGotGift1 && hasGotGift2 && hasGotGift3; } }

	// Fence level 0..3 and the materials it is built from.
	public int Fence { get { return PlayerPrefs.GetInt("Fence"); } set { PlayerPrefs.SetInt("Fence", value); } }
	public int Wood { get { return PlayerPrefs.GetInt("Wood"); } set { PlayerPrefs.SetInt("Wood", value); } }
	public int Nail { get { return PlayerPrefs.GetInt("Nail"); } set { PlayerPrefs.SetInt("Nail", value); } }
	public int Iron { get { return PlayerPrefs.GetInt("Iron"); } set { PlayerPrefs.SetInt("Iron", value); } }
	public int Hammer { get { return PlayerPrefs.GetInt("Hammer"); } set { PlayerPrefs.SetInt("Hammer", value); } }

	// Auto reload / clip upgrade 0..5 (indexes clipMaxData and clipSizeData).
	public int clipLevel { get { return PlayerPrefs.GetInt("clipLevel"); } set { PlayerPrefs.SetInt("clipLevel", value); } }
	public int foxCount { get { return PlayerPrefs.GetInt("foxCount"); } set { PlayerPrefs.SetInt("foxCount", value); } }

	// Lifetime totals for the achievements.
	public int rescueTotal { get { return PlayerPrefs.GetInt("rescueTotal"); } set { PlayerPrefs.SetInt("rescueTotal", value); } }
	public int killWolfTotal { get { return PlayerPrefs.GetInt("killWolfTotal"); } set { PlayerPrefs.SetInt("killWolfTotal", value); } }
	public int killFoxTotal { get { return PlayerPrefs.GetInt("killFoxTotal"); } set { PlayerPrefs.SetInt("killFoxTotal", value); } }
	public int dogSpecialTotal { get { return PlayerPrefs.GetInt("dogSpecialTotal"); } set { PlayerPrefs.SetInt("dogSpecialTotal", value); } }

	// Achievements: 0 = not yet, 1 = given.
	public int AchievementRescueSingle50 { get { return PlayerPrefs.GetInt("AchievementRescueSingle50"); } set { PlayerPrefs.SetInt("AchievementRescueSingle50", value); } }
	public int AchievementRescueSingle100 { get { return PlayerPrefs.GetInt("AchievementRescueSingle100"); } set { PlayerPrefs.SetInt("AchievementRescueSingle100", value); } }
	public int AchievementRescueSingle200 { get { return PlayerPrefs.GetInt("AchievementRescueSingle200"); } set { PlayerPrefs.SetInt("AchievementRescueSingle200", value); } }
	public int AchievementKillWolfSingle200 { get { return PlayerPrefs.GetInt("AchievementKillWolfSingle200"); } set { PlayerPrefs.SetInt("AchievementKillWolfSingle200", value); } }
	public int AchievementKillWolfSingle500 { get { return PlayerPrefs.GetInt("AchievementKillWolfSingle500"); } set { PlayerPrefs.SetInt("AchievementKillWolfSingle500", value); } }
	public int AchievementKillWolfSingle800 { get { return PlayerPrefs.GetInt("AchievementKillWolfSingle800"); } set { PlayerPrefs.SetInt("AchievementKillWolfSingle800", value); } }
	public int AchievementRescue1000 { get { return PlayerPrefs.GetInt("AchievementRescue1000"); } set { PlayerPrefs.SetInt("AchievementRescue1000", value); } }
	public int AchievementRescue5000 { get { return PlayerPrefs.GetInt("AchievementRescue5000"); } set { PlayerPrefs.SetInt("AchievementRescue5000", value); } }
	public int AchievementKillWolf2000 { get { return PlayerPrefs.GetInt("AchievementKillWolf2000"); } set { PlayerPrefs.SetInt("AchievementKillWolf2000", value); } }
	public int AchievementKillWolf10000 { get { return PlayerPrefs.GetInt("AchievementKillWolf10000"); } set { PlayerPrefs.SetInt("AchievementKillWolf10000", value); } }
	public int AchievementKillFox100 { get { return PlayerPrefs.GetInt("AchievementKillFox100"); } set { PlayerPrefs.SetInt("AchievementKillFox100", value); } }
	public int AchievementDogAttack100 { get { return PlayerPrefs.GetInt("AchievementDogAttack100"); } set { PlayerPrefs.SetInt("AchievementDogAttack100", value); } }
	public int AchievementClearArea1 { get { return PlayerPrefs.GetInt("AchievementClearArea1"); } set { PlayerPrefs.SetInt("AchievementClearArea1", value); } }
	public int AchievementClearArea2 { get { return PlayerPrefs.GetInt("AchievementClearArea2"); } set { PlayerPrefs.SetInt("AchievementClearArea2", value); } }
	public int AchievementClearArea3 { get { return PlayerPrefs.GetInt("AchievementClearArea3"); } set { PlayerPrefs.SetInt("AchievementClearArea3", value); } }
	public int AchievementBuyAnnie { get { return PlayerPrefs.GetInt("AchievementBuyAnnie"); } set { PlayerPrefs.SetInt("AchievementBuyAnnie", value); } }
	public int AchievementFence1 { get { return PlayerPrefs.GetInt("AchievementFence1"); } set { PlayerPrefs.SetInt("AchievementFence1", value); } }
	public int AchievementFence2 { get { return PlayerPrefs.GetInt("AchievementFence2"); } set { PlayerPrefs.SetInt("AchievementFence2", value); } }
	public int AchievementFence3 { get { return PlayerPrefs.GetInt("AchievementFence3"); } set { PlayerPrefs.SetInt("AchievementFence3", value); } }
	#endregion

	#region tables
	// [weapon 0..5, level]: level 0 = unlock price, n = upgrade to level n, in coins; the FRUIT and
	// TOOL unlocks (4, 5) are store prices in diamonds.
	readonly int[,] weaponPrices = {
		{ 0, 300, 600, 1200, 2400, 4800 },
		{ 1000, 500, 1000, 2000, 4000, 8000 },
		{ 3000, 800, 1600, 3200, 6400, 12800 },
		{ 6000, 1000, 2000, 4000, 8000, 16000 },
		{ 6, 1500, 3000, 6000, 12000, 24000 },
		{ 12, 2000, 4000, 8000, 16000, 32000 },
	};
	// Unlock prices shown in wool mode; weapons 1..3 are still paid in coins, FRUIT and TOOL in wool.
	readonly int[] weaponUnlockPricesAlter = { 0, 1000, 3000, 6000, 30, 60 };

	// Slingshot offers: row 0 count (9999 = unlimited), row 1 price x10, row 2 wool price.
	readonly int[,] tweakerPrices = {
		{ 5, 30, 9999 },
		{ 15, 45, 100000 },
		{ 40, 200, 1000 },
	};
	// Per slingshot offer: the third is paid with coins (row 1 / 10), the others in the store.
	public int[] tweekBuyWay = { (int)BuyWay.ByDiamond, (int)BuyWay.ByDiamond, (int)BuyWay.ByGold };

	// Coin offers: row 0 coins, row 1 price x10, row 2 wool price.
	readonly int[,] coinPrices = {
		{ 5000, 15000, 40000 },
		{ 10, 30, 60 },
		{ 50, 150, 400 },
	};

	// Wool packs: row 0 wool, row 1 price in 1/1000 $.
	readonly int[,] woolPrices = {
		{ 10, 60, 130 },
		{ 990, 4990, 9990 },
	};

	// Diamonds (store) and wool prices.
	public int[] giftPrice = { 6, 12, 30 };
	public int[] giftPriceAlter = { 30, 60, 150 };
	public int[] charPirce = { 0, 6 };
	public int[] charPirceAlter = { 0, 30 };
	// Skill ammo packs [shot, pierce, dog, bomb].
	public int[] inGameBulletPrice = { 1, 1, 2, 2 };
	public int[] inGameBulletPriceAlter = { 5, 5, 10, 10 };
	public int foxPrice = 1;
	public int foxPriceAlter = 5;
	public int[] skillUpgradeCash = { 3, 3, 5, 5 };
	public int[] skillUpgradeCashAlter = { 15, 15, 25, 25 };

	// Coins: a basic-ammo refill in game, and a skill ammo pack in the shop.
	public int bulletPrice = 100;
	readonly int[] skillPrices = { 500, 500, 800, 800 };
	// Skill ammo pack size / 10.
	readonly int[] bulletBaseCounts = { 5, 5, 1, 2 };

	// Player level at which each skill unlocks.
	public int[] skillUnlockLevel = { 3, 5, 7, 9 };
	// [skill 0..3, level 0..4] coin price of the next level; row 4 is the clip level (0 -> 1
	// unlocks auto reload).
	public int[,] skillUpgradeMoney = {
		{ 500, 1000, 2000, 4000, 8000 },
		{ 500, 1000, 2000, 4000, 8000 },
		{ 800, 1500, 3000, 6000, 12000 },
		{ 800, 1500, 3000, 6000, 12000 },
		{ 2000, 3000, 5000, 8000, 12000 },
	};
	// [skill, level 0..5] attack bonus %.
	public int[,] skillUpgradePercentage = {
		{ 0, 10, 20, 30, 40, 50 },
		{ 0, 10, 20, 30, 40, 50 },
		{ 0, 15, 30, 45, 60, 75 },
		{ 0, 15, 30, 45, 60, 75 },
	};

	// By clipLevel 0..5: basic ammo of a game, and the clip.
	public int[] clipMaxData = { 30, 40, 50, 60, 80, 100 };
	public int[] clipSizeData = { 5, 6, 7, 8, 10, 12 };

	// Coins by wolf kind (enemyManager.enemyKind 0..5), as ScoreManager.GetCoin counts them.
	readonly int[] wolfMoney = { 1, 2, 1, 3, 2, 1 };

	// Sprite per achievement, in UIGameController.gameAchievements order.
	public string[] m_achIcons = {
		"resque", "resque", "resque", "kill", "kill", "kill", "resque", "resque", "kill", "kill",
		"fox", "skill_dog", "area", "area", "area", "annie", "fence", "fence", "fence"
	};
	#endregion

	void Awake()
	{
		// ProtectTypeSave reads its password through Instance, which must already be this object.
		_instance = this;

		myMoney = new ProtectTypeSave("myMoney");
		myWool = new ProtectTypeSave("myWool");
		m_numSlingshot = new ProtectTypeSave("numSlingshot");
		m_curAddSlingshotTime = new ProtectTypeSave("curAddSlingshotTime");
		gameLevel = new ProtectTypeSave("gameLevel");
		bestScore = new ProtectTypeSave("bestScore");
		m_isAnnieGained = new ProtectTypeSave("isAnnieGained");
		mostWolfKill = new ProtectTypeSave("mostWolfKill");
		rescueSheeps = new ProtectTypeSave("rescueSheeps");
		m_curMultiCount = new ProtectTypeSave("curMultiCount");
		m_curPierceCount = new ProtectTypeSave("curPierceCount");
		m_curDogCount = new ProtectTypeSave("curDogCount");
		m_curBombCount = new ProtectTypeSave("curBombCount");

		if(PlayerPrefs.GetInt("DataInitialized") == 0)
		{
			swBGM = 1;
			swEffSound = 1;
			m_numSlingshot.Value = 5;
			gameLevel.Value = 1;
			for(int i = 1; i < 30; i++)
			{
				SetUnlockStagesState(i, -1);
			}
			SetUnlockWeaponState(0);
			PlayerPrefs.SetInt("DataInitialized", 1);
		}

		clipMax = clipMaxData[clipLevel];
		clipSize = clipSizeData[clipLevel];
	}

	// SlingshotManager stores the quit time on pause and quit; from then on it credits the time away.
	void OnApplicationPause(bool pause)
	{
		if(pause)
		{
			IsFirstGame = 1;
		}
	}

	void OnApplicationQuit()
	{
		IsFirstGame = 1;
	}

	public int GetWeaponLevel(int weapon)
	{
		return PlayerPrefs.GetInt("WeaponLevel" + weapon);
	}

	public void LevelUpWeapon(int weapon)
	{
		PlayerPrefs.SetInt("WeaponLevel" + weapon, GetWeaponLevel(weapon) + 1);
	}

	public bool GetUnlockWeaponState(int weapon)
	{
		return PlayerPrefs.GetInt("WeaponUnlock" + weapon) == 1;
	}

	public void SetUnlockWeaponState(int weapon)
	{
		PlayerPrefs.SetInt("WeaponUnlock" + weapon, 1);
	}

	public int GetWeaponPrices(int weapon, int level)
	{
		return weaponPrices[weapon, level];
	}

	// Wool mode: only the unlock price (level 0) differs; upgrades are paid in coins either way.
	public int GetWeaponPricesAlter(int weapon, int level)
	{
		return level == 0 ? weaponUnlockPricesAlter[weapon] : weaponPrices[weapon, level];
	}

	// Stage 0..29: -1 locked, 0 open, 1..3 stars.
	public int GetUnlockStagesState(int stageIndex)
	{
		return PlayerPrefs.GetInt("StageState" + stageIndex);
	}

	public int[] GetUnlockStagesState()
	{
		int[] states = new int[30];
		for(int i = 0; i < states.Length; i++)
		{
			states[i] = GetUnlockStagesState(i);
		}
		return states;
	}

	public void SetUnlockStagesState(int stageIndex, int state)
	{
		PlayerPrefs.SetInt("StageState" + stageIndex, state);
	}

	// Skill 0..3 level: 0 = locked, 1..5.
	public int GetUnlockSkills(int skill)
	{
		return PlayerPrefs.GetInt("SkillLevel" + skill);
	}

	public void SetUnlockSkills(int skill, int level)
	{
		PlayerPrefs.SetInt("SkillLevel" + skill, level);
	}

	// Saved skill ammo; index = bulletOption - 1.
	public int GetBulletCounts(int index)
	{
		return PlayerPrefs.GetInt("BulletCount" + index);
	}

	public void setBulletCounts(int index, int count)
	{
		PlayerPrefs.SetInt("BulletCount" + index, count);
	}

	public int GetBulletBaseCounts(int index)
	{
		return bulletBaseCounts[index];
	}

	// Adds multiplier packs of skill ammo.
	public void addBulletWithBase(int index, int multiplier)
	{
		setBulletCounts(index, GetBulletCounts(index) + GetBulletBaseCounts(index) * 10 * multiplier);
	}

	public int GetSkillPrice(int skill)
	{
		return skillPrices[skill];
	}

	// Daily reward: count more of each free booster.
	public void addFreeCount(int count)
	{
		m_curMultiCount.Value += count;
		m_curPierceCount.Value += count;
		m_curDogCount.Value += count;
		m_curBombCount.Value += count;
	}

	public int getWolfMoney(int enemyKind)
	{
		return wolfMoney[enemyKind];
	}

	public void AddKillMoney(int enemyKind)
	{
		gainedMoney += getWolfMoney(enemyKind);
	}

	// Banks the coins gained in the game.
	public void addGainedMoney()
	{
		myMoney.Value += gainedMoney;
		gainedMoney = 0;
	}

	public int GetTweakerPrice(int row, int index)
	{
		return tweakerPrices[row, index];
	}

	public int GetCoinPrice(int row, int index)
	{
		return coinPrices[row, index];
	}

	public int GetWoolPrice(int row, int index)
	{
		return woolPrices[row, index];
	}
}
