/*
 * Drives the lobby through the shared test host. Each test seeds DataManager values (launch days,
 * wallet, gifts, character), builds the boot scene and switches to the lobby, then acts by
 * SendMessage or simulated clicks and checks the resulting UI and saved state. Helpers build the
 * widget trees the lobby scripts look up (menu, gifts, achievements, option and help prefabs,
 * character switch, popups) before the next frame starts those scripts. GameManager.moneySystem is
 * static, so Dispose puts it back to 0 after each test.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// Jobs 4-8: daily reward, lobby menu, options, help pages, characters; the daily streak rules.
public class LobbyTests : GameTest
{
	/// <summary>
	/// Taken once by the field initializer; tests write its fields before calling Lobby() so that
	/// the lobby's startup reads the seeded values.
	/// </summary>
	readonly DataManager d = DataManager.Instance;

	/// <summary>
	/// Only the static money system is reset here; a test that switches to wool mode would
	/// otherwise carry wool prices into the next test.
	/// </summary>
	public override void Dispose()
	{
		GameManager.moneySystem = 0;
	}

	/// <summary>
	/// Formats the date the given number of days before today in the day-month-year form the tests
	/// compare with lastLaunchDay and lastRewardDay, so Day(0) is today and Day(1) is yesterday.
	/// </summary>
	static string Day(int ago)
	{
		return DateTime.Today.AddDays(-ago).ToString("dd-MM-yyyy");
	}

	// The boot scene switched to the lobby, whose Start has run.
	static UILobbyController Lobby()
	{
		// One frame after the build lets the boot scripts start before the scene switch is
		// requested.
		BootScene.Build();
		Host.Frame();
		UIController.SwitchScene(UIController.EUIScene.Lobby);
		// Pumps at most 500 frames waiting for the switch, so a switch that never completes fails
		// the assertions instead of hanging the run.
		for (int i = 0; i < 500 && UIController.CurScene() != UIController.EUIScene.Lobby; i++)
			Host.Frame();
		// Two more frames after the switch give the lobby time to finish its startup before the
		// caller asserts.
		Host.Frames(2);
		return UILobbyController.Instance;
	}

	static bool Checked(UILobbyController l, int day)
	{
		PanelDaily daily = l.m_dailyPanel.GetComponent<PanelDaily>();
		// Reads PanelDaily's field named "reward" plus the day by reflection, so day 7 reads
		// reward7; a day with no such field makes GetField return null and the call throws.
		return ((GameObject)typeof(PanelDaily).GetField("reward" + day).GetValue(daily)).GetComponent<UICheckbox>().isChecked;
	}

	static void Popups()
	{
		// Registers both popup prefabs with a UIPopup whose four fields are given as name:type
		// pairs.
		foreach (string path in new[] { "_UI/Prefeb/Panel Popup", "_UI/Prefeb/Panel Popup Ok" })
			Scene.Prefab(path, p => BootScene.Fields(p.AddComponent<UIPopup>(), "submitButton:UIEventListener",
				"cancelButton:UIEventListener", "explanationLabel:UILabel", "submitLabel:UILabel"));
	}

	static UIPopup OpenPopup()
	{
		Transform pos = GameObject.Find("Popup Pos").transform;
		// The newest popup is taken to be the last child; with no popup open the index is -1 and
		// GetChild throws.
		return pos.GetChild(pos.childCount - 1).GetComponent<UIPopup>();
	}

	// Job 4: the day after day 6 is day 7; its reward, the FRUIT bullet, is taken from the daily panel.
	[Fact]
	public void DailyRewardOfTheNextDayIsOfferedAndTaken()
	{
		// Launch and reward were both yesterday at day 6, so startup continues the streak to day 7
		// and today's reward is still open.
		d.launchedDays = 6;
		d.lastLaunchDay = d.lastRewardDay = Day(1);
		UILobbyController l = Lobby();
		UIShopController shop = UIShopController.Instance;

		Assert.Equal(7, d.launchedDays);
		Assert.True(l.m_dailyPanel.activeInHierarchy);
		Assert.True(Checked(l, 7));
		// The main buttons stay hidden while the daily panel is up.
		Assert.False(l.m_Buttons.activeSelf);

		// Calls the reward handler by name, as the panel's button would.
		l.SendMessage("getDailyReward");
		Host.Frame();

		Assert.True(d.GetUnlockWeaponState(4));
		Assert.Equal(1, shop.GetBulletUnLockData(4));
		Assert.Equal(GameManager.bulletGrade.FRUIT, GameManager.Instance.itemSlot1);
		// With the reward date now today, a second launch today no longer offers the panel (the 3,
		// 0 case of the streak theory).
		Assert.Equal(Day(0), d.lastRewardDay);
		Assert.False(l.m_dailyPanel.activeSelf);
		Assert.True(l.m_Buttons.activeSelf);
		Assert.True(l.m_minislotPanel.activeSelf);
		NoErrors();
	}

	// The streak: the day after the last launch goes on (7 wraps to 1), a gap or a first launch is
	// day 1; the panel shows only while today's reward is not taken (a second launch today keeps the day).
	[Theory]
	[InlineData(2, 1, 3, true)]
	[InlineData(7, 1, 1, true)]
	[InlineData(4, 2, 1, true)]
	[InlineData(0, -1, 1, true)]
	[InlineData(3, 0, 3, false)]
	public void DailyStreakAcrossDays(int days, int lastLaunchAgo, int expectedDay, bool offered)
	{
		// Cases traced: 2 days, last launch yesterday, gives day 3; 7 days wraps to day 1; a
		// two-day gap resets to 1; no saved dates gives 1; a launch already made today keeps day 3
		// and offers nothing.
		d.launchedDays = days;
		// A negative count leaves both dates unset, which is the first-launch case.
		if (lastLaunchAgo >= 0)
			d.lastLaunchDay = d.lastRewardDay = Day(lastLaunchAgo);

		UILobbyController l = Lobby();

		Assert.Equal(expectedDay, d.launchedDays);
		Assert.Equal(Day(0), d.lastLaunchDay);
		Assert.Equal(offered, l.m_dailyPanel.activeInHierarchy);
		Assert.Equal(offered, Checked(l, expectedDay));
		NoErrors();
	}

	[Theory]
	[InlineData(1, 400, 0)]
	[InlineData(2, 800, 0)]
	[InlineData(3, 0, 2)]
	[InlineData(4, 1000, 0)]
	[InlineData(5, 2000, 0)]
	[InlineData(6, 0, 5)]
	public void DailyRewardOfEachDay(int day, int coins, int boosters)
	{
		// Setting one day less, with yesterday as the last launch, makes startup advance to the
		// day under test; lastRewardDay is not set, so the reward is offered.
		d.launchedDays = day - 1;
		d.lastLaunchDay = Day(1);
		UILobbyController l = Lobby();

		l.SendMessage("getDailyReward");

		// Money and both booster counts must equal the reward exactly, so the test relies on the
		// wallet starting at zero; days 3 and 6 pay boosters instead of coins.
		Assert.Equal(coins, d.myMoney.Value);
		Assert.Equal(boosters, d.m_curMultiCount.Value);
		Assert.Equal(boosters, d.m_curBombCount.Value);
		// Weapon 4 is day 7's reward, so no earlier day may unlock it.
		Assert.False(d.GetUnlockWeaponState(4));
		NoErrors();
	}

	// The lobby's menu with its gift and achievement panels; the option panel is a prefab.
	static Menu Menu(UILobbyController l)
	{
		GameObject lobby = l.gameObject;
		// Three gifts, each with the four children the gift panel reads, kept inactive until the
		// gift button opens the panel.
		l.m_giftSelect = Scene.Obj("Gift Select", lobby);
		for (int g = 1; g <= 3; g++)
			foreach (string part in new[] { "/CoinSprite", "/Price Label", "/Bought Label", "/Click Label" })
				Scene.Widget("gift" + g + part, l.m_giftSelect);
		l.m_giftSelect.SetActive(false);
		l.m_achievementPanel = Scene.Obj("Achievements", lobby);
		l.m_achievementPanel.SetActive(false);
		// Nineteen achievement rows, each with title, description, icon and status; the menu test
		// reads rows 9 and 10.
		l.achivements = new GameObject[19];
		for (int i = 0; i < 19; i++)
			Scene.Widgets(l.achivements[i] = Scene.Obj("ach" + i, l.m_achievementPanel), "LabelTitle", "LabelDescription", "icon", "Status");
		// These three buttons are the ones the lobby disables while the achievement panel is open.
		l.m_Info = Scene.Widget("Info", lobby).GetComponent<UIButton>();
		l.m_Option = Scene.Widget("Option", lobby).GetComponent<UIButton>();
		l.m_BuyCoin = Scene.Widget("BuyCoin", lobby).GetComponent<UIButton>();
		// The help and contact prefabs let the option panel's help and info buttons instantiate
		// them.
		Scene.Prefab("_UI/Prefeb/Panel Help");
		Scene.Prefab("_UI/Prefeb/Panel Contact Info");
		// The init callback wires the Menu's fields before its startup runs; the gift button is
		// the lobby's own object, given a listener here.
		return Scene.Script<Menu>("Menu", lobby, m =>
		{
			foreach (string f in new[] { "m_optionButtonEL", "m_statsButtonEL", "m_moreGameButtonEL", "m_GameCenterButtonEL", "m_AchievementButtonEL" })
				BootScene.Fields(m, f + ":UIEventListener");
			m.m_giftButton = l.m_giftButton;
			m.m_giftButtonEL = l.m_giftButton.AddComponent<UIEventListener>();
			m.m_panelStatsPrefab = Host.NewPrefab("Panel Stats");
			m.m_panelOptionPrefeb = Scene.Prefab("Panel Option", p =>
			{
				PanelOption o = p.AddComponent<PanelOption>();
				BootScene.Fields(o, "m_closeEL:UIEventListener", "m_helpButtonEL:UIEventListener", "m_infoButtonEL:UIEventListener", "m_versionLabel:UILabel");
				// Music and effects each carry a checkbox and a listener on the same object, and
				// the option panel gets both from it.
				GameObject music = Scene.Obj("Music:UICheckbox,UIEventListener", p), effects = Scene.Obj("Effects:UICheckbox,UIEventListener", p);
				o.m_bgmSoundCheckbox = music.GetComponent<UICheckbox>();
				o.m_bgmSoundEL = music.GetComponent<UIEventListener>();
				o.m_effectSoundCheckbocx = effects.GetComponent<UICheckbox>();
				o.m_effectSoundEL = effects.GetComponent<UIEventListener>();
			});
		});
	}

	static GameObject Gift(UILobbyController l, string part)
	{
		// Looks up a slash-separated path below the gift panel, such as gift1/Price Label.
		return l.m_giftSelect.transform.FindChild(part).gameObject;
	}

	// Job 5: the menu's buttons; gift prices and bought marks per money system; earned achievements.
	[Fact]
	public void MenuButtonsOpenTheirPanels()
	{
		UILobbyController l = Lobby();
		Menu m = Menu(l);
		// Gift 2 owned and one achievement earned are set before the frame, so the menu's first
		// update shows them.
		d.hasGotGift2 = true;
		d.AchievementKillFox100 = 1;
		Host.Frame();

		Host.Click(m.m_optionButtonEL.gameObject);
		Host.Click(m.m_statsButtonEL.gameObject);
		Host.Click(m.m_moreGameButtonEL.gameObject);
		Host.Click(m.m_GameCenterButtonEL.gameObject);
		// The option panel is instantiated under its position object, the stats panel under its
		// own, and both GameCenter requests are recorded by name.
		Assert.Equal("Panel Option(Clone)", m.m_panelOptionPos.transform.GetChild(0).name);
		Assert.Equal(1, m.m_panelStatsPos.transform.childCount);
		Assert.False(l.m_minislotPanel.activeSelf);
		Assert.Contains("MoreGames", GameCenter.Requests);
		Assert.Contains("ShowLeaderboards", GameCenter.Requests);

		Host.Click(m.m_giftButton);
		// In money system 0, gift 1 shows the diamond sprite and price 6, while the owned gift 2
		// shows Bought in place of its price.
		Assert.Equal("diamond", Gift(l, "gift1/CoinSprite").GetComponent<UISprite>().spriteName);
		Assert.Equal("6", Gift(l, "gift1/Price Label").GetComponent<UILabel>().text);
		Assert.False(Gift(l, "gift1/Bought Label").activeInHierarchy);
		Assert.True(Gift(l, "gift2/Bought Label").activeInHierarchy);
		Assert.False(Gift(l, "gift2/Price Label").activeInHierarchy);
		// After switching to wool mode and reopening, gift 3 shows the wool sprite and price 150.
		GameManager.moneySystem = 1;
		Host.Click(m.m_giftButton);
		Assert.Equal("wool1", Gift(l, "gift3/CoinSprite").GetComponent<UISprite>().spriteName);
		Assert.Equal("150", Gift(l, "gift3/Price Label").GetComponent<UILabel>().text);

		Host.Click(m.m_AchievementButtonEL.gameObject);
		Assert.True(l.m_achievementPanel.activeSelf);
		// Row index 10 carries title ACH11T; it is the row whose Status shows, matching the one
		// achievement flag set above, while row 9 stays unmarked.
		Assert.Equal("ACH11T", l.achivements[10].transform.FindChild("LabelTitle").GetComponent<UILabel>().text);
		Assert.True(l.achivements[10].transform.FindChild("Status").gameObject.activeSelf);
		Assert.False(l.achivements[9].transform.FindChild("Status").gameObject.activeSelf);
		Assert.False(l.m_Option.isEnabled);

		// Once all three gifts are owned, the next frame hides the gift button.
		d.hasGotGift1 = d.hasGotGift3 = true;
		Host.Frame();
		Assert.False(m.m_giftButton.activeSelf);
		NoErrors();
	}

	// Job 6: the option checkboxes mute music and effects, and SoundManager keeps that at the next
	// run; help, contact info and close.
	[Fact]
	public void OptionsMuteTheSoundsUntilTheNextRun()
	{
		// A fresh prefs file keeps this test's saved sound switches apart from every other run.
		string prefs = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");
		PlayerPrefs.FilePath = prefs;
		UILobbyController l = Lobby();
		Menu m = Menu(l);
		Host.Frame();
		Host.Click(m.m_optionButtonEL.gameObject);
		Host.Frame();
		PanelOption o = PanelOption.Instance;
		// Music starts unchecked; one click each on music and effects mutes every AudioSource
		// under SoundManager and stores both switches as 0.
		Assert.False(o.m_bgmSoundCheckbox.isChecked);

		Host.Click(o.m_bgmSoundEL.gameObject);
		Host.Click(o.m_effectSoundEL.gameObject);
		Assert.All(SoundManager.Instance.GetComponentsInChildren<AudioSource>(), a => Assert.True(a.mute));
		Assert.Equal(0, d.swBGM + d.swEffSound);

		Host.Click(o.m_helpButtonEL.gameObject);
		Host.Click(o.m_infoButtonEL.gameObject);
		Host.Click(o.m_closeEL.gameObject);
		Host.Frame();
		// Help opens beside the lobby under its parent and stops time; contact info opens under
		// the lobby; close destroys the option panel, which then compares equal to null.
		Assert.NotNull(l.transform.parent.FindChild("Panel Help(Clone)"));
		Assert.Equal(0f, Time.timeScale);
		Assert.NotNull(l.transform.FindChild("Panel Contact Info(Clone)"));
		Assert.True(o == null);
		Assert.True(l.m_minislotPanel.activeSelf);
		NoErrors();

		// After Reset the prefs path is set again, so the new SoundManager loads the switches
		// saved above; the file is deleted before the asserts, so a failing assert still leaves no
		// file behind.
		Host.Reset();
		PlayerPrefs.FilePath = prefs;
		SoundManager next = new GameObject("Sound").AddComponent<SoundManager>();
		Host.Frame();
		File.Delete(prefs);
		Assert.False(next.m_isBGMSoundPlay || next.m_isEffectSoundPlay);
		Assert.All(next.GetComponentsInChildren<AudioSource>(), a => Assert.True(a.mute));
	}

	/// <summary>
	/// Press and release fall in separate frames 300 pixels up; a negative dx swipes left.
	/// </summary>
	static void Swipe(float dx)
	{
		Host.MouseDown(new Vector3(400, 300, 0));
		Host.Frame();
		Host.MouseUp(new Vector3(400 + dx, 300, 0));
		Host.Frame();
	}

	static string Shown(UIHelp help)
	{
		// Joins the text of every active ment label, each followed by a space; "" when none is
		// active.
		string shown = "";
		foreach (GameObject ment in help.tutoMents)
			shown += ment.activeSelf ? ment.GetComponent<UILabel>().text + " " : "";
		return shown;
	}

	// Job 7: a swipe left turns to the next page, right to the one before (1 wraps to 3); Return
	// closes the help and restores the time scale.
	[Fact]
	public void HelpPagesTurnBySwipe()
	{
		BootScene.Build();
		// Each page texture is i pixels wide, so the page on screen can be identified from
		// mainTexture.width.
		for (int i = 1; i <= 3; i++)
			Host.RegisterResource("Help Textrue/tutorial" + i, new Texture2D(i, 1));
		Scene.Prefab("_UI/Prefeb/Panel Help", p =>
		{
			UIHelp h = p.AddComponent<UIHelp>();
			BootScene.Fields(h, "m_helpTextrue:UITexture", "m_pageLabel:UILabel");
			h.m_closeButtonEL = Scene.Obj("Return Button:UIEventListener", p).GetComponent<UIEventListener>();
			h.tutoMents = new GameObject[5];
			for (int i = 0; i < 5; i++)
				h.tutoMents[i] = Scene.Obj("Ment" + i + ":UILabel", p);
		});
		Host.Frame();
		// A time scale other than 1 proves that closing restores the saved value rather than a
		// default.
		Time.timeScale = 0.5f;
		UIController.Instance.CreateHelpPanel();
		Host.Frame();
		UIHelp help = (UIHelp)UnityEngine.Object.FindObjectOfType(typeof(UIHelp));
		Assert.Equal("1 / 3", help.m_pageLabel.text);
		// Page 1 shows only ment_3, page 2 ment_6 and ment_7, and page 3 ment_4 and ment_5.
		Assert.Equal("ment_3 ", Shown(help));

		Swipe(-100);
		Assert.Equal("2 / 3", help.m_pageLabel.text);
		Assert.Equal(2, help.m_helpTextrue.mainTexture.width);
		Assert.Equal("ment_6 ment_7 ", Shown(help));
		// Two right swipes from page 2 go to page 1 and then wrap to page 3.
		Swipe(100);
		Swipe(100);
		Assert.Equal("3 / 3", help.m_pageLabel.text);
		Assert.Equal("ment_4 ment_5 ", Shown(help));

		Host.Click(help.m_closeButtonEL.gameObject);
		Host.Frame();
		Assert.True(help == null);
		Assert.Equal(0.5f, Time.timeScale);
		Assert.False(GameManager.Instance.bPopup);
		NoErrors();
	}

	// The lobby's character buttons with CharacterSwitch, and the buy-Annie popups.
	static CharacterSwitch Characters(UILobbyController l)
	{
		// The popup prefabs are needed for the buy-Annie prompt; the store panel gets its tabs,
		// panels and the LackLabel shown when wool runs short.
		Popups();
		GameObject chars = Scene.Obj("Characters", l.gameObject);
		Scene.Widgets(chars, "player/Background", "Annie/Background");
		InAppManager inApp = l.m_inappPanel.AddComponent<InAppManager>();
		BootScene.Fields(inApp, "m_buySlingshotTap:UICheckbox", "m_buyCoinTap:UICheckbox", "m_buyWoolTap:UICheckbox",
			"m_buySlingshotPanel", "m_buyCoinPanel", "m_buyWoolPanel");
		Scene.Widgets(l.m_inappPanel, "LackLabel", "Buy Wool Tap", "Buy Coin Tap");
		return Scene.Script<CharacterSwitch>("Switch", chars);
	}

	// Job 8: Annie chosen shows her model and the wool price; starting a game without her owned asks
	// to buy her, and the popup's OK pays her price in wool.
	[Fact]
	public void AnnieIsChosenAndBoughtWithWool()
	{
		// Wool mode, in which Annie is priced in wool and can be paid without the store.
		GameManager.moneySystem = 1;
		UILobbyController l = Lobby();
		CharacterSwitch sw = Characters(l);
		Host.Frame();
		Assert.True(sw.m_Player.activeSelf && !sw.m_Annie.activeSelf);

		sw.SendMessage("Annie");
		Host.Frame();
		Assert.Equal(1, d.Character);
		Assert.True(sw.m_Annie.activeSelf && !sw.m_Player.activeSelf);
		// Annie's background is scaled up to 180 while she is chosen.
		Assert.Equal(180f, sw.transform.parent.FindChild("Annie/Background").localScale.x);
		UIShopController shop = UIShopController.Instance;
		Assert.True(shop.m_charBuy.activeSelf);
		Assert.Equal("30", shop.m_charBuy.transform.FindChild("Coin").GetComponent<UILabel>().text);
		// Both models start inactive, and they are checked straight after AddComponent without a
		// frame, so the model switch happens as the component is added.
		GameObject model = Scene.Obj("Character");
		Scene.Obj("Gili", model).SetActive(false);
		Scene.Obj("Anni", model).SetActive(false);
		model.AddComponent<CharacterController>();
		Assert.True(model.transform.FindChild("Anni").gameObject.activeSelf);
		Assert.False(model.transform.FindChild("Gili").gameObject.activeSelf);

		// Exactly the price of 30 shown above, so paying leaves 0.
		d.myWool.Value = 30;
		// Starting a game while the chosen Annie is not owned opens the buyAnnie popup instead of
		// starting.
		l.transform.parent.SendMessage("StartToGameMode");
		Host.Frame();
		UIPopup popup = OpenPopup();
		Assert.Equal("buyAnnie", popup.explanationLabel.text);
		Host.Click(popup.submitButton.gameObject);
		Host.Frame();

		Assert.Equal(1, d.m_isAnnieGained.Value);
		Assert.Equal(0, d.myWool.Value);
		Assert.False(shop.m_charBuy.activeSelf);
		sw.SendMessage("Player");
		Assert.Equal(0, d.Character);
		NoErrors();
	}

	// Short of Annie's wool price by one: the wool shop opens with the notice; with the diamond
	// store (unpaid) nothing is granted either.
	[Theory]
	[InlineData(1, 29)]
	[InlineData(0, 100)]
	public void AnnieIsNotGrantedUnpaid(int moneySystem, int wool)
	{
		// Cases: wool mode one wool short shows the LackLabel and sends no store request; diamond
		// mode sends one store request, which the store answers unpaid, and leaves the wool
		// untouched.
		GameManager.moneySystem = moneySystem;
		d.Character = 1;
		d.myWool.Value = wool;
		UILobbyController l = Lobby();
		Characters(l);
		Host.Frame();

		l.transform.parent.SendMessage("StartToGameMode");
		Host.Frame();
		Host.Click(OpenPopup().submitButton.gameObject);
		Host.Frame();

		Assert.Equal(0, d.m_isAnnieGained.Value);
		Assert.Equal(wool, d.myWool.Value);
		Assert.Equal(moneySystem == 1, l.m_inappPanel.transform.FindChild("LackLabel").gameObject.activeInHierarchy);
		Assert.Equal(moneySystem == 0 ? 1 : 0, Store.Requests.Count);
		NoErrors();
	}
}
