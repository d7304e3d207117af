/*
 * Each test starts from the scene the constructor builds with GameScene.Build, plus a lobby
 * controller object, GameOverTests.LobbyViews run on the UI, the Game screen's UIGameController
 * kept as hud with its pause, buy, fox and revenge panels hidden, an InAppManager made by
 * Scene.Script for m_inGameBuy, and an OK popup prefab. Tests start a game with
 * GameScene.StartGame, drive the HUD by SendMessage with handler names, and move time with
 * Host.Frame, Host.Seconds or GameScene.Until. They then check game state, quest statuses,
 * Time.timeScale, DataManager counts, panels and labels. Dispose resets the static
 * GameManager.moneySystem.
 */
using UnityEngine;
using Xunit;

// Jobs 20 (in-game slots and buying, pause, back to the lobby) and 21 (game end: sheep countdown,
// last stage wave, final wolf), and the stage quest statuses, on GameScene.
public class GameEndTests : GameTest
{
	readonly UIGameController hud;

	public GameEndTests()
	{
		GameScene.Build();
		GameObject ui = UIController.Instance.gameObject;
		Scene.Obj("UI Lobby Controller", ui);
		GameOverTests.LobbyViews(ui);
		hud = UIController.Instance.m_uiControllers[(int)UIController.EUIScene.Game].GetComponent<UIGameController>();
		foreach (GameObject panel in new[] { hud.m_pausePanel, hud.m_buyPanel, hud.m_buyFoxPanel, hud.m_RevangePanel })
			panel.SetActive(false);
		// WoolPaysForAPackOrAFox reads hud.m_inGameBuy.activeSelf to tell whether the wool shop
		// came up.
		Scene.Script<InAppManager>("m_inGameBuy", hud.gameObject, m =>
			m.m_buyWoolTap = Scene.Obj("Wool Tab:UICheckbox", m.gameObject).GetComponent<UICheckbox>());
		// Only these two labels are wired; the failed purchase in the first slot test reads
		// explanationLabel of the UIPopup it finds.
		Scene.Prefab("_UI/Prefeb/Panel Popup Ok", p => BootScene.Fields(p.AddComponent<UIPopup>(), "explanationLabel:UILabel", "submitLabel:UILabel"));
	}

	public override void Dispose()
	{
		// xUnit disposes each test's instance after the test, so the wool mode set in
		// WoolPaysForAPackOrAFox does not reach later tests through this static.
		GameManager.moneySystem = 0;
	}

	static T Find<T>() where T : Object
	{
		return Object.FindObjectOfType(typeof(T)) as T;
	}

	static string Text(GameObject parent, string child)
	{
		return parent.transform.FindChild(child).GetComponent<UILabel>().text;
	}

	// A game on a field with the one sheep in the wolves' way.
	static GameManager OneSheepGame(GameManager.gameMode mode)
	{
		GameManager.Instance.sheepPoints = new[] { GameManager.Instance.sheepPoints[0] };
		return GameScene.StartGame(mode);
	}

	// Job 20
	[Fact]
	public void ASlotChoosesItsSkillAndAnEmptyOneOffersItsPackFromTheStore()
	{
		// Only bullet kind 0 gets stock (5): slot 1 then has a skill to choose, while slot 2 has
		// none and offers its pack.
		DataManager.Instance.setBulletCounts(0, 5);
		GameManager gm = GameScene.StartGame(GameManager.gameMode.ENDLESS);

		hud.SendMessage("Slot1Select");
		Assert.Equal(GameManager.bulletOption.SHOT, gm.currBulletOption);
		Assert.Equal(1.2f, hud.m_slot1.transform.localScale.x);

		hud.SendMessage("Slot2Select");
		Assert.True(hud.m_buyPanel.activeSelf);
		Assert.Equal("skill_pen", hud.m_buyPanel.transform.FindChild("item").GetComponent<UISlicedSprite>().spriteName);
		Assert.Equal("50", Text(hud.m_buyPanel, "countLabel"));
		Assert.Equal("1", Text(hud.m_buyPanel, "Price Label"));
		Assert.Equal(GameManager.gameState.PAUSE, gm.currState);
		Assert.Equal(0f, Time.timeScale);

		hud.SendMessage("inGameBuy");
		Assert.False(hud.m_buyPanel.activeSelf);
		// Store.Requests holds the product names asked of the store; the request alone grants
		// nothing, so both counts below stay 0 and the popup reports the failure.
		Assert.Equal(new[] { "InAppBuyInGameBullet2" }, Store.Requests);
		Assert.Equal(0, gm.bulletCounts[2]);
		Assert.Equal(0, DataManager.Instance.GetBulletCounts(1));
		Assert.Equal("PurchaseFailed", Find<UIPopup>().explanationLabel.text);
		NoErrors();
	}

	// Wool mode: a pack or a fox is paid from the wool when it covers the price; short by one, the
	// wool shop comes up and nothing is granted.
	[Theory]
	[InlineData("Slot2Select", "inGameBuy", 0)]
	[InlineData("Slot2Select", "inGameBuy", -1)]
	[InlineData("FoxSelect", "inGameBuyFox", 0)]
	[InlineData("FoxSelect", "inGameBuyFox", -1)]
	public void WoolPaysForAPackOrAFox(string slot, string buy, int overPrice)
	{
		GameManager.moneySystem = 1;
		DataManager data = DataManager.Instance;
		GameManager gm = GameScene.StartGame(GameManager.gameMode.ENDLESS);
		// Slot 2's pack is priced by index 1 of inGameBulletPriceAlter, the fox by foxPriceAlter;
		// the same value must show on the panel.
		int price = buy == "inGameBuy" ? data.inGameBulletPriceAlter[1] : data.foxPriceAlter;
		while (Find<FoxManager>() != null)	// the fox an endless game calls at its start
		{
			// Destroy takes effect at a frame's end, so the frame is needed before looking again;
			// the loop also removes a second fox if there is one.
			Object.Destroy(Find<FoxManager>().gameObject);
			Host.Frame();
		}
		// Wool is set to exactly the price or one short: with a price of 30, that is 30 or 29,
		// leaving 0 after paying or 29, that is price - 1, unpaid.
		data.myWool.Value = price + overPrice;

		hud.SendMessage(slot);
		GameObject panel = buy == "inGameBuy" ? hud.m_buyPanel : hud.m_buyFoxPanel;
		Assert.Equal(price.ToString(), Text(panel, "Price Label"));
		Assert.Equal("wool1", panel.transform.FindChild("CoinSprite").GetComponent<UISprite>().spriteName);
		hud.SendMessage(buy);

		bool paid = overPrice >= 0;
		Assert.Equal(paid ? 0 : price - 1, data.myWool.Value);
		if (buy == "inGameBuy")
			Assert.Equal(paid ? 50 : 0, gm.bulletCounts[2]);
		else
			Assert.Equal(paid, Find<FoxManager>() != null);
		Assert.Equal(!paid, hud.m_inGameBuy.activeSelf);
		Assert.Empty(Store.Requests);
		NoErrors();
	}

	[Fact]
	public void PauseResumeAndBackToTheLobby()
	{
		DataManager data = DataManager.Instance;
		GameManager gm = GameScene.StartGame(GameManager.gameMode.STAGE, 2);
		Host.Seconds(1f);
		// Money earned in the game is added to myMoney on leaving through BackMain, so the coins
		// grow by exactly 7.
		data.gainedMoney = 7;
		int coins = data.myMoney.Value;

		hud.SendMessage("PauseOn");
		Assert.True(hud.m_pausePanel.activeSelf);
		Assert.Equal(GameManager.gameState.PAUSE, gm.currState);
		Assert.Equal(0f, Time.timeScale);
		hud.SendMessage("Resume");
		Assert.False(hud.m_pausePanel.activeSelf);
		Assert.Equal(GameManager.gameState.GAME, gm.currState);
		Assert.Equal(1f, Time.timeScale);

		hud.SendMessage("PauseOn");
		hud.SendMessage("BackMain");
		Host.Seconds(1.5f);

		Assert.Equal(UIController.EUIScene.Lobby, UIController.CurScene());
		Assert.Equal(GameManager.gameState.MENU, gm.currState);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(2, data.GameCount);
		Assert.Equal(coins + 7, data.myMoney.Value);
		Assert.Equal(1, UIController.Instance.backFlag);
		Assert.True(UIController.Instance.transform.FindChild("UI Story Mode").gameObject.activeSelf);
		Assert.Null(Find<MySheepManager>());
		NoErrors();
	}

	// The app sent to the background freezes the game; back, only a game that was running goes on.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void AppPauseResumesOnlyARunningGame(bool pausedFirst)
	{
		GameManager gm = GameScene.StartGame(GameManager.gameMode.ENDLESS);
		if (pausedFirst)
			hud.SendMessage("PauseOn");
		Host.Frame();

		Host.Pause();
		Assert.Equal(GameManager.gameState.PAUSE, gm.currState);
		Assert.Equal(0f, Time.timeScale);
		Host.Frame();
		Host.Resume();

		Assert.Equal(pausedFirst ? GameManager.gameState.PAUSE : GameManager.gameState.GAME, gm.currState);
		Assert.Equal(pausedFirst ? 0f : 1f, Time.timeScale);
		Assert.Equal(pausedFirst, hud.m_pausePanel.activeSelf);
		NoErrors();
	}

	// Job 21
	[Fact]
	public void TheLastSheepCarriedOffCountsDownToGameOver()
	{
		GameManager gm = OneSheepGame(GameManager.gameMode.STAGE);
		// GameScene.Until returns false when its limit passes without the condition, so a stuck
		// game fails here instead of hanging.
		Assert.True(GameScene.Until(() => Find<SheepAddBuy>() != null, 30));
		SheepAddBuy popup = Find<SheepAddBuy>();
		Host.Frame();
		Assert.Equal(0, gm.SheepLeft);
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal("diamond", popup.m_submitButton.transform.FindChild("Coin Sprite").GetComponent<UISprite>().spriteName);

		// After 1.5 s the slider is about half, so the countdown lasts about 3 s and runs though
		// Time.timeScale is 0; 1.6 s more, 3.1 in all, passes its end.
		Host.Seconds(1.5f);
		Assert.Equal(0.5f, popup.m_sheepAddSlider.sliderValue, 1);
		Assert.Equal(GameManager.gameState.GAME, gm.currState);
		Host.Seconds(1.6f);

		Assert.Null(Find<SheepAddBuy>());
		Assert.Equal(GameManager.gameState.GAMEOVER, gm.currState);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(GameManager.gameQuestStatus.FAILED, gm.currentQuestTwoStatus);
		Assert.Equal(2, DataManager.Instance.GameCount);
		Host.Seconds(1.5f);
		Assert.Equal(UIController.EUIScene.GameOver, UIController.CurScene());
		NoErrors();
	}

	[Fact]
	public void TheLastStageWaveGoneEndsTheGameWithItsQuestsSettled()
	{
		GameManager gm = GameScene.StartGame(GameManager.gameMode.STAGE, 1);
		Assert.True(GameScene.Until(() => gm.currState == GameManager.gameState.GAMEOVER, 300));

		// The test shoots no wolf, so the kill quest is not reached, while the at-most quest,
		// never passed, is finished once the last wave, level 3, is gone.
		Assert.Equal(3, gm.currLevel);
		Assert.Equal(1, gm.SheepLeft);
		Assert.NotEqual(GameManager.gameQuestStatus.FINISHED, gm.currentQuestOneStatus);
		Assert.Equal(GameManager.gameQuestStatus.FINISHED, gm.currentQuestTwoStatus);
		Host.Seconds(1.5f);
		Assert.Equal(UIController.EUIScene.GameOver, UIController.CurScene());
		NoErrors();
	}

	// The final wolf beaten to 10 HP or less in its 10 s brings the sheep back and the game goes on;
	// short of it, the countdown comes back and ends the game. A beat takes 1 to 2 HP, not always 1: 90 beats are enough, 44 never.
	[Theory]
	[InlineData(90, true)]
	[InlineData(44, false)]
	public void TheFinalWolfBeatenBringsTheSheepBack(int beats, bool beaten)
	{
		GameManager gm = OneSheepGame(GameManager.gameMode.ENDLESS);
		Object.Destroy(Find<MySheepManager>().gameObject);
		Assert.True(GameScene.Until(() => Find<SheepAddBuy>() != null, 1));

		hud.SendMessage("startFinalWolf");
		Assert.True(hud.m_RevangePanel.activeSelf);
		for (int i = 0; i < beats; i++)
		{
			hud.SendMessage(i % 2 == 0 ? "beatFinalWolfLeft" : "beatFinalWolfRight");
			Host.Frame();
		}
		// The bounds read the slider as HP out of 100 with 1 to 2 HP per beat: 44 beats leave 12
		// to 55 HP, above 10, while 90 leave at most 9, so the outcome is the same on every run.
		Assert.InRange(hud.m_RevangePanel.transform.FindChild("Progress Bar").GetComponent<UISlider>().sliderValue, (100 - 2 * beats) / 100f, (100 - beats - 1) / 100f);
		Assert.True(GameScene.Until(() => !hud.bRevanging, 10));

		Assert.False(hud.m_RevangePanel.activeSelf);
		Assert.Equal(GameManager.gameState.GAME, gm.currState);
		Assert.Equal(!beaten, Find<SheepAddBuy>() != null);
		// 3.1 s is past the countdown of about 3 s, so an unbeaten wolf ends the game while a
		// beaten one leaves the returned sheep playing.
		Host.Seconds(3.1f);
		Assert.Equal(beaten ? GameManager.gameState.GAME : GameManager.gameState.GAMEOVER, gm.currState);
		Assert.Equal(beaten ? 1 : 0, gm.SheepLeft);
		NoErrors();
	}

	// Stage 1: kill 10 wolves (finished once reached) and let at most 3 sheep be caught (failed once passed).
	[Theory]
	[InlineData(9, 3, GameManager.gameQuestStatus.PROGRESS, GameManager.gameQuestStatus.PROGRESS, "killWolfCount 9/10", "sheepCatchedCount 3")]
	[InlineData(10, 4, GameManager.gameQuestStatus.FINISHED, GameManager.gameQuestStatus.FAILED, "[00ff00]killWolfCount 10/10[-]", "[ff0000]sheepCatchedCount  >0[-]")]
	public void AQuestFinishesWhenReachedAndAnAtMostQuestFailsOncePassed(int kills, int caught,
		GameManager.gameQuestStatus one, GameManager.gameQuestStatus two, string label1, string label2)
	{
		GameManager gm = GameScene.StartGame(GameManager.gameMode.STAGE, 1);
		// Counters are set directly: 10 of 10 kills finishes quest one, 4 caught passes the limit
		// of 3 and fails quest two, and 9 and 3 leave both in progress.
		gm.p_hitWolfNum.Value = kills;
		gm.sheepCatchedCount = caught;
		Host.Frames(2);

		Assert.Equal(one, gm.currentQuestOneStatus);
		Assert.Equal(two, gm.currentQuestTwoStatus);
		// Finished text is wrapped in NGUI's green [00ff00]...[-] colour tags, failed text in red
		// [ff0000].
		Assert.Equal(label1, hud.m_quest1Label.GetComponent<UILabel>().text);
		Assert.Equal(label2, hud.m_quest2Label.GetComponent<UILabel>().text);
	}

	// Stage 9 allows no skill: the dog called from its slot fails it at once.
	[Fact]
	public void UsingASkillFailsTheNoSkillQuest()
	{
		// Kind 2 is stocked so that slot 3 has the dog to call.
		DataManager.Instance.setBulletCounts(2, 10);
		GameManager gm = GameScene.StartGame(GameManager.gameMode.STAGE, 9);
		Host.Frame();
		Assert.Equal(GameManager.gameQuestStatus.PROGRESS, gm.currentQuestTwoStatus);

		hud.SendMessage("Slot3Select");
		Host.Frames(2);
		Assert.Equal(GameManager.gameQuestStatus.FAILED, gm.currentQuestTwoStatus);
		Assert.Equal("[ff0000]skillUsedCount  >0[-]", hud.m_quest2Label.GetComponent<UILabel>().text);
	}
}
