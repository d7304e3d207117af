using UnityEngine;
using Xunit;

// Job 22: the GameOver screen as UIController brings it up after a game, and the rules it applies:
// stage stars and next-stage unlock, skill unlock on level-up, the recommended good.
public class GameOverTests : GameTest
{
	readonly UIController ui;
	readonly UIGameOverController over;
	readonly GameManager game;
	readonly DataManager data;

	public GameOverTests()
	{
		ui = BootScene.Build();
		GameObject root = ui.gameObject;
		LobbyViews(root);
		Scene.Widgets(ui.m_stagePanel, "StageNumber:UILabel", "Q1/q1Label:UILabel", "Q1/q1Icon:UISlicedSprite",
			"Q2/q2Label:UILabel", "Q2/q2Icon:UISlicedSprite", "Q3/q3Label:UILabel");
		over = Scene.Script<UIGameOverController>("UI GameOver Controller", root, o =>
		{
			BootScene.Fields(o, "m_bestScoreCountLavel:UILabel", "m_wolfCountLabel:UILabel", "m_saveCountLabel:UILabel",
				"m_levelCountLabel:UILabel", "m_levelSlider:UISlider", "m_levelPercentCountLabel:UILabel",
				"m_scoreCountLabel:UILabel", "m_levelBonusScoreCountLabel:UILabel", "m_levelBonusCoinCountLabel:UILabel",
				"m_taskLabel:UILabel");
			o.m_highScore = Scene.Widget("High Score", o.gameObject);
			Scene.Widgets(o.m_highScore, "Main Menu", "item:UISlicedSprite", "Text Label:UILabel", "Price Label:UILabel", "Wool Sprite:UISprite");
			Scene.Obj("icon:UISlicedSprite", o.m_unlockNotice);
			Scene.Obj("Label:UILabel", o.m_buyButton);
			for (int i = 0; i < 4; i++)
				o.m_stars[i] = Scene.Widget("Star" + i, o.m_Stars);
		});
		Scene.Obj("gameManager:ScoreManager");
		game = GameManager.Instance;
		data = DataManager.Instance;
		Host.Frame();
	}

	// What UIController's story / endless views switch on the way back to the lobby.
	internal static void LobbyViews(GameObject ui)
	{
		Scene.Widgets(ui, "UI Story Mode", "UI Endless Mode", "Buttons/UIButtons",
			"Buttons/GameButtons/Lobby Button/Label", "Buttons/GameButtons/Endless Mode Button/Label",
			"Buttons/GameButtons/Story Mode Button/Label");
	}

	public override void Dispose()
	{
		GameManager.moneySystem = 0;
	}

	// A story game finished as GameManager.GameOver leaves it, then the GameOver screen up and played out.
	void Finish(int stage, int sheepLeft, bool quest1, bool quest2, GameManager.gameMode mode = GameManager.gameMode.STAGE)
	{
		game.currentGameMode = mode;
		game.currentStage = stage;
		game.SheepLeft = sheepLeft;
		game.currentQuestOneStatus = quest1 ? GameManager.gameQuestStatus.FINISHED : GameManager.gameQuestStatus.FAILED;
		game.currentQuestTwoStatus = quest2 ? GameManager.gameQuestStatus.FINISHED : GameManager.gameQuestStatus.PROGRESS;
		game.currState = GameManager.gameState.GAMEOVER;
		UIController.SwitchScene(UIController.EUIScene.GameOver);
		Host.Seconds(5f);
		Assert.Equal(UIController.EUIScene.GameOver, UIController.CurScene());
	}

	static string Text(GameObject parent, string child)
	{
		return parent.transform.FindChild(child).GetComponent<UILabel>().text;
	}

	// A story game ended by GameManager.GameOver: 1,000 points at level 2 with 40% give 102 experience,
	// level 3 at 6%, and the score shown with level 3's bonus is the best stored.
	[Fact]
	public void GameOverShowsTheStageResultAndNextStageGoesToItsPanel()
	{
		ui.m_prevBestScore = 900;
		ui.m_prevLevel = 2;
		ui.m_prevExp = 40;
		data.gameLevel.Value = 2;
		data.m_numSlingshot.Value = 1;
		game.p_hitWolfNum.Value = 12;
		game.p_saveSheep.Value = 3;
		ScoreManager.Instance.p_gameScore.Value = 1000;
		game.currentGameMode = GameManager.gameMode.STAGE;
		game.currentStage = 3;
		game.currentQuestOneStatus = GameManager.gameQuestStatus.FINISHED;
		game.currentQuestTwoStatus = GameManager.gameQuestStatus.FINISHED;
		game.currState = GameManager.gameState.GAME;
		game.GameOver();
		Host.Seconds(5f);

		Assert.Equal("900", over.m_bestScoreCountLavel.text);
		Assert.Equal("12", over.m_wolfCountLabel.text);
		Assert.Equal("3", over.m_saveCountLabel.text);
		Assert.Equal("1,030", over.m_scoreCountLabel.text);
		Assert.Equal(1030, data.bestScore.Value);
		Assert.Equal("Lv. 3", over.m_levelCountLabel.text);
		Assert.Equal("6%", over.m_levelPercentCountLabel.text);
		Assert.Equal(6, ui.CharacterLevelPercent);
		Assert.Equal(5, data.m_numSlingshot.Value);
		Assert.Equal("完成 2", over.m_taskLabel.text);
		Assert.True(over.m_stars[2].activeSelf);
		Assert.Equal(2, data.GetUnlockStagesState(2));
		Assert.Equal(0, data.GetUnlockStagesState(3));
		Assert.True(over.m_nextStage.activeSelf);
		Assert.True(over.m_unlockNotice.activeSelf);
		Assert.Equal("skill_shot", over.m_unlockNotice.transform.FindChild("icon").GetComponent<UISlicedSprite>().spriteName);
		Assert.Equal(1, data.GetUnlockSkills(0));
		Assert.Equal("spanner", over.m_highScore.transform.FindChild("item").GetComponent<UISlicedSprite>().spriteName);
		Assert.Equal(data.GetWeaponPrices(5, 0).ToString(), Text(over.m_highScore, "Price Label"));

		over.SendMessage("CallChoose");
		Assert.Equal(GameManager.gameState.MENU, game.currState);
		over.SendMessage("NextStage");
		Host.Seconds(2f);

		Assert.Equal(UIController.EUIScene.Lobby, UIController.CurScene());
		Assert.Equal(4, game.currentStage);
		Assert.Equal(3, ui.backFlag);
		Assert.True(ui.m_stagePanel.activeSelf);
		Assert.Equal("4", Text(ui.m_stagePanel, "StageNumber"));
		NoErrors();
	}

	[Theory]
	[InlineData(0, false, false, 0, -1, 0, -1)]	// no star: the stage stays open, the next locked
	[InlineData(1, false, false, 0, -1, 1, 0)]	// a sheep kept: one star opens the next stage
	[InlineData(0, false, true, 0, -1, 1, 0)]	// the second quest alone is a star too
	[InlineData(3, true, true, 1, 0, 3, 0)]
	[InlineData(1, true, false, 0, 2, 2, 2)]	// the next stage's own stars are kept
	[InlineData(0, true, true, 3, 2, 3, 2)]	// fewer stars than before: nothing lowered
	public void StarsAreKeptAndTheNextStageOpens(int sheepLeft, bool quest1, bool quest2, int before, int nextBefore, int after, int nextAfter)
	{
		data.SetUnlockStagesState(4, before);
		data.SetUnlockStagesState(5, nextBefore);

		Finish(5, sheepLeft, quest1, quest2);

		int stars = (sheepLeft > 0 ? 1 : 0) + (quest1 ? 1 : 0) + (quest2 ? 1 : 0);
		Assert.True(over.m_stars[stars].activeSelf);
		Assert.Equal(stars, over.stageStars);
		Assert.Equal(after, data.GetUnlockStagesState(4));
		Assert.Equal(nextAfter, data.GetUnlockStagesState(5));
		Assert.Equal(after > 0, over.m_nextStage.activeSelf);
	}

	[Fact]
	public void LastStageHasNoNextStage()
	{
		Finish(30, 1, false, false);
		over.SendMessage("NextStage");
		Host.Frame();

		Assert.Equal(1, data.GetUnlockStagesState(29));
		Assert.False(PlayerPrefs.HasKey("StageState30"));
		Assert.Equal(30, game.currentStage);
	}

	[Theory]
	[InlineData(GameManager.gameMode.STAGE, 1, "UI Story Mode")]
	[InlineData(GameManager.gameMode.ENDLESS, 2, "UI Endless Mode")]
	public void MainMenuGoesBackToTheModeOfTheGame(GameManager.gameMode mode, int backFlag, string view)
	{
		data.SetUnlockStagesState(0, 2);
		Finish(1, 1, true, true, mode);
		Assert.Equal(mode == GameManager.gameMode.STAGE, over.m_Stars.activeSelf);
		Assert.Equal(mode == GameManager.gameMode.ENDLESS, over.m_bestScore.activeSelf);
		Assert.Equal(mode == GameManager.gameMode.STAGE ? 3 : 2, data.GetUnlockStagesState(0));

		over.SendMessage("CallMainMenu");
		Host.Seconds(2f);

		Assert.Equal(UIController.EUIScene.Lobby, UIController.CurScene());
		Assert.Equal(mode, game.currentGameMode);
		Assert.Equal(backFlag, ui.backFlag);
		Assert.True(ui.transform.FindChild(view).gameObject.activeSelf);
		Assert.Equal(GameManager.gameState.MENU, game.currState);
		NoErrors();
	}

	// Skills unlock at levels 3, 5, 7, 9: a level-up opens the first locked one reached (one per game)
	// and refills the slingshots.
	[Theory]
	[InlineData(2, 3, 0, 0)]
	[InlineData(4, 5, 1, 1)]
	[InlineData(2, 4, 1, -1)]	// level 4 reaches no new skill
	[InlineData(3, 3, 0, -1)]	// no level-up: nothing, though skill 0 is locked
	[InlineData(4, 9, 1, 1)]	// several levels: only the first locked skill
	public void LevelUpUnlocksTheFirstSkillReached(int prevLevel, int level, int unlocked, int skill)
	{
		for (int i = 0; i < unlocked; i++)
			data.SetUnlockSkills(i, 1);
		ui.m_prevLevel = prevLevel;
		data.gameLevel.Value = level;
		data.m_numSlingshot.Value = 1;

		Finish(1, 1, false, false, GameManager.gameMode.ENDLESS);

		Assert.Equal(skill >= 0, over.m_unlockNotice.activeSelf);
		for (int i = 0; i < 4; i++)
			Assert.Equal(i < unlocked || i == skill ? 1 : 0, data.GetUnlockSkills(i));
		if (skill >= 0)
			Assert.Equal(new[] { "skill_shot", "skill_pen", "skill_dog", "skill_bomb" }[skill],
				over.m_unlockNotice.transform.FindChild("icon").GetComponent<UISlicedSprite>().spriteName);
		Assert.Equal(prevLevel < level ? 5 : 1, data.m_numSlingshot.Value);
	}

	// The tool until it is owned, then unlimited slingshots, then coins; in wool mode the page only
	// moves on (buy button, animation) when the wool covers the price.
	[Theory]
	[InlineData(false, 5, 0, 0, "spanner", true)]
	[InlineData(true, 5, 0, 0, "tweaker", true)]
	[InlineData(true, 9999, 0, 0, "coin3", true)]
	[InlineData(false, 5, 1, 0, "spanner", true)]
	[InlineData(false, 5, 1, -1, "spanner", false)]
	[InlineData(true, 5, 1, -1, "tweaker", false)]
	public void RecommendedGoodAndItsBuyButton(bool toolOwned, int slingshots, int moneySystem, int woolOverPrice, string sprite, bool offered)
	{
		GameManager.moneySystem = moneySystem;
		if (toolOwned)
			data.SetUnlockWeaponState(5);
		data.m_numSlingshot.Value = slingshots;
		data.myWool.Value = (toolOwned ? data.GetTweakerPrice(2, 2) : data.GetWeaponPricesAlter(5, 0)) + woolOverPrice;
		over.m_buyButton.SetActive(false);

		Finish(1, 1, false, false, GameManager.gameMode.ENDLESS);

		Assert.Equal(sprite, over.m_highScore.transform.FindChild("item").GetComponent<UISlicedSprite>().spriteName);
		Assert.Equal(offered, over.m_buyButton.activeSelf);
		Assert.Equal(offered, over.m_gameResult.GetComponent<TweenPosition>() != null);
	}
}
