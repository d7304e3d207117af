/*
 * Runs the boot scene to the lobby, builds the mode views by hand and checks how stages and
 * endless scenes unlock, what starting a stage costs, how fences are built and how they affect
 * wolves, and how slingshots refill. Parts.Lobby returns the lobby, Modes adds the object names
 * and fields that SceneSwitch reads, and Fence builds the fence screen. Tests set DataManager
 * values first, then send the messages the buttons would send and assert on Data and active flags.
 * Away backdates the saved quit time, so a resume or the next boot credits that gap.
 */
using System;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

// Shared with RankTests.
static class Parts
{
	// The boot scene run to the Lobby screen (the title clicked).
	public static UIController Lobby()
	{
		UIController ui = BootScene.Build();
		// Two frames let the boot scripts start, and the 2 s after the title click cover the
		// screen transition.
		Host.Frames(2);
		Host.Click(ui.m_uiControllers[(int)UIController.EUIScene.Title]);
		Host.Seconds(2f);
		Assert.Equal(UIController.EUIScene.Lobby, UIController.CurScene());
		return ui;
	}
}

public class StageTests : GameTest
{
	static DataManager Data { get { return DataManager.Instance; } }

	// The lobby's mode views on the "UI Controller" object: story stages, endless scenes, the stage panel, fences.
	static SceneSwitch Modes(UIController ui)
	{
		GameObject root = ui.gameObject;
		// The story view is made inactive, so it stays hidden until StartToGameMode shows it.
		Scene.Obj("UI Story Mode", root).SetActive(false);
		SetStageState story = Scene.Script<SetStageState>("UI Story Mode", root);
		for (int i = 0; i < 30; i++)
		{
			// Chapter is i/10+1 and the pass number is i+1; for example, i = 25 gives
			// Chapter3/pass26, the button for stage index 25.
			GameObject pass = Scene.Obj("Panel/UIGrid/Chapter" + (i / 10 + 1) + "/Passes/pass" + (i + 1) + ":UIButton,BoxCollider", story.gameObject);
			Scene.Widgets(pass, "Label:UILabel", "mask:UISprite", "stars/1/on:UISprite", "stars/2/on:UISprite", "stars/3/on:UISprite");
			foreach (Transform star in pass.transform.FindChild("stars"))
				star.GetChild(0).gameObject.SetActive(false);
		}
		Scene.Obj("UI Endless Mode", root).SetActive(false);
		// This gives Scene1 to Scene3, each with a lock child; SceneButtons[n-1] is scene n.
		Scene.Script<SetSceneData>("UI Endless Mode", root, s => s.SceneButtons = Many(s.gameObject, "Scene", 1, 3, "lock"));
		Scene.Widgets(root, "Buttons/UIButtons", "PanelStage/StageNumber:UILabel", "PanelStage/Q1/q1Label:UILabel",
			"PanelStage/Q1/q1Icon:UISlicedSprite", "PanelStage/Q2/q2Label:UILabel", "PanelStage/Q2/q2Icon:UISlicedSprite", "PanelStage/Q3/q3Label:UILabel");
		foreach (string b in new[] { "Lobby", "Endless Mode", "Story Mode" })
			Scene.Widget("Buttons/GameButtons/" + b + " Button/Background", root);
		ui.m_stagePanel = root.transform.FindChild("PanelStage").gameObject;
		ui.m_stagePanel.SetActive(false);
		GameObject game = Scene.Obj("Game");
		Scene.Widgets(game, "bg3/0", "bg3/1:Renderer", "bg3/2:Renderer");
		ChangeDayScript day = Scene.Script<ChangeDayScript>("bg3", game, c =>
		{
			c.bgTextures = new Texture2D[2];
			// The effects are fly0 to fly2, and fireFly is fly0.
			c.fireFly = (c.effects = Many(c.gameObject, "fly", 0, 2))[0];
		});
		SceneSwitch sw = ui.GetComponent<SceneSwitch>();
		sw.m_stagePanel = ui.m_stagePanel;
		sw.scene = day.gameObject;
		sw.effects = day.effects;
		sw.requirements = Scene.Obj("requirements:UILabel", root).GetComponent<UILabel>();
		// The fences stay hidden until a game starts, and each test checks Fences[0] to see
		// whether one did.
		sw.Fences = Many(null, "fence", 0, 3);
		foreach (GameObject hidden in sw.Fences)
			hidden.SetActive(false);
		sw.requirements.gameObject.SetActive(false);
		Host.Frame();
		return sw;
	}

	/// <summary>
	/// Both bounds are inclusive, so ("fence", 1, 3) fills slots 0 to 2 with fence1 to fence3, and
	/// each object gets the listed children.
	/// </summary>
	static GameObject[] Many(GameObject parent, string name, int from, int to, params string[] children)
	{
		GameObject[] list = new GameObject[to - from + 1];
		for (int i = from; i <= to; i++)
			Scene.Widgets(list[i - from] = Scene.Obj(name + i, parent), children);
		return list;
	}

	static string Text(GameObject parent, string path)
	{
		return parent.transform.FindChild(path).GetComponent<UILabel>().text;
	}

	// Job 14: the story stages, a stage's panel, and the stage started with one slingshot on the Game screen.
	[Fact]
	public void StoryStageStartsFromItsPanelWithOneSlingshot()
	{
		UIController ui = Parts.Lobby();
		SceneSwitch sw = Modes(ui);
		// A state of -1 is locked and 0 to 3 is open with that many stars, so stage 0 shows two
		// stars and stage 1 is open with none.
		Data.SetUnlockStagesState(0, 2);
		Data.SetUnlockStagesState(1, 0);

		sw.SendMessage("StartToGameMode");
		Host.Frames(2);
		Transform passes = sw.transform.FindChild("UI Story Mode/Panel/UIGrid/Chapter1/Passes");
		Assert.Equal(GameManager.gameMode.STAGE, GameManager.Instance.currentGameMode);
		Assert.True(passes.FindChild("pass1/stars/2/on").gameObject.activeInHierarchy);
		Assert.False(passes.FindChild("pass3").GetComponent<UIButton>().isEnabled);

		// Picking a stage only fills and shows its panel; the slingshot count stays at 5 until the
		// game is entered.
		sw.StartGame(passes.FindChild("pass2").gameObject);
		Assert.True(ui.m_stagePanel.activeInHierarchy);
		Assert.Equal("2", Text(ui.m_stagePanel, "StageNumber"));
		Assert.Equal("Condition1Stage2", Text(ui.m_stagePanel, "Q1/q1Label"));
		Assert.Equal("skill_pen", ui.m_stagePanel.transform.FindChild("Q2/q2Icon").GetComponent<UISlicedSprite>().spriteName);
		Assert.Equal(5, Data.m_numSlingshot.Value);

		Host.Click(sw.EnterGameEL.gameObject);
		// Entering costs one slingshot, raises fence 0 and hides the panel.
		Assert.Equal(4, Data.m_numSlingshot.Value);
		Assert.True(sw.Fences[0].activeSelf);
		Assert.False(ui.m_stagePanel.activeInHierarchy);
		NoErrors();
		Host.Seconds(1.5f);
		// Screens change after the fade; the bare Game screen's own start is job 16's.
		Assert.Equal(UIController.EUIScene.Game, UIController.CurScene());
	}

	[Fact]
	public void StageButtonsShowLocksAndStarsOfTheThirtyStates()
	{
		SceneSwitch sw = Modes(Parts.Lobby());
		// Stages 25 to 29 map to pass26 to pass30: -1 shows the mask alone, and n ≥ 0 enables the
		// button and lights the first n stars.
		int[] states = { -1, 0, 1, 2, 3 };
		for (int i = 0; i < 5; i++)
			Data.SetUnlockStagesState(25 + i, states[i]);
		sw.SendMessage("StartToGameMode");
		Host.Frames(2);
		for (int i = 0; i < 5; i++)
		{
			Transform pass = sw.transform.FindChild("UI Story Mode/Panel/UIGrid/Chapter3/Passes/pass" + (26 + i));
			bool open = states[i] >= 0;
			Assert.Equal(open, pass.GetComponent<UIButton>().isEnabled);
			Assert.Equal(open, pass.FindChild("Label").gameObject.activeSelf);
			Assert.Equal(open, pass.FindChild("stars").gameObject.activeSelf);
			Assert.Equal(!open, pass.FindChild("mask").gameObject.activeSelf);
			for (int star = 1; star <= 3; star++)
				Assert.Equal(star <= states[i], pass.FindChild("stars/" + star + "/on").gameObject.activeSelf);
		}
		NoErrors();
	}

	// Endless scene 2 opens once chapter 1's last stage is reached, scene 3 with chapter 2's; else the requirement shows.
	[Theory]
	[InlineData(-1, -1, 2, "[ff0000]剧情模式第一章未通关[-]")]
	[InlineData(1, -1, 2, null)]
	[InlineData(1, -1, 3, "[ff0000]剧情模式第二章未通关[-]")]
	[InlineData(1, 1, 3, null)]
	public void EndlessScenesOpenByChapter(int stage10, int stage20, int scene, string requirement)
	{
		SceneSwitch sw = Modes(Parts.Lobby());
		Data.SetUnlockStagesState(9, stage10);
		Data.SetUnlockStagesState(19, stage20);
		sw.EndlessMode();
		Host.Frame();
		SetSceneData endless = sw.transform.FindChild("UI Endless Mode").GetComponent<SetSceneData>();
		Assert.Equal(requirement != null, endless.SceneButtons[scene - 1].transform.FindChild("lock").gameObject.activeSelf);

		sw.StartGame(endless.SceneButtons[scene - 1]);
		Assert.Equal(requirement != null, sw.requirements.gameObject.activeSelf);
		Assert.Equal(requirement ?? "", sw.requirements.text);
		// A locked scene shows its requirement and costs nothing, while an open one costs one
		// slingshot and raises the fence.
		Assert.Equal(requirement != null ? 5 : 4, Data.m_numSlingshot.Value);
		Assert.Equal(requirement == null, sw.Fences[0].activeSelf);
		NoErrors();
	}

	[Fact]
	public void NoSlingshotsLeadsThroughThePopupToTheSlingshotShop()
	{
		UIController ui = Parts.Lobby();
		SceneSwitch sw = Modes(ui);
		Scene.Prefab("_UI/Prefeb/Panel Popup", p => Scene.Fill(p.AddComponent<UIPopup>()));
		GameObject lobby = ui.m_uiControllers[(int)UIController.EUIScene.Lobby];
		InAppManager shop = Scene.Script<InAppManager>("m_inappPanel", lobby);
		Scene.Widgets(shop.gameObject, "LackLabel", "Buy Wool Tap", "Buy Coin Tap");
		// With no slingshots, StartToGameMode shows the shortage popup instead of the story view,
		// and its submit button opens the shop on the slingshot tab.
		Data.m_numSlingshot.Value = 0;

		sw.SendMessage("StartToGameMode");
		Host.Frame();
		Assert.False(sw.transform.FindChild("UI Story Mode").gameObject.activeSelf);
		UIPopup popup = GameObject.Find("Popup Pos").GetComponentsInChildren<UIPopup>()[0];
		Assert.Equal("SlingshotShortageMove", popup.explanationLabel.text);
		Host.Click(popup.submitButton.gameObject);
		Assert.True(shop.gameObject.activeInHierarchy);
		Assert.True(shop.m_buySlingshotTap.isChecked);
		Assert.True(shop.m_buySlingshotPanel.activeSelf);
		NoErrors();
	}

	// The fence screen: SetData with its material labels and fence marks, the lack panel (SetMaterialData) inactive.
	static SetData Fence()
	{
		// MaterialLess sits under UI Identify Fence, and both scripts below go on that parent.
		GameObject less = Scene.Obj("UI Identify Fence/MaterialLess");
		less.SetActive(false);
		SetMaterialData need = Scene.Script<SetMaterialData>("MaterialLess", less.transform.parent.gameObject,
			m => m.fences = Many(m.gameObject, "fence", 1, 3, "wood/Label", "nail/Label", "iron/Label", "hammer/Label"));
		foreach (GameObject f in need.fences)
			f.SetActive(false);
		SetData set = Scene.Script<SetData>("Fence", less.transform.parent.gameObject, d =>
		{
			d.m_MaterialLess = less;
			d.m_introduce = Scene.Obj("Introduce/Label:UILabel", less.transform.parent.gameObject).GetComponent<UILabel>();
			d.marks = Many(d.gameObject, "barrier", 1, 3, "lock", "unlocked");
			// The lack panel is given the same material and identify objects as SetData, so either
			// script can toggle them.
			need.m_Material = d.m_Material;
			need.m_Identify = d.m_Identify;
		});
		Host.Frame();
		return set;
	}

	// Job 13: fence 1 built from wood and nails; the next press asks for fence 2, short of materials: the lack panel
	// shows what it needs.
	[Fact]
	public void FenceIsBuiltFromMaterialsOrTheLackPanelShowsTheRequirements()
	{
		// Fence 1 costs 20 wood and 20 nails, so 20/25/19 becomes 0/5/19.
		Data.Wood = 20;
		Data.Nail = 25;
		Data.Iron = 19;
		SetData set = Fence();
		Assert.Equal("X 20", set.m_wood.text);

		set.SendMessage("Identify");
		Assert.Equal(1, Data.Fence);
		Assert.Equal(new[] { 0, 5, 19 }, new[] { Data.Wood, Data.Nail, Data.Iron });
		Assert.Equal("X 5", set.m_nail.text);
		Assert.True(set.marks[0].transform.FindChild("unlocked").gameObject.activeSelf);
		Assert.False(set.marks[1].transform.FindChild("lock").gameObject.activeSelf);

		// After a build, the introduction describes the next fence.
		Assert.StartsWith("通过[fffc00]铁皮栅栏", set.m_introduce.text);
		set.SendMessage("Identify");
		Host.Frame();
		Assert.Equal(1, Data.Fence);
		Assert.True(set.m_MaterialLess.activeSelf);
		Assert.False(set.m_Identify.activeSelf);
		GameObject need = set.m_MaterialLess.GetComponent<SetMaterialData>().fences[1];
		Assert.True(need.activeSelf);
		// Fence 2 needs 20 wood, 20 iron and 30 nails; each held amount is shown in red before the
		// required one.
		Assert.Equal("[ff0000]0[-]/20", Text(need, "wood/Label"));
		Assert.Equal("[ff0000]19[-]/20", Text(need, "iron/Label"));
		Assert.Equal("[ff0000]5[-]/30", Text(need, "nail/Label"));

		// Concel hides the lack panel and shows the identify and material views again.
		set.m_MaterialLess.SendMessage("Concel");
		Assert.False(set.m_MaterialLess.activeSelf);
		Assert.True(set.m_Identify.activeSelf && set.m_Material.activeSelf);
		NoErrors();
	}

	// The next fence is built with enough of each material, and not when one is short by one.
	[Theory]
	[InlineData(0, 20, 20, 0, 0, true)]
	[InlineData(0, 19, 20, 0, 0, false)]
	[InlineData(0, 20, 19, 0, 0, false)]
	[InlineData(1, 20, 30, 20, 0, true)]
	[InlineData(1, 19, 30, 20, 0, false)]
	[InlineData(1, 20, 29, 20, 0, false)]
	[InlineData(1, 20, 30, 19, 0, false)]
	[InlineData(2, 0, 30, 30, 20, true)]
	[InlineData(2, 0, 29, 30, 20, false)]
	[InlineData(2, 0, 30, 29, 20, false)]
	[InlineData(2, 0, 30, 30, 19, false)]
	public void NextFenceNeedsEveryMaterial(int fence, int wood, int nail, int iron, int hammer, bool built)
	{
		Data.Fence = fence;
		Data.Wood = wood;
		Data.Nail = nail;
		Data.Iron = iron;
		Data.Hammer = hammer;
		SetData set = Fence();
		set.SendMessage("Identify");
		Assert.Equal(built ? fence + 1 : fence, Data.Fence);
		// Each buildable row holds exactly the cost, so a build leaves every material at 0, while
		// a failed build leaves the total unchanged.
		Assert.Equal(built ? 0 : wood + nail + iron + hammer, Data.Wood + Data.Nail + Data.Iron + Data.Hammer);
		Assert.Equal(!built, set.m_MaterialLess.activeSelf);
	}

	// A wolf walking into a fence slows by the fence's level (fence 3 also takes 15% of its HP); SWAT wolves pass.
	// The wolf's script is off: its Start and Update need the whole game scene, and trigger messages reach it as in Unity.
	[Theory]
	[InlineData(0, "wolf", 10f, 100f)]
	[InlineData(1, "wolf", 8f, 100f)]
	[InlineData(2, "wolf", 6f, 100f)]
	[InlineData(3, "wolf", 6f, 85f)]
	[InlineData(3, "wolf_swat(Clone)", 10f, 100f)]
	public void WolfTouchingAFenceSlowsDown(int fence, string name, float speed, float hp)
	{
		Data.Fence = fence;
		GameObject barrier = Scene.Obj("fence:BoxCollider");
		barrier.tag = "fence";
		// The wolf moves at 2 units/s toward the trigger at z = 2, so contact comes well inside
		// the 1 s run.
		barrier.collider.isTrigger = true;
		barrier.transform.position = new Vector3(0, 0, 2);
		GameObject wolf = Scene.Obj(name + ":BoxCollider,Rigidbody");
		enemyManager enemy = wolf.AddComponent<enemyManager>();
		enemy.enabled = false;
		enemy.speed = 10f;
		enemy.wolfHP = 100f;
		enemy.healthBarScript = Scene.Obj("bar").AddComponent<HealthBarManager>();
		enemy.healthBarScript.enemyObj = wolf;
		enemy.healthBarScript.currHealth = 100f;
		wolf.rigidbody.velocity = new Vector3(0, 0, 2);
		Host.Seconds(1f);
		// Speed 10 becomes 8 at fence 1 and 6 at fences 2 and 3; fence 3 also takes 15 of the 100
		// HP, and the swat name is not slowed at all.
		Assert.Equal(speed, enemy.speed, 3);
		Assert.Equal(hp, enemy.healthBarScript.currHealth, 3);
		NoErrors();
	}

	// In play a wolf slowed by a fence gets its speed back 3 s later.
	[Fact]
	public void FenceSlowdownEndsAfterThreeSeconds()
	{
		Data.Fence = 2;
		GameScene.Build();
		GameScene.StartGame(GameManager.gameMode.ENDLESS);
		GameObject barrier = Scene.Obj("fence:BoxCollider");
		barrier.tag = "fence";
		barrier.collider.isTrigger = true;
		barrier.transform.position = new Vector3(0, 0, 8);
		enemyManager wolf = null;
		GameScene.Until(() => (wolf = UnityEngine.Object.FindObjectOfType(typeof(enemyManager)) as enemyManager) != null, 10);

		Assert.True(GameScene.Until(() => wolf.speed < 2f, 5));
		// At fence 2, a 2.0 speed falls to 1.2, the same 0.6 ratio as 10 to 6 above.
		Assert.Equal(1.2f, wolf.speed, 3);
		Host.Seconds(3.1f);
		Assert.Equal(2f, wolf.speed, 3);
		NoErrors();
	}

	// Writes the pause time as if the app had been away that long (in the first half of a second, so whole seconds count).
	static void Away(int seconds)
	{
		while (DateTime.Now.Millisecond > 400)
			Thread.Sleep(10);
		// DateTime.ToString() without a format keeps only whole seconds.
		SlingshotManager.Instance.QuitSlingshotTime = DateTime.Now.AddSeconds(-seconds).ToString();
	}

	// Job 15: one slingshot per 600 counted seconds, the time away credited on resume, and on the next run
	// as the engine starts the boot scene's scripts.
	[Fact]
	public void SlingshotsRefillWithTimeAndTimeAway()
	{
		string file = Path.GetTempFileName();
		PlayerPrefs.FilePath = file;
		Data.m_numSlingshot.Value = 0;
		Data.m_curAddSlingshotTime.Value = 598;
		Scene.Obj("Slingshot Manager:SlingshotManager");
		// The 598 counted seconds plus 2 more make 600, giving one slingshot and resetting
		// progress to 0.
		Host.Seconds(2.1f);
		Assert.Equal(1, Data.m_numSlingshot.Value);
		Assert.Equal(0, Data.m_curAddSlingshotTime.Value);

		Host.Pause();
		// 700 s away gives one refill for 600, with 100 carried into progress.
		Away(700);
		Host.Resume();
		Assert.Equal(2, Data.m_numSlingshot.Value);
		Assert.Equal(100, Data.m_curAddSlingshotTime.Value);

		Host.Quit();
		Away(1300);
		// Reset clears the game, and pointing PlayerPrefs at the same file again lets the new boot
		// read the saved state.
		Host.Reset();
		PlayerPrefs.FilePath = file;
		BootScene.Build();
		File.Delete(file);
		// 100 progress plus 1300 s away makes 1400: two refills take 2 to 4, and 200 is left over.
		Assert.Equal(4, Data.m_numSlingshot.Value);
		Assert.Equal(200, Data.m_curAddSlingshotTime.Value);
		NoErrors();
	}

	// Time away adds whole refills with the rest kept, up to 5; one more counted second adds to the rest (stopped at 5).
	[Theory]
	[InlineData(2, 100, 1300, 4, 200, 4)]
	[InlineData(3, 100, 1300, 5, 0, 5)]
	[InlineData(4, 0, 599, 4, 599, 5)]
	[InlineData(4, 0, 600, 5, 0, 5)]
	[InlineData(2, 0, 600, 3, 0, 3)]
	[InlineData(5, 0, 5000, 5, 0, 5)]
	public void TimeAwayRefillsUpToTheCap(int count, int progress, int away, int expectedCount, int expectedProgress, int countASecondLater)
	{
		Data.m_numSlingshot.Value = count;
		Data.m_curAddSlingshotTime.Value = progress;
		Scene.Obj("Slingshot Manager:SlingshotManager");
		Host.Pause();
		Away(away);
		Host.Resume();
		Assert.Equal(expectedCount, Data.m_numSlingshot.Value);
		Assert.Equal(expectedProgress, Data.m_curAddSlingshotTime.Value);
		Host.Seconds(1.1f);
		Assert.Equal(countASecondLater, Data.m_numSlingshot.Value);
	}
}
