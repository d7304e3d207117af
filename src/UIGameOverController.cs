/*
 * Builds the end-of-round results screen and handles its buttons. Calling SetActivity(true) starts
 * timed coroutines that count up the score, wolf, sheep and level labels, sets up the stage or
 * endless layout, saves star and unlock progress through DataManager, picks one recommended
 * purchase and queues the entrance tweens and a skill unlock notice. Each animation adds a new
 * Tween component to a scene object and keeps it in a field. CallMainMenu and Replay reset and
 * destroy those components and hide the star images, so the next showing starts from the same
 * state. currentRecGood is chosen in SetActivity and then read by the display, price, status and
 * purchase methods.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

public class UIGameOverController : MonoBehaviour {

		//========================================================================
		//	variable members
		//========================================================================
		private static UIGameOverController m_uiGameOverController;
		/// <summary>
		/// Chosen by nextGoodsToBuy on each SetActivity(true). updateRecommand, buyRecommandGoods
		/// and getRecGoodStatus all read it, so it must be set before any of them run.
		/// </summary>
		private recommandationGoods currentRecGood;

		// count
		public UILabel m_bestScoreCountLavel;
		public UILabel m_wolfCountLabel;
		public UILabel m_saveCountLabel;
		public UILabel m_levelCountLabel;
		public UISlider m_levelSlider;
		public UILabel m_levelPercentCountLabel;
		public UILabel m_scoreCountLabel;
		public UILabel m_levelBonusScoreCountLabel;

		public UILabel m_coinCountLabel;
		public UILabel m_levelBonusCoinCountLabel;

		public UILabel m_prevBestScoreCountLabel;


		public UILabel m_highScoreCountLabel;

		// unlock notice
		public GameObject m_unlockNotice;

		// recommand
		public GameObject m_buyButton;
		public GameObject m_buyDoneButton;

		/// <summary>
		/// Set as a side effect of SetStars, so it holds the count from the most recent call (0 to
		/// 3).
		/// </summary>
		public int stageStars = 0;

		// game result image
		public GameObject m_gameResult;
		public GameObject m_highScore;
		public GameObject m_bestScore;
		public GameObject m_scoreEffectCircle;
		public GameObject m_scoreEffectLine;
		public GameObject m_highScoreParticlePos;
		public GameObject m_highScoreParticle;
		public GameObject m_levelUpEffectSprite;

		// tween animation
		private TweenPosition m_gameResultTweenPosition;
		private TweenScale m_gameResultTweenScale;

		private TweenPosition m_highScoreTweenPosition;
		private TweenScale m_unlockNoticeTweenScale;

		private TweenScale m_scoreEffectCircleTweenScale;
		private TweenScale m_scoreEffectLineTweenScale;
		private TweenScale m_levelUpEffectSpriteTweenScale;

		private TweenAlpha m_scoreEffectCircleTweenAlpha;
		private TweenAlpha m_scoreEffectLineTweenAlpha;
		private TweenAlpha m_levelUpEffectSpriteTweenAlpha;

		// task label
		public UILabel m_taskLabel;

		// stars
		public GameObject[] m_stars = new GameObject[4];
	public GameObject m_Level;
	public GameObject m_Wolf;
	public GameObject m_Sheep;

	public GameObject m_Stars;
	public GameObject m_Tasks;

	public GameObject m_nextStage;
	public GameObject m_Replay;

	/// <summary>
	/// Sprite names indexed by skill slot 0 to 3, the same indices SetActivity checks with
	/// GetUnlockSkills. showUnlockNotice uses these indices directly, so the order must match the
	/// skill slots.
	/// </summary>
	private string[] skillItem = {
		"skill_shot",
		"skill_pen",
		"skill_dog",
		"skill_bomb"
	};
		//========================================================================
		//	property members
		//========================================================================
		public static UIGameOverController Instance{
			// Lazy lookup: the first access searches the scene for an existing instance and caches
			// it. If none exists, it creates a bare GameObject with this component, whose
			// inspector references all start unset.
			get{
				if(m_uiGameOverController==null){
					m_uiGameOverController = FindObjectOfType(typeof(UIGameOverController)) as UIGameOverController;
					if(m_uiGameOverController==null){
						m_uiGameOverController = new GameObject("UI GameOver Controller").AddComponent<UIGameOverController>();
					}
				}
				return m_uiGameOverController;
			}
		}


		//========================================================================
		//	private methods
		//========================================================================
		private void Start () {
		}

		private void Update () {
		}

		private void ShowGameCenter() {
		}

		//========================================================================
		//	public methods
		//========================================================================
		public void SetActivity(bool _state)
		{
			// Passing false does nothing. The screen is only filled and animated when it is being
			// shown.
			if (_state)
			{
				// update game result

				int prevBestScoreValue = UIController.Instance.m_prevBestScore;
				// Values below 1000 use plain ToString because the "#,###" pattern prints nothing
				// for 0. Larger values get group separators, so 12345 shows as "12,345" under a
				// culture that uses commas.
				if(prevBestScoreValue < 1000){
					m_bestScoreCountLavel.text = prevBestScoreValue.ToString();
				}else{
					m_bestScoreCountLavel.text = string.Format("{0:#,###}", prevBestScoreValue);
				}

				// These coroutines run at the same time, and each waits 0.3 s before counting.
				// Their start order does not matter.
				StartCoroutine(SetIntCountLabel(m_wolfCountLabel, GameManager.Instance.p_hitWolfNum.Value));
				StartCoroutine(SetIntCountLabel(m_saveCountLabel, GameManager.Instance.p_saveSheep.Value));
				// Experience is treated as a percentage of the current level. The stored previous
				// value and the current value drive the bar animation, including the wrap past 100
				// on a level up.
				StartCoroutine(SetLevelLabel(UIController.Instance.m_prevExp, (int)GameManager.Instance.currExp));
				// The displayed score is game score plus bonus score, summed once before the
				// count-up starts.
				StartCoroutine(SetIntCountLabel(m_scoreCountLabel, ScoreManager.Instance.GetGameScore()+ScoreManager.Instance.GetBonusScore()));

				if (GameManager.Instance.currentGameMode == GameManager.gameMode.STAGE) {
					NGUITools.SetActive (m_Tasks, true);
					NGUITools.SetActive (m_Stars, true);
					// Hides all four star images first, so that only the one picked by SetStars is
					// shown below.
					for (int i = 0; i < 4; i++) {
						NGUITools.SetActive (m_stars [i], false);
					}

					NGUITools.SetActive (m_bestScore, false);
					NGUITools.SetActive (m_nextStage, true);
					NGUITools.SetActive (m_Replay, true);
					// The Main Menu button sits higher (y 40) in stage mode, next to Next Stage
					// and Replay. The endless branch moves it down to y -180 because those buttons
					// are hidden there.
					base.transform.FindChild ("High Score").FindChild ("Main Menu").localPosition = new Vector3 (260, 40, 0);

					// Counts finished quests. Both finished gives the first text, exactly one
					// gives the second, and none gives the third.
					if (GameManager.Instance.currentQuestOneStatus == GameManager.gameQuestStatus.FINISHED && GameManager.Instance.currentQuestTwoStatus == GameManager.gameQuestStatus.FINISHED) {
						m_taskLabel.text = "完成 2";
					} else if (GameManager.Instance.currentQuestOneStatus == GameManager.gameQuestStatus.FINISHED || GameManager.Instance.currentQuestTwoStatus == GameManager.gameQuestStatus.FINISHED) {
						m_taskLabel.text = "完成 1";
					} else {
						m_taskLabel.text = "完成 0";
					}

					// SetStars returns 0 to 3, so it indexes within the four-slot array, with
					// m_stars[0] standing for zero stars.
					NGUITools.SetActive (m_stars [SetStars ()], true);

					// Stage progress is stored at index currentStage-1. It is only ever raised: a
					// better result overwrites it and also opens the following stage (from -1 to
					// 0) while currentStage is below 30. For example, stage 5 earning 2 stars over
					// a stored 1 saves 2 at index 4 and turns index 5 from -1 into 0.
					if (DataManager.Instance.GetUnlockStagesState (GameManager.Instance.currentStage-1) < SetStars()) {
						DataManager.Instance.SetUnlockStagesState (GameManager.Instance.currentStage-1, SetStars());

						if (GameManager.Instance.currentStage < 30 && DataManager.Instance.GetUnlockStagesState(GameManager.Instance.currentStage) == -1) {
							DataManager.Instance.SetUnlockStagesState (GameManager.Instance.currentStage, 0);
						}
					}

					// Next Stage shows only when this stage has at least one stored star. A stored
					// 0 or -1 hides it.
					if (DataManager.Instance.GetUnlockStagesState (GameManager.Instance.currentStage-1) <= 0) {
						NGUITools.SetActive (m_nextStage, false);
					} else {
						NGUITools.SetActive (m_nextStage, true);
					}
						
				} else if (GameManager.Instance.currentGameMode == GameManager.gameMode.ENDLESS) {
					print ("game over endless");
					NGUITools.SetActive (m_Tasks, false);
					NGUITools.SetActive (m_Stars, false);
					NGUITools.SetActive (m_bestScore, true);
					NGUITools.SetActive (m_nextStage, false);
					NGUITools.SetActive (m_Replay, false);
					base.transform.FindChild ("High Score").FindChild ("Main Menu").localPosition = new Vector3 (260, -180, 0);

				}

				// Bonus labels are cleared on every showing. Nothing in this class fills them
				// afterwards.
				m_levelBonusScoreCountLabel.text = string.Empty;
				m_levelBonusCoinCountLabel.text = string.Empty;

				// A new TweenScale is added each time the screen opens (scaling from 0 to 1 over
				// 0.3 s). CallMainMenu and Replay destroy it, so components do not pile up.
				m_gameResultTweenScale = m_gameResult.AddComponent<TweenScale>();
				m_gameResultTweenScale.from = new Vector3(0.0f, 0.0f, 0.0f);
				m_gameResultTweenScale.to = new Vector3(1.0f, 1.0f, 1.0f);
				m_gameResultTweenScale.duration = 0.3f;


				// The item must be chosen before updateRecommand, which fills the panel from
				// currentRecGood, and before the price check below.
				currentRecGood = nextGoodsToBuy();
				updateRecommand();

				// Under Australility the buy button always shows. Under Norland it shows only if
				// wool covers the price, for example wool 30 and price 25 gives 5 ≥ 0. Otherwise
				// nothing here changes the buttons and GameOverPageAni is not started.
				bool buyState = false;
				if (GameManager.moneySystem == (int)MoneySystem.Australility) {
					buyState = true;
				} else if (GameManager.moneySystem == (int)MoneySystem.Norland) {
					float price = getRecGoodPrice (currentRecGood);
					if (DataManager.Instance.myWool.Value - price >= 0) {
						buyState = true;
					}
				}

				if (buyState) {
					NGUITools.SetActive(m_buyButton, true);
					NGUITools.SetActive(m_buyDoneButton, false);
					m_buyButton.transform.FindChild("Label").GetComponent<UILabel>().text = Localization.instance.Get ("Buy");
					StartCoroutine(GameOverPageAni());
				}

				// update unlock skill
				if(UIController.Instance.m_prevLevel < DataManager.Instance.gameLevel.Value){
					int skillIndex = -1;
					for(int i =0;i<4;i++){
						int unlockState = DataManager.Instance.GetUnlockSkills(i);
						if (unlockState == 0) {
							int unlockLevel = DataManager.Instance.skillUnlockLevel [i];
							if (DataManager.Instance.gameLevel.Value >= unlockLevel) {
								DataManager.Instance.SetUnlockSkills (i, 1);
								skillIndex = i;
								break;
							}
						}
					}

					// -1 means no skill qualified, so the notice stays hidden.
					if(skillIndex != -1){
						showUnlockNotice(skillIndex);
						StartCoroutine(unlockNoticeAni());
					}else{
						NGUITools.SetActive(m_unlockNotice, false);
					}
				}else{
					NGUITools.SetActive(m_unlockNotice, false);
				}

				// Saves the current experience as the baseline for the next round's SetLevelLabel
				// call. It must follow the coroutine start above, which already received the old
				// value.
				UIController.Instance.CharacterLevelPercent = (int)GameManager.Instance.currExp;
				UIController.Instance.m_prevExp = (int)GameManager.Instance.currExp;
			}
		}

		// count label
		IEnumerator SetIntCountLabel(UILabel uiLabel, int count){

			// Shows 0 during the initial 0.3 s pause, so the label never shows a stale value from
			// a previous round.
			uiLabel.text = "0";
			yield return new WaitForSeconds (0.3f);
			// Fifty steps of 0.02 s each, with fraction i*0.02 running from 0 to 0.98. For a count
			// of 500, step 25 shows 250. The exact value is written after the loop because the
			// last step stops short of it.
			for (int i=0; i<50; i++) {
				int val = (int)(count * i * 0.02f);
				if(val < 1000){
					uiLabel.text = val.ToString();
				}else{
					uiLabel.text = string.Format("{0:#,###}", (int)(count * i * 0.02f));
				}
				yield return new WaitForSeconds (0.02f);
			}
			if (count < 1000) {
				uiLabel.text = count.ToString();
			} else {
				uiLabel.text = string.Format("{0:#,###}", count);
			}
		}

		/// <summary>
		/// Animates the level bar from prevPercent to a_curPercent. If the new value is not lower,
		/// it moves directly and then updates the level text. If it is lower, the bar fills to
		/// 100%, plays the level-up effect, then refills from 0 to the new value.
		/// </summary>
		IEnumerator SetLevelLabel(int prevPercent, int a_curPercent){
			int curPercent = 0;
			if (prevPercent != 0 && a_curPercent == 0) {
				curPercent = 100;
			}else {
				curPercent = a_curPercent;
			}

			// Starts from the previous level and percentage, so the animation shows the change
			// made during this round.
			m_levelCountLabel.text = "Lv. " + UIController.Instance.m_prevLevel;
			m_levelPercentCountLabel.text = prevPercent.ToString() + " %";
			m_levelSlider.sliderValue = prevPercent * 0.01f;
			yield return new WaitForSeconds (0.3f);

			// Same-level gain, for example prev 20 and cur 60: step 25 shows 20 + 40 × 0.5 = 40%,
			// with the slider at 0.4.
			if (prevPercent <= a_curPercent) {
				for (int i = 0; i < 50; i++) {
					m_levelPercentCountLabel.text = ((int)(prevPercent + ((curPercent - prevPercent) * i * 0.02f))).ToString () + "%";
					m_levelSlider.sliderValue = (prevPercent + ((curPercent - prevPercent) * i * 0.02f)) * 0.01f;
					yield return new WaitForSeconds (0.02f);
				}

				m_levelCountLabel.text = "Lv. " + DataManager.Instance.gameLevel.Value;
				m_levelPercentCountLabel.text = a_curPercent.ToString() + "%";
				m_levelSlider.sliderValue = a_curPercent * 0.01f;
			} else {
				// A lower value means experience wrapped past a level. For prev 80 and cur 30,
				// this loop fills 80 to 100, and the block further down counts 0 to 30.
				for (int i = 0; i < 50; i++) {
					m_levelPercentCountLabel.text = ((int)(prevPercent + ((100 - prevPercent) * i * 0.02f))).ToString () + "%";
					m_levelSlider.sliderValue = (prevPercent + ((100 - prevPercent) * i * 0.02f)) * 0.01f;
					yield return new WaitForSeconds (0.02f);
				}

				m_levelCountLabel.text = "Lv. " + DataManager.Instance.gameLevel.Value;
				m_levelPercentCountLabel.text = "100%";
				m_levelSlider.sliderValue = 1.0f;
			}



			// Runs only if the stored level rose during this round. It plays the sound, scales the
			// sprite up over 0.7 s, waits 1 s, then fades it out over 0.5 s.
			if(UIController.Instance.m_prevLevel < DataManager.Instance.gameLevel.Value){
				SoundManager.Instance.PlayEffectSound(SoundManager.EFFECTLIST.LEVEL_UP, 1.0f, 1.0f);

				m_levelUpEffectSpriteTweenScale = m_levelUpEffectSprite.AddComponent<TweenScale>();
				m_levelUpEffectSpriteTweenScale.from = new Vector3(0,0,0);
				m_levelUpEffectSpriteTweenScale.to = new Vector3(1.4f, 1.4f, 1.0f);
				m_levelUpEffectSpriteTweenScale.duration = 0.7f;

				yield return new WaitForSeconds (1.0f);

				// slingshot full refill
				m_levelUpEffectSpriteTweenAlpha = m_levelUpEffectSprite.AddComponent<TweenAlpha>();
				m_levelUpEffectSpriteTweenAlpha.from = 1.0f;
				m_levelUpEffectSpriteTweenAlpha.to = 0f;
				m_levelUpEffectSpriteTweenAlpha.duration = 0.5f;


				// A level-up also tops slingshots up to MAX_NUM_SLINGSHOT. Counts already at or
				// above the maximum are left alone.
				if(DataManager.Instance.m_numSlingshot.Value < SlingshotManager.Instance.MAX_NUM_SLINGSHOT){
					DataManager.Instance.m_numSlingshot.Value = SlingshotManager.Instance.MAX_NUM_SLINGSHOT;
				}
			}

			// Second half of the wrap case: counts from 0 to the new percentage after the bar was
			// filled to 100.
			if (prevPercent > a_curPercent) {
				for (int i = 0; i < 50; i++) {
					m_levelPercentCountLabel.text = ((int)(a_curPercent  * i * 0.02f)).ToString () + "%";
					m_levelSlider.sliderValue = (a_curPercent * i * 0.02f) * 0.01f;
					yield return new WaitForSeconds (0.02f);
				}

				m_levelCountLabel.text = "Lv. " + DataManager.Instance.gameLevel.Value;
				m_levelPercentCountLabel.text = a_curPercent.ToString() + "%";
				m_levelSlider.sliderValue = a_curPercent * 0.01f;
			}
		}

		/// <summary>
		/// One star for having at least one sheep left, plus one for each finished quest, giving 0
		/// to 3. For example, 2 sheep left with only quest one finished gives 2. It also writes
		/// stageStars, so each call overwrites that field.
		/// </summary>
		private int SetStars(){
			int stars = 0;

			if (GameManager.Instance.SheepLeft >= 1) {
				stars += 1;
			}
			
			if (GameManager.Instance.currentQuestOneStatus == GameManager.gameQuestStatus.FINISHED) {
				stars += 1;
			}

			if (GameManager.Instance.currentQuestTwoStatus == GameManager.gameQuestStatus.FINISHED) {
				stars += 1;
			}

			stageStars = stars;
			return stars;
		}

		private IEnumerator GameOverPageAni()
		{
			// Timeline: after 0.8 s the result panel slides left to x -320. After another 0.8 s
			// the recommendation panel drops from y 1000. Then the effect circle and line scale up
			// for 0.5 s, and after that the particle, sound and fades play.
			yield return new WaitForSeconds(0.8f);
			m_gameResultTweenPosition = m_gameResult.AddComponent<TweenPosition>();
			m_gameResultTweenPosition.from = new Vector3(0.0f, 0.0f, 0.0f);
			m_gameResultTweenPosition.to = new Vector3(-320.0f, 0.0f, 0.0f);
			m_gameResultTweenPosition.duration = 0.3f;

			// high score
			yield return new WaitForSeconds(0.8f);
			// show high score image

			m_highScoreTweenPosition = m_highScore.AddComponent<TweenPosition>();
			m_highScoreTweenPosition.from = new Vector3(240.0f, 1000.0f, 0.0f);
			m_highScoreTweenPosition.to = new Vector3(240.0f, 0.0f, 0.0f);
			m_highScoreTweenPosition.duration = 0.5f;

			yield return new WaitForSeconds(0.5f);
			// scale high score image

			m_scoreEffectCircleTweenScale = m_scoreEffectCircle.AddComponent<TweenScale>();
			m_scoreEffectCircleTweenScale.from = new Vector3(0.0f, 0.0f, 1.0f);
			// These scale targets are the sprites' full on-screen sizes, reached by growing from
			// zero width and height.
			m_scoreEffectCircleTweenScale.to = new Vector3(362.0f, 189.0f, 1.0f);
			m_scoreEffectCircleTweenScale.duration = 0.5f;

			m_scoreEffectLineTweenScale = m_scoreEffectLine.AddComponent<TweenScale>();
			m_scoreEffectLineTweenScale.from = new Vector3(0.0f, 0.0f, 1.0f);
			m_scoreEffectLineTweenScale.to = new Vector3(617.0f, 4.0f, 1.0f);
			m_scoreEffectLineTweenScale.duration = 0.5f;

			yield return new WaitForSeconds(0.5f);

			// Creates a new copy of the particle prefab under the anchor object each time this
			// runs.
			NGUITools.AddChild(m_highScoreParticlePos, m_highScoreParticle);
			SoundManager.Instance.PlayEffectSound(SoundManager.EFFECTLIST.HIGH_SCORE, 1.0f, 1.0f);

			m_scoreEffectCircleTweenAlpha = m_scoreEffectCircle.AddComponent<TweenAlpha>();
			m_scoreEffectCircleTweenAlpha.from = 1.0f;
			m_scoreEffectCircleTweenAlpha.to = 0;
			m_scoreEffectCircleTweenAlpha.duration = 0.3f;

			m_scoreEffectLineTweenAlpha = m_scoreEffectLine.AddComponent<TweenAlpha>();
			m_scoreEffectLineTweenAlpha.from = 1.0f;
			m_scoreEffectLineTweenAlpha.to = 0;
			m_scoreEffectLineTweenAlpha.duration = 0.3f;
		}

		/// <summary>
		/// Sets the icon while the notice is hidden. unlockNoticeAni shows it later, so it appears
		/// after the result panel has started animating. index must be 0 to 3 to stay inside
		/// skillItem.
		/// </summary>
		private void showUnlockNotice(int index){
			NGUITools.SetActive(m_unlockNotice, false);
			m_unlockNotice.transform.FindChild("icon").GetComponent<UISlicedSprite>().spriteName = skillItem[index];
		}


		private void closeNotice () {
			NGUITools.SetActive(m_unlockNotice, false);
		}

		private IEnumerator unlockNoticeAni(){
			// The 1.3 s delay staggers the notice after the score and result tweens.
			yield return new WaitForSeconds(1.3f);

			NGUITools.SetActive(m_unlockNotice, true);

			m_unlockNoticeTweenScale = m_unlockNotice.AddComponent<TweenScale>();
			m_unlockNoticeTweenScale.from = new Vector3(0.2f, 0.2f, 1.0f);
			m_unlockNoticeTweenScale.to = new Vector3(1.5f, 1.5f, 1.0f);
			m_unlockNoticeTweenScale.duration = 0.3f;
		}

		/// <summary>
		/// True only if every quest of the current stage is finished: one finished quest for a
		/// one-quest stage, both for a two-quest stage. Any other quest count returns false.
		/// </summary>
		private bool GetTaskStatus(){
			bool tasksFinished = false;
			if (GameManager.Instance.questCountOfStage (GameManager.Instance.currentStage) == 1 && GameManager.Instance.currentQuestOneStatus == GameManager.gameQuestStatus.FINISHED) {
				tasksFinished = true;
			}

			if(GameManager.Instance.questCountOfStage (GameManager.Instance.currentStage) == 2 && GameManager.Instance.currentQuestOneStatus == GameManager.gameQuestStatus.FINISHED && GameManager.Instance.currentQuestTwoStatus == GameManager.gameQuestStatus.FINISHED){
				tasksFinished = true;
			}

			return tasksFinished;
		}

		//========================================================================
		//
		//	Delegate
		//
		//========================================================================
		public void SceneLoad(){
			UIController.SetLoadingProgress(1.0f);
		}

		// for mode button
		private void CallMainMenu(){
			// Returns to the lobby and sets backFlag to 1 for stage mode or 2 otherwise, before
			// opening the matching menu. It then swaps the score music for the intro loop at 0.6
			// volume.
			UIController.SwitchScene(UIController.EUIScene.Lobby);
			GameManager.Instance.currState = GameManager.gameState.MENU;
			if (GameManager.Instance.currentGameMode == GameManager.gameMode.STAGE) {
				UIController.Instance.backFlag = 1;
				UIController.Instance.goStory();
			} else {
				UIController.Instance.backFlag = 2;
				UIController.Instance.goEndless();
			}

			SoundManager.Instance.PlayBGM (SoundManager.BGMLIST.SCORE, false, false, 1.0f);//BGM
			SoundManager.Instance.PlayBGM (SoundManager.BGMLIST.INTRO, true, true, 0.6f);//BGM

			// Each tween the screen added is reset and then removed, so the next SetActivity
			// starts its animations from their start values on fresh components.
			if(m_gameResultTweenPosition != null)
				m_gameResultTweenPosition.Reset();
			Destroy(m_gameResultTweenPosition);

			if(m_highScoreTweenPosition != null)
				m_highScoreTweenPosition.Reset();
			Destroy(m_highScoreTweenPosition);

			if(m_gameResultTweenScale != null)
				m_gameResultTweenScale.Reset();
			Destroy(m_gameResultTweenScale);

			if(m_scoreEffectCircleTweenScale != null)
				m_scoreEffectCircleTweenScale.Reset();
			Destroy(m_scoreEffectCircleTweenScale);

			if(m_scoreEffectLineTweenScale != null)
				m_scoreEffectLineTweenScale.Reset();
			Destroy(m_scoreEffectLineTweenScale);		

			if(m_scoreEffectCircleTweenAlpha != null)
				m_scoreEffectCircleTweenAlpha.Reset();
			Destroy(m_scoreEffectCircleTweenAlpha);

			if(m_scoreEffectLineTweenAlpha != null)
				m_scoreEffectLineTweenAlpha.Reset();
			Destroy(m_scoreEffectLineTweenAlpha);

			// levelup
			if(m_levelUpEffectSpriteTweenScale != null)
				m_levelUpEffectSpriteTweenScale.Reset();
			Destroy(m_levelUpEffectSpriteTweenScale);

			if(m_levelUpEffectSpriteTweenAlpha != null)
				m_levelUpEffectSpriteTweenAlpha.Reset();
			Destroy(m_levelUpEffectSpriteTweenAlpha);

			// Star images are hidden here as well as at the start of SetActivity, so none stays
			// visible in the lobby.
			foreach (GameObject obj in m_stars) {
				NGUITools.SetActive (obj, false);
			}
		}

		private void NextStage(){
			// Caps the stage at 30, the same limit SetActivity uses when opening the following
			// stage, then reuses Replay to launch it.
			if (GameManager.Instance.currentStage < 30) {
				GameManager.Instance.currentStage++;
			}
			Replay();
		}
		private void Replay(){
			// Same teardown as CallMainMenu but with backFlag 3 and goStage, which starts
			// currentStage again. This is why NextStage can increment first and then delegate
			// here.
			UIController.SwitchScene(UIController.EUIScene.Lobby);
			GameManager.Instance.currState = GameManager.gameState.MENU;
			UIController.Instance.backFlag = 3;
			UIController.Instance.goStage();

			SoundManager.Instance.PlayBGM (SoundManager.BGMLIST.SCORE, false, false, 1.0f);//BGM
			SoundManager.Instance.PlayBGM (SoundManager.BGMLIST.INTRO, true, true, 0.6f);//BGM

			if(m_gameResultTweenPosition != null)
				m_gameResultTweenPosition.Reset();
			Destroy(m_gameResultTweenPosition);

			if(m_highScoreTweenPosition != null)
				m_highScoreTweenPosition.Reset();
			Destroy(m_highScoreTweenPosition);

			if(m_gameResultTweenScale != null)
				m_gameResultTweenScale.Reset();
			Destroy(m_gameResultTweenScale);

			if(m_scoreEffectCircleTweenScale != null)
				m_scoreEffectCircleTweenScale.Reset();
			Destroy(m_scoreEffectCircleTweenScale);

			if(m_scoreEffectLineTweenScale != null)
				m_scoreEffectLineTweenScale.Reset();
			Destroy(m_scoreEffectLineTweenScale);		

			if(m_scoreEffectCircleTweenAlpha != null)
				m_scoreEffectCircleTweenAlpha.Reset();
			Destroy(m_scoreEffectCircleTweenAlpha);

			if(m_scoreEffectLineTweenAlpha != null)
				m_scoreEffectLineTweenAlpha.Reset();
			Destroy(m_scoreEffectLineTweenAlpha);

			// levelup
			if(m_levelUpEffectSpriteTweenScale != null)
				m_levelUpEffectSpriteTweenScale.Reset();
			Destroy(m_levelUpEffectSpriteTweenScale);

			if(m_levelUpEffectSpriteTweenAlpha != null)
				m_levelUpEffectSpriteTweenAlpha.Reset();
			Destroy(m_levelUpEffectSpriteTweenAlpha);

			foreach (GameObject obj in m_stars) {
				NGUITools.SetActive (obj, false);
			}
		}

		private void CallChoose(){
			GameManager.Instance.currState = GameManager.gameState.MENU;
			SoundManager.Instance.PlayBGM (SoundManager.BGMLIST.SCORE, false, false, 1.0f);//BGM
			// The intro loop starts at full volume, then SetBGMVolume brings it to 0.6, the level
			// CallMainMenu and Replay start it at directly.
			SoundManager.Instance.PlayBGM (SoundManager.BGMLIST.INTRO, true, true, 1.0f);//BGM
			SoundManager.Instance.SetBGMVolume (SoundManager.BGMLIST.INTRO, 0.6f, 1.0f);//BGM
		}

		private void OkClickDelegate(UIPopupState state) {
			SoundManager.Instance.PlayEffectSound(SoundManager.EFFECTLIST.BUTTON, 1.0f, 1.0f);
			// Only an OK click opens the rating and grants 5 wool, and it marks IsGameReview as 1.
			// Other popup states just play the click sound.
			if (state == UIPopupState.OkClick) {
				NativeExtention.Instance.Rating();
				DataManager.Instance.myWool.Value += 5;
				DataManager.Instance.IsGameReview = 1;
			}
		}

		/// <summary>
		/// Items the results panel can recommend. nextGoodsToBuy returns only Tools, Shots or
		/// Money, while the display, price and purchase methods also handle Fruits.
		/// </summary>
		public enum recommandationGoods{
			Fruits,
			Tools,
			Shots,
			Money
		}

		/// <summary>
		/// Priority order: Tools until weapon 5 is unlocked, then Shots while slingshots are below
		/// 9999, otherwise Money. The 9999 threshold matches getRecGoodStatus.
		/// </summary>
		private recommandationGoods nextGoodsToBuy(){
			bool isToolBought = DataManager.Instance.GetUnlockWeaponState (5);

			if (!isToolBought) {
				return recommandationGoods.Tools;
			}

			if (DataManager.Instance.m_numSlingshot.Value < 9999) {
				return recommandationGoods.Shots;
			}

			return recommandationGoods.Money;
		}

		/// <summary>
		/// Fills the item sprite, name and price label on the m_highScore panel from
		/// currentRecGood. Weapon prices come from GetWeaponPrices under Australility and from
		/// GetWeaponPricesAlter otherwise.
		/// </summary>
		private void updateRecommand(){
			if (currentRecGood == recommandationGoods.Tools) {
				m_highScore.transform.FindChild("item").GetComponent<UISlicedSprite>().spriteName = "spanner";
				m_highScore.transform.FindChild("Text Label").GetComponent<UILabel>().text = "扳手";
				if (GameManager.moneySystem == (int)MoneySystem.Australility) {
					m_highScore.transform.FindChild("Price Label").GetComponent<UILabel>().text = "" + DataManager.Instance.GetWeaponPrices (5, 0);
				} else {
					m_highScore.transform.FindChild("Price Label").GetComponent<UILabel>().text = "" + DataManager.Instance.GetWeaponPricesAlter (5, 0);
				}


			} else if(currentRecGood == recommandationGoods.Fruits){
				m_highScore.transform.FindChild("item").GetComponent<UISlicedSprite>().spriteName = "fruit";
				m_highScore.transform.FindChild("Text Label").GetComponent<UILabel>().text = "水果";
				if (GameManager.moneySystem == (int)MoneySystem.Australility) {
					m_highScore.transform.FindChild("Price Label").GetComponent<UILabel>().text = "" + DataManager.Instance.GetWeaponPrices (4, 0);
				} else {
					m_highScore.transform.FindChild("Price Label").GetComponent<UILabel>().text = "" + DataManager.Instance.GetWeaponPricesAlter (4, 0);
				}


			} else if(currentRecGood == recommandationGoods.Shots){
				m_highScore.transform.FindChild("item").GetComponent<UISlicedSprite>().spriteName = "tweaker";
				m_highScore.transform.FindChild("Text Label").GetComponent<UILabel>().text = "无限弹弓";
				if (GameManager.moneySystem == (int)MoneySystem.Australility) {
					// The stored tweaker price is divided by 10 for display, so a stored 60 shows
					// as "6".
					m_highScore.transform.FindChild("Price Label").GetComponent<UILabel>().text = "" + (DataManager.Instance.GetTweakerPrice (1, 2) / 10.0f).ToString ();
				} else {
					m_highScore.transform.FindChild("Price Label").GetComponent<UILabel>().text = "" + (DataManager.Instance.GetTweakerPrice (2, 2) / 10.0f).ToString ();
				}
			} else{
				m_highScore.transform.FindChild("item").GetComponent<UISlicedSprite>().spriteName = "coin3";
				m_highScore.transform.FindChild("Text Label").GetComponent<UILabel>().text = "40000金币";
				if (GameManager.moneySystem == (int)MoneySystem.Australility) {
					m_highScore.transform.FindChild("Price Label").GetComponent<UILabel>().text = "" + (DataManager.Instance.GetCoinPrice (1, 2) / 10.0f).ToString ();
				} else {
					// Coin price under the non-Australility system is shown undivided, unlike the
					// Australility branch above.
					m_highScore.transform.FindChild("Price Label").GetComponent<UILabel>().text = "" + DataManager.Instance.GetCoinPrice (2, 2).ToString ();
				}
			}

			// Every recommended item uses the same currency icon.
			m_highScore.transform.FindChild("Wool Sprite").GetComponent<UISprite>().spriteName = "diamond";
		}

		private void updateGift(){
			// Turns the panel into a stage gift. The shown amount is currentStage × 100, for
			// example 700 coins at stage 7, the same amount getStageGift adds.
			m_highScore.transform.FindChild("Title").FindChild("Label").GetComponent<UILabel>().text = Localization.instance.Get ("StageGift");
			m_highScore.transform.FindChild("item").GetComponent<UISlicedSprite>().spriteName = "coin2";
			m_highScore.transform.FindChild("Price Label").GetComponent<UILabel>().text = "" + GameManager.Instance.currentStage * 100;
			m_highScore.transform.FindChild("Wool Sprite").GetComponent<UISprite>().spriteName = "inapp_coin";
			m_highScore.transform.FindChild("Text Label").GetComponent<UILabel>().text = string.Empty;
		}

		public void buyRecommandGoods(){
			
			// Items already owned are not bought again. For Money, getRecGoodStatus returns false,
			// so it can always be bought.
			bool isBought = getRecGoodStatus ();
			if (isBought) {
				return;
			}

			// Both buttons are hidden while a purchase is pending. buyRecComplete shows the buy
			// button again.
			NGUITools.SetActive(m_buyButton, false);
			NGUITools.SetActive(m_buyDoneButton, false);

			Debug.Log ("buy recommand");
			// Australility uses InAppPurchase with an ID per item. The other system passes a
			// string code per item to CompleteInAppPurchase.
			if (GameManager.moneySystem == (int)MoneySystem.Australility) {
				if(currentRecGood == recommandationGoods.Tools){
					NativeExtention.Instance.InAppPurchase(NativeExtention.EInAppPurchseID.InAppBuyWeapon6);
				}else if(currentRecGood == recommandationGoods.Fruits){
					NativeExtention.Instance.InAppPurchase(NativeExtention.EInAppPurchseID.InAppBuyWeapon5);
				}else if(currentRecGood == recommandationGoods.Shots){
					NativeExtention.Instance.InAppPurchase(NativeExtention.EInAppPurchseID.InAppBySlingshotMax);
				}else{
					NativeExtention.Instance.InAppPurchase(NativeExtention.EInAppPurchseID.InAppPurchaseC03);
				}
			} else {
				if(currentRecGood == recommandationGoods.Tools){
					NativeExtention.Instance.CompleteInAppPurchase("12");
				}else if(currentRecGood == recommandationGoods.Fruits){
					NativeExtention.Instance.CompleteInAppPurchase("11");
				}else if(currentRecGood == recommandationGoods.Shots){
					NativeExtention.Instance.CompleteInAppPurchase("22");
				}else{
					NativeExtention.Instance.CompleteInAppPurchase("7");
				}
			}
		}

		/// <summary>
		/// Price of the given item under the active money system. Any item not matched in either
		/// branch falls through to 0. SetActivity compares this value against myWool.
		/// </summary>
		public float getRecGoodPrice(recommandationGoods goodIndex){
			if (GameManager.moneySystem == (int)MoneySystem.Australility) {
				if (goodIndex == recommandationGoods.Fruits) {
					return DataManager.Instance.GetWeaponPrices (4, 0);
				} else if (goodIndex == recommandationGoods.Tools) {
					return DataManager.Instance.GetWeaponPrices (5, 0);
				} else if (goodIndex == recommandationGoods.Shots) {
					return (DataManager.Instance.GetTweakerPrice (1, 2) / 10.0f);
				} else if (goodIndex == recommandationGoods.Money) {
					return (DataManager.Instance.GetCoinPrice (1, 2) / 10.0f);
				}
			} else {
				if (goodIndex == recommandationGoods.Fruits) {
					return DataManager.Instance.GetWeaponPricesAlter (4, 0);
				} else if (goodIndex == recommandationGoods.Tools) {
					return DataManager.Instance.GetWeaponPricesAlter (5, 0);
				} else if (goodIndex == recommandationGoods.Shots) {
					return DataManager.Instance.GetTweakerPrice (2, 2);
				} else if (goodIndex == recommandationGoods.Money) {
					return DataManager.Instance.GetCoinPrice (2, 2);
				}
			}

			return 0;
		}

		public bool getRecGoodStatus(){
			// Reports whether the recommended item is already owned: the weapon unlock flag for
			// Tools and Fruits, and a count of at least 9999 for Shots. Money returns false.
			if (currentRecGood == recommandationGoods.Tools) {
				return DataManager.Instance.GetUnlockWeaponState (5);
			} else if (currentRecGood == recommandationGoods.Fruits) {
				return DataManager.Instance.GetUnlockWeaponState (4);
			} else if (currentRecGood == recommandationGoods.Shots) {
				return DataManager.Instance.m_numSlingshot.Value >= 9999;
			} else {
				return false;
			}
		}

		public void getStageGift(){
			// Adds coins equal to currentStage × 100, for example 300 at stage 3, then restores
			// the button through buyRecComplete.
			DataManager.Instance.myMoney.Value += GameManager.Instance.currentStage * 100;
			buyRecComplete ();
		}


		public void buyRecComplete(){
			// Shows the buy button again with the localized "GotIt" text. m_buyDoneButton is left
			// as buyRecommandGoods set it.
			NGUITools.SetActive(m_buyButton, true);
			m_buyButton.transform.FindChild("Label").GetComponent<UILabel>().text = Localization.instance.Get ("GotIt");
		}
	}
