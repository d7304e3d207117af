/*
 * Runs the lobby screen. On Start it sets up the coin display for the active money system and
 * tracks a streak of launch days, opening the daily reward panel if today's reward is unclaimed.
 * The other public and private methods open and close panels: gift selection and purchase,
 * achievements, in-app purchases, and the old/character/weapon/skill tabs. They read and write
 * DataManager and GameManager state. Update and FixedUpdate run every tick: they hide the gift
 * button once all three gifts are owned, cycle its "holo" sprite, and time out the lack-of-money
 * label. showLackMoney arms that timeout and FixedUpdate clears it.
 */
using UnionAssets.FLE;
using System;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;


/// <summary>
/// Singleton MonoBehaviour reached through Instance. Most fields are scene references assigned in
/// the inspector, and methods find child widgets by fixed names under them, so renaming a child in
/// the scene breaks the matching FindChild call.
/// </summary>
public class UILobbyController : MonoBehaviour
{
	/// <summary>
	/// In the shown code only Shop is ever assigned, by Start and ShowShop.
	/// </summary>
	public enum ELobbyState
	{
		Rank,		
		Shop,
	}	
	
	/// <summary>
	/// Start sets Char, and the four tab methods set Old, Char, Weapon or Skill to match the panel
	/// they activate.
	/// </summary>
	public enum ELobbyScene
	{
		Old,
		Char,
		Weapon,
        Skill,
        Stage,
        Endless,
        StageStart
	}

    /// <summary>
    /// Cache for Instance. It is filled lazily on first access, not in Awake.
    /// </summary>
    private static UILobbyController m_uiLobbyController;
    /// <summary>
    /// Set to true by showAchievementPanel.
    /// </summary>
    public bool bAchivementOn;

    /// <summary>
    /// Tracks which lobby mode is open; Start and ShowShop both set it to Shop.
    /// </summary>
    public UILobbyController.ELobbyState m_lobbyState;
    /// <summary>
    /// Mirrors the tab panel made active by ShowOld, ShowChar, ShowWeapon or ShowSkill.
    /// </summary>
    public UILobbyController.ELobbyScene m_lobbyScene;	
    public GameObject m_panelShowCoin;
    public GameObject m_gili;
    public GameObject m_equipSprite1;
    public GameObject m_equipSprite2;
    public GameObject m_shopPanel;
    public GameObject m_rightPanel;
    public GameObject m_oldPanel;
    public GameObject m_charPanel;
    public GameObject m_weaponPanel;
    public GameObject m_skillPanel;
    public GameObject m_inappPanel;

    public GameObject m_dailyPanel;
    public GameObject m_minislotPanel;
    public GameObject m_Buttons;

    public GameObject m_giftSelect;

    public GameObject m_achievementPanel;

	public GameObject m_giftBuyLabel;

    /// <summary>
    /// Slash-separated path below m_gili's transform to the node whose children 0, 1 and 2
    /// SetBulletModel switches between, so that node needs at least three children.
    /// </summary>
    string bulletModelPath = "Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 L Clavicle/Bip001 L UpperArm/Bip001 L Forearm/Bip001 L Hand/bullet";
    [NonSerialized]
    public bool m_isFriendRankList;
    
    /// <summary>
    /// displayAchievements indexes entries 0 to 18, so the array needs at least 19 elements, each
    /// with LabelTitle, LabelDescription, icon and Status children.
    /// </summary>
    public GameObject[] achivements;
    public GameObject m_characterLevel;
    public GameObject m_giftButton;

    /// <summary>
    /// The three gift checkmarks, all cleared by selectGift.
    /// </summary>
    public GameObject m_gift1checkmark;
    public GameObject m_gift2checkmark;
    public GameObject m_gift3checkmark;

    public UIButton m_Info;
    public UIButton m_Option;
    public UIButton m_BuyCoin;

    /// <summary>
    /// Counts FixedUpdate ticks between holo frame changes; it advances the frame once it exceeds
    /// 5, so once every 6 ticks.
    /// </summary>
    float giftAnimCount;
    /// <summary>
    /// Position in the 8-step holo sprite cycle, running 0 to 7 and wrapping back to 0.
    /// </summary>
    int holoFrame;

    /// <summary>
    /// While true, FixedUpdate counts shortMoneyCounter up and hides LackLabel once the counter
    /// passes 80.
    /// </summary>
    bool bShortMoney;
    int shortMoneyCounter;

    /// <summary>
    /// Gift number 1 to 3, parsed from the clicked object's name by buyGift and selectGift.
    /// </summary>
    public int currentGift;

   	/// <summary>
   	/// Returns the cached controller. Otherwise it searches the scene with FindObjectOfType, and as
   	/// a last resort adds the component to a new GameObject. A controller created that way has none
   	/// of the inspector references set.
   	/// </summary>
   	public static UILobbyController Instance
	{
		get
		{
			if (m_uiLobbyController == null)
			{
                m_uiLobbyController = FindObjectOfType(typeof(UILobbyController)) as UILobbyController;				
				if (m_uiLobbyController == null)
				{
                    m_uiLobbyController = new GameObject("UI Lobby Controller").AddComponent<UILobbyController>();
				}
			}
			return m_uiLobbyController;
		}
	}

    /// <summary>
    /// Runs once on enable. It lays out the currency display, resets the lobby state, then updates
    /// the launch-day streak that getDailyReward later turns into a reward.
    /// </summary>
    void Start()
    {
        print("lobby start");
        // With the single-currency system the Wool counter is hidden. Otherwise it is shown, and
        // both the Coin and Wool counters are moved to fixed positions so they sit side by side.
        if (GameManager.moneySystem == (int)MoneySystem.Australility)
        {
            Debug.Log("One money");
            NGUITools.SetActive(m_rightPanel.transform.FindChild("Panel Show Coin").FindChild("Wool").gameObject, false);
        }
        else
        {
            Debug.Log("Two money");
            NGUITools.SetActive(m_rightPanel.transform.FindChild("Panel Show Coin").FindChild("Wool").gameObject, true);

            m_rightPanel.transform.FindChild("Panel Show Coin").FindChild("Coin").localPosition = new Vector3(-200f, 0, 0f);
            m_rightPanel.transform.FindChild("Panel Show Coin").FindChild("Wool").localPosition = new Vector3(52f, 18f, -1f);

        }
        // Start always begins on the shop state and the character tab, whatever was serialized.
        m_lobbyState = UILobbyController.ELobbyState.Shop;
		m_lobbyScene = UILobbyController.ELobbyScene.Char;	

        // launchedDays holds the streak length 1 to 7. Zero is treated as a first launch.
        int days = DataManager.Instance.launchedDays;

        Debug.Log("lr " + DataManager.Instance.lastRewardDay);
        if (days == 0)
        {
            DataManager.Instance.launchedDays = 1;
            // Dates are stored as "dd-MM-yyyy" strings. Because the day comes first, these strings
            // only support equality checks, never ordering, which is why every test below is an
            // ordinal Equals.
            string now = DateTime.Today.ToString("dd-MM-yyyy"); 
            DataManager.Instance.lastLaunchDay = now;


            // The reward panel opens whenever today differs from the last reward day. It hides
            // m_Buttons and the mini slot panel, and getDailyReward shows them again after the
            // claim.
            if (!now.Equals(DataManager.Instance.lastRewardDay, StringComparison.Ordinal))
            {
                NGUITools.SetActive(m_Buttons, false);
                NGUITools.SetActive(m_minislotPanel, false);
                NGUITools.SetActive(m_dailyPanel, true);
                m_dailyPanel.GetComponent<PanelDaily>().checkDailyPanel();
            }
        }
        else
        {
            // For a returning player, the streak continues only if the previous launch was exactly
            // yesterday.
            string yesterday = DateTime.Today.AddDays(-1).ToString("dd-MM-yyyy");
            string dayToCheck = DataManager.Instance.lastLaunchDay;
            if (yesterday.Equals(dayToCheck, StringComparison.Ordinal))
            {
                Debug.Log("continuous launched");
                var incrementDay = DataManager.Instance.launchedDays + 1;


                // The streak wraps after a week. For example, launchedDays 7 with a launch
                // yesterday gives 8, which becomes 1.
                if (incrementDay > 7)
                {
                    incrementDay = 1;
                }

                DataManager.Instance.launchedDays = incrementDay;

                string now = DateTime.Today.ToString("dd-MM-yyyy"); 
                DataManager.Instance.lastLaunchDay = now;

                if (!now.Equals(DataManager.Instance.lastRewardDay, StringComparison.Ordinal))
                {
                    NGUITools.SetActive(m_Buttons, false);
                    NGUITools.SetActive(m_minislotPanel, false);
                    NGUITools.SetActive(m_dailyPanel, true);
                    m_dailyPanel.GetComponent<PanelDaily>().checkDailyPanel();
                }
            }
            else
            {
                // The last launch was not yesterday. If it was today, the game was reopened the
                // same day and the streak is kept; any other stored date resets the streak to 1.
                string now = DateTime.Today.ToString("dd-MM-yyyy"); 
                if (!now.Equals(dayToCheck, StringComparison.Ordinal))
                    DataManager.Instance.launchedDays = 1;

                DataManager.Instance.lastLaunchDay = now;


                // Same check as the other branches: a relaunch on a day whose reward was already
                // claimed does not reopen the panel.
                if (!now.Equals(DataManager.Instance.lastRewardDay, StringComparison.Ordinal))
                {
                    NGUITools.SetActive(m_Buttons, false);
                    NGUITools.SetActive(m_minislotPanel, false);
                    NGUITools.SetActive(m_dailyPanel, true);
                    m_dailyPanel.GetComponent<PanelDaily>().checkDailyPanel();
                }
            }
        }
    }

    /// <summary>
    /// Fills the three gift slots, then shows the gift panel. Prices come from giftPrice with a
    /// diamond icon under the single-currency system, otherwise from giftPriceAlter with a wool
    /// icon. Element 0 feeds gift1, 1 feeds gift2 and 2 feeds gift3, the same index buyGift charges
    /// with currentGift - 1.
    /// </summary>
    public void showGiftPanel()
    {
        if (GameManager.moneySystem == (int)MoneySystem.Australility)
        {
            m_giftSelect.transform.FindChild("gift1").FindChild("CoinSprite").GetComponent<UISprite>().spriteName = "diamond";
            m_giftSelect.transform.FindChild("gift2").FindChild("CoinSprite").GetComponent<UISprite>().spriteName = "diamond";
            m_giftSelect.transform.FindChild("gift3").FindChild("CoinSprite").GetComponent<UISprite>().spriteName = "diamond";

            

            // Concatenating with "" turns the price into the label's string.
            m_giftSelect.transform.FindChild("gift1").FindChild("Price Label").GetComponent<UILabel>().text = "" + DataManager.Instance.giftPrice[0];
            m_giftSelect.transform.FindChild("gift2").FindChild("Price Label").GetComponent<UILabel>().text = "" + DataManager.Instance.giftPrice[1];
            m_giftSelect.transform.FindChild("gift3").FindChild("Price Label").GetComponent<UILabel>().text = "" + DataManager.Instance.giftPrice[2];
        }
        else
        {
            m_giftSelect.transform.FindChild("gift1").FindChild("CoinSprite").GetComponent<UISprite>().spriteName = "wool1";
            m_giftSelect.transform.FindChild("gift2").FindChild("CoinSprite").GetComponent<UISprite>().spriteName = "wool1";
            m_giftSelect.transform.FindChild("gift3").FindChild("CoinSprite").GetComponent<UISprite>().spriteName = "wool1";



            m_giftSelect.transform.FindChild("gift1").FindChild("Price Label").GetComponent<UILabel>().text = "" + DataManager.Instance.giftPriceAlter[0];
            m_giftSelect.transform.FindChild("gift2").FindChild("Price Label").GetComponent<UILabel>().text = "" + DataManager.Instance.giftPriceAlter[1];
            m_giftSelect.transform.FindChild("gift3").FindChild("Price Label").GetComponent<UILabel>().text = "" + DataManager.Instance.giftPriceAlter[2];
        }

        // An owned gift shows Bought and hides the click prompt, icon and price. The unowned
        // branch only toggles the two labels.
        if (DataManager.Instance.hasGotGift1)
        {
            Debug.Log("m1");
            NGUITools.SetActive(m_giftSelect.transform.FindChild("gift1").FindChild("Bought Label").gameObject, true);
            NGUITools.SetActive(m_giftSelect.transform.FindChild("gift1").FindChild("Click Label").gameObject, false);
            NGUITools.SetActive(m_giftSelect.transform.FindChild("gift1").FindChild("CoinSprite").gameObject, false);
            NGUITools.SetActive(m_giftSelect.transform.FindChild("gift1").FindChild("Price Label").gameObject, false);
        }
        else
        {
            NGUITools.SetActive(m_giftSelect.transform.FindChild("gift1").FindChild("Bought Label").gameObject, false);
            NGUITools.SetActive(m_giftSelect.transform.FindChild("gift1").FindChild("Click Label").gameObject, true);
        }

        if (DataManager.Instance.hasGotGift2)
        {
            Debug.Log("m2");
            NGUITools.SetActive(m_giftSelect.transform.FindChild("gift2").FindChild("Bought Label").gameObject, true);
            NGUITools.SetActive(m_giftSelect.transform.FindChild("gift2").FindChild("Click Label").gameObject, false);
            NGUITools.SetActive(m_giftSelect.transform.FindChild("gift2").FindChild("CoinSprite").gameObject, false);
            NGUITools.SetActive(m_giftSelect.transform.FindChild("gift2").FindChild("Price Label").gameObject, false);
        }
        else
        {
            NGUITools.SetActive(m_giftSelect.transform.FindChild("gift2").FindChild("Bought Label").gameObject, false);
            NGUITools.SetActive(m_giftSelect.transform.FindChild("gift2").FindChild("Click Label").gameObject, true);
        }

        if (DataManager.Instance.hasGotGift3)
        {
            Debug.Log("m3");
            NGUITools.SetActive(m_giftSelect.transform.FindChild("gift3").FindChild("Bought Label").gameObject, true);
            NGUITools.SetActive(m_giftSelect.transform.FindChild("gift3").FindChild("Click Label").gameObject, false);
            NGUITools.SetActive(m_giftSelect.transform.FindChild("gift3").FindChild("CoinSprite").gameObject, false);
            NGUITools.SetActive(m_giftSelect.transform.FindChild("gift3").FindChild("Price Label").gameObject, false);

            // Only gift3's Bought label gets its text from Localization here.
            m_giftSelect.transform.FindChild("gift3").FindChild("Bought Label").GetComponent<UILabel>().text = Localization.instance.Get("Bought");
        }
        else
        {
            NGUITools.SetActive(m_giftSelect.transform.FindChild("gift3").FindChild("Bought Label").gameObject, false);
            NGUITools.SetActive(m_giftSelect.transform.FindChild("gift3").FindChild("Click Label").gameObject, true);
        }
        NGUITools.SetActive(m_giftSelect, true);
    }

    /// <summary>
    /// Refreshes every achievement row before showing the panel. It then disables the Info, Option
    /// and BuyCoin buttons, which CloseAchievement enables again.
    /// </summary>
    public void showAchievementPanel()
    {
        bAchivementOn = true;
        displayAchievements();
        NGUITools.SetActive(m_achievementPanel, true);
        NGUITools.SetActive(m_minislotPanel, false);

        m_Info.isEnabled = false;
        m_Option.isEnabled = false;
        m_BuyCoin.isEnabled = false;
    }
    
    /// <summary>
    /// Called with true when the lobby becomes active; false does nothing. It pushes four best
    /// values to the native leaderboards, closes the in-app panel, refreshes the level widgets and
    /// opens the shop.
    /// </summary>
    public void SetActivity(bool _state)
    {
        print("lobby activate");
        if (_state)
        {
            NativeExtention.Instance.ReportScore(NativeExtention.Instance._plugin.bestScore, DataManager.Instance.bestScore.Value);
            NativeExtention.Instance.ReportScore(NativeExtention.Instance._plugin.highestCombo, DataManager.Instance.BestCombo);
            NativeExtention.Instance.ReportScore(NativeExtention.Instance._plugin.highestKilledWolf, DataManager.Instance.mostWolfKill.Value);
            NativeExtention.Instance.ReportScore(NativeExtention.Instance._plugin.highestSavedSheep, DataManager.Instance.rescueSheeps.Value);

            NGUITools.SetActive(m_inappPanel, false);

            // CharacterLevelPercent is treated as a 0–100 value. For 45, the label reads "45 %"
            // and the slider gets 45 × 0.01 = 0.45.
            m_characterLevel.transform.FindChild("Count").GetComponent<UILabel>().text = "Lv. " + DataManager.Instance.gameLevel.Value;
            m_characterLevel.transform.FindChild("Percent Count").GetComponent<UILabel>().text = UIController.Instance.CharacterLevelPercent + " %";
            m_characterLevel.transform.FindChild("Progress Bar").GetComponent<UISlider>().sliderValue = UIController.Instance.CharacterLevelPercent * 0.01f;

            ShowShop();   
            // When backFlag is 2 or more, the lobby object is deactivated right after the shop
            // opens. The rest of this method still runs, so m_Buttons is hidden either way.
            if(UIController.Instance.backFlag >= 2)
            {
                gameObject.SetActive(false);
            }
            NGUITools.SetActive(m_Buttons, false);
        }
    }

    void OnRankingButtonClick(GameObject go)
    {
    }
    
	public void ResetRankPanel()
	{
	}

    /// <summary>
    /// Checks every frame. Once all three gifts are owned the gift button and its holo child are
    /// hidden. While backFlag is nonzero the mini slot panel is kept hidden.
    /// </summary>
    void Update()
    {
        if (DataManager.Instance.hasGotGift1 && DataManager.Instance.hasGotGift2 && DataManager.Instance.hasGotGift3)
        {
            NGUITools.SetActive(m_giftButton, false);
            NGUITools.SetActive(m_giftButton.transform.FindChild("holo").gameObject, false);
            giftAnimCount = 0;            
        }

        if (UIController.Instance.backFlag != 0)
        {
            NGUITools.SetActive(m_minislotPanel, false);
        }
    }

    /// <summary>
    /// Drives two fixed-step timers: the gift button's holo animation and the LackLabel timeout.
    /// When all gifts are owned it hides the button and returns early, which also skips the
    /// LackLabel countdown at the end of this method.
    /// </summary>
    void FixedUpdate()
    {
        if (DataManager.Instance.hasGotGift1 && DataManager.Instance.hasGotGift2 && DataManager.Instance.hasGotGift3)
        {
            NGUITools.SetActive(m_giftButton, false);
            NGUITools.SetActive(m_giftButton.transform.FindChild("holo").gameObject, false);
            giftAnimCount = 0;
            return;
        }
        else
        {
            // Every 6th tick the holo sprite steps through an 8-step cycle: holo3, holo3, holo3,
            // holo1, holo2, holo2, holo2, holo1. The full loop takes 48 fixed steps before it
            // repeats.
            giftAnimCount++;
            if (giftAnimCount > 5)
            {
                if (holoFrame == 0)
                {
                    m_giftButton.transform.FindChild("holo").GetComponent<UISlicedSprite>().spriteName = "holo3";
                    holoFrame = 1;
                }
                else if (holoFrame == 1)
                {
                    m_giftButton.transform.FindChild("holo").GetComponent<UISlicedSprite>().spriteName = "holo3";
                        holoFrame = 2;
                }
                else if (holoFrame == 2)
                {
                    m_giftButton.transform.FindChild("holo").GetComponent<UISlicedSprite>().spriteName = "holo3";
                        holoFrame = 3;
                }
                else if (holoFrame == 3)
                {
                    m_giftButton.transform.FindChild("holo").GetComponent<UISlicedSprite>().spriteName = "holo1";
                    holoFrame = 4;
                }
                else if (holoFrame == 4)
                {
                    m_giftButton.transform.FindChild("holo").GetComponent<UISlicedSprite>().spriteName = "holo2";
                    holoFrame = 5;
                }
                else if (holoFrame == 5)
                {
                    m_giftButton.transform.FindChild("holo").GetComponent<UISlicedSprite>().spriteName = "holo2";
                    holoFrame = 6;
                }
                else if (holoFrame == 6)
                {
                    m_giftButton.transform.FindChild("holo").GetComponent<UISlicedSprite>().spriteName = "holo2";
                    holoFrame = 7;
                }else if (holoFrame == 7)
                {
                    m_giftButton.transform.FindChild("holo").GetComponent<UISlicedSprite>().spriteName = "holo1";
                    holoFrame = 0;
                }

                // Resetting here restarts the 6-tick wait for the next frame.
                giftAnimCount = 0;
            }
        }

        // Started by showLackMoney. The label is hidden on the 81st tick after arming, which is
        // about 1.6 s if the fixed timestep is 0.02 s.
        if (bShortMoney)
        {
            shortMoneyCounter++;
            if (shortMoneyCounter > 80)
            {
                NGUITools.SetActive(m_inappPanel.transform.FindChild("LackLabel").gameObject, false);
                shortMoneyCounter = 0;
                bShortMoney = false;
            }
        }
    }

    /// <summary>
    /// Sets the shared loading progress to 1 through UIController.
    /// </summary>
    public void SceneLoad()
    {
        UIController.SetLoadingProgress(1);
    }

    /// <summary>
    /// Plays the shop panel's position tween forward and switches the game to the MENU state. It
    /// then asks the shop controller to build its choose menu.
    /// </summary>
    void ShowShop()
    {
        m_lobbyState = ELobbyState.Shop;
        m_shopPanel.GetComponent<TweenPosition>().Play(true);
        GameManager.Instance.currState = GameManager.gameState.MENU;

        UIShopController.Instance.InitChooseMenu();
    }

    /// <summary>
    /// Each of the four tab methods records its tab in m_lobbyScene and leaves exactly one of the
    /// four tab panels active.
    /// </summary>
    public void ShowOld()
    {
        m_lobbyScene = ELobbyScene.Old;
        NGUITools.SetActive(m_oldPanel, true);
        NGUITools.SetActive(m_charPanel, false);
        NGUITools.SetActive(m_weaponPanel, false);
        NGUITools.SetActive(m_skillPanel, false);
    }

    public void ShowChar()
    {
        m_lobbyScene = ELobbyScene.Char;
        NGUITools.SetActive(m_oldPanel, false);
        NGUITools.SetActive(m_charPanel, true);
        NGUITools.SetActive(m_weaponPanel, false);
        NGUITools.SetActive(m_skillPanel, false);
    }

    public void ShowWeapon()
    {
        m_lobbyScene = ELobbyScene.Weapon;
        NGUITools.SetActive(m_oldPanel, false);
        NGUITools.SetActive(m_charPanel, false);
        NGUITools.SetActive(m_weaponPanel, true);
        NGUITools.SetActive(m_skillPanel, false);
    }

    public void ShowSkill()
    {
        m_lobbyScene = ELobbyScene.Skill;
        NGUITools.SetActive(m_oldPanel, false);
        NGUITools.SetActive(m_charPanel, false);
        NGUITools.SetActive(m_weaponPanel, false);
        NGUITools.SetActive(m_skillPanel, true);
    }

    /// <summary>
    /// Sets both equip slot icons from the active bullet options. Each option has its own sprite
    /// name and pixel scale, and the two switches are identical. An option not listed leaves that
    /// slot's sprite and scale unchanged.
    /// </summary>
    public void SetMiniSlot()
    {       
        switch (GameManager.Instance.activeSlot1)
        {
            case GameManager.bulletOption.SHOT:
                m_equipSprite1.GetComponent<UISprite>().spriteName = "skill_shot";
                m_equipSprite1.transform.localScale = new Vector3(76f, 86f, 1f);
                break;
            case GameManager.bulletOption.PIERCE:
                m_equipSprite1.GetComponent<UISprite>().spriteName = "skill_pen";
                m_equipSprite1.transform.localScale = new Vector3(90f, 83f, 1f);
                break;
            case GameManager.bulletOption.BOMB:
                m_equipSprite1.GetComponent<UISprite>().spriteName = "skill_bomb";
                m_equipSprite1.transform.localScale = new Vector3(69f, 87f, 1f);
                break;
            case GameManager.bulletOption.DOG:
                m_equipSprite1.GetComponent<UISprite>().spriteName = "skill_dog";
                m_equipSprite1.transform.localScale = new Vector3(74f, 80f, 1f);
                break;
            case GameManager.bulletOption.NULL:
                m_equipSprite1.GetComponent<UISprite>().spriteName = "bullet_button1";
                m_equipSprite1.transform.localScale = new Vector3(125f, 135f, 1f);
                break;
        }

        switch (GameManager.Instance.activeSlot2)
        {
            case GameManager.bulletOption.SHOT:
                m_equipSprite2.GetComponent<UISprite>().spriteName = "skill_shot";
                m_equipSprite2.transform.localScale = new Vector3(76f, 86f, 1f);
                break;
            case GameManager.bulletOption.PIERCE:
                m_equipSprite2.GetComponent<UISprite>().spriteName = "skill_pen";
                m_equipSprite2.transform.localScale = new Vector3(90f, 83f, 1f);
                break;
            case GameManager.bulletOption.BOMB:
                m_equipSprite2.GetComponent<UISprite>().spriteName = "skill_bomb";
                m_equipSprite2.transform.localScale = new Vector3(69f, 87f, 1f);
                break;
            case GameManager.bulletOption.DOG:
                m_equipSprite2.GetComponent<UISprite>().spriteName = "skill_dog";
                m_equipSprite2.transform.localScale = new Vector3(74f, 80f, 1f);
                break;
            case GameManager.bulletOption.NULL:
                m_equipSprite2.GetComponent<UISprite>().spriteName = "bullet_button1";
                m_equipSprite2.transform.localScale = new Vector3(125f, 135f, 1f);
                break;
        }
    }

    /// <summary>
    /// Shows one of three child meshes under the node at bulletModelPath, chosen by the first item
    /// slot's grade: STONE shows child 2, MACE child 1, WEIGHT child 0. Any other grade changes
    /// nothing.
    /// </summary>
    void SetBulletModel()
    {                      
        if (GameManager.Instance.itemSlot1 == GameManager.bulletGrade.STONE)
        {
            Transform model = m_gili.transform.FindChild(bulletModelPath);
            model.GetChild(2).gameObject.SetActive(true);
            model.GetChild(1).gameObject.SetActive(false);
            model.GetChild(0).gameObject.SetActive(false);
        }
        else if (GameManager.Instance.itemSlot1 == GameManager.bulletGrade.MACE)
        {
            Transform model = m_gili.transform.FindChild(bulletModelPath);
            model.GetChild(2).gameObject.SetActive(false);
            model.GetChild(1).gameObject.SetActive(true);
            model.GetChild(0).gameObject.SetActive(false);
        }
        else if (GameManager.Instance.itemSlot1 == GameManager.bulletGrade.WEIGHT)
        {
            Transform model = m_gili.transform.FindChild(bulletModelPath);
            model.GetChild(2).gameObject.SetActive(false);
            model.GetChild(1).gameObject.SetActive(false);
            model.GetChild(0).gameObject.SetActive(true);
        }        
    }

	/// <summary>
	/// Opens the in-app panel in slingshot mode with the lack label hidden. Under the
	/// single-currency system it also hides the wool tab and moves the coin tab to a fixed
	/// position.
	/// </summary>
	public void ShowSlingshotInAppPanel()
	{        
        NGUITools.SetActive(m_inappPanel, true);
		m_inappPanel.GetComponent <InAppManager> ().SetInAppState (InAppManager.EInAppState.Slinghshot);
        NGUITools.SetActive(m_inappPanel.transform.FindChild("LackLabel").gameObject, false);

        if (GameManager.moneySystem == (int)MoneySystem.Australility)
        {
            NGUITools.SetActive(m_inappPanel.transform.FindChild("Buy Wool Tap").gameObject, false);
            m_inappPanel.transform.FindChild("Buy Coin Tap").localPosition = new Vector3(140f, 186.2498f, -4f);
        }
	}

    /// <summary>
    /// Shows LackLabel and starts the FixedUpdate countdown. Calling it again while the label is up
    /// resets the counter, giving another full 81-tick window.
    /// </summary>
    public void showLackMoney()
    {
        NGUITools.SetActive(m_inappPanel.transform.FindChild("LackLabel").gameObject, true);
        bShortMoney = true;
        shortMoneyCounter = 0;
    }

	/// <summary>
	/// Same setup as the slingshot panel, but in coin mode, and it also hides the mini slot panel.
	/// </summary>
	public void ShowCoinInAppPanel()
	{
        NGUITools.SetActive(m_inappPanel, true);
        NGUITools.SetActive(m_minislotPanel, false);
		m_inappPanel.GetComponent <InAppManager> ().SetInAppState (InAppManager.EInAppState.Coin);
        NGUITools.SetActive(m_inappPanel.transform.FindChild("LackLabel").gameObject, false);

        if (GameManager.moneySystem == (int)MoneySystem.Australility)
        {
            NGUITools.SetActive(m_inappPanel.transform.FindChild("Buy Wool Tap").gameObject, false);
            m_inappPanel.transform.FindChild("Buy Coin Tap").localPosition = new Vector3(140f, 186.2498f, -4f);
        }
	}

    /// <summary>
    /// Opens the in-app panel in wool mode. Unlike the coin and slingshot versions, it makes no
    /// single-currency tab adjustment.
    /// </summary>
    public void ShowWoolInAppPanel()
    {
        NGUITools.SetActive(m_inappPanel, true);
        m_inappPanel.GetComponent<InAppManager>().SetInAppState(InAppManager.EInAppState.Wool);
        NGUITools.SetActive(m_inappPanel.transform.FindChild("LackLabel").gameObject, false);
    }

    /// <summary>
    /// Closes the in-app panel and brings back the mini slot panel.
    /// </summary>
    void HidWoolInAppPanel()
    {        
        NGUITools.SetActive(m_inappPanel, false);
        NGUITools.SetActive(m_minislotPanel, true);
    }

    /// <summary>
    /// Pays out the reward for the current streak day, stamps today as claimed and restores the
    /// lobby controls that Start hid. Days 1, 2, 4 and 5 add 400, 800, 1000 and 2000 money. Days 3
    /// and 6 add 2 and 5 free counts. Day 7 unlocks a bullet and sets weapon unlock state 4.
    /// </summary>
    void getDailyReward()
    {
        Debug.Log("get reward");
        var launchDay = DataManager.Instance.launchedDays;

        if (launchDay == 1)
        {
            DataManager.Instance.myMoney.Value += 400;
        }else if(launchDay == 2)
        {
            DataManager.Instance.myMoney.Value += 800;
        }else if(launchDay == 3)
        {
            DataManager.Instance.addFreeCount(2);
        }else if(launchDay == 4)
        {
            DataManager.Instance.myMoney.Value += 1000;
        }else if(launchDay == 5)
        {
            DataManager.Instance.myMoney.Value += 2000;
        }else if(launchDay == 6)
        {
            DataManager.Instance.addFreeCount(5);
        }else if(launchDay == 7)
        {
            UIShopController.Instance.unlockBullet5();
            DataManager.Instance.SetUnlockWeaponState(4);
        }

        // Storing today here is what stops Start from reopening the panel on a later launch the
        // same day. This also happens when launchedDays is outside 1–7 and nothing was granted.
        string now = DateTime.Today.ToString("dd-MM-yyyy");
        DataManager.Instance.lastRewardDay = now;

        NGUITools.SetActive(m_dailyPanel, false);
        NGUITools.SetActive(m_minislotPanel, true);
        NGUITools.SetActive(m_Buttons, true);
    }

    /// <summary>
    /// Buys the gift named by the clicked object. It strips the first "gift" from the name and
    /// parses the rest, so "gift2" becomes "2" and then 2. A name without "gift" is parsed whole,
    /// and int.Parse throws on anything that is not an integer.
    /// </summary>
    void buyGift(GameObject go)
    {
        var inputString = go.name;
        string removeString = "gift";
        int index = inputString.IndexOf(removeString);
        string giftNumber = index < 0 ? inputString : inputString.Remove(index, removeString.Length);
        currentGift = int.Parse(giftNumber);
        Debug.Log("gift " + currentGift);

        // An owned gift returns here before the gift panel is hidden, so clicking it changes
        // nothing.
        if ((currentGift == 1 && DataManager.Instance.hasGotGift1) || (currentGift == 2 && DataManager.Instance.hasGotGift2) || (currentGift == 3 && DataManager.Instance.hasGotGift3))
        {
            return;
        }

        NGUITools.SetActive(m_giftSelect, false);

        // Under Norland the gift is paid in wool at giftPriceAlter[currentGift - 1]. A balance
        // exactly equal to the price is enough.
        if (GameManager.moneySystem == (int)MoneySystem.Norland)
        {
            int price = DataManager.Instance.giftPriceAlter[currentGift - 1];
            if (DataManager.Instance.myWool.Value >= price)
            {
                DataManager.Instance.myWool.Value -= price;

                // After the wool is deducted, the purchase is completed directly with a numeric id
                // string: gift1 sends "23", gift2 sends 2 + 23 = "25", gift3 sends 3 + 23 = "26".
                if (currentGift == 1)
                {
                    NativeExtention.Instance.CompleteInAppPurchase("23");
                }
                else
                {
                    NativeExtention.Instance.CompleteInAppPurchase("" + (currentGift + 23));    
                }
            }
            else
            {
                // lackWool switches to the wool in-app panel and shows the lack label.
                lackWool();
            }
        }
        else
        {
            // Any other money system hands the purchase to the platform store, using one purchase
            // id per gift.
            if (currentGift == 1)
            {

                NativeExtention.Instance.InAppPurchase(NativeExtention.EInAppPurchseID.InAppBuyGift);
            }
            else if (currentGift == 2)
            {
                NativeExtention.Instance.InAppPurchase(NativeExtention.EInAppPurchseID.InAppBuyGift2);
            }
            else if (currentGift == 3)
            {
                NativeExtention.Instance.InAppPurchase(NativeExtention.EInAppPurchseID.InAppBuyGift3);
            }
        }
    }

    /// <summary>
    /// Parses the gift number the same way as buyGift and returns for an owned gift. Otherwise it
    /// sets the buy label's fixed text, clears all three checkmarks and hides both the gift
    /// selection and the mini slot panel.
    /// </summary>
    void selectGift(GameObject go)
    {
        var inputString = go.name;
        string removeString = "gift";
        int index = inputString.IndexOf(removeString);
        string giftNumber = index < 0
            ? inputString
                : inputString.Remove(index, removeString.Length);
        currentGift = int.Parse(giftNumber);
        Debug.Log("gift " +  currentGift);

        if ((currentGift == 1 && DataManager.Instance.hasGotGift1) || (currentGift == 2 && DataManager.Instance.hasGotGift2) || (currentGift == 3 && DataManager.Instance.hasGotGift3))
        {
            return;
        }

        m_giftBuyLabel.GetComponent<UILabel>().text = "购买";

        NGUITools.SetActive(m_gift1checkmark, false);
        NGUITools.SetActive(m_gift2checkmark, false);
        NGUITools.SetActive(m_gift3checkmark, false);

        NGUITools.SetActive(m_giftSelect, false);

        NGUITools.SetActive(m_minislotPanel, false);
    }

    /// <summary>
    /// Fills 19 achievement rows. Titles and descriptions come from localization keys built from i
    /// + 1, so row 0 uses "ACH1T" and "ACH1D". The default icon is m_achIcons[i]; rows 0 to 10 then
    /// override it with resque, kill or fox.
    /// </summary>
    public void displayAchievements()
    {
        for (var i = 0; i < 19; i++)
        {
            achivements[i].transform.FindChild("LabelTitle").GetComponent<UILabel>().text = Localization.instance.Get("ACH" + (i + 1) + "T");
            achivements[i].transform.FindChild("LabelDescription").GetComponent<UILabel>().text = Localization.instance.Get("ACH" + (i + 1) + "D");
            achivements[i].transform.FindChild("icon").GetComponent<UISlicedSprite>().spriteName = DataManager.Instance.m_achIcons[i];

            // Each row has its own DataManager flag. Rows 0–2 single-run rescue, 3–5 single-run
            // wolf kills, 6–7 total rescue, 8–9 total wolf kills, 10 fox, 11 dog attack, 12–14
            // areas, 15 a purchase, 16–18 fences. A flag of 1 shows Status and 0 hides it; any
            // other value leaves Status as it was.
            if (i == 0)
            {
                achivements[i].transform.FindChild("icon").GetComponent<UISlicedSprite>().spriteName = "resque";

                if (DataManager.Instance.AchievementRescueSingle50 == 0)
                {
                    NGUITools.SetActive(achivements[i].transform.FindChild("Status").gameObject, false);
                }else if (DataManager.Instance.AchievementRescueSingle50 == 1)
                {
                    NGUITools.SetActive(achivements[i].transform.FindChild("Status").gameObject, true);
                }
            }else if (i == 1)
            {
                achivements[i].transform.FindChild("icon").GetComponent<UISlicedSprite>().spriteName = "resque";

                if (DataManager.Instance.AchievementRescueSingle100 == 0)
                {
                    NGUITools.SetActive(achivements[i].transform.FindChild("Status").gameObject, false);
                }else if (DataManager.Instance.AchievementRescueSingle100 == 1)
                {
                    NGUITools.SetActive(achivements[i].transform.FindChild("Status").gameObject, true);
                }
            }else if (i == 2)
            {
                achivements[i].transform.FindChild("icon").GetComponent<UISlicedSprite>().spriteName = "resque";

                if (DataManager.Instance.AchievementRescueSingle200 == 0)
                {
                    NGUITools.SetActive(achivements[i].transform.FindChild("Status").gameObject, false);
                }else if (DataManager.Instance.AchievementRescueSingle200 == 1)
                {
                    NGUITools.SetActive(achivements[i].transform.FindChild("Status").gameObject, true);
                }
            }else if (i == 3)
            {
                achivements[i].transform.FindChild("icon").GetComponent<UISlicedSprite>().spriteName = "kill";

                if (DataManager.Instance.AchievementKillWolfSingle200 == 0)
                {
                    NGUITools.SetActive(achivements[i].transform.FindChild("Status").gameObject, false);
                }else if (DataManager.Instance.AchievementKillWolfSingle200 == 1)
                {
                    NGUITools.SetActive(achivements[i].transform.FindChild("Status").gameObject, true);
                }
            }else if (i == 4)
            {
                achivements[i].transform.FindChild("icon").GetComponent<UISlicedSprite>().spriteName = "kill";

                if (DataManager.Instance.AchievementKillWolfSingle500 == 0)
                {
                    NGUITools.SetActive(achivements[i].transform.FindChild("Status").gameObject, false);
                }else if (DataManager.Instance.AchievementKillWolfSingle500 == 1)
                {
                    NGUITools.SetActive(achivements[i].transform.FindChild("Status").gameObject, true);
                }
            }else if (i == 5)
            {
                achivements[i].transform.FindChild("icon").GetComponent<UISlicedSprite>().spriteName = "kill";

                if (DataManager.Instance.AchievementKillWolfSingle800 == 0)
                {
                    NGUITools.SetActive(achivements[i].transform.FindChild("Status").gameObject, false);
                }else if (DataManager.Instance.AchievementKillWolfSingle800 == 1)
                {
                    NGUITools.SetActive(achivements[i].transform.FindChild("Status").gameObject, true);
                }
            }else if (i == 6)
            {
                achivements[i].transform.FindChild("icon").GetComponent<UISlicedSprite>().spriteName = "resque";

                if (DataManager.Instance.AchievementRescue1000 == 0)
                {
                    NGUITools.SetActive(achivements[i].transform.FindChild("Status").gameObject, false);
                }else if (DataManager.Instance.AchievementRescue1000 == 1)
                {
                    NGUITools.SetActive(achivements[i].transform.FindChild("Status").gameObject, true);
                }
            }
            else if (i == 7)
            {
                achivements[i].transform.FindChild("icon").GetComponent<UISlicedSprite>().spriteName = "resque";

                if (DataManager.Instance.AchievementRescue5000 == 0)
                {
                    NGUITools.SetActive(achivements[i].transform.FindChild("Status").gameObject, false);
                }else if (DataManager.Instance.AchievementRescue5000 == 1)
                {
                    NGUITools.SetActive(achivements[i].transform.FindChild("Status").gameObject, true);
                }
            }
            else if (i == 8)
            {
                achivements[i].transform.FindChild("icon").GetComponent<UISlicedSprite>().spriteName = "kill";

                if (DataManager.Instance.AchievementKillWolf2000 == 0)
                {
                    NGUITools.SetActive(achivements[i].transform.FindChild("Status").gameObject, false);
                }else if (DataManager.Instance.AchievementKillWolf2000 == 1)
                {
                    NGUITools.SetActive(achivements[i].transform.FindChild("Status").gameObject, true);
                }
            }
            else if (i == 9)
            {
                achivements[i].transform.FindChild("icon").GetComponent<UISlicedSprite>().spriteName = "kill";

                if (DataManager.Instance.AchievementKillWolf10000 == 0)
                {
                    NGUITools.SetActive(achivements[i].transform.FindChild("Status").gameObject, false);
                }else if (DataManager.Instance.AchievementKillWolf10000 == 1)
                {
                    NGUITools.SetActive(achivements[i].transform.FindChild("Status").gameObject, true);
                }
            }else if (i == 10)
            {
                achivements[i].transform.FindChild("icon").GetComponent<UISlicedSprite>().spriteName = "fox";

                if (DataManager.Instance.AchievementKillFox100 == 0)
                {
                    NGUITools.SetActive(achivements[i].transform.FindChild("Status").gameObject, false);
                }else if (DataManager.Instance.AchievementKillFox100 == 1)
                {
                    NGUITools.SetActive(achivements[i].transform.FindChild("Status").gameObject, true);
                }
            }
            else if (i == 11)
            {
                if (DataManager.Instance.AchievementDogAttack100 == 0)
                {
                    NGUITools.SetActive(achivements[i].transform.FindChild("Status").gameObject, false);
                }else if (DataManager.Instance.AchievementDogAttack100 == 1)
                {
                    NGUITools.SetActive(achivements[i].transform.FindChild("Status").gameObject, true);
                }
            }
            else if (i == 12)
            {
                if (DataManager.Instance.AchievementClearArea1 == 0)
                {
                    NGUITools.SetActive(achivements[i].transform.FindChild("Status").gameObject, false);
                }else if (DataManager.Instance.AchievementClearArea1 == 1)
                {
                    NGUITools.SetActive(achivements[i].transform.FindChild("Status").gameObject, true);
                }
            }
            else if (i == 13)
            {
                if (DataManager.Instance.AchievementClearArea2 == 0)
                {
                    NGUITools.SetActive(achivements[i].transform.FindChild("Status").gameObject, false);
                }else if (DataManager.Instance.AchievementClearArea2 == 1)
                {
                    NGUITools.SetActive(achivements[i].transform.FindChild("Status").gameObject, true);
                }
            }
            else if (i == 14)
            {
                if (DataManager.Instance.AchievementClearArea3 == 0)
                {
                    NGUITools.SetActive(achivements[i].transform.FindChild("Status").gameObject, false);
                }else if (DataManager.Instance.AchievementClearArea3 == 1)
                {
                    NGUITools.SetActive(achivements[i].transform.FindChild("Status").gameObject, true);
                }
            }
            else if (i == 15)
            {
                if (DataManager.Instance.AchievementBuyAnnie == 0)
                {
                    NGUITools.SetActive(achivements[i].transform.FindChild("Status").gameObject, false);
                }else if (DataManager.Instance.AchievementBuyAnnie == 1)
                {
                    NGUITools.SetActive(achivements[i].transform.FindChild("Status").gameObject, true);
                }
            }
            else if (i == 16)
            {
                if (DataManager.Instance.AchievementFence1 == 0)
                {
                    NGUITools.SetActive(achivements[i].transform.FindChild("Status").gameObject, false);
                }else if (DataManager.Instance.AchievementFence1 == 1)
                {
                    NGUITools.SetActive(achivements[i].transform.FindChild("Status").gameObject, true);
                }
            }
            else if (i == 17)
            {
                if (DataManager.Instance.AchievementFence2 == 0)
                {
                    NGUITools.SetActive(achivements[i].transform.FindChild("Status").gameObject, false);
                }else if (DataManager.Instance.AchievementFence2 == 1)
                {
                    NGUITools.SetActive(achivements[i].transform.FindChild("Status").gameObject, true);
                }
            }
            else if (i == 18)
            {
                if (DataManager.Instance.AchievementFence3 == 0)
                {
                    NGUITools.SetActive(achivements[i].transform.FindChild("Status").gameObject, false);
                }else if (DataManager.Instance.AchievementFence3 == 1)
                {
                    NGUITools.SetActive(achivements[i].transform.FindChild("Status").gameObject, true);
                }
            }
        }
    }

    /// <summary>
    /// Order matters here. ShowCoinInAppPanel hides LackLabel, so the text is set after it and
    /// showLackMoney runs last to show the label and start its timeout.
    /// </summary>
    public void lackMoney()
    {
        Instance.ShowCoinInAppPanel();
        // Fixed lack-of-coins message; it overwrites whatever text the label had.
        m_inappPanel.transform.FindChild("LackLabel").GetComponent<UILabel>().text = "缺少金币, 请获取";

        Instance.showLackMoney();
    }

    /// <summary>
    /// Wool counterpart of lackMoney, with the same call order for the same reason.
    /// </summary>
    public void lackWool()
    {
        Instance.ShowWoolInAppPanel();
        m_inappPanel.transform.FindChild("LackLabel").GetComponent<UILabel>().text = "缺少羊毛, 请获取";

        Instance.showLackMoney();
    }

    /// <summary>
    /// Reverses showAchievementPanel's button disabling and brings back the mini slot panel.
    /// </summary>
    public void CloseAchievement()
    {
        NGUITools.SetActive(m_minislotPanel, true);

        m_Option.isEnabled = true;
        m_Info.isEnabled = true;
        m_BuyCoin.isEnabled = true;
    }
}
