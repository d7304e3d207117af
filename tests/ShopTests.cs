/*
 * Builds a shop scene by hand in the constructor: a sound manager, a disabled UIController that
 * serves popups, the popup position and prefabs, the lobby with a hidden store panel, and
 * UIShopController with six weapon stones, four boosts, two choose slots and their description
 * widgets. Tests act through Target (SendMessage) or Click; both then confirm any popup that
 * opened. They check the wallet and unlocks in DataManager, GameManager's slots, the store notice,
 * Store.Requests and the text of the last popup. Dispose resets the static money system and choose
 * count, then checks for errors.
 */
using UnityEngine;
using Xunit;

// Jobs 9-12: the weapon and skill shop, the store panels and the gifts, with their price checks.
public class ShopTests : GameTest
{
	/// <summary>
	/// The bone path under m_gili and m_anni where the six bullet models, named 0 to 5, hang; the
	/// choose test reads them under m_gili.
	/// </summary>
	const string Model = "Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 L Clavicle/Bip001 L UpperArm/Bip001 L Forearm/Bip001 L Hand/bullet";
	/// <summary>
	/// The texts expected on the LackLabel when coins or wool fall short.
	/// </summary>
	const string Coins = "缺少金币, 请获取", Wool = "缺少羊毛, 请获取";
	readonly DataManager d;
	readonly UIShopController shop;
	readonly UILobbyController lobby;
	/// <summary>
	/// Assigned inside the lobby's init callback rather than in the constructor body, so it cannot
	/// be readonly.
	/// </summary>
	InAppManager inApp;

	public ShopTests()
	{
		d = DataManager.Instance;
		// With today as the reward date the lobby offers no daily reward in these tests.
		d.lastRewardDay = System.DateTime.Today.ToString("dd-MM-yyyy");
		Scene.Script<SoundManager>("Sound");
		// UIController serves the popups here; its screen machine (job 1) stays off.
		Scene.Script<UIController>("UI Controller", null, c => { c.m_uiCamera = Scene.Obj("Camera:Camera", c.gameObject); c.enabled = false; });
		Scene.Obj("Popup Pos");
		Popup("_UI/Prefeb/Panel Popup");
		Popup("_UI/Prefeb/Panel Popup Ok");
		// The store panel is a child of the lobby and starts inactive, with the three children the
		// notice and tab logic look up.
		lobby = Scene.Script<UILobbyController>("UI Lobby Controller", null, l =>
		{
			inApp = Scene.Script<InAppManager>("Panel InApp", l.gameObject);
			Scene.Widgets(inApp.gameObject, "LackLabel", "Buy Wool Tap", "Buy Coin Tap");
			inApp.gameObject.SetActive(false);
			l.m_inappPanel = inApp.gameObject;
			Scene.Widgets(l.gameObject, "m_rightPanel/Panel Show Coin/Coin", "m_rightPanel/Panel Show Coin/Wool", "m_giftButton/holo");
		});
		shop = Scene.Script<UIShopController>("UI Choose Controller", null, s =>
		{
			GameObject go = s.gameObject;
			// Stone 0 gets a plain checkbox and stones 1 to 5 their own click handlers, one per
			// index.
			System.Type[] slots = { typeof(UICheckbox), typeof(Bullet2CheckboxClick), typeof(Bullet3CheckboxClick),
				typeof(Bullet4CheckboxClick), typeof(Bullet5CheckboxClick), typeof(Bullet6CheckboxClick) };
			// The sprite a choose slot takes when it holds that boost, for example skill_dog for
			// boost 1.
			string[] boosts = { "skill_shot", "skill_dog", "skill_pen", "skill_bomb" };
			s.m_Stones = new GameObject[6];
			s.m_StoneSprites = new UISprite[6];
			s.m_ChooseBoosts = new UICheckboxTowSelect[4];
			for (int i = 0; i < 6; i++)
			{
				s.m_Stones[i] = Scene.Obj("Stone" + i, go);
				s.m_Stones[i].AddComponent(slots[i]);
				Scene.Widgets(s.m_Stones[i], "Coin", "Lock", "Sprite", "Text", "Bg");
				s.m_StoneSprites[i] = s.m_Stones[i].transform.FindChild("Sprite").GetComponent<UISprite>();
				Scene.Obj("m_gili/" + Model + "/" + i, go);
				Scene.Obj("m_anni/" + Model + "/" + i, go);
				if (i < 4)
				{
					s.m_ChooseBoosts[i] = Box<UICheckboxTowSelect>("Boost" + i, go, boosts[i]);
					Scene.Widgets(s.m_ChooseBoosts[i].gameObject, "Coin", "Arrow", "Count" + (i + 1), "Lock", "Level", "Cover1");
				}
			}
			s.chooseSlot1 = Box<UICheckbox>("Choose Slot1", go, "").gameObject;
			s.chooseSlot2 = Box<UICheckbox>("Choose Slot2", go, "").gameObject;
			s.m_bulletUpgrades = Objs(go, "Up", 5);
			s.m_bulletUpgradeParticlePos = Objs(go, "Pos", 5);
			s.m_bulletCounts = Objs(go, "Count", 4);
			// Boost i costs (i + 1) * 100: dog 200, bomb 400, shot 100.
			s.m_stonePrices = new int[6];
			s.m_choosePrices = new[] { 100, 200, 300, 400 };
			Scene.Widgets(go, "m_charBuy/Sprite", "m_charBuy/Coin", "m_charDescription/Text", "m_skillDescription/Text",
				"m_skillDescription/Title", "m_weaponDescription/upgrade");
			for (int k = 1; k <= 3; k++)
				Scene.Widgets(go, "m_weaponDescription/chartBgYellow" + k, "m_weaponDescription/chartBgBlue" + k);
			// The upgrade and buy panels share these child names.
			foreach (string c in "item,Level,Description,upText,Price Label1,Price Label2,upButton,buyButton,CoinSprite1,CoinSprite2".Split(','))
				Scene.Widgets(go, "m_skillUpgradePanel/" + c, "m_skillBuyPanel/" + c);
		});
	}

	public override void Dispose()
	{
		GameManager.moneySystem = 0;
		UIShopController.mChooseCheckCount = 0;
		// Checking errors in Dispose makes every test also fail on logged errors after its own
		// asserts.
		NoErrors();
	}

	static void Popup(string path)
	{
		Scene.Prefab(path, p => Scene.Fill(p.AddComponent<UIPopup>()));
	}

	static T Box<T>(string name, GameObject parent, string sprite) where T : UICheckbox
	{
		T box = Scene.Obj(name, parent).AddComponent<T>();
		// The check sprite carries the boost's sprite name; the choose slots start with "".
		box.checkSprite = Scene.Obj("Check:UISprite", box.gameObject).GetComponent<UISprite>();
		box.checkSprite.spriteName = sprite;
		return box;
	}

	static GameObject[] Objs(GameObject parent, string name, int n)
	{
		GameObject[] objs = new GameObject[n];
		for (int i = 0; i < n; i++)
			objs[i] = Scene.Widget(name + i, parent);
		return objs;
	}

	// The newest popup under "Popup Pos", or null.
	static UIPopup Shown()
	{
		Transform pos = GameObject.Find("Popup Pos").transform;
		return pos.childCount == 0 ? null : pos.GetChild(pos.childCount - 1).GetComponent<UIPopup>();
	}

	// The player confirms the popup that the action opened, if it opened one.
	static void OkIfAsked()
	{
		UIPopup popup = Shown();
		if (popup == null)
			return;
		// A frame before the click lets the new popup start; two after let it close and its action
		// run.
		Host.Frame();
		Host.Click(popup.submitButton.gameObject);
		Host.Frames(2);
	}

	void Target(string method, object arg = null)
	{
		// A null argument sends the message without a parameter, so handlers that take none are
		// reached.
		if (arg == null)
			shop.gameObject.SendMessage(method);
		else
			shop.gameObject.SendMessage(method, arg);
		OkIfAsked();
	}

	void Click(GameObject go)
	{
		Host.Click(go);
		OkIfAsked();
	}

	// The lack-of-money/wool notice over the store panel, "" when none shows.
	string Notice()
	{
		// The store panel may be inactive, so activeInHierarchy decides whether the notice counts
		// as shown.
		Transform label = inApp.transform.FindChild("LackLabel");
		return label.gameObject.activeInHierarchy ? label.GetComponent<UILabel>().text : "";
	}

	string Message()
	{
		UIPopup popup = Shown();
		// After OkIfAsked confirms a prompt, a popup still here is the reply to it, such as
		// PurchaseFailed.
		return popup == null ? "" : popup.explanationLabel.text;
	}

	// Job 9: a locked coin slot, clicked with enough coins, asks; OK pays, unlocks and equips it.
	[Fact]
	public void Bullet2SlotUnlocksWithCoinsAfterOk()
	{
		// 1500 coins must cover stone 1's price; the click's prompt is confirmed inside Click.
		d.myMoney.Value = 1500;
		Host.Frame();
		Click(shop.m_Stones[1]);
		Host.Frame();

		Assert.Equal(1500 - d.GetWeaponPrices(1, 0), d.myMoney.Value);
		Assert.True(d.GetUnlockWeaponState(1));
		Assert.Equal(GameManager.bulletGrade.MACE, GameManager.Instance.itemSlot1);
		Assert.True(shop.m_Stones[1].GetComponent<UICheckbox>().isChecked);
		Assert.False(shop.m_Stones[1].transform.FindChild("Lock").gameObject.activeSelf);
	}

	[Theory]
	[InlineData(1, 1)]
	[InlineData(2, 0)]
	[InlineData(2, 1)]
	[InlineData(3, 0)]
	[InlineData(3, 1)]
	public void CoinSlotsUnlockAtTheirPriceElseTheCoinShop(int slot, int shortBy)
	{
		// Slot 1 at its exact price is covered by the test above. Exact coins unlock, equip and
		// leave 0; one short keeps STONE, leaves price - 1, shows the coin notice and opens the
		// coin panel.
		int price = d.GetWeaponPrices(slot, 0);
		d.myMoney.Value = price - shortBy;
		Host.Frame();
		Click(shop.m_Stones[slot]);

		Assert.Equal(shortBy == 0, d.GetUnlockWeaponState(slot));
		Assert.Equal(shortBy == 0 ? (GameManager.bulletGrade)slot : GameManager.bulletGrade.STONE, GameManager.Instance.itemSlot1);
		Assert.Equal(shortBy == 0 ? 0 : price - 1, d.myMoney.Value);
		Assert.Equal(shortBy == 0 ? "" : Coins, Notice());
		Assert.Equal(shortBy == 1, inApp.m_buyCoinPanel.activeInHierarchy);
	}

	[Fact]
	public void Bullet5SlotGoesToTheStoreWhichGrantsNothingUnpaid()
	{
		// Store.Paid is not set here, so the store request for stone 4 fails and nothing is
		// granted.
		Host.Frame();
		Click(shop.m_Stones[4]);

		Assert.Equal(new[] { "InAppBuyWeapon5" }, Store.Requests);
		Assert.False(d.GetUnlockWeaponState(4));
		Assert.Equal(GameManager.bulletGrade.STONE, GameManager.Instance.itemSlot1);
		Assert.Equal("PurchaseFailed", Message());
	}

	[Theory]
	[InlineData(0)]
	[InlineData(1)]
	public void Bullet6SlotPaysWoolInWoolMode(int shortBy)
	{
		// Wool mode uses the wool price table; paying for stone 5 equips TOOL and never reaches
		// the store.
		GameManager.moneySystem = 1;
		d.myWool.Value = d.GetWeaponPricesAlter(5, 0) - shortBy;
		Host.Frame();
		Click(shop.m_Stones[5]);

		Assert.Equal(shortBy == 0, d.GetUnlockWeaponState(5));
		Assert.Equal(shortBy == 0 ? GameManager.bulletGrade.TOOL : GameManager.bulletGrade.STONE, GameManager.Instance.itemSlot1);
		Assert.Equal(shortBy == 0 ? 0 : d.GetWeaponPricesAlter(5, 0) - 1, d.myWool.Value);
		Assert.Equal(shortBy == 0 ? "" : Wool, Notice());
		Assert.Empty(Store.Requests);
	}

	// The mend: FRUIT and TOOL bought with wool on the buy button send their own ids "11" / "12".
	[Theory]
	[InlineData(4)]
	[InlineData(5)]
	public void WoolBuyButtonUnlocksTheSelectedWeapon(int weapon)
	{
		GameManager.moneySystem = 1;
		d.myWool.Value = d.GetWeaponPricesAlter(weapon, 0);
		Host.Frame();
		// ChooseStone selects the weapon and buyOrEqWeapon buys it; weapon 3 staying locked shows
		// the buy went to the selected weapon.
		Target("ChooseStone" + weapon);
		Target("buyOrEqWeapon");

		Assert.True(d.GetUnlockWeaponState(weapon));
		Assert.False(d.GetUnlockWeaponState(3));
		Assert.Equal((GameManager.bulletGrade)weapon, GameManager.Instance.itemSlot1);
		Assert.Equal(0, d.myWool.Value);
	}

	[Theory]
	[InlineData(0, 4)]
	[InlineData(1, 3)]
	[InlineData(2, 0)]
	[InlineData(3, 1)]
	[InlineData(4, 2)]
	[InlineData(5, 5)]
	public void ChooseStoneTakesItsGradeAndShowsItsModel(int stone, int model)
	{
		// Stone to model index, traced from the data: 0 to 4, 1 to 3, 2 to 0, 3 to 1, 4 to 2, 5 to
		// 5; the title is BULLET followed by the stone plus 1.
		Host.Frame();
		Target("ChooseStone" + stone);

		Assert.Equal((GameManager.bulletGrade)stone, GameManager.Instance.itemSlot1);
		Transform bullets = shop.m_gili.transform.FindChild(Model);
		for (int i = 0; i < 6; i++)
			Assert.Equal(i == model, bullets.GetChild(i).gameObject.activeSelf);
		Assert.Equal("BULLET" + (stone + 1), shop.m_bulletTitle.GetComponent<UILabel>().text);
		// Stone 0 is owned from the start, so it shows the equip button and the others the buy
		// button.
		Assert.Equal(stone == 0 ? "eqBtn" : "buyBtn", shop.m_bulletRightBtn.GetComponent<UISlicedSprite>().spriteName);
	}

	[Theory]
	[InlineData(0)]
	[InlineData(1)]
	public void WeaponUpgradeCostsTheNextLevelsPrice(int shortBy)
	{
		// Stone 0's level-1 price; after a success the label moves on to the level-2 price, and
		// after a failure it keeps the level-1 price.
		d.myMoney.Value = d.GetWeaponPrices(0, 1) - shortBy;
		Host.Frame();
		Target("upgradeWeapon");

		Assert.Equal(1 - shortBy, d.GetWeaponLevel(0));
		Assert.Equal(shortBy == 0, shop.m_bulletUpgrades[0].activeSelf);
		Assert.Equal(shortBy == 0 ? 0 : d.GetWeaponPrices(0, 1) - 1, d.myMoney.Value);
		Assert.Equal(d.GetWeaponPrices(0, 2 - shortBy).ToString(), shop.m_bulletUpgradePriceLabel.text);
		Assert.Equal(shortBy == 0 ? "" : Coins, Notice());
	}

	// SetStatus shows one of five bars by grade: <20, <40, <60, <80, more.
	[Theory]
	[InlineData(0, 0, 0, 1, 2, 1)]
	[InlineData(1, 0, 1, 1, 3, 2)]
	[InlineData(3, 3, 0, 2, 3, 3)]
	[InlineData(5, 5, 1, 4, 4, 4)]
	public void WeaponBarsFollowGradeLevelAndCharacter(int grade, int level, int character, int attack, int speed, int reload)
	{
		SetWeaponAttribute bars = Scene.Script<SetWeaponAttribute>("Attribute", null, a =>
		{
			for (int i = 0; i < 5; i++)
				Scene.Widgets(a.gameObject, "m_attack/" + i, "m_speed/" + i, "m_switch/" + i);
		});
		// Each LevelUpWeapon call raises the grade by one level; the case grade 0, level 0,
		// character 0 expects bar indices 1, 2 and 1.
		for (int i = 0; i < level; i++)
			d.LevelUpWeapon(grade);
		d.Character = character;
		GameManager.Instance.itemSlot1 = (GameManager.bulletGrade)grade;
		Host.Frame();

		string shown = "";
		// Each bar should have exactly one active child, whose index is collected here.
		foreach (GameObject bar in new[] { bars.m_attack, bars.m_speed, bars.m_switch })
		{
			for (int i = 0; i < 5; i++)
				shown += bar.transform.GetChild(i).gameObject.activeSelf ? i.ToString() : "";
			shown += " ";
		}
		Assert.Equal(attack + " " + speed + " " + reload + " ", shown);
	}

	// Job 10: a boost checked fills the free choose slot and costs its price unless a free booster
	// is left; a third boost is refused; clicking a slot gives its boost back, and another can then
	// be chosen. Nothing sets a boost into the lobby's mini slot, which shows none.
	[Theory]
	[InlineData(0)]
	[InlineData(1)]
	public void TwoBoostsFillTheSlotsAndTheCostASlotGivesOneBack(int free)
	{
		// One free dog booster makes the dog cost 0. Traced with none: dog 200, plus bomb 400,
		// gives 600; the refused shot adds nothing; returning the dog leaves 400; the shot then
		// adds 100, giving 500.
		d.m_curDogCount.Value = free;
		Host.Frame();
		UICheckbox slot1 = shop.chooseSlot1.GetComponent<UICheckbox>(), slot2 = shop.chooseSlot2.GetComponent<UICheckbox>();
		Choose(1);
		Assert.True(slot1.isChecked);
		Assert.Equal("skill_dog", slot1.checkSprite.spriteName);
		Assert.Equal(free == 0 ? 200 : 0, d.CurEquipPrice);

		Choose(3);
		Choose(0);
		Assert.False(shop.m_ChooseBoosts[0].isChecked);
		Assert.Equal("skill_dog skill_bomb", slot1.checkSprite.spriteName + " " + slot2.checkSprite.spriteName);
		Assert.True(slot2.isChecked);
		Assert.Equal((free == 0 ? 200 : 0) + 400, d.CurEquipPrice);

		Host.Click(slot1.gameObject);
		Target("ChooseSlot", slot1.gameObject);
		Assert.False(shop.m_ChooseBoosts[1].isChecked);
		Assert.Equal(400, d.CurEquipPrice);
		Choose(0);
		Assert.True(shop.m_ChooseBoosts[0].isChecked);
		Assert.Equal("skill_shot", slot1.checkSprite.spriteName);
		Assert.Equal(500, d.CurEquipPrice);

		lobby.SetMiniSlot();
		Assert.Equal(GameManager.bulletOption.NULL, GameManager.Instance.activeSlot1);
		Assert.Equal("bullet_button1", lobby.m_equipSprite1.GetComponent<UISprite>().spriteName);
		Assert.Equal("bullet_button1", lobby.m_equipSprite2.GetComponent<UISprite>().spriteName);
	}

	// The player clicks a boost's box, whose button calls ChooseBoost.
	void Choose(int boost)
	{
		// The click toggles the box first, then ChooseBoost reads that state.
		Host.Click(shop.m_ChooseBoosts[boost].gameObject);
		Target("ChooseBoost", shop.m_ChooseBoosts[boost].gameObject);
	}

	// ChooseBoost2 picks skill 1 (pierce), ChooseBoost5 the clip upgrade (row 4).
	[Theory]
	[InlineData("ChooseBoost2", 1, 0)]
	[InlineData("ChooseBoost2", 1, 1)]
	[InlineData("ChooseBoost5", 4, 0)]
	[InlineData("ChooseBoost5", 4, 1)]
	public void UpSkillCostsTheLevelsCoins(string boost, int row, int shortBy)
	{
		// Skill 1 and the clip both start at level 1, so the price is column 1 of the given row
		// and success raises the level to 2.
		d.SetUnlockSkills(1, 1);
		d.clipLevel = 1;
		int price = d.skillUpgradeMoney[row, 1];
		d.myMoney.Value = price - shortBy;
		Host.Frame();
		Target(boost, shop.gameObject);
		Target("upSkill");

		Assert.Equal(2 - shortBy, row == 4 ? d.clipLevel : d.GetUnlockSkills(1));
		Assert.Equal(shortBy == 0 ? 0 : price - 1, d.myMoney.Value);
		Assert.Equal(shortBy == 0, shop.m_skillUpgradePanel.activeSelf);
		Assert.Equal(shortBy == 0 ? "" : Coins, Notice());
		// At clip level 2 the clip size is taken from clipSizeData[2].
		if (row == 4 && shortBy == 0)
			Assert.Equal(d.clipSizeData[2], d.clipSize);
	}

	// The mend: skill ammo bought with wool sends 13 + currentSkill (here the dog pack, 15).
	[Theory]
	[InlineData(0)]
	[InlineData(1)]
	public void WoolSkillAmmoAddsThatSkillsPack(int shortBy)
	{
		GameManager.moneySystem = 1;
		d.myWool.Value = d.inGameBulletPriceAlter[2] - shortBy;
		Host.Frame();
		// ChooseBoost3 selects skill 2, the dog, whose pack grants ten times its base count; skill
		// 0's count must not change.
		Target("ChooseBoost3", shop.gameObject);
		Target("buySkill");

		Assert.Equal(shortBy == 0 ? d.GetBulletBaseCounts(2) * 10 : 0, d.GetBulletCounts(2));
		Assert.Equal(0, d.GetBulletCounts(0));
		Assert.Equal(shortBy == 0 ? 0 : d.inGameBulletPriceAlter[2] - 1, d.myWool.Value);
		Assert.Equal(shortBy == 0 ? "" : Wool, Notice());
	}

	[Theory]
	[InlineData(0)]
	[InlineData(1)]
	public void WoolSkillUpgradeRaisesTheLevel(int shortBy)
	{
		GameManager.moneySystem = 1;
		// Skill 3 starts at level 2 and rises to 3 when its wool price is paid.
		d.SetUnlockSkills(3, 2);
		d.myWool.Value = d.skillUpgradeCashAlter[3] - shortBy;
		Host.Frame();
		Target("ChooseBoost4", shop.gameObject);
		Target("buySkillUpgrade");

		Assert.Equal(3 - shortBy, d.GetUnlockSkills(3));
		Assert.Equal(shortBy == 0 ? 0 : d.skillUpgradeCashAlter[3] - 1, d.myWool.Value);
		Assert.Equal(shortBy == 0 ? "" : Wool, Notice());
	}

	[Fact]
	public void SkillStorePurchasesGrantNothingUnpaid()
	{
		d.SetUnlockSkills(0, 1);
		Host.Frame();
		Target("ChooseBoost1", shop.gameObject);
		Target("buySkill");
		// Sent without confirming a prompt; both store requests are recorded, and the store
		// answers unpaid, so the count and level stay.
		shop.gameObject.SendMessage("buySkillUpgrade");

		Assert.Equal(new[] { "InAppBuyInGameBullet1", "InAppUpgradeSkill1" }, Store.Requests);
		Assert.Equal(0, d.GetBulletCounts(0));
		Assert.Equal(1, d.GetUnlockSkills(0));
		Assert.Equal("PurchaseFailed", Message());
	}

	// Job 11: the lobby opens the store on each tab.
	[Fact]
	public void LobbyOpensTheStoreOnEachTab()
	{
		Host.Frame();
		// In money system 0 the wool tab stays hidden; each message checks its own tab and shows
		// its panel, hides the mini slot and shows no notice.
		lobby.gameObject.SendMessage("ShowSlingshotInAppPanel");
		Assert.True(inApp.gameObject.activeSelf);
		Assert.True(inApp.m_buySlingshotTap.isChecked && inApp.m_buySlingshotPanel.activeSelf);
		Assert.False(inApp.transform.FindChild("Buy Wool Tap").gameObject.activeSelf);

		lobby.gameObject.SendMessage("ShowWoolInAppPanel");
		Assert.True(inApp.m_buyWoolTap.isChecked && inApp.m_buyWoolPanel.activeSelf);

		lobby.gameObject.SendMessage("ShowCoinInAppPanel");
		Assert.True(inApp.m_buyCoinTap.isChecked && inApp.m_buyCoinPanel.activeSelf);
		Assert.False(inApp.m_buyWoolPanel.activeSelf);
		Assert.False(lobby.m_minislotPanel.activeSelf);
		Assert.Equal("", Notice());
	}

	// A store panel as the scene holds it: Grid/<kind>1..3 with Button1..3 and the labels.
	GameObject Offers<T>(GameObject panel, string kind, string tab) where T : Component
	{
		for (int i = 1; i <= 3; i++)
		{
			GameObject offer = Scene.Obj("Grid/" + kind + i, panel);
			Scene.Obj("Button" + i + ":UIEventListener", offer);
			Scene.Widgets(offer, "Count Label", "Price Label", "Coin Sprite", "Wool Sprite");
		}
		// The component is added after the offers exist, so it finds them when it starts; the tab
		// message and a frame then open the panel.
		panel.AddComponent<T>();
		lobby.gameObject.SendMessage(tab);
		Host.Frame();
		return panel.transform.FindChild("Grid").gameObject;
	}

	// Offer 3 is paid in coins (row 1 / 10, granting offer 2's count); wool pays row 2.
	[Theory]
	[InlineData(0, 0)]
	[InlineData(0, 1)]
	[InlineData(1, 0)]
	[InlineData(1, 1)]
	public void SlingshotOffersChargeCoinsOrWool(int money, int shortBy)
	{
		GameManager.moneySystem = money;
		// Traced: in coins offer 3 costs GetTweakerPrice(1, 2) / 10 and adds GetTweakerPrice(0,
		// 1); in wool offer 1 costs GetTweakerPrice(2, 0) and adds GetTweakerPrice(0, 0), on top
		// of the starting 5.
		int price = money == 0 ? d.GetTweakerPrice(1, 2) / 10 : d.GetTweakerPrice(2, 0);
		(money == 0 ? d.myMoney : d.myWool).Value = price - shortBy;
		GameObject grid = Offers<InAppSlingshot>(inApp.m_buySlingshotPanel, "Slingshot", "ShowSlingshotInAppPanel");
		Assert.Equal("x" + d.GetTweakerPrice(0, 0), grid.transform.FindChild("Slingshot1/Count Label").GetComponent<UILabel>().text);
		Click(grid.transform.FindChild(money == 0 ? "Slingshot3/Button3" : "Slingshot1/Button1").gameObject);

		int gain = shortBy == 1 ? 0 : d.GetTweakerPrice(0, 1 - money);
		Assert.Equal(5 + gain, d.m_numSlingshot.Value);
		Assert.Equal(shortBy == 0 ? 0 : price - 1, (money == 0 ? d.myMoney : d.myWool).Value);
		Assert.Equal(shortBy == 0 ? "" : money == 0 ? Coins : Wool, Notice());
	}

	[Fact]
	public void SlingshotCapShowsANoticeAndStoreOffersGrantNothingUnpaid()
	{
		GameObject grid = Offers<InAppSlingshot>(inApp.m_buySlingshotPanel, "Slingshot", "ShowSlingshotInAppPanel");
		// In money system 0 offer 1 goes to the store, which answers unpaid, so the count stays at
		// 5.
		Click(grid.transform.FindChild("Slingshot1/Button1").gameObject);
		Assert.Equal(new[] { "InAppBySlingshot5" }, Store.Requests);
		Assert.Equal(5, d.m_numSlingshot.Value);

		// At a count of 9999 the coin offer is refused with the nobuy popup even though the coins
		// suffice.
		d.m_numSlingshot.Value = 9999;
		d.myMoney.Value = 10000;
		// Host.Click leaves the popup open so its text can be read, and OkIfAsked then dismisses
		// it.
		Host.Click(grid.transform.FindChild("Slingshot3/Button3").gameObject);
		Assert.Equal("nobuy", Message());
		OkIfAsked();
		Assert.Equal(9999, d.m_numSlingshot.Value);
		Assert.Equal(10000, d.myMoney.Value);
		Assert.Single(Store.Requests);
	}

	[Theory]
	[InlineData(0)]
	[InlineData(1)]
	public void CoinOfferTradesWool(int shortBy)
	{
		GameManager.moneySystem = 1;
		// Offer 2 costs GetCoinPrice(2, 1) wool and grants GetCoinPrice(0, 1) coins.
		d.myWool.Value = d.GetCoinPrice(2, 1) - shortBy;
		GameObject grid = Offers<InAppCoin>(inApp.m_buyCoinPanel, "Coin", "ShowCoinInAppPanel");
		Click(grid.transform.FindChild("Coin2/Button2").gameObject);

		Assert.Equal(shortBy == 0 ? d.GetCoinPrice(0, 1) : 0, d.myMoney.Value);
		Assert.Equal(shortBy == 0 ? 0 : d.GetCoinPrice(2, 1) - 1, d.myWool.Value);
		Assert.Equal(shortBy == 0 ? "" : Wool, Notice());
	}

	[Fact]
	public void CoinStoreOfferGrantsNothingUnpaid()
	{
		GameObject grid = Offers<InAppCoin>(inApp.m_buyCoinPanel, "Coin", "ShowCoinInAppPanel");
		// Offer 3 in money system 0 is a store purchase, marked ByMoney.
		Click(grid.transform.FindChild("Coin3/Button3").gameObject);

		Assert.Equal(new[] { "InAppPurchaseC03" }, Store.Requests);
		Assert.Equal((int)PurchaseWay.ByMoney, d.purchaseWay);
		Assert.Equal(0, d.myMoney.Value);
		Assert.Equal("PurchaseFailed", Message());
	}

	// The wool packs only sell in the store: unpaid nothing, paid the pack's wool.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void WoolPackComesFromTheStore(bool paid)
	{
		// Store.Paid decides whether the store grants the pack's wool.
		Store.Paid = paid;
		GameObject grid = Offers<InAppWool>(inApp.m_buyWoolPanel, "Wool", "ShowWoolInAppPanel");
		Click(grid.transform.FindChild("Wool1/Button1").gameObject);

		Assert.Equal(new[] { "InAppPurchase001" }, Store.Requests);
		Assert.Equal(paid ? d.GetWoolPrice(0, 0) : 0, d.myWool.Value);
		Assert.Equal(paid ? "" : "PurchaseFailed", Message());
	}

	// Job 12: a gift paid with wool completes its product (23, 25, 26) and shows bought; short of
	// wool the wool store opens; in store mode the store answers unpaid.
	[Theory]
	[InlineData(1, 1, 0)]
	[InlineData(1, 2, 0)]
	[InlineData(1, 3, 0)]
	[InlineData(1, 2, 1)]
	[InlineData(0, 3, 0)]
	public void GiftPaysWoolOrGoesToTheStore(int money, int gift, int shortBy)
	{
		GameManager.moneySystem = money;
		int price = d.giftPriceAlter[gift - 1];
		d.myWool.Value = price - shortBy;
		// The gift widgets are built before the frame, so the panel's first refresh finds them.
		for (int i = 1; i <= 3; i++)
			Scene.Widgets(lobby.m_giftSelect, "gift" + i + "/CoinSprite", "gift" + i + "/Price Label", "gift" + i + "/Bought Label", "gift" + i + "/Click Label");
		Host.Frame();
		lobby.gameObject.SendMessage("buyGift", lobby.m_giftSelect.transform.FindChild("gift" + gift).gameObject);
		OkIfAsked();
		// The gift panel is refreshed before the asserts, so the bought label reflects the
		// purchase.
		lobby.showGiftPanel();

		bool bought = money == 1 && shortBy == 0;
		// Only the bought gift's flag is set; diamond mode asks the store for gift 3 and leaves
		// the wool as it was.
		Assert.Equal(new[] { bought && gift == 1, bought && gift == 2, bought && gift == 3 }, new[] { d.hasGotGift1, d.hasGotGift2, d.hasGotGift3 });
		Assert.Equal(bought, lobby.m_giftSelect.transform.FindChild("gift" + gift + "/Bought Label").gameObject.activeSelf);
		Assert.Equal(bought ? 0 : price - shortBy, d.myWool.Value);
		Assert.Equal(shortBy == 1 ? Wool : "", Notice());
		Assert.Equal(money == 0 ? new[] { "InAppBuyGift3" } : new string[0], Store.Requests);
	}
}
