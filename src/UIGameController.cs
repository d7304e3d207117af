/*
 * Drives the in-game NGUI HUD and its purchase, pause, achievement and final-wolf panels from
 * state kept in the GameManager, DataManager, ScoreManager and TimerScript singletons. Each Update
 * frame it refreshes the score, counters, quest text, wave label, skill cooldown covers and
 * next-wave countdown, then runs checkLayout and checkAchievements. The stone and item-slot
 * handlers switch GameManager's current bullet option. When a slot is empty they pause the game
 * and open a purchase panel paid by in-app purchase or by wool, depending on
 * GameManager.moneySystem. Pause and Resume share one state: time scale, GameManager.currState and
 * sound muting, with pauseOn, buyPanelOn and bShowBuyPanel deciding which panel may open. While
 * bRevanging is set, Update stops refreshing the HUD and FixedUpdate runs the final-wolf
 * countdown, which ends in continueGame or continueBuy depending on the wolf's remaining HP.
 */
using UnityEngine;
using System.Collections;
public class UIGameController : MonoBehaviour
{
    /// <summary>
    /// The ordinal of each member is used as an index into both m_bulletSpriteNames and
    /// m_bulletSpriteScale, so the order from empty (0) to spanner (10) must stay parallel to those
    /// two 11-entry arrays; for example pierce = 2 selects "skill_pen" and the scale (58,53,1).
    /// </summary>
    private enum SpriteName
    {
        /// <summary>
        /// The default value of every sprite-name field; it maps to the "null" sprite at scale
        /// (44,44,1).
        /// </summary>
        empty,
        shot = 1,
        pierce,
        bomb,
        dog,
        bullet1,
        bullet2,
        bullet3,
        egg,
        fruit,
        spanner
    }
    /// <summary>
    /// The amount that GetCoinAnimation shows as "+ N". Start resets it to 0, and because it is
    /// public it can be written from outside this class.
    /// </summary>
    public int shiningCoins = 0;
    /// <summary>
    /// The ordinal also indexes DataManager.Instance.m_achIcons in showAchievement and picks the
    /// ACH localization keys (ordinal + 1), so reordering these members changes which icon and text
    /// each achievement gets.
    /// </summary>
    public enum gameAchievements
    {
        achRescueSingle50,
        achRescueSingle100,
        achRescueSingle200,
        achKillWolfSingle200,
        achKillWolfSingle500,
        achKillWolfSingle800,
        achRescue1000,
        achRescue5000,
        achKillWolf2000,
        achKillWolf10000,
        achKillFox100,
        achDogKill100,
        achClearArea1,
        achClearArea2,
        achClearArea3,
        achBuyAnnie,
        achFence1,
        achFence2,
        achFence3,
    }
    public GameObject m_scoreLabel;
    public GameObject m_labelBulletsCount;
    public GameObject m_labelSaveCount;
    public GameObject m_labelWolfCount;
    public GameObject m_labelCoinCount;

    
    public GameObject m_quest1Label;
    public GameObject m_quest2Label;
    public GameObject m_quest1Sprite;
    public GameObject m_quest2Sprite;

    public GameObject m_talk;
    public GameObject m_tutor;
    public GameObject m_circle;
    public GameObject m_stone;
    public GameObject m_slot1;
    public GameObject m_slot2;
    public GameObject m_slot3;
    public GameObject m_slot4;
    public GameObject m_slotFox;
    public GameObject m_exBullets;
    public GameObject m_bulletsButton;
    public GameObject m_stoneCount;
    public GameObject m_slot1BulletCount;
    public GameObject m_slot2BulletCount;
    public GameObject m_slot3BulletCount;
    public GameObject m_slot4BulletCount;
    public GameObject m_clipCount;
    public GameObject m_slotFoxCount;
    public GameObject m_achievement;
    public GameObject m_inGameBuy;
    /// <summary>
    /// Filled each frame with clipCounts divided by clipSize; for example 6 rounds left in an
    /// 8-round clip gives 0.75.
    /// </summary>
    public UISlider m_baseStoneSlider;
    /// <summary>
    /// BackMain indexes this array with DataManager.Instance.Fence, so it needs an element for
    /// every Fence value the game can reach.
    /// </summary>
    public GameObject[] Fences = new GameObject[4];
    public GameObject QuestPanel;
    public GameObject CoinPanel;
    public GameObject CountPanel;
    public GameObject GetCoinPanel;
    public GameObject m_nextWave;
    public GameObject m_currency;
    /// <summary>
    /// Set only by PauseOn when the pause panel is shown, and cleared by Resume, which also hides
    /// that panel.
    /// </summary>
    public bool pauseOn = false;
    /// <summary>
    /// True while a purchase panel is open. PauseOn and BackMain stop early while it is set, and
    /// Resume clears it.
    /// </summary>
    public bool buyPanelOn = false;
    public GameObject finishPrafab;
    private float timer = 2.0f;
    private int counter = 0;
    // 游戏任务语句
    private readonly string[] qStrings = {
        ///////1 -10 
        "killWolfCount", "sheepCatchedCount", "savedSheepCount","pierceKillHidden","killFoxCount", "itemUsedCount","sheepWolfKillCount","waveKilled","dogKilledCount","3SecondsKilledCount",
        //任务 11-20
        "killFastFoxCount", "killFoxCount", "killWolfCount","savedSheepCount","sheepKeptCount", "killFoxCount", "KillHiddenCount", "skillUsedCount", "killBigCount","10SecondsKillBigCount",
        //21 -30       
        "killFlyingCount", "killDayCount","savedSheepCount","multiKillCount","3SecondsKilledCount","bombKillCount", "killWolfCount", "killSheepWolfCount", "killFoxCount","killFastFoxCount",
        //31-40
        "killNightCount","waveKilled","pierceKillHidden","15SecondsKilledCount","RadioFrightenedCount", "killWolfCount", "injuredCount", "killSheepWolfCount", "killBigCount", "skillUsedCount",
        //41-50
        "killWolfCount","waveKilled", "savedSheepCount","killDayCount","multiKillCount", "3SecondsKilledCount", "KillHiddenCount", "savedSheepCount", "killFoxCount", "killFastFoxCount", 

        "killNightCount","killNightSheepWolfCount", "dogKilledCount", "killBigCount", "fullKillCount", "fullKillBigCount" , "killFlyingCount", "waveKilled", "savedSheepCount", "killGoldCount" , 

        
    };

    
    /// <summary>
    /// Cached instance used by the Instance property; filled on first access.
    /// </summary>
    private static UIGameController m_uiGameController;
    /// <summary>
    /// Lazy accessor. It first searches the loaded scene for an existing component; only if none is
    /// found does it create a new GameObject and add the component. A component created that way
    /// starts with every inspector-assigned GameObject field unassigned.
    /// </summary>
    public static UIGameController Instance  
    {  
        get  

        {  
            if (m_uiGameController == null)  
            {  
                m_uiGameController = FindObjectOfType(typeof(UIGameController)) as UIGameController;  
                if (m_uiGameController == null)  
                {  
                    m_uiGameController = new GameObject("UI Game Controller").AddComponent<UIGameController>();  
                }  
            }  

            return m_uiGameController;  
        }  
    }
    // Use this for initialization
    private void Start()
    {
        // Resets per-run UI state at start: revenge mode is off, the achievement banner is hidden
        // with its flag cleared, and the coin count, in-game buy panel and coin panel start hidden
        // or at zero.
        bRevanging = false;
        NGUITools.SetActive(m_achievement, false);
        bShowAchievement = false;

        shiningCoins = 0;
        NGUITools.SetActive(m_inGameBuy, false);
        NGUITools.SetActive(CoinPanel, false);
        // In STAGE mode the counter panel is hidden and the coin, quest and get-coin panels are
        // moved to fixed local positions; other modes keep the positions set in the scene.
        if (GameManager.Instance.currentGameMode == GameManager.gameMode.STAGE)
        {
            NGUITools.SetActive(CountPanel, false);

            CoinPanel.transform.localPosition = new Vector3(24, 126, 0);
            QuestPanel.transform.localPosition = new Vector3(23, 160, 0);
            GetCoinPanel.transform.localPosition = new Vector3(260, 143, 0);
        }

        // The currency display is only switched on here for the Australility money system; nothing
        // in Start turns it off for other systems.
        if (GameManager.moneySystem == (int)MoneySystem.Australility)
        {
            NGUITools.SetActive(m_currency, true);

        }
    }

    // Update is called once per frame
    void Update()
    {
        // Visibility of the counter panel is reapplied every frame from the game mode, so a mode
        // change during the scene shows up on the next frame.
        if (GameManager.Instance.currentGameMode == GameManager.gameMode.STAGE)
        {

            NGUITools.SetActive(CountPanel, false);
        }
        else
        {

            NGUITools.SetActive(CountPanel, true);
        }

        // In tutorial mode the tutor bubble follows GameManager's current step, and the target
        // circle is shown only while the tutorial wolf is alive. In every other mode both are
        // hidden.
        if (GameManager.Instance.currentGameMode == GameManager.gameMode.TUTORIAL)
        {
            showTutor(GameManager.Instance.tutorStep);


            NGUITools.SetActive(m_circle, GameManager.Instance.tutorWolfAlive);
        }
        else
        {
            hideTutor();
            NGUITools.SetActive(m_circle, false);
        }
        if (bRevanging)
        {
            // The beat methods set revangingCount to 5 and it drops by one each Update frame. A
            // hit on frame n therefore restores the idle wolf and both hand sprites on frame n+5,
            // and a new hit before then restarts the count.
            if (revangingCount > 0)
            {
                revangingCount--;
                if (revangingCount <= 0)
                {
                	m_RevangePanel.transform.FindChild("wolf").GetComponent<UISlicedSprite>().spriteName = "BOOS1";
                	m_RevangePanel.transform.FindChild("leftHand").GetComponent<UISlicedSprite>().spriteName = "finger3";
                	m_RevangePanel.transform.FindChild("rightHand").GetComponent<UISlicedSprite>().spriteName = "finger1";
                }
            }
            return;
        }

        
    
        //显示钻石 
        m_currency.transform.FindChild("countLabel").GetComponent<UILabel>().text = DataManager.Instance.myMoney.Value.ToString();

        // 显示分数
        int score = ScoreManager.Instance.GetGameScore();
        // Scores below 1000 use plain ToString because the custom format "#,###" turns 0 into an
        // empty string. From 1000 up the format groups digits, so 12345 becomes "12,345" with the
        // current culture's group separator.
        if (score < 1000)
        {
            m_scoreLabel.GetComponent<UILabel>().text = score.ToString();
        }
        else
        {
            m_scoreLabel.GetComponent<UILabel>().text = string.Format("{0:#,###}", score);
        }
        
        // These counters read the current run's values in GameManager, except the coin label,
        // which reads DataManager.gainedMoney.
        m_labelSaveCount.GetComponent<UILabel>().text = GameManager.Instance.p_saveSheep.Value.ToString();
        m_labelWolfCount.GetComponent<UILabel>().text = GameManager.Instance.p_hitWolfNum.Value.ToString();
        m_labelCoinCount.GetComponent<UILabel>().text = DataManager.Instance.gainedMoney.ToString();
        m_labelBulletsCount.GetComponent<UILabel>().text = GameManager.Instance.extraBulletsCounts.ToString();
        // The extra-bullets button appears only at 30 or more extra bullets. counter rises once
        // per frame, and on the frame it passes 10 (the 11th) the sprite swaps between bBtn1 and
        // bBtn2 with a matching scale and counter resets, which makes the button blink. Below 30
        // the button is hidden and counter keeps its value.
        if (GameManager.Instance.extraBulletsCounts >= 30)
        {
            NGUITools.SetActive(m_exBullets, true);
            counter++;
            if (counter > 10)
            {
                if (m_bulletsButton.GetComponent<UISprite>().spriteName == "bBtn1")
                {
                    m_bulletsButton.GetComponent<UISprite>().spriteName = "bBtn2";
                    m_bulletsButton.transform.localScale = new Vector3(287, 123, 1);
                }
                else
                {
                    m_bulletsButton.GetComponent<UISprite>().spriteName = "bBtn1";
                    m_bulletsButton.transform.localScale = new Vector3(246, 85, 1);
                }

                counter = 0;
            }
        }
        else
        {
            NGUITools.SetActive(m_exBullets, false);

        } 
#region 任务
        // Quest text is shown only in STAGE mode; every other mode hides both quest labels and
        // both quest sprites.
        if(GameManager.Instance.currentGameMode == GameManager.gameMode.STAGE){
	        NGUITools.SetActive(m_quest1Label, true);
	        string quest1Text = getQuestStateText(0);
	        // NGUI color markup: [ff0000] wraps a failed quest in red, [00ff00] a finished quest
	        // in green, and [-] ends the color. Quests still in progress keep the label's own
	        // color.
	        if (GameManager.Instance.currentQuestOneStatus == GameManager.gameQuestStatus.FAILED)
	        {
	            quest1Text = "[ff0000]" + quest1Text + "[-]";
	        }
	        else if (GameManager.Instance.currentQuestOneStatus == GameManager.gameQuestStatus.FINISHED)
	        {
	            quest1Text = "[00ff00]" + quest1Text + "[-]";
	        }
	        
	        m_quest1Label.GetComponent<UILabel>().text = quest1Text;
	        

	        // The second quest label is shown only when the current stage has exactly two quests.
	        if (GameManager.Instance.questCountOfStage(GameManager.Instance.currentStage) == 2)
	        {
	            NGUITools.SetActive(m_quest2Label,true);
	            string quest2Text = getQuestStateText(1);
	            if (GameManager.Instance.currentQuestTwoStatus == GameManager.gameQuestStatus.FAILED)
	            {
	                quest2Text = "[ff0000]" + quest2Text + "[-]";
	            }
	            else if (GameManager.Instance.currentQuestTwoStatus == GameManager.gameQuestStatus.FINISHED)
	            {
	                quest2Text = "[00ff00]" + quest2Text + "[-]";
	            }
	            
	            m_quest2Label.GetComponent<UILabel>().text = quest2Text;
	            
	        }
	        else
	        {
	            NGUITools.SetActive(m_quest2Label,false);
	        }

	        if (GameManager.Instance.questCountOfStage(GameManager.Instance.currentStage) == 1 &&
	            GameManager.Instance.getCountOfQuest(GameManager.Instance.arrayQuest[GameManager.Instance.currentStage-1,0])
	            >= GameManager.Instance.arrayQuest[GameManager.Instance.currentStage-1,1])
	        {
	        }

	        if (GameManager.Instance.questCountOfStage(GameManager.Instance.currentStage) == 2 &&
	            GameManager.Instance.getCountOfQuest(GameManager.Instance.arrayQuest[GameManager.Instance.currentStage-1,2])
	            >= GameManager.Instance.arrayQuest[GameManager.Instance.currentStage-1,3] && 
	            GameManager.Instance.getCountOfQuest(GameManager.Instance.arrayQuest[GameManager.Instance.currentStage-1,0])
	            >= GameManager.Instance.arrayQuest[GameManager.Instance.currentStage-1,1])
	        {
	        }
		}else{
			NGUITools.SetActive(m_quest1Label, false);
			NGUITools.SetActive(m_quest1Sprite, false);
			NGUITools.SetActive(m_quest2Label,false);
			NGUITools.SetActive(m_quest2Sprite,false);
		}
#endregion

#region 血量 剑  弹药
        // 显示血量
        
        m_baseStoneSlider.sliderValue = (float)GameManager.Instance.clipCounts / DataManager.Instance.clipSize;

        // clipLevel is read here from DataManager; the stone count and clip count below come from
        // GameManager's bulletCounts entry for NULL and clipCounts.
        int clipLevel = DataManager.Instance.clipLevel;
        // 显示 剑 的main button
        
        m_stoneCount.GetComponent<UILabel>().text = GameManager.Instance.bulletCounts[(int)GameManager.bulletOption.NULL].ToString();
        
        // 显示弹药
        m_clipCount.GetComponent<UILabel>().text = GameManager.Instance.clipCounts.ToString();
        
#endregion

        // 显示波数 
#region 波数，文字背景修改 
        if (GameManager.Instance.currentGameMode == GameManager.gameMode.TUTORIAL)
        {
            // The wave label is chosen by priority: tutorial first, then the bonus wave, then the
            // special wave, and only then a numbered wave. STAGE mode shows current/max, for
            // example wave 3 of 10 ends in "3/10", while other modes show only the current wave
            // number.
            m_waveLabel.GetComponent<UILabel>().text = "教学";
        }
        else if (GameManager.Instance.bInBonus)
            m_waveLabel.GetComponent<UILabel>().text = "奖励";
        else if (GameManager.Instance.bInSpecialWave)
        {
            m_waveLabel.GetComponent<UILabel>().text = "金狼";
        }
        else
        {
            if (GameManager.Instance.currentGameMode == GameManager.gameMode.STAGE)
                m_waveLabel.GetComponent<UILabel>().text = "波数 " + GameManager.Instance.currLevel.ToString() + "/" + GameManager.Instance.maxWaves();
            else
            {
                m_waveLabel.GetComponent<UILabel>().text = "第" + GameManager.Instance.currLevel.ToString() + "波";
            }
        }

#endregion
#region 右边子弹种类
        // 显示右边各子弹 icon
        switch (GameManager.Instance.currBulletOption)
        {
            // Maps the active bullet option to its icon enum. NULL, the stone, reuses the stone
            // sprite chosen from itemSlot1 in SetActivity.
            case GameManager.bulletOption.SHOT: m_bulletSpriteName = SpriteName.shot; break;
            case GameManager.bulletOption.PIERCE: m_bulletSpriteName = SpriteName.pierce; break;
            case GameManager.bulletOption.BOMB: m_bulletSpriteName = SpriteName.bomb; break;
            case GameManager.bulletOption.DOG: m_bulletSpriteName = SpriteName.dog; break;
            case GameManager.bulletOption.NULL: m_bulletSpriteName = m_stoneSpriteName; break;
        }
        // The on-screen slot numbers are shifted by one from GameManager's item slots: m_slot1
        // shows itemSlot2, and so on up to m_slot4 showing itemSlot5, because itemSlot1 holds the
        // stone grade. An empty (NULL) slot gets an empty label instead of a count.
        if (GameManager.Instance.itemSlot2 != GameManager.bulletOption.NULL)
        {
            m_slot1BulletCount.GetComponent<UILabel>().text = GameManager.Instance.bulletCounts[(int)GameManager.Instance.itemSlot2].ToString();
        }
        else
        {
            m_slot1BulletCount.GetComponent<UILabel>().text = string.Empty;
        }
        if (GameManager.Instance.itemSlot3 != GameManager.bulletOption.NULL)
        {
            m_slot2BulletCount.GetComponent<UILabel>().text = GameManager.Instance.bulletCounts[(int)GameManager.Instance.itemSlot3].ToString();
        }
        else
        {
            m_slot2BulletCount.GetComponent<UILabel>().text = string.Empty;
        }
        if (GameManager.Instance.itemSlot4 != GameManager.bulletOption.NULL)
        {
            m_slot3BulletCount.GetComponent<UILabel>().text = GameManager.Instance.bulletCounts[(int)GameManager.Instance.itemSlot4].ToString();
        }
        else
        {
            m_slot3BulletCount.GetComponent<UILabel>().text = string.Empty;
        }
        if (GameManager.Instance.itemSlot5 != GameManager.bulletOption.NULL)
        {
            m_slot4BulletCount.GetComponent<UILabel>().text = GameManager.Instance.bulletCounts[(int)GameManager.Instance.itemSlot5].ToString();
        }
        else
        {
            m_slot4BulletCount.GetComponent<UILabel>().text = string.Empty;
        }
#endregion

        // FOX
        m_slotFoxCount.GetComponent<UILabel>().text = DataManager.Instance.foxCount.ToString();

        checkLayout();
        checkAchievements();

        // 显示下一波倒计时
        if (GameManager.Instance.currState == GameManager.gameState.GAME && 
            GameManager.Instance.currentGameMode == GameManager.gameMode.ENDLESS)
        {
            // In endless mode during play, 6 or 7 seconds before the next wave shows a fixed
            // announcement text, 1 to 5 seconds shows the digit itself (for example 4 shows "4"),
            // and anything else hides the panel.
            int secs = TimerScript.Instance.secondsToNextWave();
            if (secs >= 1 && secs <= 7)
            {
                NGUITools.SetActive(m_nextWave, true);
                if (secs > 5)
                    m_nextWave.transform.FindChild("NextWaveLabel").GetComponent<UILabel>().text = "新的一波即将开始";
                else
                    m_nextWave.transform.FindChild("NextWaveLabel").GetComponent<UILabel>().text = string.Empty + secs;
            }
            else
            {
                NGUITools.SetActive(m_nextWave, false);
            }
        }
        // The banner lifetime is counted in Update frames, not seconds. showAchievement sets 60,
        // so the banner stays for 60 rendered frames and then hides, which lets checkAchievements
        // pick the next one.
        if (bShowAchievement)
        {
            achievementStayCount--;
            if (achievementStayCount <= 0)
            {
                bShowAchievement = false;
                NGUITools.SetActive(m_achievement, false);
            }
        }
    }

    /// <summary>
    /// The final-wolf countdown runs in fixed steps. countdownNumber starts at 500 and the label
    /// shows (int)(count * 0.02), so 500 shows 10, 75 shows 1 and 49 shows 0. Once the count drops
    /// below zero, the result is decided once and bRevanging is cleared.
    /// </summary>
    void FixedUpdate()
    {
        if (bRevanging)
        {
            if (countdownNumber >= 0)
            {
                countdownNumber--;
                m_RevangePanel.transform.FindChild("countdownLabel").GetComponent<UILabel>().text = string.Empty + (int)(countdownNumber * 0.02);
            }
            else
            {
                // The wolf counts as beaten at 10 HP or less, which leads to continueGame;
                // otherwise continueBuy is called. Either way the revenge panel is hidden first.
                if (wolfHP <= 10)
                {
                    NGUITools.SetActive(m_RevangePanel, false);
                    GameManager.Instance.continueGame();
                    bRevanging = false;
                }
                else
                {
                    NGUITools.SetActive(m_RevangePanel, false);

                    GameManager.Instance.continueBuy();
                    bRevanging = false;
                }
            }
        }
    }


    /// <summary>
    /// Recomputed every frame. The stone and fox buttons are hidden when their skill status is
    /// FORBIDDEN, and each of the four skill slots follows the same three-way rule below.
    /// </summary>
    public void checkLayout()
    {

        // 判断按钮 是否显示
        if (GameManager.Instance.normalWeaponStatus == GameManager.gameSkillStatus.FORBIDDEN)
            NGUITools.SetActive(m_stone, false);
        else
            NGUITools.SetActive(m_stone, true);

        if (GameManager.Instance.foxSkillStatus == GameManager.gameSkillStatus.FORBIDDEN)
            NGUITools.SetActive(m_slotFox, false);
        else
            NGUITools.SetActive(m_slotFox, true);
        
        // 暂时
        NGUITools.SetActive(m_slotFox, false);

        // Slot rule: FORBIDDEN hides the slot, OPEN shows it, and any other status shows it only
        // when DataManager reports a non-zero unlock level for that skill index (0 multi, 1
        // pierce, 2 dog, 3 bomb). The same index selects the TimerScript cooldown arrays.
        if (GameManager.Instance.multiSkillStatus == GameManager.gameSkillStatus.FORBIDDEN)
        {
            NGUITools.SetActive(m_slot1, false);
        }
        else
        {
            if (GameManager.Instance.multiSkillStatus == GameManager.gameSkillStatus.OPEN)
            {
                NGUITools.SetActive(m_slot1, true);
                // The cover fill is the elapsed fraction of the cooldown, (max - remaining) / max;
                // for example a 20-second cooldown with 5 seconds left fills 15/20 = 0.75.
                float elapsed = (float)TimerScript.Instance.countDownSecondsMax[0] - TimerScript.Instance.countDownSeconds[0];
                m_slot1.transform.FindChild("Cover").GetComponent<UIFilledSprite>().fillAmount = elapsed / TimerScript.Instance.countDownSecondsMax[0];
            }
            else
            {
                // 根据解锁状态 
                int skillLevel = DataManager.Instance.GetUnlockSkills(0);
                // An unlock level of 0 means the skill has not been unlocked, so the slot stays
                // hidden.
                if (skillLevel == 0)
                {
                    NGUITools.SetActive(m_slot1, false);
                }
                else
                {
                    NGUITools.SetActive(m_slot1, true);
                    // skill 剩余时间
                    float elapsed = (float)TimerScript.Instance.countDownSecondsMax[0] - TimerScript.Instance.countDownSeconds[0];
                    m_slot1.transform.FindChild("Cover").GetComponent<UIFilledSprite>().fillAmount = elapsed / TimerScript.Instance.countDownSecondsMax[0];
                }

            }
        }
        // 第二个 
        if (GameManager.Instance.pierceSkillStatus == GameManager.gameSkillStatus.FORBIDDEN)
        {
            NGUITools.SetActive(m_slot2, false);
        }
        else
        {
            if (GameManager.Instance.pierceSkillStatus == GameManager.gameSkillStatus.OPEN)
            {
                NGUITools.SetActive(m_slot2, true);

                // skill 剩余时间
                float elapsed = (float)TimerScript.Instance.countDownSecondsMax[1] - TimerScript.Instance.countDownSeconds[1];
                m_slot2.transform.FindChild("Cover").GetComponent<UIFilledSprite>().fillAmount = elapsed / TimerScript.Instance.countDownSecondsMax[1];
            }
                
            else
            {
                int skillLevel = DataManager.Instance.GetUnlockSkills(1);
                if (skillLevel == 0)
                {
                    NGUITools.SetActive(m_slot2, false);
                }
                else
                {
                    NGUITools.SetActive(m_slot2, true);
                    float elapsed = (float)TimerScript.Instance.countDownSecondsMax[1] - TimerScript.Instance.countDownSeconds[1];
                    m_slot2.transform.FindChild("Cover").GetComponent<UIFilledSprite>().fillAmount = elapsed / TimerScript.Instance.countDownSecondsMax[1];
                }

            }
        }
        // 第三个 
        if (GameManager.Instance.dogSkillStatus == GameManager.gameSkillStatus.FORBIDDEN)
        {
            NGUITools.SetActive(m_slot3, false);
        }
        else
        {
            if (GameManager.Instance.dogSkillStatus == GameManager.gameSkillStatus.OPEN)
            {
                NGUITools.SetActive(m_slot3, true);
                // skill 剩余时间
                float elapsed = (float)TimerScript.Instance.countDownSecondsMax[2] - TimerScript.Instance.countDownSeconds[2];
                m_slot3.transform.FindChild("Cover").GetComponent<UIFilledSprite>().fillAmount = elapsed / TimerScript.Instance.countDownSecondsMax[2];
            }
            else
            {
                int skillLevel = DataManager.Instance.GetUnlockSkills(2);
                if (skillLevel == 0)
                {
                    NGUITools.SetActive(m_slot3, false);
                }
                else
                {
                    NGUITools.SetActive(m_slot3, true);
                    float elapsed = (float)TimerScript.Instance.countDownSecondsMax[2] - TimerScript.Instance.countDownSeconds[2];
                    m_slot3.transform.FindChild("Cover").GetComponent<UIFilledSprite>().fillAmount = elapsed / TimerScript.Instance.countDownSecondsMax[2];
                }

            }
        }
        // 第四个 
        if (GameManager.Instance.bombSkillStatus == GameManager.gameSkillStatus.FORBIDDEN)
        {
            NGUITools.SetActive(m_slot4, false);
        }
        else
        {
            if (GameManager.Instance.bombSkillStatus == GameManager.gameSkillStatus.OPEN)
            {
                NGUITools.SetActive(m_slot4, true);
                float elapsed = (float)TimerScript.Instance.countDownSecondsMax[3] - TimerScript.Instance.countDownSeconds[3];
                m_slot4.transform.FindChild("Cover").GetComponent<UIFilledSprite>().fillAmount = elapsed / TimerScript.Instance.countDownSecondsMax[3];
            }
            else
            {
                int skillLevel = DataManager.Instance.GetUnlockSkills(3);
                if (skillLevel == 0)
                {
                    NGUITools.SetActive(m_slot4, false);
                }
                else
                {
                    NGUITools.SetActive(m_slot4, true);
                    float elapsed = (float)TimerScript.Instance.countDownSecondsMax[3] - TimerScript.Instance.countDownSeconds[3];
                    m_slot4.transform.FindChild("Cover").GetComponent<UIFilledSprite>().fillAmount = elapsed / TimerScript.Instance.countDownSecondsMax[3];
                }

            }
        }
    }
    /// <summary>
    /// Builds the progress text for quest 0 or 1 of the current stage. Any other index returns an
    /// empty string.
    /// </summary>
    public string getQuestStateText(int index)
    {
        if (index < 0 || index > 1)
        {
            return string.Empty;
        }

        // Row currentStage-1 of arrayQuest holds the quest type in column 2*index and its target
        // in column 2*index+1; the second quest of stage 3, for example, reads columns 2 and 3 of
        // row 2. currentStage must therefore be 1 or more.
        int target1Count = GameManager.Instance.getCountOfQuest(GameManager.Instance.arrayQuest[GameManager.Instance.currentStage-1,2*index]);
        int target1Value = GameManager.Instance.arrayQuest[GameManager.Instance.currentStage-1,2*index+1];
        // qStrings holds two localization keys per stage in order, so the key index is
        // 2*(stage-1)+index. Stage 3, quest 1 gives index 5, "killFoxCount". The array has 60
        // entries, which covers stages 1 to 30.
        string str = qStrings[2*(GameManager.Instance.currentStage-1)+index];
        string temp;
        // For these two keys only the running count is shown while it is at or below the target;
        // once it passes the target the text changes to ">0".
        if (str == "sheepCatchedCount" || str == "skillUsedCount")
        {
            if (target1Count <= target1Value)
            {
            	
                temp = Localization.instance.Get(str) + " " + target1Count;
            }
            else
            {
                temp = Localization.instance.Get(str) + "  " + ">0";
            }

        }
        else
        {
            // Every other key shows count/target, and the count is capped at the target once
            // exceeded; for example 12 kills against a target of 10 shows "10/10".
            if (target1Count <= target1Value)
            {

                temp = Localization.instance.Get(str) + " " + target1Count + "/" + target1Value;
            }
            else
            {
                temp = Localization.instance.Get(str) + " " + target1Value + "/" + target1Value;
            }
            
            
        }
        return temp;
    }

    /// <summary>
    /// Awards at most one achievement per call, because the conditions form an else-if chain and
    /// the method returns while a banner is showing. Earlier entries take priority: if rescueTotal
    /// jumps to 5200, Rescue1000 is awarded now and Rescue5000 only after that banner has cleared.
    /// Each award sets its DataManager flag to 1 so it is never repeated.
    /// </summary>
    public void checkAchievements()
    {
        if (bShowAchievement)
            return;
        if (DataManager.Instance.AchievementRescue1000==0 && DataManager.Instance.rescueTotal>=1000)
        {
            gameAchievements achievement = gameAchievements.achRescue1000;
            showAchievement(achievement);
            getAchGain(achievement);
            DataManager.Instance.AchievementRescue1000 = 1;
        }
        else if (DataManager.Instance.AchievementRescue5000 == 0 && DataManager.Instance.rescueTotal >= 5000)
        {
            gameAchievements achievement = gameAchievements.achRescue5000;
            showAchievement(achievement);
            getAchGain(achievement);
            DataManager.Instance.AchievementRescue5000 = 1;
        }
        else if (DataManager.Instance.AchievementKillWolf2000 == 0 && DataManager.Instance.killWolfTotal >= 2000)
        {
            gameAchievements achievement = gameAchievements.achKillWolf2000;
            showAchievement(achievement);
            getAchGain(achievement);
            DataManager.Instance.AchievementKillWolf2000 = 1;
        }
        else if (DataManager.Instance.AchievementKillWolf10000 == 0 && DataManager.Instance.killWolfTotal >= 10000)
        {
            gameAchievements achievement = gameAchievements.achKillWolf10000;
            showAchievement(achievement);
            getAchGain(achievement);
            DataManager.Instance.AchievementKillWolf10000 = 1;
        }
        else if (DataManager.Instance.AchievementKillWolfSingle200 == 0 && GameManager.Instance.p_hitWolfNum.Value >= 200)
        {
            gameAchievements achievement = gameAchievements.achKillWolfSingle200;
            showAchievement(achievement);
            getAchGain(achievement);
            DataManager.Instance.AchievementKillWolfSingle200 = 1;
        }
        else if (DataManager.Instance.AchievementKillWolfSingle500 == 0 && GameManager.Instance.p_hitWolfNum.Value >= 500)
        {
            gameAchievements achievement = gameAchievements.achKillWolfSingle500;
            showAchievement(achievement);
            getAchGain(achievement);
            DataManager.Instance.AchievementKillWolfSingle500 = 1;
        }
        else if (DataManager.Instance.AchievementKillWolfSingle800 == 0 && GameManager.Instance.p_hitWolfNum.Value >= 800)
        {
            gameAchievements achievement = gameAchievements.achKillWolfSingle800;
            showAchievement(achievement);
            getAchGain(achievement);
            DataManager.Instance.AchievementKillWolfSingle800 = 1;
        }
        else if (DataManager.Instance.AchievementRescueSingle50 == 0 && GameManager.Instance.p_saveSheep.Value >= 50)
        {
            gameAchievements achievement = gameAchievements.achRescueSingle50;
            showAchievement(achievement);
            getAchGain(achievement);
            DataManager.Instance.AchievementRescueSingle50 = 1;
        }
        else if (DataManager.Instance.AchievementRescueSingle100 == 0 && GameManager.Instance.p_saveSheep.Value >= 100)
        {
            gameAchievements achievement = gameAchievements.achRescueSingle100;
            showAchievement(achievement);
            getAchGain(achievement);
            DataManager.Instance.AchievementRescueSingle100 = 1;
        }
        else if (DataManager.Instance.AchievementRescueSingle200 == 0 && GameManager.Instance.p_saveSheep.Value >= 200)
        {
            gameAchievements achievement = gameAchievements.achRescueSingle200;
            showAchievement(achievement);
            getAchGain(achievement);
            DataManager.Instance.AchievementRescueSingle200 = 1;
        }
        else if (DataManager.Instance.AchievementKillFox100 == 0 && DataManager.Instance.killFoxTotal >= 100)
        {
            gameAchievements achievement = gameAchievements.achKillFox100;
            showAchievement(achievement);
            getAchGain(achievement);
            DataManager.Instance.AchievementKillFox100 = 1;
        }
        else if (DataManager.Instance.AchievementDogAttack100 == 0 && DataManager.Instance.dogSpecialTotal >= 100)
        {
            gameAchievements achievement = gameAchievements.achDogKill100;
            showAchievement(achievement);
            getAchGain(achievement);
            DataManager.Instance.AchievementDogAttack100 = 1;
        }
        else if (DataManager.Instance.AchievementClearArea1 == 0 && DataManager.Instance.GetUnlockStagesState(9)>-1)
        {
            gameAchievements achievement = gameAchievements.achClearArea1;
            showAchievement(achievement);
            getAchGain(achievement);
            DataManager.Instance.AchievementClearArea1 = 1;
        }
        else if (DataManager.Instance.AchievementClearArea2 == 0 && DataManager.Instance.GetUnlockStagesState(19) > -1)
        {
            gameAchievements achievement = gameAchievements.achClearArea2;
            showAchievement(achievement);
            getAchGain(achievement);
            DataManager.Instance.AchievementClearArea2 = 1;
        }
        else if (DataManager.Instance.AchievementClearArea3 == 0 && DataManager.Instance.GetUnlockStagesState(29) > -1)
        {
            gameAchievements achievement = gameAchievements.achClearArea3;
            showAchievement(achievement);
            getAchGain(achievement);
            DataManager.Instance.AchievementClearArea3 = 1;
        }
        else if (DataManager.Instance.AchievementBuyAnnie == 0 && DataManager.Instance.m_isAnnieGained.Value == 1)
        {
            gameAchievements achievement = gameAchievements.achBuyAnnie;
            showAchievement(achievement);
            getAchGain(achievement);
            DataManager.Instance.AchievementBuyAnnie = 1;
        }
        else if (DataManager.Instance.AchievementFence1 == 0 && DataManager.Instance.Fence == 1)
        {
            gameAchievements achievement = gameAchievements.achFence1;
            showAchievement(achievement);
            getAchGain(achievement);
            DataManager.Instance.AchievementFence1 = 1;
        }
        else if (DataManager.Instance.AchievementFence2 == 0 && DataManager.Instance.Fence == 2)
        {
            gameAchievements achievement = gameAchievements.achFence2;
            showAchievement(achievement);
            getAchGain(achievement);
            DataManager.Instance.AchievementFence2 = 1;
        }
        else if (DataManager.Instance.AchievementFence3 == 0 && DataManager.Instance.Fence == 3)
        {
            gameAchievements achievement = gameAchievements.achFence3;
            showAchievement(achievement);
            getAchGain(achievement);
            DataManager.Instance.AchievementFence3 = 1;
        }
    }

    /// <summary>
    /// Shows the banner for one achievement and starts its 60-frame lifetime; a second call while
    /// one is showing is ignored. Title and description keys are "ACH" plus ordinal+1, so
    /// achRescue1000 (ordinal 6) uses ACH7T and ACH7D.
    /// </summary>
    public void showAchievement(gameAchievements ach)
    {
        if (bShowAchievement)
            return;
        bShowAchievement = true;
        achievementStayCount = 60;
        // The icon comes from m_achIcons by ordinal; only achRescueSingle50 then replaces it with
        // the "resque" sprite.
        m_achievement.transform.FindChild("icon").GetComponent<UISlicedSprite>().spriteName =DataManager.Instance.m_achIcons[(int)ach];
        if (ach == gameAchievements.achRescueSingle50)
        {
            m_achievement.transform.FindChild("LabelTitle").GetComponent<UILabel>().text = Localization.instance.Get("ACH1T");
            m_achievement.transform.FindChild("LabelDescription").GetComponent<UILabel>().text = Localization.instance.Get("ACH1D");
            m_achievement.transform.FindChild("icon").GetComponent<UISlicedSprite>().spriteName = "resque";
        }
        else if (ach == gameAchievements.achRescueSingle100)
        {
            m_achievement.transform.FindChild("LabelTitle").GetComponent<UILabel>().text = Localization.instance.Get("ACH2T");
            m_achievement.transform.FindChild("LabelDescription").GetComponent<UILabel>().text = Localization.instance.Get("ACH2D");
        }
        else if (ach == gameAchievements.achRescueSingle200)
        {
            m_achievement.transform.FindChild("LabelTitle").GetComponent<UILabel>().text = Localization.instance.Get("ACH3T");
            m_achievement.transform.FindChild("LabelDescription").GetComponent<UILabel>().text = Localization.instance.Get("ACH3D");
        }
        else if (ach == gameAchievements.achKillWolfSingle200)
        {
            m_achievement.transform.FindChild("LabelTitle").GetComponent<UILabel>().text = Localization.instance.Get("ACH4T");
            m_achievement.transform.FindChild("LabelDescription").GetComponent<UILabel>().text = Localization.instance.Get("ACH4D");
        }
        else if (ach == gameAchievements.achKillWolfSingle500)
        {
            m_achievement.transform.FindChild("LabelTitle").GetComponent<UILabel>().text = Localization.instance.Get("ACH5T");
            m_achievement.transform.FindChild("LabelDescription").GetComponent<UILabel>().text = Localization.instance.Get("ACH5D");
        }
        else if (ach == gameAchievements.achKillWolfSingle800)
        {
            m_achievement.transform.FindChild("LabelTitle").GetComponent<UILabel>().text = Localization.instance.Get("ACH6T");
            m_achievement.transform.FindChild("LabelDescription").GetComponent<UILabel>().text = Localization.instance.Get("ACH6D");
        }
        else if (ach == gameAchievements.achRescue1000)
        {
            m_achievement.transform.FindChild("LabelTitle").GetComponent<UILabel>().text = Localization.instance.Get("ACH7T");
            m_achievement.transform.FindChild("LabelDescription").GetComponent<UILabel>().text = Localization.instance.Get("ACH7D");
        }
        else if (ach == gameAchievements.achRescue5000)
        {
            m_achievement.transform.FindChild("LabelTitle").GetComponent<UILabel>().text = Localization.instance.Get("ACH8T");
            m_achievement.transform.FindChild("LabelDescription").GetComponent<UILabel>().text = Localization.instance.Get("ACH8D");
        }
        else if (ach == gameAchievements.achKillWolf2000)
        {
            m_achievement.transform.FindChild("LabelTitle").GetComponent<UILabel>().text = Localization.instance.Get("ACH9T");
            m_achievement.transform.FindChild("LabelDescription").GetComponent<UILabel>().text = Localization.instance.Get("ACH9D");
        }
        else if (ach == gameAchievements.achKillWolf10000)
        {
            m_achievement.transform.FindChild("LabelTitle").GetComponent<UILabel>().text = Localization.instance.Get("ACH10T");
            m_achievement.transform.FindChild("LabelDescription").GetComponent<UILabel>().text = Localization.instance.Get("ACH10D");
        }
        else if (ach == gameAchievements.achKillFox100)
        {
            m_achievement.transform.FindChild("LabelTitle").GetComponent<UILabel>().text = Localization.instance.Get("ACH11T");
            m_achievement.transform.FindChild("LabelDescription").GetComponent<UILabel>().text = Localization.instance.Get("ACH11D");
        }
        else if (ach == gameAchievements.achDogKill100)
        {
            m_achievement.transform.FindChild("LabelTitle").GetComponent<UILabel>().text = Localization.instance.Get("ACH12T");
            m_achievement.transform.FindChild("LabelDescription").GetComponent<UILabel>().text = Localization.instance.Get("ACH12D");
        }
        else if (ach == gameAchievements.achClearArea1)
        {
            m_achievement.transform.FindChild("LabelTitle").GetComponent<UILabel>().text = Localization.instance.Get("ACH13T");
            m_achievement.transform.FindChild("LabelDescription").GetComponent<UILabel>().text = Localization.instance.Get("ACH13D");
        }
        else if (ach == gameAchievements.achClearArea2)
        {
            m_achievement.transform.FindChild("LabelTitle").GetComponent<UILabel>().text = Localization.instance.Get("ACH14T");
            m_achievement.transform.FindChild("LabelDescription").GetComponent<UILabel>().text = Localization.instance.Get("ACH14D");
        }
        else if (ach == gameAchievements.achClearArea3)
        {
            m_achievement.transform.FindChild("LabelTitle").GetComponent<UILabel>().text = Localization.instance.Get("ACH15T");
            m_achievement.transform.FindChild("LabelDescription").GetComponent<UILabel>().text = Localization.instance.Get("ACH15D");
        }
        else if (ach == gameAchievements.achBuyAnnie)
        {
            m_achievement.transform.FindChild("LabelTitle").GetComponent<UILabel>().text = Localization.instance.Get("ACH16T");
            m_achievement.transform.FindChild("LabelDescription").GetComponent<UILabel>().text = Localization.instance.Get("ACH16D");
        }
        else if (ach == gameAchievements.achFence1)
        {
            m_achievement.transform.FindChild("LabelTitle").GetComponent<UILabel>().text = Localization.instance.Get("ACH17T");
            m_achievement.transform.FindChild("LabelDescription").GetComponent<UILabel>().text = Localization.instance.Get("ACH17D");
        }
        else if (ach == gameAchievements.achFence2)
        {
            m_achievement.transform.FindChild("LabelTitle").GetComponent<UILabel>().text = Localization.instance.Get("ACH18T");
            m_achievement.transform.FindChild("LabelDescription").GetComponent<UILabel>().text = Localization.instance.Get("ACH18D");
        }
        else if (ach == gameAchievements.achFence3)
        {
            m_achievement.transform.FindChild("LabelTitle").GetComponent<UILabel>().text = Localization.instance.Get("ACH19T");
            m_achievement.transform.FindChild("LabelDescription").GetComponent<UILabel>().text = Localization.instance.Get("ACH19D");
        }

        NGUITools.SetActive(m_achievement, true);
    }

    /// <summary>
    /// Adds the reward to myMoney. Single-run rescue and wolf tiers pay 500, 1000 and 2500;
    /// lifetime tiers pay 1000 and 2500; areas pay 1000, 1500 and 2000; fences pay 500, 1000 and
    /// 2500. The achDogKill100 branch leaves the balance unchanged.
    /// </summary>
    public void getAchGain(gameAchievements ach)
    {
        if (ach == gameAchievements.achRescueSingle50)
        {
            DataManager.Instance.myMoney.Value += 500;
        }
        else if (ach == gameAchievements.achRescueSingle100)
        {
            DataManager.Instance.myMoney.Value += 1000;
        }
        else if (ach == gameAchievements.achRescueSingle200)
        {
            DataManager.Instance.myMoney.Value += 2500;
        }
        else if (ach == gameAchievements.achKillWolfSingle200)
        {
            DataManager.Instance.myMoney.Value += 500;
        }
        else if (ach == gameAchievements.achKillWolfSingle500)
        {
            DataManager.Instance.myMoney.Value += 1000;
        }
        else if (ach == gameAchievements.achKillWolfSingle800)
        {
            DataManager.Instance.myMoney.Value += 2500;
        }
        else if (ach == gameAchievements.achRescue1000)
        {
            DataManager.Instance.myMoney.Value += 1000;
        }
        else if (ach == gameAchievements.achRescue5000)
        {
            DataManager.Instance.myMoney.Value += 2500;
        }
        else if (ach == gameAchievements.achKillWolf2000)
        {
            DataManager.Instance.myMoney.Value += 1000;
        }
        else if (ach == gameAchievements.achKillWolf10000)
        {
            DataManager.Instance.myMoney.Value += 2500;
        }
        else if (ach == gameAchievements.achKillFox100)
        {
            DataManager.Instance.myMoney.Value += 1000;
        }
        else if (ach == gameAchievements.achDogKill100)
        {
        }
        else if (ach == gameAchievements.achClearArea1)
        {
            DataManager.Instance.myMoney.Value += 1000;
        }
        else if (ach == gameAchievements.achClearArea2)
        {
            DataManager.Instance.myMoney.Value += 1500;
        }
        else if (ach == gameAchievements.achClearArea3)
        {
            DataManager.Instance.myMoney.Value += 2000;
        }
        else if (ach == gameAchievements.achBuyAnnie)
        {
            DataManager.Instance.myMoney.Value += 2000;
        }
        else if (ach == gameAchievements.achFence1)
        {
            DataManager.Instance.myMoney.Value += 500;
        }
        else if (ach == gameAchievements.achFence2)
        {
            DataManager.Instance.myMoney.Value += 1000;
        }
        else if (ach == gameAchievements.achFence3)
        {
            DataManager.Instance.myMoney.Value += 2500;
        }
    }

    /// <summary>
    /// Unity calls this when the application loses or regains focus. Losing focus goes through
    /// Pause; on return, the saved preState is restored with normal time and sound only if preState
    /// was not PAUSE, so a game the player had paused stays frozen.
    /// </summary>
    public void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            Pause();
        }
        else
        {
            if (GameManager.Instance.preState != GameManager.gameState.PAUSE)
            {
                GameManager.Instance.currState = GameManager.Instance.preState;
                Time.timeScale = 1f;
                // Sound is unmuted only for channels the player has enabled; a disabled channel
                // stays muted.
                if (SoundManager.Instance.m_isBGMSoundPlay == true)
                {
                    SoundManager.Instance.MuteBgmSwitch(false);
                }

                if (SoundManager.Instance.m_isEffectSoundPlay == true)
                {
                    SoundManager.Instance.MuteEffSwitch(false);
                }
            }
        }
    }

    /// <summary>
    /// With true, prepares the HUD for a run: every slot highlight, sprite and scale is set from
    /// the equipped items, the stone is selected and enlarged, effect labels and the bullet
    /// particle are turned off, the help coroutine starts and the music changes. With false it does
    /// nothing.
    /// </summary>
    public void SetActivity(bool _state)
    {
        if (_state)
        {
            // Both Choose children are turned on first; the switches below then hide the Choose
            // child of any slot whose item is NULL.
            NGUITools.SetActive(m_slot1.transform.FindChild("Choose").gameObject, true);
            NGUITools.SetActive(m_slot2.transform.FindChild("Choose").gameObject, true);

            m_stone.GetComponent<UICheckbox>().isChecked = true;

            OffEffectLabelActive();

            // itemSlot1 holds a bulletGrade that picks the stone icon. A grade not listed here
            // leaves m_stoneSpriteName at its previous value.
            switch (GameManager.Instance.itemSlot1)
            {
                case GameManager.bulletGrade.STONE: m_stoneSpriteName = SpriteName.bullet1; break;
                case GameManager.bulletGrade.MACE: m_stoneSpriteName = SpriteName.bullet2; break;
                case GameManager.bulletGrade.WEIGHT: m_stoneSpriteName = SpriteName.bullet3; break;
                case GameManager.bulletGrade.EGG: m_stoneSpriteName = SpriteName.egg; break;
                case GameManager.bulletGrade.FRUIT: m_stoneSpriteName = SpriteName.fruit; break;
                case GameManager.bulletGrade.TOOL: m_stoneSpriteName = SpriteName.spanner; break;
            }
            switch (GameManager.Instance.itemSlot2)
            {
                case GameManager.bulletOption.SHOT: m_slot1SpriteName = SpriteName.shot; break;
                case GameManager.bulletOption.PIERCE: m_slot1SpriteName = SpriteName.pierce; break;
                case GameManager.bulletOption.BOMB: m_slot1SpriteName = SpriteName.bomb; break;
                case GameManager.bulletOption.DOG: m_slot1SpriteName = SpriteName.dog; break;
                // A NULL slot keeps its previous sprite enum, initially empty, which means the
                // "null" sprite at scale (44,44,1), but its Choose child is hidden.
                case GameManager.bulletOption.NULL:
                    NGUITools.SetActive(m_slot1.transform.FindChild("Choose").gameObject, false);
                    break;
            }
            switch (GameManager.Instance.itemSlot3)
            {
                case GameManager.bulletOption.SHOT: m_slot2SpriteName = SpriteName.shot; break;
                case GameManager.bulletOption.PIERCE: m_slot2SpriteName = SpriteName.pierce; break;
                case GameManager.bulletOption.BOMB: m_slot2SpriteName = SpriteName.bomb; break;
                case GameManager.bulletOption.DOG: m_slot2SpriteName = SpriteName.dog; break;
                case GameManager.bulletOption.NULL:
                    NGUITools.SetActive(m_slot2.transform.FindChild("Choose").gameObject, false);
                    break;
            }
            switch (GameManager.Instance.itemSlot4)
            {
                case GameManager.bulletOption.SHOT: m_slot3SpriteName = SpriteName.shot; break;
                case GameManager.bulletOption.PIERCE: m_slot3SpriteName = SpriteName.pierce; break;
                case GameManager.bulletOption.BOMB: m_slot3SpriteName = SpriteName.bomb; break;
                case GameManager.bulletOption.DOG: m_slot3SpriteName = SpriteName.dog; break;
                case GameManager.bulletOption.NULL:
                    NGUITools.SetActive(m_slot3.transform.FindChild("Choose").gameObject, false);
                    break;
            }
            switch (GameManager.Instance.itemSlot5)
            {
                case GameManager.bulletOption.SHOT: m_slot4SpriteName = SpriteName.shot; break;
                case GameManager.bulletOption.PIERCE: m_slot4SpriteName = SpriteName.pierce; break;
                case GameManager.bulletOption.BOMB: m_slot4SpriteName = SpriteName.bomb; break;
                case GameManager.bulletOption.DOG: m_slot4SpriteName = SpriteName.dog; break;
                case GameManager.bulletOption.NULL:
                    NGUITools.SetActive(m_slot4.transform.FindChild("Choose").gameObject, false);
                    break;
            }

            // Enum ordinals index the name and scale arrays; for example slot enum bomb (3)
            // selects "skill_bomb" and (44,56,1).
            m_stone.transform.FindChild("Choose").GetComponent<UISlicedSprite>().spriteName = m_bulletSpriteNames[(int)m_stoneSpriteName];
            m_slot1.transform.FindChild("Choose").GetComponent<UISlicedSprite>().spriteName = m_bulletSpriteNames[(int)m_slot1SpriteName];
            m_slot2.transform.FindChild("Choose").GetComponent<UISlicedSprite>().spriteName = m_bulletSpriteNames[(int)m_slot2SpriteName];
            m_slot3.transform.FindChild("Choose").GetComponent<UISlicedSprite>().spriteName = m_bulletSpriteNames[(int)m_slot3SpriteName];
            m_slot4.transform.FindChild("Choose").GetComponent<UISlicedSprite>().spriteName = m_bulletSpriteNames[(int)m_slot4SpriteName];

            m_stone.transform.FindChild("Choose").localScale = m_bulletSpriteScale[(int)m_stoneSpriteName];
            m_slot1.transform.FindChild("Choose").localScale = m_bulletSpriteScale[(int)m_slot1SpriteName];
            m_slot2.transform.FindChild("Choose").localScale = m_bulletSpriteScale[(int)m_slot2SpriteName];
            m_slot3.transform.FindChild("Choose").localScale = m_bulletSpriteScale[(int)m_slot3SpriteName];
            m_slot4.transform.FindChild("Choose").localScale = m_bulletSpriteScale[(int)m_slot4SpriteName];

            // The selected button is drawn at 1.2 scale and the others at 1, a rule every select
            // handler below keeps.
            m_stone.transform.localScale = new Vector3(1.2f, 1.2f, 1f); // 1.2
            m_slot1.transform.localScale = new Vector3(1, 1, 1f);
            m_slot2.transform.localScale = new Vector3(1, 1, 1f);
            m_slot3.transform.localScale = new Vector3(1, 1, 1f);
            m_slot4.transform.localScale = new Vector3(1, 1, 1f);

            // The stone becomes the remembered selection that the slot handlers return to when a
            // purchase panel opens or a dog item fires.
            m_prevSelectSlot = m_stone;

            m_bulletPlusParticle.GetComponent<ParticleEmitter>().emit = false;

            // ShowHelpPanel waits half a second before it checks whether to open help.
            StartCoroutine(ShowHelpPanel());

            SoundManager.Instance.PlayBGM(SoundManager.BGMLIST.INTRO, false, false, 1f);
            SoundManager.Instance.PlayBGM(SoundManager.BGMLIST.HOWLING, true, false, 1f);
            SoundManager.Instance.PlayBGM(SoundManager.BGMLIST.INGAME, true, true, 1f);
        }
        else
        {

        }
    }

    /// <summary>
    /// WaitForSeconds runs on scaled time, so the wait does not finish while the time scale is 0.
    /// Help opens only when DataManager.GameCount is 0, a count that BackMain increases on every
    /// exit to the lobby.
    /// </summary>
    private IEnumerator ShowHelpPanel()
    {
        yield return new WaitForSeconds(0.5f);

        if (DataManager.Instance.GameCount == 0)
        {
            UIController.Instance.CreateHelpPanel();
        }
    }

    private readonly float m_loadingTime = 1.0f;
    /// <summary>
    /// Restarts the simulated loading bar from full time. Calling it again while a run is active
    /// resets m_time for both coroutines.
    /// </summary>
    public void SceneLoad()
    {
        m_time = m_loadingTime;
        StartCoroutine(StartLoading());
    }

    /// <summary>
    /// Progress is the elapsed fraction of m_loadingTime; for example 0.25 s into a 1.0 s load
    /// reports 0.25. The last step can leave m_time slightly below zero, so the final call pins
    /// progress to exactly 1. Scaled deltaTime means no progress is made at time scale 0.
    /// </summary>
    private IEnumerator StartLoading()
    {
        while (m_time > 0)
        {
            m_time -= Time.deltaTime;
            UIController.SetLoadingProgress((m_loadingTime - m_time) / m_loadingTime);
            yield return null;
        }
        UIController.SetLoadingProgress(1);
    }

    /// <summary>
    /// Clears the banner at once. The purchase handlers call it before opening a panel so the
    /// banner does not cover it.
    /// </summary>
    void hideAchievement()
    {
        if (bShowAchievement)
        {
            achievementStayCount = 0;
            bShowAchievement = false;
            NGUITools.SetActive(m_achievement, false);
        }
    }

    /// <summary>
    /// Moves the check mark from the remembered slot to slot 1 without changing the bullet option.
    /// </summary>
    public void Slot1ReSelect()
    {
        m_prevSelectSlot.GetComponent<UICheckbox>().isChecked = false;
        m_slot1.GetComponent<UICheckbox>().isChecked = true;
    }
    /// <summary>
    /// Two outcomes. If slot 1's item (itemSlot2) has no ammo, or is already the active option, the
    /// selection returns to the previous slot and bullet option, the game pauses and the buy panel
    /// opens for option 1. Otherwise the slot becomes the active bullet.
    /// </summary>
    public void Slot1Select()
    {
        if (GameManager.Instance.bulletCounts[(int)GameManager.Instance.itemSlot2] == 0 ||
            GameManager.Instance.currBulletOption == GameManager.Instance.itemSlot2)
        {
            hideAchievement();
            m_prevSelectSlot.GetComponent<UICheckbox>().isChecked = true;
            GameManager.Instance.currBulletOption = GameManager.Instance.prevBulletOption;


            bShowBuyPanel = true;
            Pause();
            m_buyOption = 1;
            m_buyPanel.transform.FindChild("item").GetComponent<UISlicedSprite>().spriteName = m_buySpriteNames[m_buyOption];
            // The offered amount is the base count for the item times 10; a base count of 5 shows
            // "50". Price arrays are indexed with m_buyOption - 1.
            int addCounts = DataManager.Instance.GetBulletBaseCounts(m_buyOption - 1) * 10;
            m_buyPanel.transform.FindChild("countLabel").GetComponent<UILabel>().text = addCounts.ToString();
            NGUITools.SetActive(m_buyPanel, true);
            buyPanelOn = true;
            if (GameManager.moneySystem == (int)MoneySystem.Australility)
            {
                m_buyPanel.transform.FindChild("Price Label").GetComponent<UILabel>().text = string.Empty + DataManager.Instance.inGameBulletPrice[0];
                m_buyPanel.transform.FindChild("CoinSprite").GetComponent<UISprite>().spriteName = "diamond";
            }

            else
            {
                m_buyPanel.transform.FindChild("Price Label").GetComponent<UILabel>().text = string.Empty + DataManager.Instance.inGameBulletPriceAlter[0];
                m_buyPanel.transform.FindChild("CoinSprite").GetComponent<UISprite>().spriteName = "wool1";
            }
        }
        else
        {
            // The current option is saved first so that a later purchase panel or dog item can
            // restore it.
            GameManager.Instance.prevBulletOption = GameManager.Instance.currBulletOption;
            GameManager.Instance.currBulletOption = GameManager.Instance.itemSlot2;
            print("Slot1");
            m_stone.transform.localScale = new Vector3(1, 1, 1f);
            m_slot1.transform.localScale = new Vector3(1.2f, 1.2f, 1f);
            m_slot2.transform.localScale = new Vector3(1, 1, 1f);
            m_slot3.transform.localScale = new Vector3(1, 1, 1f);
            m_slot4.transform.localScale = new Vector3(1, 1, 1f);
            // A DOG item fires at once instead of staying selected: bDogSpecial is set, the check
            // mark and enlarged scale go back to the previous slot, and m_prevSelectSlot is not
            // changed. Only the stone or slot 2 are re-enlarged here.
            if (GameManager.Instance.itemSlot2 == GameManager.bulletOption.DOG || GameManager.Instance.itemSlot2 == GameManager.bulletOption.NULL
                || GameManager.Instance.bulletCounts[(int)GameManager.Instance.itemSlot2] == 0 
                )
            {
                GameManager.Instance.bDogSpecial = true;
                m_prevSelectSlot.GetComponent<UICheckbox>().isChecked = true;
                m_slot1.transform.localScale = new Vector3(1, 1, 1f);
                if (m_prevSelectSlot == m_stone)
                    m_stone.transform.localScale = new Vector3(1.2f, 1.2f, 1f);
                else if (m_prevSelectSlot == m_slot2)
                    m_slot2.transform.localScale = new Vector3(1.2f, 1.2f, 1f);
            }
            else
            {
                m_prevSelectSlot = m_slot1;
            }
        }
    }

    /// <summary>
    /// Moves the check mark from the remembered slot to slot 2.
    /// </summary>
    public void Slot2ReSelect()
    {
        m_prevSelectSlot.GetComponent<UICheckbox>().isChecked = false;
        m_slot2.GetComponent<UICheckbox>().isChecked = true;

    }

    /// <summary>
    /// Same flow as Slot1Select for itemSlot3, with buy option 2 and price index 1.
    /// </summary>
    public void Slot2Select()
    {
        if (GameManager.Instance.bulletCounts[(int)GameManager.Instance.itemSlot3] == 0 ||
            GameManager.Instance.currBulletOption == GameManager.Instance.itemSlot3)
        {
            hideAchievement();
            m_prevSelectSlot.GetComponent<UICheckbox>().isChecked = true;
            GameManager.Instance.currBulletOption = GameManager.Instance.prevBulletOption;
            bShowBuyPanel = true;
            Pause();
            m_buyOption = 2;
            m_buyPanel.transform.FindChild("item").GetComponent<UISlicedSprite>().spriteName = m_buySpriteNames[m_buyOption];
            int addCounts = DataManager.Instance.GetBulletBaseCounts(m_buyOption - 1) * 10;
            m_buyPanel.transform.FindChild("countLabel").GetComponent<UILabel>().text = addCounts.ToString();
            NGUITools.SetActive(m_buyPanel, true);
            buyPanelOn = true;
            if (GameManager.moneySystem == (int)MoneySystem.Australility)
            {
                m_buyPanel.transform.FindChild("Price Label").GetComponent<UILabel>().text = string.Empty + DataManager.Instance.inGameBulletPrice[1];
                m_buyPanel.transform.FindChild("CoinSprite").GetComponent<UISprite>().spriteName = "diamond";
            }

            else
            {
                m_buyPanel.transform.FindChild("Price Label").GetComponent<UILabel>().text = string.Empty + DataManager.Instance.inGameBulletPriceAlter[1];
                m_buyPanel.transform.FindChild("CoinSprite").GetComponent<UISprite>().spriteName = "wool1";
            }
        }
        else
        {
            GameManager.Instance.prevBulletOption = GameManager.Instance.currBulletOption;
            GameManager.Instance.currBulletOption = GameManager.Instance.itemSlot3;
            print("Slot2");
            m_stone.transform.localScale = new Vector3(1, 1, 1f);
            m_slot1.transform.localScale = new Vector3(1, 1, 1f);
            m_slot2.transform.localScale = new Vector3(1.2f, 1.2f, 1f);
            m_slot3.transform.localScale = new Vector3(1, 1, 1f);
            m_slot4.transform.localScale = new Vector3(1, 1, 1f);
            // Only a DOG item reverts the selection here; the previous highlight is restored for
            // the stone or slot 1.
            if (GameManager.Instance.itemSlot3 == GameManager.bulletOption.DOG)
            {
                GameManager.Instance.bDogSpecial = true;
                m_prevSelectSlot.GetComponent<UICheckbox>().isChecked = true;
                m_slot2.transform.localScale = new Vector3(1, 1, 1f);
                if (m_prevSelectSlot == m_stone)
                    m_stone.transform.localScale = new Vector3(1.2f, 1.2f, 1f);
                else if (m_prevSelectSlot == m_slot1)
                    m_slot1.transform.localScale = new Vector3(1.2f, 1.2f, 1f);
            }
            else
            {
                m_prevSelectSlot = m_slot2;
            }
        }
    }
    /// <summary>
    /// Opens the buy panel only when itemSlot4 has no ammo; selecting it again while active does
    /// not open the panel. Each activation sets PetManager's bUseSazawhoo, adds to skillUsedCount
    /// and leaves every button at scale 1.
    /// </summary>
    public void Slot3Select()
    {
        if (GameManager.Instance.bulletCounts[(int)GameManager.Instance.itemSlot4] == 0)
        {
            hideAchievement();
            m_prevSelectSlot.GetComponent<UICheckbox>().isChecked = true;
            GameManager.Instance.currBulletOption = GameManager.Instance.prevBulletOption;
            bShowBuyPanel = true;
            Pause();
            m_buyOption = 3;
            m_buyPanel.transform.FindChild("item").GetComponent<UISlicedSprite>().spriteName = m_buySpriteNames[m_buyOption];
            int addCounts = DataManager.Instance.GetBulletBaseCounts(m_buyOption - 1) * 10;
            m_buyPanel.transform.FindChild("countLabel").GetComponent<UILabel>().text = addCounts.ToString();
            NGUITools.SetActive(m_buyPanel, true);
            buyPanelOn = true;
            if (GameManager.moneySystem == (int)MoneySystem.Australility)
            {
                m_buyPanel.transform.FindChild("Price Label").GetComponent<UILabel>().text = string.Empty + DataManager.Instance.inGameBulletPrice[2];
                m_buyPanel.transform.FindChild("CoinSprite").GetComponent<UISprite>().spriteName = "diamond";
            }

            else
            {
                m_buyPanel.transform.FindChild("Price Label").GetComponent<UILabel>().text = string.Empty + DataManager.Instance.inGameBulletPriceAlter[2];
                m_buyPanel.transform.FindChild("CoinSprite").GetComponent<UISprite>().spriteName = "wool1";
            }
        }
        else
        {
            PetManager.Instance.bUseSazawhoo = true;
            GameManager.Instance.skillUsedCount++;
            GameManager.Instance.prevBulletOption = GameManager.Instance.currBulletOption;
            GameManager.Instance.currBulletOption = GameManager.Instance.itemSlot4;
            print("Slot3");
            m_stone.transform.localScale = new Vector3(1, 1, 1f);
            m_slot1.transform.localScale = new Vector3(1, 1, 1f);
            m_slot2.transform.localScale = new Vector3(1, 1, 1f);
            m_slot3.transform.localScale = new Vector3(1, 1, 1f);
            m_slot4.transform.localScale = new Vector3(1, 1, 1f);
            if (GameManager.Instance.itemSlot4 == GameManager.bulletOption.DOG)
            {
                GameManager.Instance.bDogSpecial = true;

                // Each dog activation from this slot adds to the lifetime total checked by
                // achDogKill100 at 100.
                DataManager.Instance.dogSpecialTotal++;
                m_prevSelectSlot.GetComponent<UICheckbox>().isChecked = true;
                m_slot3.transform.localScale = new Vector3(1, 1, 1f);
                if (m_prevSelectSlot == m_stone)
                    m_stone.transform.localScale = new Vector3(1.2f, 1.2f, 1f);
                else if (m_prevSelectSlot == m_slot1)
                    m_slot1.transform.localScale = new Vector3(1.2f, 1.2f, 1f);
            }
            else
            {
                m_prevSelectSlot = m_slot3;
            }
        }
    }

    /// <summary>
    /// Moves the check mark from the remembered slot to slot 4.
    /// </summary>
    public void Slot4ReSelect()
    {
        m_prevSelectSlot.GetComponent<UICheckbox>().isChecked = false;
        m_slot4.GetComponent<UICheckbox>().isChecked = true;

    }

    /// <summary>
    /// Same flow as Slot1Select for itemSlot5, with buy option 4 and price index 3.
    /// </summary>
    public void Slot4Select()
    {
        if (GameManager.Instance.bulletCounts[(int)GameManager.Instance.itemSlot5] == 0 ||
            GameManager.Instance.currBulletOption == GameManager.Instance.itemSlot5)
        {
            hideAchievement();
            m_prevSelectSlot.GetComponent<UICheckbox>().isChecked = true;
            GameManager.Instance.currBulletOption = GameManager.Instance.prevBulletOption;
            bShowBuyPanel = true;
            Pause();
            m_buyOption = 4;
            m_buyPanel.transform.FindChild("item").GetComponent<UISlicedSprite>().spriteName = m_buySpriteNames[m_buyOption];
            int addCounts = DataManager.Instance.GetBulletBaseCounts(m_buyOption - 1) * 10;
            m_buyPanel.transform.FindChild("countLabel").GetComponent<UILabel>().text = addCounts.ToString();
            NGUITools.SetActive(m_buyPanel, true);
            buyPanelOn = true;
            if (GameManager.moneySystem == (int)MoneySystem.Australility)
            {
                m_buyPanel.transform.FindChild("Price Label").GetComponent<UILabel>().text = string.Empty + DataManager.Instance.inGameBulletPrice[3];
                m_buyPanel.transform.FindChild("CoinSprite").GetComponent<UISprite>().spriteName = "diamond";
            }

            else
            {
                m_buyPanel.transform.FindChild("Price Label").GetComponent<UILabel>().text = string.Empty + DataManager.Instance.inGameBulletPriceAlter[3];
                m_buyPanel.transform.FindChild("CoinSprite").GetComponent<UISprite>().spriteName = "wool1";
            }
        }
        else
        {
            GameManager.Instance.prevBulletOption = GameManager.Instance.currBulletOption;
            GameManager.Instance.currBulletOption = GameManager.Instance.itemSlot5;

            print("Slot4");
            m_stone.transform.localScale = new Vector3(1, 1, 1f);
            m_slot1.transform.localScale = new Vector3(1, 1, 1f);
            m_slot2.transform.localScale = new Vector3(1, 1, 1f);
            m_slot3.transform.localScale = new Vector3(1, 1, 1f);
            m_slot4.transform.localScale = new Vector3(1.2f, 1.2f, 1f);
            if (GameManager.Instance.itemSlot5 == GameManager.bulletOption.DOG)
            {
                GameManager.Instance.bDogSpecial = true;
                m_prevSelectSlot.GetComponent<UICheckbox>().isChecked = true;
                m_slot4.transform.localScale = new Vector3(1, 1, 1f);
                if (m_prevSelectSlot == m_stone)
                    m_stone.transform.localScale = new Vector3(1.2f, 1.2f, 1f);
                else if (m_prevSelectSlot == m_slot1)
                    m_slot1.transform.localScale = new Vector3(1.2f, 1.2f, 1f);
            }
            else
            {
                m_prevSelectSlot = m_slot4;
            }
        }
    }

    /// <summary>
    /// Selects the stone (bullet option NULL) and enlarges its button. With no stone ammo left it
    /// opens the refill offer; otherwise, at clip level 0, it starts a reload each time the stone
    /// is selected.
    /// </summary>
    public void StoneSelect()
    {
        print("Stone");
        GameManager.Instance.prevBulletOption = GameManager.Instance.currBulletOption;
        GameManager.Instance.currBulletOption = GameManager.bulletOption.NULL;
        m_stone.transform.localScale = new Vector3(1.2f, 1.2f, 1f);
        m_slot1.transform.localScale = new Vector3(1, 1, 1f);
        m_slot2.transform.localScale = new Vector3(1, 1, 1f);
        m_slot3.transform.localScale = new Vector3(1, 1, 1f);
        m_slot4.transform.localScale = new Vector3(1, 1, 1f);
    
        if (GameManager.Instance.bulletCounts[(int)GameManager.bulletOption.NULL] <= 0)
        {
            showBuyBullets();
        }
        else
        {
            var clipLevel = DataManager.Instance.clipLevel;
            if (clipLevel == 0)
            {
                GameManager.Instance.startReload();
            }
        }
    }

    /// <summary>
    /// Forces the selection back to the stone: its checkbox is checked and it becomes the
    /// remembered slot before StoneSelect runs.
    /// </summary>
    public void SlotItemZero()
    {
        m_stone.GetComponent<UICheckbox>().isChecked = true;

        m_prevSelectSlot = m_stone;

        StoneSelect();
    }

    /// <summary>
    /// Calls the fox and spends one while the player holds any. At zero it pauses the game and
    /// opens the fox purchase panel priced for the active money system.
    /// </summary>
    void FoxSelect()
    {
        if (DataManager.Instance.foxCount > 0)
        {
            GameManager.Instance.callFox();
            DataManager.Instance.foxCount--;
        }
        else
        {
            hideAchievement();
            bShowBuyPanel = true;
            Pause();
            NGUITools.SetActive(m_buyFoxPanel, true);
            buyPanelOn = true;
            if (GameManager.moneySystem == (int)MoneySystem.Australility)
            {
                m_buyFoxPanel.transform.FindChild("Price Label").GetComponent<UILabel>().text = string.Empty + DataManager.Instance.foxPrice;
                m_buyFoxPanel.transform.FindChild("CoinSprite").GetComponent<UISprite>().spriteName = "diamond";
            }

            else
            {
                m_buyFoxPanel.transform.FindChild("Price Label").GetComponent<UILabel>().text = string.Empty + DataManager.Instance.foxPriceAlter;
                m_buyFoxPanel.transform.FindChild("CoinSprite").GetComponent<UISprite>().spriteName = "wool1";
            }
        }
    }

    /// <summary>
    /// Refused while a purchase panel is open, so the pause panel never stacks on top of a
    /// purchase.
    /// </summary>
    void PauseOn()
    {
        if (buyPanelOn)
            return;
        NGUITools.SetActive(m_pausePanel, true);

        pauseOn = true;

        Pause();
    }

    /// <summary>
    /// Freezes the game (time scale 0, state PAUSE) and mutes both channels no matter what the
    /// player's preferences are; callers decide which panel to show.
    /// </summary>
    void Pause()
    {
        Time.timeScale = 0f;
        GameManager.Instance.currState = GameManager.gameState.PAUSE;

        SoundManager.Instance.MuteBgmSwitch(true);
        SoundManager.Instance.MuteEffSwitch(true);
    }

    /// <summary>
    /// Reverses Pause and closes the pause panel if it was open. The state is set to GAME
    /// unconditionally, and sound is unmuted only for channels the player has enabled.
    /// </summary>
    public void Resume()
    {
        if (pauseOn)
        {
            pauseOn = false;
            NGUITools.SetActive(m_pausePanel, false);
        }
        if (buyPanelOn)
        {
            buyPanelOn = false;
        }
          
        GameManager.Instance.currState = GameManager.gameState.GAME;
        Time.timeScale = 1f;

        if (SoundManager.Instance.m_isBGMSoundPlay == true)
        {
            SoundManager.Instance.MuteBgmSwitch(false);
        }

        if (SoundManager.Instance.m_isEffectSoundPlay == true)
        {
            SoundManager.Instance.MuteEffSwitch(false);
        }
    }

    /// <summary>
    /// Time scale is restored and the current fence object hidden before the buyPanelOn check, so
    /// those two effects happen even when the return to the lobby is refused.
    /// </summary>
    void BackMain()
    {
        Time.timeScale = 1f;
        Fences[DataManager.Instance.Fence].SetActive(false);
        if (buyPanelOn)
            return;

        // The run is counted and its gained money is added to the player's balance before the
        // scene switch. GameCount going above 0 stops ShowHelpPanel from opening help in later
        // runs.
        DataManager.Instance.GameCount++;
        DataManager.Instance.addGainedMoney();

        UIController.SwitchScene(UIController.EUIScene.Lobby);
        GameManager.Instance.currState = GameManager.gameState.MENU;

        if (SoundManager.Instance.m_isBGMSoundPlay == true)
        {
            SoundManager.Instance.MuteBgmSwitch(false);
        }

        if (SoundManager.Instance.m_isEffectSoundPlay == true)
        {
            SoundManager.Instance.MuteEffSwitch(false);
        }

        StartCoroutine(MainSoundPlay());
        // Hides the sibling pause panel and then this HUD object, then routes back through
        // UIController: backFlag 1 with goStory for STAGE, backFlag 2 with goEndless for every
        // other mode.
        transform.parent.FindChild("Panel Pause").gameObject.SetActive(false);
        gameObject.SetActive(false);
        if (GameManager.Instance.currentGameMode == GameManager.gameMode.STAGE)
        {
            UIController.Instance.backFlag = 1;
            
            UIController.Instance.goStory();            
        }
        else
        {
            UIController.Instance.backFlag = 2;
            
            UIController.Instance.goEndless();
            
        }


    }

    /// <summary>
    /// Changes the background music half a second after the call, on scaled time.
    /// </summary>
    IEnumerator MainSoundPlay()
    {
        yield return new WaitForSeconds(0.5f);
        SoundManager.Instance.PlayBGM(SoundManager.BGMLIST.INGAME, false, false, 1f);
        SoundManager.Instance.PlayBGM(SoundManager.BGMLIST.INTRO, true, true, 0.6f);
    }
    
    /// <summary>
    /// Starts the bullet-refill particle burst, which emits for one second of scaled time and then
    /// stops.
    /// </summary>
    public void ShowBulletPlusParticle()
    {
        StartCoroutine(BulletPlusParticle());
    }

	IEnumerator BulletPlusParticle()
    {
        m_bulletPlusParticle.GetComponent<ParticleEmitter>().emit = true;
        yield return new WaitForSeconds(1.0f);
        m_bulletPlusParticle.GetComponent<ParticleEmitter>().emit = false;
    }

    /// <summary>
    /// Resetting each tween before Play restarts the wave-label slide and spin from the start, even
    /// when the previous run has not finished.
    /// </summary>
    public void ChangeWaveAnimation()
    {
        m_waveLabel.GetComponent<TweenPosition>().Reset();
        m_waveLabel.GetComponent<TweenPosition>().Play(true);
        m_waveLabel.GetComponent<TweenRotation>().Reset();
        m_waveLabel.GetComponent<TweenRotation>().Play(true);
    }

    public GameObject m_waveLabel;

    public GameObject m_comboLabel;

    public GameObject m_GetCoinSprite;

    public GameObject m_GetCoinLabel;

    public GameObject m_bonusScoreLabel;

    public GameObject m_bulletPlusParticle;

    /// <summary>
    /// Shows the combo counter with its scale animation and restarts its fade; the text is the
    /// combo count followed by a colored suffix.
    /// </summary>
    public void ComboUpAnimation()
    {
        if (!m_comboLabel.activeSelf)
            m_comboLabel.SetActive(true);
        m_comboLabel.animation.Play("combo_scale");
        m_comboLabel.GetComponent<TweenAlpha>().Reset();
        m_comboLabel.GetComponent<TweenAlpha>().Play(true);
        m_comboLabel.GetComponent<UILabel>().text = ScoreManager.Instance.GetComboCount().ToString() + " [ffc800]连击[-]";
    }

    /// <summary>
    /// Shows the combo bonus as "+ N", restarting its scale animation, fade and slide.
    /// </summary>
    public void ComboBonusAnimation()
    {
        if (!m_bonusScoreLabel.activeSelf)
            m_bonusScoreLabel.SetActive(true);
        m_bonusScoreLabel.animation.Play("bonus_scale");
        m_bonusScoreLabel.GetComponent<TweenAlpha>().Reset();
        m_bonusScoreLabel.GetComponent<TweenAlpha>().Play(true);
        m_bonusScoreLabel.GetComponent<TweenPosition>().Reset();
        m_bonusScoreLabel.GetComponent<TweenPosition>().Play(true);
        m_bonusScoreLabel.GetComponent<UILabel>().text = "+ " + ScoreManager.Instance.GetComboBonus().ToString();
    }

    /// <summary>
    /// Hides both combo labels when a combo breaks.
    /// </summary>
    public void ComboFailed()
    {
        m_comboLabel.SetActive(false);
        m_bonusScoreLabel.SetActive(false);
    }

    /// <summary>
    /// Turns both coin-gain objects on if either is hidden, then restarts all four tweens so the "+
    /// shiningCoins" popup replays from the start.
    /// </summary>
    public void GetCoinAnimation()
    {
        if (!m_GetCoinLabel.activeSelf || !m_GetCoinSprite.activeSelf)
        {
            m_GetCoinSprite.SetActive(true);
            m_GetCoinLabel.SetActive(true);
        }
        m_GetCoinSprite.GetComponent<TweenPosition>().Reset();
        m_GetCoinSprite.GetComponent<TweenPosition>().Play(true);
        m_GetCoinSprite.GetComponent<TweenAlpha>().Reset();
        m_GetCoinSprite.GetComponent<TweenAlpha>().Play(true);
        m_GetCoinLabel.GetComponent<TweenPosition>().Reset();
        m_GetCoinLabel.GetComponent<TweenPosition>().Play(true);
        m_GetCoinLabel.GetComponent<TweenAlpha>().Reset();
        m_GetCoinLabel.GetComponent<TweenAlpha>().Play(true);

        m_GetCoinLabel.GetComponent<UILabel>().text = "+ " + shiningCoins.ToString();
    }
    /// <summary>
    /// Hides every transient effect label; SetActivity calls it at the start of a run.
    /// </summary>
    public void OffEffectLabelActive()
    {
        m_comboLabel.SetActive(false);
        m_bonusScoreLabel.SetActive(false);
        m_GetCoinLabel.SetActive(false);
        m_GetCoinSprite.SetActive(false);
    }
    // 商店购买子弹

    public GameObject m_pausePanel;
    /// <summary>
    /// The item purchase panel, shared by all four slots; m_buyOption records which slot opened it.
    /// </summary>
    public GameObject m_buyPanel;
    public GameObject m_buyFoxPanel;
    public GameObject m_buyBulletPanel;
    public GameObject m_buySpecialPanel;
    /// <summary>
    /// Root of the final-wolf mini game, with the wolf, hand, countdown and progress bar children
    /// used below.
    /// </summary>
    public GameObject m_RevangePanel;
    /// <summary>
    /// The button that holds the selection. It is set by SetActivity and SlotItemZero and starts
    /// unassigned, so one of those must run before any slot handler uses it.
    /// </summary>
    GameObject m_prevSelectSlot;
    /// <summary>
    /// Stops showBuyBullets from opening twice and is cleared by the purchase and leave handlers.
    /// </summary>
    private bool bShowBuyPanel = false;
    /// <summary>
    /// 1 to 4, set by the slot handlers. It indexes m_buySpriteNames directly and the price arrays
    /// with an offset of -1.
    /// </summary>
    int m_buyOption = 0;

    /// <summary>
    /// Confirms the item purchase. With Australility the in-app purchase for the slot is requested.
    /// Otherwise the wool price at index m_buyOption-1 is checked, completion is reported with the
    /// id 12+m_buyOption (option 3 sends "15"), and the wool is deducted. Too little wool opens the
    /// wool shop.
    /// </summary>
    void inGameBuy()
    {
        NGUITools.SetActive(m_buyPanel, false);
        bShowBuyPanel = false;
        if (GameManager.moneySystem == (int)MoneySystem.Australility)
        {
            if (m_buyOption == 1)
            {
                NativeExtention.Instance.InAppPurchase(NativeExtention.EInAppPurchseID.InAppBuyInGameBullet1);
            }
            else if (m_buyOption == 2)
            {
                NativeExtention.Instance.InAppPurchase(NativeExtention.EInAppPurchseID.InAppBuyInGameBullet2);
            }
            else if (m_buyOption == 3)
            {
                NativeExtention.Instance.InAppPurchase(NativeExtention.EInAppPurchseID.InAppBuyInGameBullet3);
            }
            else if (m_buyOption == 4)
            {
                NativeExtention.Instance.InAppPurchase(NativeExtention.EInAppPurchseID.InAppBuyInGameBullet4);
            }
        }

        else
        {
            int coin = DataManager.Instance.inGameBulletPriceAlter[m_buyOption - 1];
            if (DataManager.Instance.myWool.Value - coin >= 0)
            {
                NativeExtention.Instance.CompleteInAppPurchase("" + (12 + m_buyOption));
                DataManager.Instance.myWool.Value -= coin;
            }
            else
            {
                lackWool();
            }
        }
    }

    /// <summary>
    /// Same pattern for the fox. The wool path reports completion with "18" and deducts
    /// foxPriceAlter, and buyPanelOn is set again before either path.
    /// </summary>
    void inGameBuyFox()
    {
        buyPanelOn = true;
        if (GameManager.moneySystem == (int)MoneySystem.Australility)
        {
            NGUITools.SetActive(m_buyFoxPanel, false);
            NativeExtention.Instance.InAppPurchase(NativeExtention.EInAppPurchseID.InAppCallFoxInGame);
        }
        else
        {
            NGUITools.SetActive(m_buyFoxPanel, false);
            int coin = DataManager.Instance.foxPriceAlter;
            if (DataManager.Instance.myWool.Value - coin >= 0)
            {
                NativeExtention.Instance.CompleteInAppPurchase("" + 18);
                DataManager.Instance.myWool.Value -= coin;
            }
            else
            {
                print("lack wool");
                lackWool();
            }
        }
    }
    
    /// <summary>
    /// Offers a stone refill at most once until a handler clears bShowBuyPanel. Only the time scale
    /// is zeroed here; sound and state change only on the unaffordable path. If myMoney covers
    /// bulletPrice, the refill panel shows the stone icon; otherwise the special offer panel opens
    /// and the state is set to PAUSE.
    /// </summary>
    public void showBuyBullets()
    {
        if (bShowBuyPanel)
            return;

        bShowBuyPanel = true;
        Time.timeScale = 0f;
        int coinNeed = DataManager.Instance.bulletPrice;
        if (DataManager.Instance.myMoney.Value - coinNeed >= 0)
        {
            NGUITools.SetActive(m_buyBulletPanel, true);
            m_buyBulletPanel.transform.FindChild("item").GetComponent<UISlicedSprite>().spriteName = m_bulletSpriteNames[(int)m_stoneSpriteName];
        }
        else
        {
            NGUITools.SetActive(m_buySpecialPanel, true);
            GameManager.Instance.currState = GameManager.gameState.PAUSE;
            if (GameManager.moneySystem == (int)MoneySystem.Australility)
            {
                // The shown price is GetCoinPrice(1, 2) divided by 10 as a float, so 99 displays
                // as "9.9".
                m_buySpecialPanel.transform.FindChild("Price Label").GetComponent<UILabel>().text = string.Empty + (DataManager.Instance.GetCoinPrice(1, 2) / 10.0f).ToString();
                m_buySpecialPanel.transform.FindChild("CoinSprite").GetComponent<UISprite>().spriteName = "diamond";
            }

            else
            {

            }
        }
    }

    /// <summary>
    /// Records ByMoney as the purchase way before requesting the purchase, so the purchase result
    /// can be routed; other money systems do nothing here.
    /// </summary>
    void inGameBuySpecial()
    {
        if (GameManager.moneySystem == (int)MoneySystem.Australility)
        {
            NGUITools.SetActive(m_buySpecialPanel, false);
            bShowBuyPanel = false;
            DataManager.Instance.purchaseWay = (int)PurchaseWay.ByMoney;
            NativeExtention.Instance.InAppPurchase(NativeExtention.EInAppPurchseID.InAppPurchaseC03);
        }
        else
        {

        }
    }

    /// <summary>
    /// Resumes first, then checks the balance again before charging bulletPrice, since money may
    /// have changed while the panel was open.
    /// </summary>
    void inGameBuyBullets()
    {
        Resume();
        bShowBuyPanel = false;
        NGUITools.SetActive(m_buyBulletPanel, false);
        int coinNeed = DataManager.Instance.bulletPrice;
        if (DataManager.Instance.myMoney.Value - coinNeed >= 0)
        {
            DataManager.Instance.myMoney.Value -= coinNeed;
            refillBullets();
        }
        else
        {
            print("lack money");
        }
    }

    /// <summary>
    /// Reloads clip capacity and size from the tables for the current clip level (level 2 reads
    /// element 2 of each), fills the stone ammo to clipMax, then starts a reload.
    /// </summary>
    public void refillBullets()
    {
        DataManager.Instance.clipMax = DataManager.Instance.clipMaxData[DataManager.Instance.clipLevel];
        DataManager.Instance.clipSize = DataManager.Instance.clipSizeData[DataManager.Instance.clipLevel];
        GameManager.Instance.bulletCounts[(int)GameManager.bulletOption.NULL] = DataManager.Instance.clipMax;
        // 重新加载弹药
        GameManager.Instance.startReload();
    }

    /// <summary>
    /// Closes the item purchase panel and resumes without buying.
    /// </summary>
    void leaveGameBuy()
    {
        bShowBuyPanel = false;
        NGUITools.SetActive(m_buyPanel, false);
        Resume();
    }

    /// <summary>
    /// Closes the stone refill panel; Resume runs first so time and sound come back even though the
    /// panel was opened with only the time scale zeroed.
    /// </summary>
    void leaveGameBuyBullets()
    {
        Resume();
        NGUITools.SetActive(m_buyBulletPanel, false);
        bShowBuyPanel = false;
    }

    /// <summary>
    /// Closes the special offer panel and resumes.
    /// </summary>
    void leaveGameBuySpecial()
    {
        Resume();
        NGUITools.SetActive(m_buySpecialPanel, false);
        bShowBuyPanel = false;
    }

    /// <summary>
    /// Closes the fox panel and resumes.
    /// </summary>
    void leaveGameBuyFox()
    {
        Resume();
        NGUITools.SetActive(m_buyFoxPanel, false);
    }

    public UIGameController()
    {}
    /// <summary>
    /// Icon enum for the active bullet, assigned each Update frame.
    /// </summary>
    private SpriteName m_bulletSpriteName = SpriteName.empty;
    private SpriteName m_stoneSpriteName = SpriteName.empty;
    private SpriteName m_slot1SpriteName = SpriteName.empty;
    private SpriteName m_slot2SpriteName = SpriteName.empty;
    private SpriteName m_slot3SpriteName = SpriteName.empty;
    private SpriteName m_slot4SpriteName = SpriteName.empty;
    /// <summary>
    /// Sprite names in SpriteName order: index 0 "null" pairs with empty, and index 10 "spanner"
    /// pairs with spanner.
    /// </summary>
    private string[] m_bulletSpriteNames = { "null", "skill_shot", "skill_pen", "skill_bomb", "skill_dog",
	"bullet_1", "bullet_2", "bullet_3","egg","fruit","spanner"};
    /// <summary>
    /// Indexed by m_buyOption 1 to 4, in slot order with dog before bomb; index 0 is not selected
    /// by the slot handlers.
    /// </summary>
    private string[] m_buySpriteNames = { "null", "skill_shot", "skill_pen", "skill_dog", "skill_bomb"};

    /// <summary>
    /// Local scale of the Choose sprite for each SpriteName ordinal, applied next to the matching
    /// sprite name in SetActivity.
    /// </summary>
    private Vector3[] m_bulletSpriteScale = {new Vector3 (44,44,1),  new Vector3(49,55,1), new Vector3(58,53,1),
		new Vector3(44,56,1), new Vector3(53,57,1), new Vector3(48,44,1),new Vector3(48,54,1),new Vector3(47,53,1),
		new Vector3(39,48,1),new Vector3(53,50,1), new Vector3(56,54,1)};

    /// <summary>
    /// Seconds left in the simulated load; SceneLoad sets it and StartLoading counts it down.
    /// </summary>
    private float m_time;
    #region talk and tutor

    /// <summary>
    /// Picks one of three speakers (Random.Range with ints excludes the upper bound, giving 0 to 2)
    /// and a line number from 1 to 6, and builds a key such as "wolfTalk3". The alpha tweens are
    /// reset and replayed so each call fades in from the start.
    /// </summary>
    public void showTalk()
    {
        m_talk.SetActive(true);
        int speaker = Random.Range(0, 3);
        int talkNumber = Random.Range(0, 6) + 1;
        if (speaker == 0)
        {
            m_talk.transform.FindChild("Avatar").GetComponent<UISprite>().spriteName = "redtalk";
            m_talk.transform.FindChild("talkLabel").GetComponent<UILabel>().text = string.Empty + Localization.instance.Get("redTalk" + talkNumber);
        }
        else if (speaker == 1)
        {
            m_talk.transform.FindChild("Avatar").GetComponent<UISprite>().spriteName = "wolfkingtalk";
            m_talk.transform.FindChild("talkLabel").GetComponent<UILabel>().text = string.Empty + Localization.instance.Get("wolfTalk" + talkNumber);
        }
        else
        {
            m_talk.transform.FindChild("Avatar").GetComponent<UISprite>().spriteName = "grandmatalk";
            m_talk.transform.FindChild("talkLabel").GetComponent<UILabel>().text = string.Empty + Localization.instance.Get("grandmaTalk" + talkNumber);
        }
        
        m_talk.transform.FindChild("Avatar").GetComponent<TweenAlpha>().Reset();
        m_talk.transform.FindChild("frame").GetComponent<TweenAlpha>().Reset();
        m_talk.transform.FindChild("talkLabel").GetComponent<TweenAlpha>().Reset();
        m_talk.transform.FindChild("Avatar").GetComponent<TweenAlpha>().Play(true);
        m_talk.transform.FindChild("frame").GetComponent<TweenAlpha>().Play(true);
        m_talk.transform.FindChild("talkLabel").GetComponent<TweenAlpha>().Play(true);


    }

    /// <summary>
    /// Called every non-tutorial frame by Update.
    /// </summary>
    public void hideTutor()
    {
        m_tutor.SetActive(false);
    }

    /// <summary>
    /// Called every tutorial frame with the current step. The wolf avatar is used on step 3 and the
    /// red avatar on every other step; the text key is "tutorTalk" plus the step number.
    /// </summary>
    public void showTutor(int step)
    {
        m_tutor.SetActive(true);
        int speaker = 0;
        if (step == 3)
            speaker = 1;
        if (speaker == 0)
        {
            m_tutor.transform.FindChild("Avatar").GetComponent<UISprite>().spriteName = "redtalk";
        }
        else if (speaker == 1)
        {
            m_tutor.transform.FindChild("Avatar").GetComponent<UISprite>().spriteName = "wolfkingtalk";
        }
        else
        {
            m_tutor.transform.FindChild("Avatar").GetComponent<UISprite>().spriteName = "grandmatalk";
        }
        m_tutor.transform.FindChild("talkLabel").GetComponent<UILabel>().text = string.Empty + Localization.instance.Get("tutorTalk" + step);


    }

    /// <summary>
    /// Pauses the game and opens the in-game shop in its wool state with the shortage label
    /// visible; closeBuyWool undoes both.
    /// </summary>
    public void lackWool()
    {
        Pause();
        NGUITools.SetActive(m_inGameBuy, true);

        m_inGameBuy.GetComponent<InAppManager>().SetInAppState(InAppManager.EInAppState.Wool);


        NGUITools.SetActive(m_inGameBuy.transform.FindChild("LackLabel").gameObject, true);
    }
    public void closeBuyWool()
    {
        Resume();
        NGUITools.SetActive(m_inGameBuy, false);
    }
    #endregion
    #region final wolf
    /// <summary>
    /// While true, Update only runs the hit-pose timer and FixedUpdate runs the countdown;
    /// startFinalWolf sets it and FixedUpdate clears it.
    /// </summary>
    public bool bRevanging = false;
    private int revangingCount = 0;

    /// <summary>
    /// Fixed steps left in the final-wolf countdown; the label divides it into seconds at 0.02
    /// each.
    /// </summary>
    private int countdownNumber = 0;
    /// <summary>
    /// Hits landed in the current final-wolf round, reset to 0 by startFinalWolf.
    /// </summary>
    private int beatCount = 0;
    /// <summary>
    /// Resumes first, because FixedUpdate does not run at time scale 0 and the countdown depends on
    /// it. It then closes both purchase panels, opens the revenge panel, and starts 500 steps with
    /// the wolf at 100 HP and a full bar.
    /// </summary>
    public void startFinalWolf()
    {
        Resume();
        NGUITools.SetActive(m_buyPanel, false);
        NGUITools.SetActive(m_buyFoxPanel, false);

        NGUITools.SetActive(m_RevangePanel, true);

        bRevanging = true;
        countdownNumber = 500;// 10second
        beatCount = 0;
        wolfHP = 100;
        m_RevangePanel.transform.FindChild("Progress Bar").GetComponent<UISlider>().sliderValue = wolfHP/100;
    }
    /// <summary>
    /// Set by showAchievement and cleared when the 60-frame banner expires or hideAchievement runs;
    /// while true no new achievement is checked.
    /// </summary>
    private bool bShowAchievement = false;
    private int achievementStayCount = 0;
    /// <summary>
    /// The final wolf's HP on a 0 to 100 scale; the progress bar shows wolfHP / 100.
    /// </summary>
    private float wolfHP;
    /// <summary>
    /// Each hit shows the left-hit pose for 5 Update frames and removes 1 to 2 HP at random.
    /// Bringing 100 HP down to 10 or less takes 90 HP of damage, so between 45 and 90 hits before
    /// the countdown ends.
    /// </summary>
    void beatFinalWolfLeft()
    {
        print("beat wolf");
        m_RevangePanel.transform.FindChild("wolf").GetComponent<UISlicedSprite>().spriteName = "BOOS2";
        m_RevangePanel.transform.FindChild("leftHand").GetComponent<UISlicedSprite>().spriteName = "finger4";
        revangingCount = 5;
        beatCount++;
        wolfHP -= Random.Range(1f, 2f);
        m_RevangePanel.transform.FindChild("Progress Bar").GetComponent<UISlider>().sliderValue = wolfHP/100;
        
    }
    /// <summary>
    /// The right-hand counterpart of beatFinalWolfLeft, with the same 5-frame pose, random 1 to 2
    /// HP damage and bar update.
    /// </summary>
    void beatFinalWolfRight()
    {
        print("beat wolf");
        m_RevangePanel.transform.FindChild("wolf").GetComponent<UISlicedSprite>().spriteName = "BOOS3";
        m_RevangePanel.transform.FindChild("rightHand").GetComponent<UISlicedSprite>().spriteName = "finger2";
        revangingCount = 5;
        beatCount++;
        wolfHP -= Random.Range(1f, 2f);
        m_RevangePanel.transform.FindChild("Progress Bar").GetComponent<UISlider>().sliderValue = wolfHP/100;
    }

    /// <summary>
    /// Maps a quest number to its icon sprite: 0 to 5 give "kill", 9 gives "inapp_won", 100 gives
    /// "resque", and 101 to 104 give the four skill sprites; any other number falls through to
    /// "kill".
    /// </summary>
    string getQuestIcon(int questNumber)
    {
        if (questNumber == 0)
            return "kill";
        else if (questNumber == 1)
            return "kill";
        else if (questNumber == 2)
            return "kill";
        else if (questNumber == 3)
            return "kill";
        else if (questNumber == 4)
            return "kill";
        else if (questNumber == 5)
            return "kill";
        // 以下 全） 笑脸
        else if (questNumber == 9)
            return "inapp_won";
        // 救羊
        else if (questNumber == 100)
            return "resque";
        // 补 技能  购买界面
        else if (questNumber == 101)
            return "skill_shot";
        else if (questNumber == 102)
            return "skill_pen";
        else if (questNumber == 103)
            return "skill_dog";
        else if (questNumber == 104)
            return "skill_bomb";
        return "kill";
    }
    #endregion
}
