/*
 * The in-game scene as the engine's scene holds it, built in code for the gameplay tests: the UI Controller
 * with its screens (the Game screen holds UIGameController and the HUD it reaches), the player, the cameras,
 * TimerScript, ScoreManager, the day/night background, GameManager with its prefabs and points, the item and
 * material managers. The main camera looks straight down (screen x, y = world x, z): wolves come from z = 12
 * along x = 0 to the target point and sheep at z = 0 (a second sheep stands at x = 4); the player shoots from
 * z = -6; missed shots end on the back wall at z = 16; the item point is at (6, 4), the fox points at x = -15, 15.
 */
using System;
using UnityEngine;

public static class GameScene
{
	const string Hand = "Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 L Clavicle/Bip001 L UpperArm/Bip001 L Forearm/Bip001 L Hand/";

	static readonly string[] Hud = {
		"m_comboLabel:Animation,TweenAlpha", "m_bonusScoreLabel:Animation,TweenAlpha,TweenPosition",
		"m_GetCoinSprite:TweenPosition,TweenAlpha", "m_GetCoinLabel:TweenPosition,TweenAlpha",
		"m_waveLabel:TweenPosition,TweenRotation", "m_bulletPlusParticle:ParticleEmitter", "m_stone:UICheckbox", "m_stone/Choose",
		"m_talk/Avatar:UISprite,TweenAlpha", "m_talk/frame:TweenAlpha", "m_talk/talkLabel:UILabel,TweenAlpha", "m_tutor/Avatar",
		"m_tutor/talkLabel", "m_currency/countLabel", "m_nextWave/NextWaveLabel", "m_achievement/icon", "m_achievement/LabelTitle",
		"m_achievement/LabelDescription", "m_buyPanel/item", "m_buyPanel/countLabel", "m_buyPanel/Price Label",
		"m_buyPanel/CoinSprite", "m_buyFoxPanel/Price Label", "m_buyFoxPanel/CoinSprite", "m_buyBulletPanel/item",
		"m_buySpecialPanel/Price Label", "m_buySpecialPanel/CoinSprite", "m_RevangePanel/wolf", "m_RevangePanel/leftHand",
		"m_RevangePanel/rightHand", "m_RevangePanel/countdownLabel", "m_RevangePanel/Progress Bar:UISlider", "m_inGameBuy/LackLabel",
	};

	// Builds the scene and runs its first frame (UIController opens Title). The player has played before
	// (DataManager.GameCount 1: no help panel, no tutorial). One wolf prefab serves every kind; there is no
	// helicopter (SWAT wolves come as classic ones), no pet, and no effect prefabs (EffectManager shows nothing).
	public static void Build()
	{
		DataManager.Instance.GameCount = 1;
		new GameObject("Sound").AddComponent<SoundManager>();
		new GameObject("Score").AddComponent<ScoreManager>();
		new GameObject("Timer").AddComponent<TimerScript>();
		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>().orthographicSize = 10;
		cam.transform.position = new Vector3(0, 20, 3);
		cam.transform.rotation = Quaternion.Euler(new Vector3(90, 0, 0));
		Box(new GameObject("Ground"), "Untagged", new Vector3(80, 0.2f, 60)).transform.position = new Vector3(0, -1, 3);
		Point("Back Wall", 0, 16, "backWall").GetComponent<BoxCollider>().size = new Vector3(80, 4, 1);

		GameObject ui = Scene.Script<UIController>("UI Controller", null, c =>
		{
			GameObject root = c.gameObject;
			Scene.Obj("Popup Pos", root);
			c.m_uiCamera = Scene.Obj("Camera:Camera", root);
			c.m_panelPause = Scene.Widget("Panel Pause", root);
			c.m_uiControllers = new[] { Scene.Obj("Logo", root), Scene.Obj("Title", root), Scene.Obj("Lobby", root),
				Scene.Script<UIGameController>("UI Game Controller", root, HudOf).gameObject, Scene.Obj("GameOver", root) };
			foreach (GameObject screen in c.m_uiControllers)
				screen.SetActive(false);
		}).gameObject;
		GameObject bg = new GameObject("bg3");
		bg.SetActive(false);
		for (int i = 0; i < 3; i++)
			Scene.Obj("bg" + i + ":Renderer", bg);
		Anim(bg, "day_night", "night_day");
		ChangeDayScript day = bg.AddComponent<ChangeDayScript>();
		day.bgTextures = Textures(6);
		day.fireFly = Scene.Obj("fireFly", bg);
		bg.SetActive(true);

		GameObject shot = Box(Host.NewPrefab("stone"), "Untagged", Vector3.one * 0.3f);
		Scene.Obj("m:Renderer", shot);
		shot.AddComponent<Renderer>();
		shot.AddComponent<Rigidbody>();
		BulletManager bm = shot.AddComponent<BulletManager>();
		bm.ShadowPrefab = Host.NewPrefab("shadow");
		bm.effectPrefab = Host.NewPrefab("trail");
		bm.effectPrefab.AddComponent<EffectScript>();
		GameObject chars = Scene.Obj("Characters");
		chars.SetActive(false);
		// The model first: InitCharacter reaches the hand's bullet models, ChangeSkin the second child's renderer.
		GameObject player = Scene.Obj("player", chars);
		Scene.Obj(Hand + "power_up", player);
		foreach (string model in new[] { "w", "e", "fruit/f", "m", "s", "tool/t" })
			Scene.Obj(Hand + "bullet/" + model, player);
		Scene.Obj("body:Renderer", player);
		Anim(player, "Shoot", "Reload", "Idle");
		Scene.Script<PlayerController>("player", chars, p =>
		{
			p.skinTextures = Textures(2);
			p.ngui = ui;
			p.bulletSpwan = player;
			p.bullet = new[] { shot, shot, shot, shot, shot, shot };
		});
		Scene.Obj("Annie", chars);
		chars.AddComponent<CharacterController>();
		chars.transform.position = new Vector3(0, 0, -6);
		chars.SetActive(true);

		GameObject wolf = Box(Host.NewPrefab("wolf"), "enemy", Vector3.one);
		wolf.AddComponent<Rigidbody>();
		Anim(wolf, "Move", "Dead", "Catch");
		foreach (string part in new[] { "wolf_classic", "gili", "wolf_sheep1", "wolf_sheep2", "Bip001/Bip001 Pelvis" })
			Scene.Obj(part + ":Renderer,Animation", wolf);
		enemyManager e = wolf.AddComponent<enemyManager>();
		e.wolfHP = 100;
		e.speed = 2;
		e.aniSpdRate = 1;
		e.skinTextures = Textures(4);
		e.healthBarPrefab = Host.NewPrefab("HealthBar");
		e.healthBarPrefab.AddComponent<HealthBarManager>();
		GameObject popup = Host.NewPrefab("Panel SheepAdd");
		Scene.Widget("Submit/Coin Sprite", popup);
		SheepAddBuy add = popup.AddComponent<SheepAddBuy>();
		add.m_submitButton = Scene.Obj("Submit", popup);
		add.m_sheepAddSlider = Scene.Obj("Slider:UISlider", popup).GetComponent<UISlider>();
		Scene.Script<GameManager>("Game Manager", null, g =>
		{
			for (int k = 0; k < 6; k++)
				g.enemyPrefabs[k] = k == 4 ? null : wolf;
			g.spawnPoints = new[] { Point("Spawn", 0, 12, "Respawn").transform };
			g.targetPoints = new[] { Point("Target", 0, 0, "targetPos").transform };
			g.targetPoints[0].gameObject.AddComponent<TargetPosScript>();
			g.sheepPrefab = Box(Host.NewPrefab("sheep"), "sheep", Vector3.one);
			g.sheepPrefab.AddComponent<MySheepManager>();
			g.sheepPoints = new[] { Point("Sheep Point", 0, 0, null).transform, Point("Sheep Point", 4, 0, null).transform };
			g.foxPrefab = Box(Host.NewPrefab("fox"), "fox", Vector3.one);
			g.foxPrefab.AddComponent<FoxManager>();
			g.foxPoints = new[] { Point("Fox Point", -15, 5, null).transform, Point("Fox Point", 15, 5, null).transform };
			g.sheepAddBuyPrefab = popup;
			g.healthBarPrefab = e.healthBarPrefab;
			g.helgiShadowPrefab = null;
			g.heliRespwan = null;
		});
		Scene.Script<ItemManager>("Item Manager", null, m =>
		{
			m.itemPrefabs[0] = Box(Host.NewPrefab("item"), "item", Vector3.one);
			m.itemPrefabs[0].AddComponent<ItemScript>();
			m.itemPoints = new[] { Point("Item Point", 6, 4, null).transform };
		});
		Scene.Script<materialManager>("materialManager", null, m =>
		{
			string[] kinds = { "Hammer", "Wood", "Nail", "Iron" };
			for (int i = 0; i < 4; i++)
			{
				m.m_materialPrefabs[i] = Host.NewPrefab(kinds[i]);
				Box(Scene.Obj("m", m.m_materialPrefabs[i]), "materials", Vector3.one).AddComponent<materialScript>();
			}
		});
		Host.Frame();
	}

	static void HudOf(UIGameController g)
	{
		Scene.Widgets(g.gameObject, Hud);
		for (int i = 1; i <= 4; i++)
			Scene.Widgets(g.gameObject, "m_slot" + i + ":UICheckbox", "m_slot" + i + "/Choose", "m_slot" + i + "/Cover:UIFilledSprite");
		for (int i = 0; i < 4; i++)
			g.Fences[i] = Scene.Obj("Fence" + i, g.gameObject);
	}

	// Starts a game as SceneSwitch does when the player starts one (wave 1, skill slots SHOT/PIERCE/DOG/BOMB,
	// bStartGame, the Game screen) in the given mode and story stage; runs frames until GameManager has started
	// it and TimerScript has taken the start (it sets currLevel 1 then).
	public static GameManager StartGame(GameManager.gameMode mode, int stage = 1)
	{
		GameManager gm = GameManager.Instance;
		gm.currentGameMode = mode;
		gm.currentStage = stage;
		gm.currentWave = 1;
		gm.itemSlot2 = GameManager.bulletOption.SHOT;
		gm.itemSlot3 = GameManager.bulletOption.PIERCE;
		gm.itemSlot4 = GameManager.bulletOption.DOG;
		gm.itemSlot5 = GameManager.bulletOption.BOMB;
		gm.bStartGame = true;
		UIController.SwitchScene(UIController.EUIScene.Game);
		Until(() => !gm.bStartGame, 10);
		Host.Frame();
		return gm;
	}

	// Taps the field where world position pos shows (through the main camera) and runs that frame.
	public static void Tap(Vector3 pos)
	{
		Host.Tap(Camera.main.WorldToScreenPoint(pos));
		Host.Frame();
	}

	// Runs frames until done() holds or seconds have passed; returns done().
	public static bool Until(Func<bool> done, float seconds)
	{
		for (float t = 0; t < seconds && !done(); t += Host.FrameTime)
			Host.Frame();
		return done();
	}

	static GameObject Box(GameObject go, string tag, Vector3 size)
	{
		go.tag = tag;
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = size;
		return go;
	}

	// A point of the field; with a tag, a thin trigger box (taps hit what stands on it).
	static GameObject Point(string name, float x, float z, string tag)
	{
		GameObject go = new GameObject(name);
		go.transform.position = new Vector3(x, 0, z);
		return tag == null ? go : Box(go, tag, new Vector3(1, 0.2f, 1));
	}

	static void Anim(GameObject go, params string[] clips)
	{
		Animation a = go.AddComponent<Animation>();
		foreach (string clip in clips)
			a.AddClip(clip, 0.5f);
	}

	static Texture2D[] Textures(int n)
	{
		Texture2D[] textures = new Texture2D[n];
		for (int i = 0; i < n; i++)
			textures[i] = new Texture2D(1, 1);
		return textures;
	}
}
