/*
 * Runs a shop screen where the player picks, buys, equips and upgrades bullets, chooses boosts for
 * two slots, buys a second character and upgrades or buys skills. Update redraws most widgets
 * every frame from DataManager and PlayerPrefs, so the click handlers mostly change state and let
 * that redraw catch up. Bullet unlock flags live in PlayerPrefs and are copied each frame from
 * DataManager for slots 1 to 5. GameManager.Instance.itemSlot1 picks the bullet shown on both
 * character models and the one the upgrade button acts on, while selectedWeapon and equipingWeapon
 * index the six stone cells. Each purchase is paid in one of three ways: coins after a
 * confirmation popup, an in-app purchase, or wool, chosen by GameManager.moneySystem.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class UIShopController : MonoBehaviour {

	/// <summary>
	/// Sprite names for the six bullets, in the same order as m_Stones, m_bulletSpriteScales and
	/// m_bulletUnlockNames, so one index picks the same bullet in all four arrays.
	/// </summary>
	private readonly string[] m_bulletSpriteNames = new string[] { "bullet_1", "bullet_2", "bullet_3",
		"egg", "fruit", "spanner" };

	/// <summary>
	/// Backing field for Instance; filled lazily the first time Instance is read.
	/// </summary>
	private static UIShopController m_uiShopController;
	
	public GameObject m_gili;
	public GameObject m_anni;
	/// <summary>
	/// Set by Start and buyAnnieDone; updateChar reads DataManager.Instance.Character instead of
	/// this field.
	/// </summary>
	public int currentChar;
	/// <summary>
	/// Index (0 to 5) of the stone cell drawn as equipped and of the sprite shown in
	/// m_spriteStones; changed only by Start and equipWeapon.
	/// </summary>
	public int equipingWeapon;
	/// <summary>
	/// Index (0 to 5) of the bullet whose title, buy/equip button and stat bars updateWeapon shows;
	/// the ChooseStone handlers set it.
	/// </summary>
	public int selectedWeapon;
	
	/// <summary>
	/// Base power grade per stone cell; updateWeapon doubles it and adds the bullet level to size
	/// the power bar.
	/// </summary>
	private int[] weaponPowerGrade = new int[] {1, 2, 3 ,4, 5, 6};
	private int[] weaponSpeedGrade = new int[] { 2, 3, 4, 5, 6, 7 };
	private int[] weaponReloadGrade = new int[] { 2, 3, 4, 5, 6, 7 };
	private int[] charPowerGrade = new int[] { 0, 0 };
	private int[] charSpeedGrade = new int[] { 0, 1 };
	private int[] charReloadGrade = new int[] { 0, 1 };
	
	//bullet choose
	public GameObject[] m_Stones;
	/// <summary>
	/// Price icons on the stone cells; Start swaps some of them to the diamond or wool sprite
	/// depending on the money system.
	/// </summary>
	public UISprite[] m_StoneSprites;
	/// <summary>
	/// Static, so it is shared by every instance; ChooseSlot lowers it when a filled boost slot is
	/// cleared, and ChooseBoost clears slots on uncheck only while it is below 2.
	/// </summary>
	public static int mChooseCheckCount;
	public GameObject[] m_LockMarks = new GameObject[6];
	/// <summary>
	/// One flag per boost (multi, dog, pierce, bomb, indices 0 to 3); CheckChooseBoosts sets them
	/// and CalculateFreeBooster spends one stocked unit for each flag that is set.
	/// </summary>
	bool[] bUseFreeBooster = new bool[4];

	//boosts choose
	public UICheckboxTowSelect[] m_ChooseBoosts;

	/// <summary>
	/// The four boost sprite names; ChooseBoost and ChooseSlot tell which boost a checkbox or slot
	/// holds by comparing its check sprite against these strings.
	/// </summary>
	private readonly string chooseBoost1 = "skill_shot";
	private readonly string chooseBoost2 = "skill_dog";
	private readonly string chooseBoost3 = "skill_pen";
	private readonly string chooseBoost4 = "skill_bomb";
	private Vector3 chooseBoostScale1 = new Vector3(109, 123, 1);
	private Vector3 chooseBoostScale2 = new Vector3(106, 115, 1);
	private Vector3 chooseBoostScale3 = new Vector3(128, 118, 1);
	private Vector3 chooseBoostScale4 = new Vector3(98, 124, 1);
	/// <summary>
	/// Name of the boost last matched in ChooseBoost, written into whichever slot it fills or
	/// compared when a slot is cleared.
	/// </summary>
	private string chooseBoostName = string.Empty;

	bool show = false;
	public GameObject m_spriteStones;
	public GameObject m_bulletTitle;
	public GameObject m_bulletRightBtn;
	public GameObject m_bulletLeftBtn;
	public GameObject m_charBuy;
	public GameObject m_upgradeArrow;
	public GameObject m_weaponDescription;
	public GameObject m_charDescription;
	public GameObject m_skillDescription;
	
	public GameObject m_skillUpBtn;
	public GameObject m_skillBuyBtn;
	
	/// <summary>
	/// Local scales matching m_bulletSpriteNames by index; CostCheck applies them together with the
	/// sprite name so each bullet icon keeps its own size.
	/// </summary>
	private Vector3[] m_bulletSpriteScales = new Vector3[]{
		new Vector3(93, 84, 1),
		new Vector3(92, 103, 1),
		new Vector3(89, 101, 1),
		new Vector3(73, 92, 1),
		new Vector3(102, 95, 1),
		new Vector3(107, 104, 1)
	};
	 
	//check boxes
	public GameObject chooseSlot1, chooseSlot2;
	/// <summary>
	/// Level 0 unlock price per stone cell; InitChooseMenu fills it from DataManager and copies it
	/// into each cell's Coin label, so it needs at least six entries.
	/// </summary>
	public int[] m_stonePrices;
	/// <summary>
	/// Cost of a boost when its stock counter has run out, indexed like m_ChooseBoosts; CostCheck
	/// adds it per checked boost.
	/// </summary>
	public int[] m_choosePrices;	

	public GameObject[] m_bulletCounts;
	/// <summary>
	/// Total boost cost from the last CostCheck; it is copied into
	/// DataManager.Instance.CurEquipPrice there and again in BackButtonActivity.
	/// </summary>
	public float m_curCostPrice;
	public float m_nextCostPrice;
	public GameObject m_slot1Count , m_slot2Count;
	public UILabel m_coinLabel;
	public UILabel m_woolLabel;

	//bullet upgrade
	public GameObject[] m_bulletUpgrades;
	/// <summary>
	/// Icon and label that show the next upgrade price; SetBulletUpgrade hides both once the bullet
	/// reaches level 5.
	/// </summary>
	public GameObject m_bulletUpgradePriceSprite;
	public UILabel m_bulletUpgradePriceLabel;
	/// <summary>
	/// One spawn point per upgrade level; UpgradeClickDelegate spawns the particle at index
	/// newLevel - 1, so level 1 uses element 0 and level 5 uses element 4.
	/// </summary>
	public GameObject[] m_bulletUpgradeParticlePos;
	public GameObject m_bulletUpgradeParticle;
	
	
	//in game upgrade panels
	public GameObject m_skillUpgradePanel;
	public GameObject m_skillBuyPanel;

	//bullet upgrade panel
	public UISprite m_bulletUpgradeSprite;
	public UIEventListener m_bulletUpgradeButtonEL;

	/// <summary>
	/// Bone path from a character root down to the hand node whose first six children are the
	/// bullet models; SetBulletModel looks it up under both m_gili and m_anni.
	/// </summary>
	private string bulletModelPath = "Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 L Clavicle/Bip001 L UpperArm/Bip001 L Forearm/Bip001 L Hand/bullet";
	
	/// <summary>
	/// PlayerPrefs keys holding each bullet's unlock flag (1 unlocked, 0 locked), indexed like the
	/// stone cells.
	/// </summary>
	string[ ] m_bulletUnlockNames = { 
		"Unlog_Bulle1", "Unlog_Bulle2", "Unlog_Bulle3", 
		"Unlog_Bulle4", "Unlog_Bulle5", "Unlog_Bulle6"
		};
	/// <summary>
	/// No range check: idx must be 0 to 5 or the array access throws.
	/// </summary>
	public string GetBulletUnlockName(int idx)
	{
		return m_bulletUnlockNames[ idx ];
	}

	/// <summary>
	/// Lazy singleton: it returns the cached component, else the first UIShopController found in
	/// the scene, else a new GameObject with one attached, so it never returns null.
	/// </summary>
	public static UIShopController Instance  {
		get 	{
			if(m_uiShopController == null) {
				m_uiShopController = FindObjectOfType(typeof(UIShopController)) as UIShopController;
				if (m_uiShopController == null) {
					m_uiShopController =  new GameObject("UI Choose Controller").AddComponent<UIShopController>();
				}
			}
			
			return m_uiShopController;
		}
	}

	/// <summary>
	/// Returns the stored flag for the bullet; PlayerPrefs.GetInt gives 0 for a key never written,
	/// so a bullet with no saved flag reads as locked.
	/// </summary>
	public int GetBulletUnLockData(int idx)
	{
		return PlayerPrefs.GetInt( GetBulletUnlockName(idx) );
	}
	/// <summary>
	/// Marks the bullet unlocked by writing 1 under its PlayerPrefs key.
	/// </summary>
	public void SetBulltUnLockData( int idx )
	{
		PlayerPrefs.SetInt( GetBulletUnlockName( idx), 1);
	}
	/// <summary>
	/// Marks the bullet locked by writing 0; Update calls this each frame for any bullet
	/// DataManager reports as locked.
	/// </summary>
	public void SetBulltLockData( int idx )
	{
		PlayerPrefs.SetInt( GetBulletUnlockName( idx), 0);
	}
	
	public string GetBulletSpriteName( int idx )
	{
		return m_bulletSpriteNames[ idx ];
	}
	
	public Vector3 GetBulletSpriteScale( int idx )
	{
		return m_bulletSpriteScales[ idx ];
	}
	
	/// <summary>
	/// Makes bullet 0 unlocked, resets the selection state and draws the panels once, then hooks
	/// the upgrade button and swaps the price icons for the active money system.
	/// </summary>
	void Start () {
		// Bullet 0 is never covered by the per-frame lock copy in Update, which starts at index 1,
		// so its flag is set here.
		SetBulltUnLockData( 0 );

		equipingWeapon = 0;
		selectedWeapon = 0;
		// currentSkill is declared near the end of the class; 1 selects the second boost skill for
		// the first updateSkill call.
		currentSkill = 1;
		currentChar = 0;

		updateWeapon();
		updateChar();
		updateSkill();
		
		// The upgrade button calls OnBulletUpgradeButtonClick directly, with no confirmation
		// popup.
		m_bulletUpgradeButtonEL.onClick = OnBulletUpgradeButtonClick;

		// Under the Australility system stones 4 and 5 show a diamond icon and the character price
		// comes from charPirce[0]; otherwise stones 3 to 5 show wool and charPirce[1] is used.
		if (GameManager.moneySystem == (int)MoneySystem.Australility) {
			m_StoneSprites[4].spriteName = "diamond";
			m_StoneSprites[5].spriteName = "diamond";
			
			m_charBuy.transform.FindChild("Sprite").GetComponent<UISprite>().spriteName = "diamond";
			m_charBuy.transform.FindChild("Coin").GetComponent<UILabel>().text = "" + DataManager.Instance.charPirce[0];
		} else {
			m_StoneSprites[3].spriteName = "wool1";
			m_StoneSprites[4].spriteName = "wool1";
			m_StoneSprites[5].spriteName = "wool1";
			
			m_charBuy.transform.FindChild("Sprite").GetComponent<UISprite>().spriteName = "wool1";
			m_charBuy.transform.FindChild("Coin").GetComponent<UILabel>().text = "" + DataManager.Instance.charPirce[1];
		}

		SetBulletUpgrade();
	}
	
	//bullet update model

	void Update () {

		// Recomputes the boost cost and the coin label colour before the widgets below are
		// redrawn.
		CostCheck();

		for (int i = 0; i < m_bulletCounts.Length; i++) {
			m_bulletCounts[i].GetComponent<UILabel>().text = DataManager.Instance.GetBulletCounts(i).ToString();			
		}

		// The redraws below run every frame, so any widget state a handler sets by hand is
		// overwritten on the next frame.
		updateBoosts();

		//check bullet lock state
		for( int i = 1; i < 6; i ++)
		{
			// Copies DataManager's unlock state into PlayerPrefs for bullets 1 to 5 every frame,
			// so GetBulletUnLockData matches DataManager before updateWeapon and the lock overlays
			// read it.
			if(DataManager.Instance.GetUnlockWeaponState( i ))
			{
				SetBulltUnLockData( i );
			}
			else
			{
				SetBulltLockData( i );
			}
		}
		
		updateWeapon();
		updateChar();
		updateSkill();

		// Unlocked cells hide their price, lock and price icon; locked cells show all three.
		for (int i = 0; i < m_Stones.Length; i++) {
			if (GetBulletUnLockData(i) == 1) {
                NGUITools.SetActive(m_Stones[i].transform.FindChild("Coin").gameObject, false);
                NGUITools.SetActive(m_Stones[i].transform.FindChild("Lock").gameObject, false);
                NGUITools.SetActive(m_Stones[i].transform.FindChild("Sprite").gameObject, false);
            } else {
                NGUITools.SetActive(m_Stones[i].transform.FindChild("Coin").gameObject, true);
                NGUITools.SetActive(m_Stones[i].transform.FindChild("Lock").gameObject, true);
                NGUITools.SetActive(m_Stones[i].transform.FindChild("Sprite").gameObject, true);
            }
		}
	}

	/// <summary>
	/// Prepares the shop when it is shown: upgrade pips, bullet model, stock counts, a fallback to
	/// STONE if the loaded bullet is locked, then the price labels.
	/// </summary>
	public void SetActivity() {		
        // The itemSlot1 enum value is cast to an int and used as the weapon index for the level
        // lookup.
        int currWeaponLevel = DataManager.Instance.GetWeaponLevel((int)GameManager.Instance.itemSlot1);

		// Shows one pip per level; for example level 3 turns on pips 0 to 2 and hides pips 3 and
		// 4.
		for (int i = 0; i < 5; i++) {
			if(i < currWeaponLevel) {
				NGUITools.SetActive(m_bulletUpgrades[i], true);
			} else {
				NGUITools.SetActive(m_bulletUpgrades[i], false);
			}
		}

		SetBulletModel();
		
		for (int i = 0; i < m_bulletCounts.Length; i++) {
            m_bulletCounts[i].GetComponent<UILabel>().text = DataManager.Instance.GetBulletCounts(i).ToString();
		}
		
        // If the loaded bullet is not unlocked in DataManager, the slot falls back to STONE; the
        // model set above still shows the old bullet until the next SetBulletModel call.
        if (DataManager.Instance.GetUnlockWeaponState((int)GameManager.Instance.itemSlot1)) {
        } else {
            GameManager.Instance.itemSlot1 = GameManager.bulletGrade.STONE;
        }
        
        InitChooseMenu();		
	}
	
	public void SceneLoad() {
		
	}
	
	/// <summary>
	/// Shows the model of the bullet in itemSlot1 in both characters' hands by turning on one of
	/// the six child models and turning off the others.
	/// </summary>
	public void SetBulletModel() {
		for(int m = 0; m < 2; m ++) // 两个角色，设置两次模型
		{
			// m = 0 handles m_gili and m = 1 handles m_anni; FindChild returns null if the bone
			// path is missing, and the GetChild calls below would then throw.
			Transform modelMesh = ((m == 1) ? m_anni : m_gili).transform.FindChild(bulletModelPath);
			int nWeaponCount = 0;
			int toShowWeaponIdx = 0;
			// CostCheck and SetBulletUpgrade run once per character, so each runs twice per call.
			CostCheck();
			// Maps the bullet to a child model: STONE 4, MACE 3, WEIGHT 0, FRUIT 2, TOOL 5, EGG 1,
			// so the child order differs from the enum order.
			switch (GameManager.Instance.itemSlot1) {
			case GameManager.bulletGrade.STONE: // Stone
				for (int i = 0; i < 6; i++) {
					if (i == 4)
						modelMesh.GetChild(i).gameObject.SetActive(true);
					else
						modelMesh.GetChild(i).gameObject.SetActive(false);
				}
				
				break;
			case GameManager.bulletGrade.MACE: // Mace
				for (int i = 0; i < 6; i++) {
					if (i == 3)
						modelMesh.GetChild(i).gameObject.SetActive(true);
					else
						modelMesh.GetChild(i).gameObject.SetActive(false);
				}
				break;
			case GameManager.bulletGrade.WEIGHT: // weight
				for (int i = 0; i < 6; i++) {
					if (i == 0)
						modelMesh.GetChild(i).gameObject.SetActive(true);
					else
						modelMesh.GetChild(i).gameObject.SetActive(false);
				}
				break;
			case GameManager.bulletGrade.FRUIT: // fruit
				for (int i = 0; i < 6; i++) {
					if (i == 2)
						modelMesh.GetChild(i).gameObject.SetActive(true);
					else
						modelMesh.GetChild(i).gameObject.SetActive(false);
				}
				// FRUIT and TOOL hold several variants under their child; one is picked at random,
				// and Random.Range(int, int) excludes the upper bound, so with 3 variants the
				// index is 0, 1 or 2.
				nWeaponCount = modelMesh.GetChild(2).childCount;
				// With no variants Range(0, 0) returns 0 and the loop below does nothing, leaving
				// the model with no variant shown.
				toShowWeaponIdx = UnityEngine.Random.Range(0, nWeaponCount);
				for(int h = 0; h < nWeaponCount; h ++)
				{
					if(h == toShowWeaponIdx)
						modelMesh.GetChild(2).GetChild(h).gameObject.SetActive(true);
					else
						modelMesh.GetChild(2).GetChild(h).gameObject.SetActive(false);
				}
				break;
			case GameManager.bulletGrade.TOOL: // Tool
				for (int i = 0; i < 6; i++) {
					if (i == 5)
						modelMesh.GetChild(i).gameObject.SetActive(true);
					else
						modelMesh.GetChild(i).gameObject.SetActive(false);
				}
				
				// Same random variant choice as FRUIT, here under child 5.
				nWeaponCount = modelMesh.GetChild(5).childCount;
				toShowWeaponIdx = UnityEngine.Random.Range(0, nWeaponCount);
				for(int h = 0; h < nWeaponCount; h ++)
				{
					if(h == toShowWeaponIdx)
						modelMesh.GetChild(5).GetChild(h).gameObject.SetActive(true);
					else
						modelMesh.GetChild(5).GetChild(h).gameObject.SetActive(false);
				}
				break;
			case GameManager.bulletGrade.EGG: // Eggs
				for (int i = 0; i < 6; i++) {
					if (i == 1)
						modelMesh.GetChild(i).gameObject.SetActive(true);
					else
						modelMesh.GetChild(i).gameObject.SetActive(false);
				}
				break;
			}
			
			// Refreshes the upgrade pips and next price for the bullet now loaded.
			SetBulletUpgrade();
			
        }
	}

	// Functions to initialize InChooseMenu

	public void InitChooseMenu() {
		
		// Price source depends on the money system; each call asks DataManager for the level 0
		// price of cells 0 to 5.
		if (m_stonePrices != null) {
			if (GameManager.moneySystem == (int)MoneySystem.Australility) {
				m_stonePrices[0] = DataManager.Instance.GetWeaponPrices(0, 0);
				m_stonePrices[1] = DataManager.Instance.GetWeaponPrices(1, 0);
				m_stonePrices[2] = DataManager.Instance.GetWeaponPrices(2, 0);
				m_stonePrices[3] = DataManager.Instance.GetWeaponPrices(3, 0);
				m_stonePrices[4] = DataManager.Instance.GetWeaponPrices(4, 0);
				m_stonePrices[5] = DataManager.Instance.GetWeaponPrices(5, 0);
			} else {
				m_stonePrices[0] = DataManager.Instance.GetWeaponPricesAlter(0, 0);
				m_stonePrices[1] = DataManager.Instance.GetWeaponPricesAlter(1, 0);
				m_stonePrices[2] = DataManager.Instance.GetWeaponPricesAlter(2, 0);
				m_stonePrices[3] = DataManager.Instance.GetWeaponPricesAlter(3, 0);
				m_stonePrices[4] = DataManager.Instance.GetWeaponPricesAlter(4, 0);
				m_stonePrices[5] = DataManager.Instance.GetWeaponPricesAlter(5, 0);
			}
		}
		
		// Writes each cell's price into its Coin label; m_stonePrices must have at least as many
		// entries as m_Stones.
		if (m_Stones != null) {
			for (int i = 0; i < m_Stones.Length; i++) {
				m_Stones[i].transform.FindChild("Coin").GetComponent<UILabel>().text = m_stonePrices[i].ToString();
			}
		}
		
	}

	/// <summary>
	/// Redraws the four boost checkboxes from DataManager skill levels: level 0 shows a locked cell
	/// with its unlock level, any higher level shows the level, the count and an upgrade arrow
	/// below level 5.
	/// </summary>
	private void updateBoosts() {
		if (m_ChooseBoosts!=null) {
			// The four blocks below repeat the same steps for indices 0 to 3, differing only in
			// the count child name (Count1 to Count4).
			int level0 = DataManager.Instance.GetUnlockSkills(0);
			if(level0 == 0) {
				NGUITools.SetActive(m_ChooseBoosts[0].transform.FindChild("Coin").gameObject, true);
				// The Coin label shows the player level needed to unlock the skill, read from
				// DataManager.Instance.skillUnlockLevel.
				int unLockLevel = DataManager.Instance.skillUnlockLevel[ 0 ];
				m_ChooseBoosts[0].transform.FindChild("Coin").GetComponent<UILabel>().text = "Lv" + unLockLevel + "解锁";	
				NGUITools.SetActive(m_ChooseBoosts[0].transform.FindChild("Arrow").gameObject, false);
				NGUITools.SetActive(m_ChooseBoosts[0].transform.FindChild("Count1").gameObject, false);
				NGUITools.SetActive(m_ChooseBoosts[0].transform.FindChild("Lock").gameObject, true);	
				NGUITools.SetActive(m_ChooseBoosts[0].transform.FindChild("Level").gameObject, false);
				NGUITools.SetActive(m_ChooseBoosts[0].transform.FindChild("Cover1").gameObject, true);	
			}
			else {
				NGUITools.SetActive(m_ChooseBoosts[0].transform.FindChild("Coin").gameObject, false);
				// The upgrade arrow shows while the level is 1 to 4 and is hidden at 5, the
				// highest level shown here.
				NGUITools.SetActive(m_ChooseBoosts[0].transform.FindChild("Arrow").gameObject, level0<5);
				NGUITools.SetActive(m_ChooseBoosts[0].transform.FindChild("Count1").gameObject, true);	
				NGUITools.SetActive(m_ChooseBoosts[0].transform.FindChild("Lock").gameObject, false);	
				NGUITools.SetActive(m_ChooseBoosts[0].transform.FindChild("Level").gameObject, true);
				NGUITools.SetActive(m_ChooseBoosts[0].transform.FindChild("Cover1").gameObject, false);	
			}
			// The Level label text is set even when the label is hidden for a locked skill.
			m_ChooseBoosts[0].transform.FindChild("Level").GetComponent<UILabel>().text = "Lv" + level0 ;	
			
			int level1 = DataManager.Instance.GetUnlockSkills(1);
			if(level1 == 0) {
				NGUITools.SetActive(m_ChooseBoosts[1].transform.FindChild("Coin").gameObject, true);
				int unLockLevel = DataManager.Instance.skillUnlockLevel[ 1 ];
				m_ChooseBoosts[1].transform.FindChild("Coin").GetComponent<UILabel>().text = "Lv" + unLockLevel + "解锁";	
				NGUITools.SetActive(m_ChooseBoosts[1].transform.FindChild("Arrow").gameObject, false);
				NGUITools.SetActive(m_ChooseBoosts[1].transform.FindChild("Count2").gameObject, false);
				NGUITools.SetActive(m_ChooseBoosts[1].transform.FindChild("Lock").gameObject, true);	
				NGUITools.SetActive(m_ChooseBoosts[1].transform.FindChild("Level").gameObject, false);
				NGUITools.SetActive(m_ChooseBoosts[1].transform.FindChild("Cover1").gameObject, true);	
			}
			else {
				NGUITools.SetActive(m_ChooseBoosts[1].transform.FindChild("Coin").gameObject, false);
				NGUITools.SetActive(m_ChooseBoosts[1].transform.FindChild("Arrow").gameObject, level1<5);
				NGUITools.SetActive(m_ChooseBoosts[1].transform.FindChild("Count2").gameObject, true);	
				NGUITools.SetActive(m_ChooseBoosts[1].transform.FindChild("Lock").gameObject, false);	
				NGUITools.SetActive(m_ChooseBoosts[1].transform.FindChild("Level").gameObject, true);
				NGUITools.SetActive(m_ChooseBoosts[1].transform.FindChild("Cover1").gameObject, false);	
			}
			m_ChooseBoosts[1].transform.FindChild("Level").GetComponent<UILabel>().text = "Lv" + level1 ;	
			
			int level2 = DataManager.Instance.GetUnlockSkills(2);
			if(level2 == 0) {
				NGUITools.SetActive(m_ChooseBoosts[2].transform.FindChild("Coin").gameObject, true);
				int unLockLevel = DataManager.Instance.skillUnlockLevel[ 2 ];
				m_ChooseBoosts[2].transform.FindChild("Coin").GetComponent<UILabel>().text = "Lv" + unLockLevel + "解锁";	
				NGUITools.SetActive(m_ChooseBoosts[2].transform.FindChild("Arrow").gameObject, false);
				NGUITools.SetActive(m_ChooseBoosts[2].transform.FindChild("Count3").gameObject, false);
				NGUITools.SetActive(m_ChooseBoosts[2].transform.FindChild("Lock").gameObject, true);	
				NGUITools.SetActive(m_ChooseBoosts[2].transform.FindChild("Level").gameObject, false);
				NGUITools.SetActive(m_ChooseBoosts[2].transform.FindChild("Cover1").gameObject, true);	
			}
			else {
				NGUITools.SetActive(m_ChooseBoosts[2].transform.FindChild("Coin").gameObject, false);
				NGUITools.SetActive(m_ChooseBoosts[2].transform.FindChild("Arrow").gameObject, level2<5);
				NGUITools.SetActive(m_ChooseBoosts[2].transform.FindChild("Count3").gameObject, true);	
				NGUITools.SetActive(m_ChooseBoosts[2].transform.FindChild("Lock").gameObject, false);	
				NGUITools.SetActive(m_ChooseBoosts[2].transform.FindChild("Level").gameObject, true);
				NGUITools.SetActive(m_ChooseBoosts[2].transform.FindChild("Cover1").gameObject, false);	
			}
			m_ChooseBoosts[2].transform.FindChild("Level").GetComponent<UILabel>().text = "Lv" + level2 ;	
			
			int level3 = DataManager.Instance.GetUnlockSkills(3);
			if(level3 == 0) {
				NGUITools.SetActive(m_ChooseBoosts[3].transform.FindChild("Coin").gameObject, true);
				int unLockLevel = DataManager.Instance.skillUnlockLevel[ 3 ];
				m_ChooseBoosts[3].transform.FindChild("Coin").GetComponent<UILabel>().text = "Lv" + unLockLevel + "解锁";	
				NGUITools.SetActive(m_ChooseBoosts[3].transform.FindChild("Arrow").gameObject, false);
				NGUITools.SetActive(m_ChooseBoosts[3].transform.FindChild("Count4").gameObject, false);
				NGUITools.SetActive(m_ChooseBoosts[3].transform.FindChild("Lock").gameObject, true);	
				NGUITools.SetActive(m_ChooseBoosts[3].transform.FindChild("Level").gameObject, false);
				NGUITools.SetActive(m_ChooseBoosts[3].transform.FindChild("Cover1").gameObject, true);	
			}
			else {
				NGUITools.SetActive(m_ChooseBoosts[3].transform.FindChild("Coin").gameObject, false);
				NGUITools.SetActive(m_ChooseBoosts[3].transform.FindChild("Arrow").gameObject, level3<5);
				NGUITools.SetActive(m_ChooseBoosts[3].transform.FindChild("Count4").gameObject, true);	
				NGUITools.SetActive(m_ChooseBoosts[3].transform.FindChild("Lock").gameObject, false);	
				NGUITools.SetActive(m_ChooseBoosts[3].transform.FindChild("Level").gameObject, true);
				NGUITools.SetActive(m_ChooseBoosts[3].transform.FindChild("Cover1").gameObject, false);	
			}
			m_ChooseBoosts[3].transform.FindChild("Level").GetComponent<UILabel>().text = "Lv" + level3 ;
			
		}
		
	}

	/// <summary>
	/// Maps a boost number 1 to 4 to its free-use flag: checking sets the flag, unchecking clears
	/// it; any other number changes nothing.
	/// </summary>
	private void CheckChooseBoosts(int _boost, bool _check) {
		int prevCount = 0; 
		// prevCount is the stock after the choice (one less when checked) and is not read after
		// the switch.
		switch (_boost) {
		case 1 :
			if (_check) {
				prevCount = DataManager.Instance.m_curMultiCount.Value - 1;
				bUseFreeBooster[0] = true;
			} else {
				prevCount = DataManager.Instance.m_curMultiCount.Value;
				bUseFreeBooster[0] = false;
			}		
			break;
		case 2 :
			if (_check) {
				prevCount = DataManager.Instance.m_curDogCount.Value - 1;
				bUseFreeBooster[1] = true;
			} else {
				prevCount = DataManager.Instance.m_curDogCount.Value;
				bUseFreeBooster[1] = false;
			}	
			break;
		case 3 :
			if (_check) {
				prevCount = DataManager.Instance.m_curPierceCount.Value - 1;
				bUseFreeBooster[2] = true;
			} else {
				prevCount = DataManager.Instance.m_curPierceCount.Value;
				bUseFreeBooster[2] = false;
			}	
			break;
		case 4 :
			if (_check) {
				prevCount = DataManager.Instance.m_curBombCount.Value - 1;
				bUseFreeBooster[3] = true;
			} else {
				prevCount = DataManager.Instance.m_curBombCount.Value;
				bUseFreeBooster[3] = false;
			}	
			break;
		}
		
		
	}
	
	/// <summary>
	/// Spends one stocked unit of each boost whose free flag is set; the flags are not cleared
	/// here, so a second call subtracts again.
	/// </summary>
	public void CalculateFreeBooster() {
		if (bUseFreeBooster[0] == true) {
			DataManager.Instance.m_curMultiCount.Value--;	
		}
		if (bUseFreeBooster[1] == true) {
			DataManager.Instance.m_curDogCount.Value--;	
		}
		if (bUseFreeBooster[2] == true) {
			DataManager.Instance.m_curPierceCount.Value--;	
		}
		if (bUseFreeBooster[3] == true) {
			DataManager.Instance.m_curBombCount.Value--;	
		}
	}
	
	/// <summary>
	/// Coroutine: after half a second it starts three background tracks, passing different flags to
	/// PlayBGM for each.
	/// </summary>
	private IEnumerator GameSoundPlay() {
		yield return new WaitForSeconds(0.5f);
		SoundManager.Instance.PlayBGM(SoundManager.BGMLIST.INTRO, false, true, 1.0f);
		SoundManager.Instance.PlayBGM(SoundManager.BGMLIST.INGAME, true, true, 1.0f);
		SoundManager.Instance.PlayBGM(SoundManager.BGMLIST.HOWLING, true, false, 1.0f);
	}
	
	/// <summary>
	/// Saves the current boost cost to DataManager, then returns to the lobby scene and sets the
	/// game state to MENU.
	/// </summary>
	private void BackButtonActivity() {
		DataManager.Instance.CurEquipPrice = (int)m_curCostPrice;

		UIController.SwitchScene(UIController.EUIScene.Lobby);
		GameManager.Instance.currState = GameManager.gameState.MENU;
	}

	/// <summary>
	/// Stone cell handlers 0 to 5 load the matching bullet into itemSlot1, set selectedWeapon,
	/// clear every stone checkbox and redraw; this one also stores the choice in
	/// DataManager.Instance.prevWeapon.
	/// </summary>
	private void ChooseStone0() {
        Debug.Log("ChooseStone1");
		GameManager.Instance.itemSlot1 = GameManager.bulletGrade.STONE;
        DataManager.Instance.prevWeapon = (int)GameManager.Instance.itemSlot1;
        selectedWeapon = 0;

		// Clearing every checkbox means CostCheck finds no checked stone and leaves the bullet
		// sprites unchanged.
		foreach (GameObject stone in m_Stones)
		{
			stone.GetComponent<UICheckbox>().isChecked = false;
		}

		// Order: the model must follow itemSlot1, then the cost and sprites are rechecked, then
		// the description panel uses the new selectedWeapon.
		SetBulletModel();
        CostCheck();
		updateWeapon();
	}
	
	/// <summary>
	/// Loads MACE for cell 1; unlike ChooseStone0 it does not store prevWeapon.
	/// </summary>
	private void ChooseStone1() {
        Debug.Log("ChooseStone2");
        GameManager.Instance.itemSlot1 = GameManager.bulletGrade.MACE;
		selectedWeapon = 1;

        foreach (GameObject stone in m_Stones) {
			stone.GetComponent<UICheckbox>().isChecked = false;
		}
		
		SetBulletModel();
        CostCheck();
		updateWeapon();
	}
	
	private void ChooseStone2() {
        Debug.Log("ChooseStone3");
        GameManager.Instance.itemSlot1 = GameManager.bulletGrade.WEIGHT;
		selectedWeapon = 2;

        foreach (GameObject stone in m_Stones) {
			stone.GetComponent<UICheckbox>().isChecked = false;
		}
		
		SetBulletModel();
        CostCheck();
		updateWeapon();
	}

	
	private void ChooseStone3() {
        Debug.Log("ChooseStone4");
        GameManager.Instance.itemSlot1 = GameManager.bulletGrade.EGG;
		selectedWeapon = 3;

        foreach (GameObject stone in m_Stones) {
			stone.GetComponent<UICheckbox>().isChecked = false;
		}
		
		SetBulletModel();
        CostCheck();
		updateWeapon();
	}

	private void ChooseStone4() {
        Debug.Log("ChooseStone5");
        GameManager.Instance.itemSlot1 = GameManager.bulletGrade.FRUIT;
		selectedWeapon = 4;

        foreach (GameObject stone in m_Stones) {
			stone.GetComponent<UICheckbox>().isChecked = false;
		}
		
		SetBulletModel();
        CostCheck();
		updateWeapon();
	}
	
	private void ChooseStone5() {
        Debug.Log("ChooseStone6");
        GameManager.Instance.itemSlot1 = GameManager.bulletGrade.TOOL;
		selectedWeapon = 5;

        foreach (GameObject stone in m_Stones) {
			stone.GetComponent<UICheckbox>().isChecked = false;
		}
		
		SetBulletModel();
        CostCheck();
		updateWeapon();
	}
	
	private void ChooseStone6() {
		
	}

	

    /// <summary>
    /// Popup callback that buys bullet 1 with coins: on SUBMIT it takes the level 0 price, marks
    /// the bullet unlocked in DataManager, then loads and shows it.
    /// </summary>
    private void buyStone1ClickDelegate(UIPopupState state) {
        int selectedIndex = 1;
		SoundManager.Instance.PlayEffectSound(SoundManager.EFFECTLIST.BUTTON, 1.0f, 1.0f);
        if (state == UIPopupState.SUBMIT) {
            // The money is taken without checking the balance here.
            DataManager.Instance.myMoney.Value -= DataManager.Instance.GetWeaponPrices(selectedIndex, 0);
            DataManager.Instance.SetUnlockWeaponState(1);
			unlockBullet2();

            GameManager.Instance.itemSlot1 = GameManager.bulletGrade.MACE;
            DataManager.Instance.prevWeapon = (int)GameManager.Instance.itemSlot1;
            
            SetBulletModel();
            updateWeapon();
        }
    }

    /// <summary>
    /// DataManager.Instance.Character 0 shows the first description and no buy button; any other
    /// value shows the second description and, while m_isAnnieGained is 0, a buy button priced for
    /// the active money system.
    /// </summary>
    private void updateChar() {
		if (DataManager.Instance.Character == 0) {
			m_charDescription.transform.FindChild("Text").GetComponent<UILabel>().text = Localization.instance.Get("CharText1");
			NGUITools.SetActive(m_charBuy, false);
		} else {	
			m_charDescription.transform.FindChild("Text").GetComponent<UILabel>().text = Localization.instance.Get("CharText2");
			if(DataManager.Instance.m_isAnnieGained.Value == 0)	{		
				NGUITools.SetActive(m_charBuy, true);
				if (GameManager.moneySystem == (int)MoneySystem.Australility) {
					m_charBuy.transform.FindChild("Sprite").GetComponent<UISprite>().spriteName = "diamond";
					m_charBuy.transform.FindChild("Coin").GetComponent<UILabel>().text = "" + DataManager.Instance.charPirce[1];
				} else {
					m_charBuy.transform.FindChild("Sprite").GetComponent<UISprite>().spriteName = "wool1";
					m_charBuy.transform.FindChild("Coin").GetComponent<UILabel>().text = "" + DataManager.Instance.charPirceAlter[1];
				}
			} else {
				NGUITools.SetActive(m_charBuy, false);
			}
		}	
	}
	
    /// <summary>
    /// Under the Australility system the purchase goes to the in-app store; otherwise it is paid in
    /// wool from charPirceAlter[1].
    /// </summary>
    private void buyAnnie() {
		if (GameManager.moneySystem == (int)MoneySystem.Australility) {
			NativeExtention.Instance.InAppPurchase(NativeExtention.EInAppPurchseID.InAppBuyAnnie);
		} else {
			int price = DataManager.Instance.charPirceAlter[1];
			// Wool is spent only when the balance covers the price; for example 50 wool against a
			// price of 30 passes and leaves 20, while 20 wool shows the lack-wool prompt.
			if (DataManager.Instance.myWool.Value - price >= 0) {
				buyAnnieDone();
				DataManager.Instance.myWool.Value -= price;
			} else {
				UILobbyController.Instance.lackWool();
			}
		}
	}
	
	/// <summary>
	/// Marks the second character as owned and sets currentChar to 1; updateChar hides the buy
	/// button once m_isAnnieGained is 1.
	/// </summary>
	public void buyAnnieDone() {
		DataManager.Instance.m_isAnnieGained.Value = 1;
		currentChar = 1;
	}

    /// <summary>
    /// Creates a popup from the Panel Popup prefab under the "Popup Pos" object and routes its
    /// answer to buyAnnieClickDelegate.
    /// </summary>
    public void remindBuyAnnie() {
        GameObject go = NGUITools.AddChild(GameObject.Find("Popup Pos"), Resources.Load("_UI/Prefeb/Panel Popup") as GameObject);
        go.GetComponent<UIPopup>().explanationLabel.text = Localization.instance.Get("buyAnnie");
        go.GetComponent<UIPopup>().submitLabel.text = Localization.instance.Get("Buy");
        go.GetComponent<UIPopup>().SetClickDelegate(buyAnnieClickDelegate);
    }
	
    /// <summary>
    /// Plays the button sound for any answer; only SUBMIT goes on to buyAnnie.
    /// </summary>
    private void buyAnnieClickDelegate(UIPopupState state) {
		SoundManager.Instance.PlayEffectSound(SoundManager.EFFECTLIST.BUTTON, 1.0f, 1.0f);
        if (state == UIPopupState.SUBMIT) {
            buyAnnie();
        }
    }

    /// <summary>
    /// Redraws the skill description for currentSkill using localisation keys numbered from 1, so
    /// skill 0 reads SkillText1 and SKILL1.
    /// </summary>
    private void updateSkill() {

		m_skillDescription.transform.FindChild("Text").GetComponent<UILabel>().text = Localization.instance.Get("SkillText"+ (currentSkill+1));       
		   m_skillDescription.transform.FindChild("Title").GetComponent<UILabel>().text = Localization.instance.Get("SKILL"+ (currentSkill+1));

        // Level 0 hides both buttons; levels 1 to 4 show both; level 5 keeps the buy button and
        // hides the upgrade button.
        int level = DataManager.Instance.GetUnlockSkills (currentSkill);
        if (level == 0) {
			NGUITools.SetActive(m_skillUpBtn, false);
			NGUITools.SetActive(m_skillBuyBtn, false);
        } else {
			if(level == 5) {
				NGUITools.SetActive(m_skillUpBtn, false);
			} else {
				NGUITools.SetActive(m_skillUpBtn, true);
			}
			NGUITools.SetActive(m_skillBuyBtn, true);
		}
	}

    /// <summary>
    /// Redraws the stone cells and the description of selectedWeapon: owned and equipped labels,
    /// the buy or equip button, the upgrade arrow, and yellow bars for current stats with blue bars
    /// for the next level.
    /// </summary>
    private void updateWeapon() {
        // Only unlocked cells get a label and background here; locked cells keep whatever they
        // last showed.
        for (int i = 0; i < m_Stones.Length; i++) {
            if (GetBulletUnLockData(i) == 1) {
				NGUITools.SetActive(m_Stones[i].transform.FindChild("Text").gameObject, true);
				// This sprite is overwritten inside the loop, then set again from equipingWeapon
				// after it, so the last assignment wins.
				m_spriteStones.GetComponent<UISprite>().spriteName = m_bulletSpriteNames[i];
				// The equipped cell gets the selected background and one label text; every other
				// owned cell gets the unselected background and the other text.
				if (i == equipingWeapon) {
					m_Stones[i].transform.FindChild("Text").GetComponent<UILabel>().text = "已装备";
					m_Stones[i].transform.FindChild("Bg").GetComponent<UISlicedSprite>().spriteName = "weaponCellSelected";
				} else {
					m_Stones[i].transform.FindChild("Text").GetComponent<UILabel>().text = "已拥有";
					m_Stones[i].transform.FindChild("Bg").GetComponent<UISlicedSprite>().spriteName = "weaponCellUnselected";
				}
			}
        }
		m_spriteStones.GetComponent<UISprite>().spriteName = m_bulletSpriteNames[equipingWeapon];
        m_bulletTitle.GetComponent<UILabel>().text = Localization.instance.Get("BULLET" + (selectedWeapon + 1));

		// An unlocked bullet shows the equip sprite and both buttons; a locked one shows the buy
		// sprite and hides the left button.
		if (GetBulletUnLockData(selectedWeapon) == 1) {
			m_bulletRightBtn.GetComponent<UISlicedSprite>().spriteName = "eqBtn";
			NGUITools.SetActive( m_bulletLeftBtn, true );
			NGUITools.SetActive( m_bulletRightBtn, true );
       	} else {
			m_bulletRightBtn.GetComponent<UISlicedSprite>().spriteName = "buyBtn";
			NGUITools.SetActive( m_bulletLeftBtn, false );
			NGUITools.SetActive( m_bulletRightBtn, true  );
		}

		// bLevel 5 is the highest level, so the upgrade row and arrow are hidden there.
		int bLevel = DataManager.Instance.GetWeaponLevel(selectedWeapon);

		if (bLevel == 5) {
            NGUITools.SetActive(m_weaponDescription.transform.FindChild("upgrade").gameObject, false);
			NGUITools.SetActive(m_upgradeArrow, false);
		} else {
            NGUITools.SetActive(m_weaponDescription.transform.FindChild("upgrade").gameObject, true);
            NGUITools.SetActive(m_upgradeArrow, true);
		}
        
		//sub frame
		//value = 2(sub frame) || 3(char)  + bullet level
		//powerValue unit = 2
		
		int powerValue = weaponPowerGrade[selectedWeapon] * 2 + bLevel;

		// powerValue counts half-segments; for example weapon 1 (grade 2) at level 3 gives 7, so
		// powerDeg 3, powerOdd 1 and the yellow width is 20*3 + 2*3.5 + 1*12 = 79.
		int powerDeg = powerValue / 2;
		int powerOdd = powerValue % 2;
		float gap = 3.5f;
		// Each whole segment is 20 wide with a 3.5 gap between segments, and an odd half-segment
		// adds 12; the height is fixed at 39.
		m_weaponDescription.transform.FindChild("chartBgYellow1").localScale = new Vector3(20 * powerDeg + (powerDeg - 1) * gap + powerOdd * 12, 39, 1);
		// The blue preview shows the next level only for an unlocked bullet below level 5 and
		// below 10 segments; otherwise the bar is scaled to zero width.
		if(GetBulletUnLockData(selectedWeapon) == 1 && powerDeg < 10 && bLevel<5)
		{
			// Same formula at bLevel + 1; continuing the example, level 4 gives 8, so 4 segments
			// and a width of 80 + 3*3.5 = 90.5.
			powerValue = weaponPowerGrade[selectedWeapon] * 2 + (bLevel + 1) ;

			powerDeg = powerValue / 2;
			powerOdd = powerValue % 2;
			
			m_weaponDescription.transform.FindChild("chartBgBlue1").localScale = new Vector3(20 * powerDeg + (powerDeg - 1) * gap + powerOdd * 12, 39, 1);
		}
		else
		{
			m_weaponDescription.transform.FindChild("chartBgBlue1").localScale = new Vector3(0, 0, 1);
		}

		// Speed does not use weaponSpeedGrade: it is 2 plus the level, plus 1 when Character is
		// not 0; for example level 2 with Character 1 gives 5 and a width of 100 + 4*3.5 = 114.
		int speedValue = 2 + bLevel + ((DataManager.Instance.Character == 0) ? 0 : 1);
		m_weaponDescription.transform.FindChild("chartBgYellow2").localScale = new Vector3(20 * speedValue + (speedValue - 1) * gap, 39, 1);

		if(GetBulletUnLockData(selectedWeapon) == 1 && speedValue < 10 && bLevel<5)
		{	
			// The preview adds one segment: with speedValue 5 it is 20*6 + 5*3.5 = 137.5 wide.
			m_weaponDescription.transform.FindChild("chartBgBlue2").localScale = new Vector3(20 * (speedValue + 1)+ speedValue * gap, 39, 1);
		}
		else
		{
			m_weaponDescription.transform.FindChild("chartBgBlue2").localScale = new Vector3(0, 0, 1);
		}

		// Reload uses the same formula as speed, so both bars always have the same length.
		int reloadValue = 2 + bLevel + ((DataManager.Instance.Character == 0) ? 0 : 1);
		m_weaponDescription.transform.FindChild("chartBgYellow3").localScale = new Vector3(20 * reloadValue + (reloadValue - 1) * gap, 39, 1);
		if(GetBulletUnLockData(selectedWeapon) == 1 && reloadValue < 10 && bLevel<5)
		{	
			m_weaponDescription.transform.FindChild("chartBgBlue3").localScale = new Vector3(20 * (reloadValue+1) + reloadValue * gap, 39, 1);
		}
		else
		{
			m_weaponDescription.transform.FindChild("chartBgBlue3").localScale = new Vector3(0, 0, 1);
		}
    }

    /// <summary>
    /// The right button action: an unlocked bullet is equipped; a locked one is bought with coins
    /// (cells 0 to 3) or through the in-app store or wool (cells 4 and 5).
    /// </summary>
    private void buyOrEqWeapon() {
        int tempSelectWeapon = selectedWeapon;
        if (GetBulletUnLockData(selectedWeapon) == 1) {
            equipWeapon();
        } else {
			// Cells 0 to 3 are paid in coins; comparePrice <= 0 means the balance covers the level
			// 0 price, and a popup asks for confirmation before anything is taken.
			if(tempSelectWeapon < 4)
			{
				int price = DataManager.Instance.GetWeaponPrices(tempSelectWeapon, 0);
				int comparePrice = price - DataManager.Instance.myMoney.Value;
                
				if (Instance.GetBulletUnLockData(tempSelectWeapon) == 0 && comparePrice <= 0) {
					GameObject go = NGUITools.AddChild(GameObject.Find("Popup Pos"), Resources.Load("_UI/Prefeb/Panel Popup") as GameObject);
					go.GetComponent<UIPopup>().explanationLabel.text = Localization.instance.Get("Unlock" + tempSelectWeapon);
					go.GetComponent<UIPopup>().submitLabel.text = Localization.instance.Get("Unlock");
					
					go.GetComponent<UIPopup>().SetClickDelegate(buyWeaponClickDelegate);
				} else {
					UILobbyController.Instance.lackMoney();
				}
			} else {
				// Cells 4 and 5 map to their own in-app purchase IDs under the Australility
				// system.
				if (GameManager.moneySystem == (int)MoneySystem.Australility) { 
					if (tempSelectWeapon == 4) {
						NativeExtention.Instance.InAppPurchase(NativeExtention.EInAppPurchseID.InAppBuyWeapon5);
					} else {
						NativeExtention.Instance.InAppPurchase(NativeExtention.EInAppPurchseID.InAppBuyWeapon6);
					}
				} else {
					// With wool the purchase is finished locally by passing the string 7 + cell to
					// CompleteInAppPurchase (cell 4 gives "11", cell 5 gives "12"), and the wool
					// is taken afterwards.
					int price = DataManager.Instance.GetWeaponPricesAlter(tempSelectWeapon, 0);
					if (DataManager.Instance.myWool.Value - price >= 0) {
						NativeExtention.Instance.CompleteInAppPurchase("" + (7 + tempSelectWeapon));
						DataManager.Instance.myWool.Value -= price;
					} else {
						UILobbyController.Instance.lackWool();
					}
				}
			}
		}
	}

    /// <summary>
    /// Dispatches to the unlockBulletN method for selectedWeapon; 0 does nothing, and any value
    /// other than 0 to 4 falls through to unlockBullet6.
    /// </summary>
    private void unlockWeapon() {
        if (selectedWeapon == 0) {

        } else if (selectedWeapon == 1) {
			unlockBullet2();
        } else if (selectedWeapon == 2) {
			unlockBullet3();
        } else if (selectedWeapon == 3) {
			unlockBullet4();
        } else if (selectedWeapon == 4) {
			unlockBullet5();
        } else {
			unlockBullet6();
        }
    }

    /// <summary>
    /// Marks selectedWeapon as equipped and loads the matching bullet: 0 STONE, 1 MACE, 2 WEIGHT, 3
    /// EGG, 4 FRUIT, anything else TOOL.
    /// </summary>
    private void equipWeapon() {
        equipingWeapon = selectedWeapon;

        if (selectedWeapon == 0) {
            GameManager.Instance.itemSlot1 = GameManager.bulletGrade.STONE;
        } else if (selectedWeapon == 1) {
            GameManager.Instance.itemSlot1 = GameManager.bulletGrade.MACE;
        } else if (selectedWeapon == 2) {
            GameManager.Instance.itemSlot1 = GameManager.bulletGrade.WEIGHT;
        } else if (selectedWeapon == 3) {
            GameManager.Instance.itemSlot1 = GameManager.bulletGrade.EGG;
        } else if (selectedWeapon == 4) {
            GameManager.Instance.itemSlot1 = GameManager.bulletGrade.FRUIT;
        } else {
            GameManager.Instance.itemSlot1 = GameManager.bulletGrade.TOOL;
        }
        // The choice is stored in DataManager.Instance.prevWeapon before the model is redrawn.
        DataManager.Instance.prevWeapon = (int)GameManager.Instance.itemSlot1;
        SetBulletModel();
    }
    
    /// <summary>
    /// Popup callback for a coin purchase: on SUBMIT it takes the level 0 price, marks the bullet
    /// unlocked, unlocks it locally and equips it.
    /// </summary>
    void buyWeaponClickDelegate(UIPopupState state) {
        int selectedIndex = selectedWeapon;
		SoundManager.Instance.PlayEffectSound(SoundManager.EFFECTLIST.BUTTON, 1.0f, 1.0f);
        if (state == UIPopupState.SUBMIT) {
            DataManager.Instance.myMoney.Value -= DataManager.Instance.GetWeaponPrices(selectedIndex, 0);

            // Order matters: unlockWeapon checks the stone and loads the bullet, then equipWeapon
            // sets equipingWeapon so updateWeapon draws the cell as equipped.
            DataManager.Instance.SetUnlockWeaponState(selectedWeapon);
            unlockWeapon();
            equipWeapon();
        }
    }

	/// <summary>
	/// Handles a click on a boost checkbox: a newly checked boost fills the first empty slot, and
	/// an unchecked one clears the slot that shows its sprite.
	/// </summary>
	private void ChooseBoost(GameObject go) {
		//Shooting Boost
		if (go.GetComponent<UICheckboxTowSelect>().checkSprite.spriteName == chooseBoost1) {
			chooseBoostName = chooseBoost1;
		} else if (go.GetComponent<UICheckboxTowSelect>().checkSprite.spriteName == chooseBoost2) {
			chooseBoostName = chooseBoost2;
		} else if (go.GetComponent<UICheckboxTowSelect>().checkSprite.spriteName == chooseBoost3) {
			chooseBoostName = chooseBoost3;
		} else if (go.GetComponent<UICheckboxTowSelect>().checkSprite.spriteName == chooseBoost4) {
			chooseBoostName = chooseBoost4;
		} 
		
		// If both slots are already filled, checking a third boost fills no slot.
		if (go.GetComponent<UICheckboxTowSelect>().isChecked) {
			if (chooseSlot1.GetComponent<UICheckbox>().isChecked == false) {
				print (go.GetComponent<UICheckboxTowSelect>().checkSprite.spriteName.ToString());
				chooseSlot1.GetComponent<UICheckbox>().isChecked = true;
				chooseSlot1.GetComponent<UICheckbox>().checkSprite.spriteName = chooseBoostName;
			} else if (chooseSlot2.GetComponent<UICheckbox>().isChecked == false) {
				chooseSlot2.GetComponent<UICheckbox>().isChecked = true;
				chooseSlot2.GetComponent<UICheckbox>().checkSprite.spriteName = chooseBoostName;
			}
		} else {	//if go is unchecked..
			// Slots are cleared only while the static count is below 2.
			if(mChooseCheckCount < 2){		
				if (chooseSlot1.GetComponent<UICheckbox>().isChecked == true && chooseSlot1.GetComponent<UICheckbox>().checkSprite.spriteName == chooseBoostName) {
					chooseSlot1.GetComponent<UICheckbox>().isChecked = false;
				} else if (chooseSlot2.GetComponent<UICheckbox>().isChecked == true && chooseSlot2.GetComponent<UICheckbox>().checkSprite.spriteName == chooseBoostName) {
					chooseSlot2.GetComponent<UICheckbox>().isChecked = false;
				} 
			}
		}
		
		//The cost is calculated by CostCheck()...
		CostCheck();
	}

    /// <summary>
    /// ChooseBoost1 to ChooseBoost4 select skills 0 to 3 and redraw the skill description.
    /// </summary>
    private void ChooseBoost1(GameObject go) {
        currentSkill = 0;
        updateSkill();
    }
	private void ChooseBoost2(GameObject go) {
        currentSkill = 1;
        updateSkill();
	}
	private void ChooseBoost3(GameObject go) {
        currentSkill = 2;
        updateSkill();
	}
	private void ChooseBoost4(GameObject go) {
        Debug.Log("bomb");
        currentSkill = 3;
        updateSkill();
	}
	/// <summary>
	/// Skill 4 is the clip upgrade; instead of redrawing the description it opens the upgrade
	/// panel, which handles index 4 on its own branch.
	/// </summary>
	private void ChooseBoost5(GameObject go) {
        Debug.Log("auto");
        currentSkill = 4;
		showUpgradePanel();
	}
    
    /// <summary>
    /// Shows an information popup with the StageMode text and an Ok button.
    /// </summary>
    private void ChooseBoost6(GameObject go) {
        Debug.Log("stage alert");
        GameObject popup = NGUITools.AddChild(GameObject.Find("Popup Pos"), Resources.Load("_UI/Prefeb/Panel Popup") as GameObject);
        popup.GetComponent<UIPopup>().explanationLabel.text = Localization.instance.Get("StageMode");
        popup.GetComponent<UIPopup>().submitLabel.text = Localization.instance.Get("Ok");

        popup.GetComponent<UIPopup>().SetClickDelegate(OkClickDelegate);
    }

    private void OkClickDelegate(UIPopupState state) {
        if (state == UIPopupState.OK) {
        } else if (state == UIPopupState.CANCEL) {
        }
    }


	/// <summary>
	/// Handles a click on a boost slot: after the click toggles it off, the slot is emptied, its
	/// boost checkbox is cleared and the free flag is reset when stock remains; a slot clicked on
	/// is forced back off.
	/// </summary>
	private void ChooseSlot(GameObject go) {
		
		// The slot sprite tells which boost it held; the stock check means the free flag is
		// cleared only when the boost had stock to use.
		if (!go.GetComponent<UICheckbox>().isChecked) {
			
			if (go.GetComponent<UICheckbox>().checkSprite.spriteName == chooseBoost1) {
				go.GetComponent<UICheckbox>().isChecked = false;
				m_ChooseBoosts[0].GetComponent<UICheckboxTowSelect>().isChecked = false;
				if(DataManager.Instance.m_curMultiCount.Value > 0) {
					CheckChooseBoosts(1, false);
				}
				
			} else if (go.GetComponent<UICheckbox>().checkSprite.spriteName == chooseBoost2) {
				go.GetComponent<UICheckbox>().isChecked = false;
				m_ChooseBoosts[1].GetComponent<UICheckboxTowSelect>().isChecked = false;
				if(DataManager.Instance.m_curDogCount.Value > 0) {
					CheckChooseBoosts(2, false);
				}
			} else if (go.GetComponent<UICheckbox>().checkSprite.spriteName == chooseBoost3) {
				go.GetComponent<UICheckbox>().isChecked = false;
				m_ChooseBoosts[2].GetComponent<UICheckboxTowSelect>().isChecked = false;
				if(DataManager.Instance.m_curPierceCount.Value > 0) {
					CheckChooseBoosts(3, false);
				}
			} else if (go.GetComponent<UICheckbox>().checkSprite.spriteName == chooseBoost4) {
				go.GetComponent<UICheckbox>().isChecked = false;
				m_ChooseBoosts[3].GetComponent<UICheckboxTowSelect>().isChecked = false;
				if(DataManager.Instance.m_curBombCount.Value > 0) {
					CheckChooseBoosts(4, false);
				}
			}
			// Lowered once per slot cleared, even when the slot sprite matched none of the four
			// boosts.
			mChooseCheckCount--;
			print (mChooseCheckCount.ToString());
			
		} else {	//if go is unchecked..
			// Clicking an empty slot cannot fill it; only ChooseBoost fills slots.
			go.GetComponent<UICheckbox>().isChecked = false;
		}
		
		// Runs after the slot change so the cost no longer includes the boost that was removed.
		CostCheck();
		
		// Clears the matching GameManager slot by the slot object's name; other names leave both
		// slots as they are.
		if (go.name == "Choose Slot1") {
			GameManager.Instance.activeSlot1 = GameManager.bulletOption.NULL;
			
		} else if (go.name == "Choose Slot2") {
			GameManager.Instance.activeSlot2 = GameManager.bulletOption.NULL;
		}
	}

	/// <summary>
	/// Recomputes the boost cost and redraws the money labels; it also sets the bullet sprites from
	/// whichever stone checkbox is checked.
	/// </summary>
	private void CostCheck() {
			
		m_nextCostPrice = 0;
		
		// If more than one stone is checked, the last one in the array sets the sprites.
		if (m_Stones != null) {
			for (int i = 0; i < m_Stones.Length; i++) {
				if (m_Stones[i].GetComponent<UICheckbox>().isChecked == true) {
					m_spriteStones.GetComponent<UISprite>().spriteName = m_bulletSpriteNames[i]; //change the selected bullet sprite
					m_spriteStones.GetComponent<UISprite>().transform.localScale = m_bulletSpriteScales[i];
					m_bulletUpgradeSprite.spriteName = m_bulletSpriteNames[i];
					m_bulletUpgradeSprite.transform.localScale = m_bulletSpriteScales[i];
				}
			}
		}
		
		// A checked boost costs nothing while its stock counter is above 0; for example with
		// boosts 0 and 2 checked, multi stock 2 and pierce stock 0, the total is
		// m_choosePrices[2].
		if (m_ChooseBoosts != null) {
			for (int i = 0; i < m_ChooseBoosts.Length; i++) {
				if (m_ChooseBoosts[i].GetComponent<UICheckboxTowSelect>().isChecked == true) {
					if (i == 0) {
						if(DataManager.Instance.m_curMultiCount.Value <= 0)
						{
							m_nextCostPrice += m_choosePrices[i];
						}

					} else if (i == 1) {
						if(DataManager.Instance.m_curDogCount.Value <= 0)
						{
							m_nextCostPrice += m_choosePrices[i];
						}
					} else if (i == 2) {
						if(DataManager.Instance.m_curPierceCount.Value <= 0)
						{	
							m_nextCostPrice += m_choosePrices[i];
						}
					} else if (i == 3) {
						if(DataManager.Instance.m_curBombCount.Value <= 0)
						{
							m_nextCostPrice += m_choosePrices[i];
						}
					}
				} 
			}
		}
		
		// The coin label turns red when the total is more than the coin balance, and yellow
		// otherwise; the wool label just shows the balance.
		m_curCostPrice = m_nextCostPrice;
		if (m_coinLabel != null) {
			if (m_curCostPrice > DataManager.Instance.myMoney.Value) {
				m_coinLabel.text = DataManager.Instance.myMoney.Value.ToString();
				m_coinLabel.color = Color.red;
			} else {
				m_coinLabel.text = DataManager.Instance.myMoney.Value.ToString();
				m_coinLabel.color = Color.yellow;
			}
		}
		if (m_woolLabel != null) {
			m_woolLabel.text = DataManager.Instance.myWool.Value.ToString();
		}
		// The total is cast to int when stored in DataManager.
		DataManager.Instance.CurEquipPrice = (int)m_curCostPrice;
	}
    /// <summary>
    /// Upgrade path for selectedWeapon: the price is that of the next level, and the confirmation
    /// popup hands off to UpgradeClickDelegate, which works from itemSlot1.
    /// </summary>
    private void upgradeWeapon() {
		int currLevel = DataManager.Instance.GetWeaponLevel(selectedWeapon);
		int selectedIndex = selectedWeapon;
        
        if (currLevel < 5) {
			// Level 2 asks for the price at index 3, the cost to reach level 3.
			int currPrice = DataManager.Instance.GetWeaponPrices(selectedIndex, currLevel + 1);
		
			int comparePrice = currPrice - DataManager.Instance.myMoney.Value;

            if (comparePrice <= 0) {
				GameObject go = NGUITools.AddChild(GameObject.Find("Popup Pos"), Resources.Load("_UI/Prefeb/Panel Popup") as GameObject);
				go.GetComponent<UIPopup>().explanationLabel.text = Localization.instance.Get("UpgradeBullet");
				go.GetComponent<UIPopup>().submitLabel.text = Localization.instance.Get("Upgrade");

				go.GetComponent<UIPopup>().SetClickDelegate(UpgradeClickDelegate);
            } else {
                UILobbyController.Instance.lackMoney();
            }
        }
    }

    /// <summary>
    /// Upgrades the bullet in itemSlot1 with no popup when the coins cover the next level price; at
    /// level 5 nothing happens.
    /// </summary>
    private void OnBulletUpgradeButtonClick(GameObject go) {
        // The enum value is cast to int as the weapon index here, while UpgradeClickDelegate maps
        // the enum through its own switch.
        int selectedIndex = (int)GameManager.Instance.itemSlot1;
		int currLevel = DataManager.Instance.GetWeaponLevel(selectedIndex);

		if (currLevel < 5) {
			int currPrice = DataManager.Instance.GetWeaponPrices(selectedIndex, currLevel + 1);
			
			int comparePrice = currPrice - DataManager.Instance.myMoney.Value;
            
            if (comparePrice <= 0) {
                UpgradeClickDelegate(UIPopupState.SUBMIT);
            } else {
                UILobbyController.Instance.lackMoney();
            }
		}

    }

    /// <summary>
    /// Buys one unit of currentSkill with coins on SUBMIT; a short balance opens a popup that can
    /// lead to the coin store.
    /// </summary>
    private void BuyClickDelegate(UIPopupState state) {
        if (state == UIPopupState.SUBMIT) {
			// comparePrice <= 0 means the balance covers the price; the coins are taken before
			// addBulletWithBase adds the unit.
			int price = DataManager.Instance.GetSkillPrice(currentSkill);

			int comparePrice = price - DataManager.Instance.myMoney.Value;
            
            print("cost " + price + " currentSkill" +  currentSkill);
            
            if (comparePrice <= 0) {
                DataManager.Instance.myMoney.Value -= price;
                DataManager.Instance.addBulletWithBase(currentSkill, 1);
            } else {
                GameObject go = NGUITools.AddChild(GameObject.Find("Popup Pos"), Resources.Load("_UI/Prefeb/Panel Popup") as GameObject);
                go.GetComponent<UIPopup>().explanationLabel.text = Localization.instance.Get("Coin") + Localization.instance.Get("ShortageMove");
                go.GetComponent<UIPopup>().submitLabel.text = Localization.instance.Get("Ok");
                
                go.GetComponent<UIPopup>().SetClickDelegate(GetPAClickDelegate);
            }
        }
	}

    /// <summary>
    /// Levels up the bullet in itemSlot1: it maps the enum to a cell index, raises the level if
    /// below 5, plays the particle, redraws the pips, takes the price of the new level and reports
    /// the purchase.
    /// </summary>
    private void UpgradeClickDelegate(UIPopupState state) {
		SoundManager.Instance.PlayEffectSound(SoundManager.EFFECTLIST.BUTTON, 1.0f, 1.0f);
        if (state == UIPopupState.SUBMIT) {
			int selectedIndex = 0;
			int upgradeLevel = 0;
			// Maps the enum to the stone cell order (EGG 3, FRUIT 4) rather than using its int
			// value.
			switch (GameManager.Instance.itemSlot1) {
			case GameManager.bulletGrade.STONE:
				selectedIndex = 0;
				break;
			case GameManager.bulletGrade.MACE:
				selectedIndex = 1;
				break;
			case GameManager.bulletGrade.WEIGHT:
				selectedIndex = 2;
				break;
			case GameManager.bulletGrade.EGG:
				selectedIndex = 3;
				break;
			case GameManager.bulletGrade.FRUIT:
				selectedIndex = 4;
				break;
			case GameManager.bulletGrade.TOOL:
				selectedIndex = 5;
				break;
			}
            // The cap is checked again here because OnBulletUpgradeButtonClick and the popup both
            // end up in this method.
            if (DataManager.Instance.GetWeaponLevel(selectedIndex) < 5)
            {
                // The new level is read back after LevelUpWeapon, so the particle and price below
                // use the level just reached.
                DataManager.Instance.LevelUpWeapon(selectedIndex);
				upgradeLevel = DataManager.Instance.GetWeaponLevel(selectedIndex);
				
				NGUITools.AddChild(m_bulletUpgradeParticlePos[(upgradeLevel-1)], m_bulletUpgradeParticle);
				SetBulletUpgrade();
                // The price taken is the one for the level just reached, which is the price
                // checked before as currLevel + 1.
                DataManager.Instance.myMoney.Value -= DataManager.Instance.GetWeaponPrices(selectedIndex, upgradeLevel);		
				
					// Sends a purchase event to the analytics library with the bullet index, the
					// new level and its price.
					Umeng.GA.Buy("upgradeBullet" + selectedIndex, upgradeLevel, DataManager.Instance.GetWeaponPrices(selectedIndex, upgradeLevel));
			}
			// The upgrade sound plays on SUBMIT even when the bullet was already at level 5.
			SoundManager.Instance.PlayEffectSound(SoundManager.EFFECTLIST.UPGRADE, 1.0f, 1.0f);
        }
    }
    
    /// <summary>
    /// Popup callback for a short coin balance: SUBMIT opens the lobby coin store panel.
    /// </summary>
    void GetPAClickDelegate(UIPopupState state) {
        SoundManager.Instance.PlayEffectSound(SoundManager.EFFECTLIST.BUTTON, 1.0f, 1.0f);
        if (state == UIPopupState.SUBMIT) {
            UILobbyController.Instance.ShowCoinInAppPanel();
        }
    }
    
	private void BulletUpgrad() {
	}

	/// <summary>
	/// Redraws the upgrade pips and next price for the bullet in itemSlot1, using the enum's int
	/// value as the weapon index.
	/// </summary>
	private void SetBulletUpgrade() {

		int selectedIndex = (int)GameManager.Instance.itemSlot1;
		int currLevel = DataManager.Instance.GetWeaponLevel(selectedIndex);
		
		for (int i = 0; i < 5; i++) {
			if(i < currLevel) {
				NGUITools.SetActive(m_bulletUpgrades[i], true);
			} else {
				NGUITools.SetActive(m_bulletUpgrades[i], false);
			}
		}
	
		// Below level 5 it shows the price of the next level, for example level 2 shows
		// GetWeaponPrices(idx, 3); at level 5 the price icon and label are hidden.
		if (currLevel < 5) {
			m_bulletUpgradePriceSprite.SetActive(true);
			m_bulletUpgradePriceLabel.enabled = true;
			m_bulletUpgradePriceLabel.text = DataManager.Instance.GetWeaponPrices(selectedIndex, currLevel+1).ToString();
		} else {
			m_bulletUpgradePriceSprite.SetActive(false);
			m_bulletUpgradePriceLabel.enabled = false;
		}
	}
	
	/// <summary>
	/// unlockBullet2 to unlockBullet6 share one pattern: save the unlock flag in PlayerPrefs, load
	/// the bullet into itemSlot1, store prevWeapon, check only that stone cell, then redraw the
	/// model and cost.
	/// </summary>
	public void unlockBullet2() {
		Debug.Log("unlock bullet2");
		int SelectedIdx = 1;
		SetBulltUnLockData(SelectedIdx);
		
		GameManager.Instance.itemSlot1 = GameManager.bulletGrade.MACE;
		DataManager.Instance.prevWeapon = (int)GameManager.Instance.itemSlot1;
		
		
		// Every stone is cleared first, so after the next step exactly one cell is checked and
		// CostCheck shows that bullet's sprite.
		foreach (GameObject stone in m_Stones)
		{
			stone.GetComponent<UICheckbox>().isChecked = false;
		}
		m_Stones[SelectedIdx].GetComponent<UICheckbox>().isChecked = true;
		
		// The model and cost are redrawn after the checkbox changes so both show the new bullet.
		SetBulletModel();
		CostCheck();
	}
	
	public void unlockBullet3() {
		Debug.Log("unlock bullet3");
		int SelectedIdx = 2;
		SetBulltUnLockData(SelectedIdx);
		
		GameManager.Instance.itemSlot1 = GameManager.bulletGrade.WEIGHT;
		DataManager.Instance.prevWeapon = (int)GameManager.Instance.itemSlot1;
		
		foreach (GameObject stone in m_Stones)
		{
			stone.GetComponent<UICheckbox>().isChecked = false;
		}
		m_Stones[SelectedIdx].GetComponent<UICheckbox>().isChecked = true;
		
		
		SetBulletModel();
		CostCheck();
	}
	
	public void unlockBullet4() {
		Debug.Log("unlock bullet4");
		int SelectedIdx = 3;
		SetBulltUnLockData(SelectedIdx);
		
		GameManager.Instance.itemSlot1 = GameManager.bulletGrade.EGG;
		DataManager.Instance.prevWeapon = (int)GameManager.Instance.itemSlot1;
		
		foreach (GameObject stone in m_Stones)
		{
			stone.GetComponent<UICheckbox>().isChecked = false;
		}
		m_Stones[SelectedIdx].GetComponent<UICheckbox>().isChecked = true;
		
		SetBulletModel();
		CostCheck();
	}
	
	public void unlockBullet5() {
		Debug.Log("unlock bullet2");
		int SelectedIdx = 4;
		SetBulltUnLockData(SelectedIdx);
		
		GameManager.Instance.itemSlot1 = GameManager.bulletGrade.FRUIT;
		DataManager.Instance.prevWeapon = (int)GameManager.Instance.itemSlot1;
		
		foreach (GameObject stone in m_Stones)
		{
			stone.GetComponent<UICheckbox>().isChecked = false;
		}
		m_Stones[SelectedIdx].GetComponent<UICheckbox>().isChecked = true;
		
		SetBulletModel();
		CostCheck();
	}
	
	public void unlockBullet6() {
		Debug.Log("unlock bullet6");
		int SelectedIdx = 5;
		SetBulltUnLockData(SelectedIdx);
		
		GameManager.Instance.itemSlot1 = GameManager.bulletGrade.TOOL;
		DataManager.Instance.prevWeapon = (int)GameManager.Instance.itemSlot1;
		
		foreach (GameObject stone in m_Stones)
		{
			stone.GetComponent<UICheckbox>().isChecked = false;
		}
		m_Stones[SelectedIdx].GetComponent<UICheckbox>().isChecked = true;
		
		SetBulletModel();
		CostCheck();
	}

	/// <summary>
	/// Selected skill: 0 to 3 are the boost skills and 4 is the clip upgrade; panel code branches
	/// on currentSkill &lt; 4.
	/// </summary>
	private int currentSkill;
	/// <summary>
	/// Opens the buy panel for currentSkill unless that skill is still locked at level 0.
	/// </summary>
	void showBuyPanel() {
		print("show buy panel");
		int level = DataManager.Instance.GetUnlockSkills(currentSkill);
		if (level == 0) {
			return;
		}
		
		refreshBuyPanel();
		print("buy panel");
		NGUITools.SetActive(m_skillBuyPanel,true);
	}
	
	/// <summary>
	/// Panel icons indexed by currentSkill 0 to 3; there is no entry for index 4.
	/// </summary>
	private string[] skillItem = new string[] {
		"skill_shot", 
		"skill_pen", 
		"skill_dog",
		"skill_bomb"
	};
	
	/// <summary>
	/// Fills the buy panel: icon, price and icon for the active money system, and a description
	/// with the unlock text plus the count.
	/// </summary>
	public void refreshBuyPanel() { 
		m_skillBuyPanel.transform.FindChild("item").GetComponent<UISlicedSprite>().spriteName = skillItem[currentSkill];
		if (GameManager.moneySystem == (int)MoneySystem.Australility) {
			m_skillBuyPanel.transform.FindChild("CoinSprite1").GetComponent<UISprite>().spriteName = "diamond";
			m_skillBuyPanel.transform.FindChild("Price Label1").GetComponent<UILabel>().text = "" + DataManager.Instance.inGameBulletPrice[currentSkill];
		} else {
			m_skillBuyPanel.transform.FindChild("CoinSprite1").GetComponent<UISprite>().spriteName = "wool1";
			m_skillBuyPanel.transform.FindChild("Price Label1").GetComponent<UILabel>().text = "" + DataManager.Instance.inGameBulletPriceAlter[currentSkill];
		}
		// The shown count is the base count times 10; a base count of 3 shows 30.
		int count = DataManager.Instance.GetBulletBaseCounts(currentSkill) * 10;
		m_skillBuyPanel.transform.FindChild("Description").GetComponent<UILabel>().text = Localization.instance.Get("Unlock") + " "  + count.ToString();
	}
	
	/// <summary>
	/// Opens the upgrade panel unless there is nothing to upgrade: a boost skill at level 0 or 5,
	/// or the clip at level 5.
	/// </summary>
	void showUpgradePanel() {
		print("currentSkill " + currentSkill);
		if(currentSkill < 4)
		{
			int level = DataManager.Instance.GetUnlockSkills(currentSkill);
			if (level == 0 || level == 5) {
				return;
			}
			refreshUpgradePanel();
			NGUITools.SetActive(m_skillUpgradePanel,true);
		}
		else
		{
			int clipLv = DataManager.Instance.clipLevel;
			if(clipLv == 5)
			{
				return;
			}
			refreshUpgradePanel();
			NGUITools.SetActive(m_skillUpgradePanel,true);
		}
	}
	
	/// <summary>
	/// Fills the upgrade panel: for a boost skill the level step, the gain in percent and the coin
	/// and cash prices; for the clip branch its own level texts and coin price.
	/// </summary>
	public void refreshUpgradePanel() { 
		if(currentSkill < 4)
		{
			m_skillUpgradePanel.transform.FindChild("item").GetComponent<UISlicedSprite>().spriteName = skillItem[currentSkill];
			int level = DataManager.Instance.GetUnlockSkills(currentSkill);
			m_skillUpgradePanel.transform.FindChild("Level").GetComponent<UILabel>().text = "Lv " + level;
			if (level < 5) {
				m_skillUpgradePanel.transform.FindChild("Description").GetComponent<UILabel>().text = "Lv " + level  + " -> Lv" + (level+1);
				// The percentage is read at level + 1, the level being bought, while the coin
				// price is read at the current level; for example level 2 shows percentage [s, 3]
				// and price [s, 2].
				m_skillUpgradePanel.transform.FindChild("upText").GetComponent<UILabel>().text = "攻击力提升" + DataManager.Instance.skillUpgradePercentage[currentSkill, level+1] + "%";
				m_skillUpgradePanel.transform.FindChild("Price Label1").GetComponent<UILabel>().text = "" + DataManager.Instance.skillUpgradeMoney[currentSkill, level];
				NGUITools.SetActive(m_skillUpgradePanel.transform.FindChild("upButton").gameObject, true);
				NGUITools.SetActive(m_skillUpgradePanel.transform.FindChild("CoinSprite1").gameObject, true);
				NGUITools.SetActive(m_skillUpgradePanel.transform.FindChild("Price Label1").gameObject, true);
				if (GameManager.moneySystem == (int)MoneySystem.Australility) { 
					m_skillUpgradePanel.transform.FindChild("CoinSprite2").GetComponent<UISprite>().spriteName = "diamond";
					m_skillUpgradePanel.transform.FindChild("Price Label2").GetComponent<UILabel>().text = "" + DataManager.Instance.skillUpgradeCash[currentSkill];
				} else {
					m_skillUpgradePanel.transform.FindChild("CoinSprite2").GetComponent<UISprite>().spriteName = "wool1";
					m_skillUpgradePanel.transform.FindChild("Price Label2").GetComponent<UILabel>().text = "" + DataManager.Instance.skillUpgradeCashAlter[currentSkill];
				}
			} else {
				// At level 5 the text shows the current level's percentage and every buy control
				// is hidden.
				m_skillUpgradePanel.transform.FindChild("Description").GetComponent<UILabel>().text = "满级";
				m_skillUpgradePanel.transform.FindChild("upText").GetComponent<UILabel>().text = "攻击力提升" + DataManager.Instance.skillUpgradePercentage[currentSkill, level] + "%";
				NGUITools.SetActive(m_skillUpgradePanel.transform.FindChild("upButton").gameObject, false);
				NGUITools.SetActive(m_skillUpgradePanel.transform.FindChild("buyButton").gameObject, false);
				NGUITools.SetActive(m_skillUpgradePanel.transform.FindChild("CoinSprite1").gameObject, false);
				NGUITools.SetActive(m_skillUpgradePanel.transform.FindChild("CoinSprite2").gameObject, false);
				NGUITools.SetActive(m_skillUpgradePanel.transform.FindChild("Price Label1").gameObject, false);
				NGUITools.SetActive(m_skillUpgradePanel.transform.FindChild("Price Label2").gameObject, false);
			}
		}
		else
		{
			print("currentskill");
			// The clip branch reads row 4 of skillUpgradeMoney, indexed by clipLevel.
			m_skillUpgradePanel.transform.FindChild("item").GetComponent<UISlicedSprite>().spriteName = "auto";
			int clipLv = DataManager.Instance.clipLevel;
			m_skillUpgradePanel.transform.FindChild("Level").GetComponent<UILabel>().text = "Lv " + clipLv;
			// Level 0 and levels 1 to 4 differ only in the upText label; level 5 hides the upgrade
			// controls.
			if(clipLv == 0)
			{//unlock auto reload
				m_skillUpgradePanel.transform.FindChild("Description").GetComponent<UILabel>().text = "Lv " + clipLv  + " -> Lv" + (clipLv+1);
				m_skillUpgradePanel.transform.FindChild("upText").GetComponent<UILabel>().text = "解锁自动换弹";
				m_skillUpgradePanel.transform.FindChild("Price Label1").GetComponent<UILabel>().text = "" + DataManager.Instance.skillUpgradeMoney[currentSkill, clipLv];
			} else if(clipLv == 5) {
				m_skillUpgradePanel.transform.FindChild("Description").GetComponent<UILabel>().text = "满级";
				m_skillUpgradePanel.transform.FindChild("upText").GetComponent<UILabel>().text = "扩大换弹量和弹仓";
				NGUITools.SetActive(m_skillUpgradePanel.transform.FindChild("upButton").gameObject, false);
				NGUITools.SetActive(m_skillUpgradePanel.transform.FindChild("CoinSprite1").gameObject, false);
				NGUITools.SetActive(m_skillUpgradePanel.transform.FindChild("Price Label1").gameObject, false);
			} else {
				m_skillUpgradePanel.transform.FindChild("Description").GetComponent<UILabel>().text = "Lv " + clipLv  + " -> Lv" + (clipLv+1);
				m_skillUpgradePanel.transform.FindChild("upText").GetComponent<UILabel>().text = "扩大换弹量和弹仓";
				m_skillUpgradePanel.transform.FindChild("Price Label1").GetComponent<UILabel>().text = "" + DataManager.Instance.skillUpgradeMoney[currentSkill, clipLv];
			}
		}
	}
	
	/// <summary>
	/// Pays coins to raise currentSkill by one level, or for index 4 raises clipLevel and reloads
	/// the clip limits; without enough coins it closes the panel and shows the lack-money prompt.
	/// </summary>
	void upSkill() {
		Debug.Log("up skill");
		if(currentSkill<4)
		{
			int level = DataManager.Instance.GetUnlockSkills(currentSkill);
			// The price is indexed by the current level, matching the price refreshUpgradePanel
			// showed.
			int price = DataManager.Instance.skillUpgradeMoney[currentSkill, level];
			if (DataManager.Instance.myMoney.Value - price >= 0) {
				DataManager.Instance.myMoney.Value -= price;
				DataManager.Instance.SetUnlockSkills(currentSkill,level+1);
				refreshUpgradePanel();
			} else {
				NGUITools.SetActive(m_skillUpgradePanel,false);
				UILobbyController.Instance.lackMoney();
			}
		}
		else
		{
			// Example: clipLevel 2 costs skillUpgradeMoney[4, 2], then becomes 3 and reads
			// clipMaxData[3] and clipSizeData[3].
			int clipLv = DataManager.Instance.clipLevel;
			int clipPrice = DataManager.Instance.skillUpgradeMoney[currentSkill, clipLv];
			if (DataManager.Instance.myMoney.Value - clipPrice >= 0) {
				DataManager.Instance.myMoney.Value -= clipPrice;
				// The level is raised before the tables are read, so clipMax and clipSize take the
				// values for the new level.
				DataManager.Instance.clipLevel ++;
				DataManager.Instance.clipMax = DataManager.Instance.clipMaxData[ DataManager.Instance.clipLevel ];
				DataManager.Instance.clipSize = DataManager.Instance.clipSizeData[ DataManager.Instance.clipLevel ];
				refreshUpgradePanel();
			} else {
				NGUITools.SetActive(m_skillUpgradePanel,false);
				UILobbyController.Instance.lackMoney();
			}
		}
	}
	
	/// <summary>
	/// Closes the buy panel, then buys one pack of currentSkill through the in-app store or with
	/// wool; under the Australility system index 4 has no purchase ID and nothing is bought.
	/// </summary>
	void buySkill() {
		NGUITools.SetActive(m_skillBuyPanel,false);
		if (GameManager.moneySystem == (int)MoneySystem.Australility) {
			if (currentSkill == 0) {
				NativeExtention.Instance.InAppPurchase(NativeExtention.EInAppPurchseID.InAppBuyInGameBullet1);
			} else if (currentSkill == 1) {
				NativeExtention.Instance.InAppPurchase(NativeExtention.EInAppPurchseID.InAppBuyInGameBullet2);
			} else if (currentSkill == 2) {
				NativeExtention.Instance.InAppPurchase(NativeExtention.EInAppPurchseID.InAppBuyInGameBullet3);
			} else if (currentSkill == 3) {
				NativeExtention.Instance.InAppPurchase(NativeExtention.EInAppPurchseID.InAppBuyInGameBullet4);
			}
		} else {
			// With wool the purchase is finished locally with the string 13 + currentSkill (skill
			// 2 gives "15"), and the wool is taken afterwards.
			int price = DataManager.Instance.inGameBulletPriceAlter[currentSkill];
			if (DataManager.Instance.myWool.Value - price >= 0) {
				NativeExtention.Instance.CompleteInAppPurchase("" + (13 + currentSkill));
				DataManager.Instance.myWool.Value -= price;
			} else {
				UILobbyController.Instance.lackWool();
			}
		}
	}
	
	/// <summary>
	/// Buys a skill upgrade with cash: an in-app purchase per skill under the Australility system,
	/// otherwise wool from skillUpgradeCashAlter.
	/// </summary>
	void buySkillUpgrade() {
		Debug.Log("buy skill upgrade");
		if (GameManager.moneySystem == (int)MoneySystem.Australility) {
			if (currentSkill == 0) {
				NativeExtention.Instance.InAppPurchase(NativeExtention.EInAppPurchseID.InAppUpgradeSkill1);
			} else if (currentSkill == 1) {
				NativeExtention.Instance.InAppPurchase(NativeExtention.EInAppPurchseID.InAppUpgradeSkill2);
			} else if (currentSkill == 2) {
				NativeExtention.Instance.InAppPurchase(NativeExtention.EInAppPurchseID.InAppUpgradeSkill3);
			} else if (currentSkill == 3) {
				NativeExtention.Instance.InAppPurchase(NativeExtention.EInAppPurchseID.InAppUpgradeSkill4);
			}
		} else {
			int price = DataManager.Instance.skillUpgradeCashAlter[currentSkill];
			if (DataManager.Instance.myWool.Value - price >= 0) {
				// The wool path completes purchase ID 27 + currentSkill (skill 0 gives "27"); a
				// short balance closes the upgrade panel and shows the lack-wool prompt.
				NativeExtention.Instance.CompleteInAppPurchase("" + (27 + currentSkill));
				DataManager.Instance.myWool.Value -= price;
			} else {
				NGUITools.SetActive(m_skillUpgradePanel,false);
				UILobbyController.Instance.lackWool();
			}
		}
	}
}
