/*
 * The boot scene as the engine loads it: the "UI Controller" object (UIController, SceneSwitch) with its
 * UI camera, fade, in-app, pause and scene-button panels, "Popup Pos" and the five screens in EUIScene
 * order, plus the sound and slingshot managers. Each screen holds only what its Start and SetActivity reach on the way
 * to the lobby; the Game and GameOver screens are their bare controllers. Objects are named after the
 * fields that hold them.
 */
using System.Reflection;
using UnityEngine;

public static class BootScene
{
	const string BulletModels = "Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 L Clavicle/Bip001 L UpperArm/Bip001 L Forearm/Bip001 L Hand/bullet/";

	public static UIController Build()
	{
		Scene.Obj("gameManager:SoundManager");
		Scene.Obj("Slingshot Manager:SlingshotManager");
		return Scene.Script<UIController>("UI Controller", null, c =>
		{
			GameObject root = c.gameObject;
			Fields(c, "m_uiCamera:Camera", "m_panelFadeInOut:UISprite", "m_panelInApp", "m_panelPause", "m_SceneButtons");
			Scene.Obj("Popup Pos", root);
			Fields(root.AddComponent<SceneSwitch>(), "EnterGameEL:UIEventListener");
			c.m_uiControllers = new GameObject[]
			{
				View<UILogoController>(root, "UI Logo Controller"),
				View<UITitleController>(root, "UI Title Controller:BoxCollider"),
				Lobby(root).gameObject,
				View<UIGameController>(root, "UI Game Controller"),
				View<UIGameOverController>(root, "UI GameOver Controller"),
			};
		});
	}

	// Each field named gets the child named after it ("name:Types" adds those components); a component
	// field gets that component of the child.
	public static void Fields(Component script, params string[] paths)
	{
		foreach (string path in paths)
		{
			FieldInfo field = script.GetType().GetField(path.Split(':')[0]);
			GameObject obj = Scene.Obj(path, script.gameObject);
			field.SetValue(script, field.FieldType == typeof(GameObject) ? obj
				: (object)(obj.GetComponent(field.FieldType) ?? obj.AddComponent(field.FieldType)));
		}
	}

	// A screen starts inactive: UIController activates it when it is switched to.
	static GameObject View<T>(GameObject root, string path) where T : Component
	{
		GameObject view = Scene.Obj(path, root);
		view.SetActive(false);
		view.AddComponent<T>();
		return view;
	}

	static UILobbyController Lobby(GameObject root)
	{
		Scene.Obj("UI Lobby Controller", root).SetActive(false);
		return Scene.Script<UILobbyController>("UI Lobby Controller", root, l =>
		{
			Fields(l, "m_inappPanel", "m_Buttons", "m_minislotPanel", "m_rightPanel", "m_characterLevel",
				"m_giftButton", "m_shopPanel:TweenPosition", "m_dailyPanel:PanelDaily");
			Scene.Widgets(l.m_characterLevel, "Count:UILabel", "Percent Count:UILabel", "Progress Bar:UISlider");
			Scene.Obj("holo:UISlicedSprite", l.m_giftButton);
			l.m_dailyPanel.SetActive(false);
			PanelDaily daily = l.m_dailyPanel.GetComponent<PanelDaily>();
			for (int day = 1; day <= 7; day++)
				Fields(daily, "reward" + day + ":UICheckbox");
			Shop(l);
		});
	}

	// The weapon, character and skill choice that the lobby's ShowShop brings in, on the shop panel; its
	// coin and wool counts are the labels of the lobby's right panel.
	static void Shop(UILobbyController lobby)
	{
		UIShopController s = lobby.m_shopPanel.AddComponent<UIShopController>();
		Fields(s, "m_gili", "m_anni", "m_bulletUpgradeSprite:UISprite", "m_spriteStones:UISprite", "m_bulletTitle:UILabel", "m_bulletRightBtn:UISlicedSprite", "m_bulletLeftBtn",
			"m_upgradeArrow", "m_weaponDescription", "m_charDescription", "m_charBuy", "m_skillDescription", "m_skillUpBtn",
			"m_skillBuyBtn", "m_bulletUpgradeButtonEL:UIEventListener", "m_bulletUpgradePriceSprite", "m_bulletUpgradePriceLabel:UILabel");
		Scene.Widgets(s.m_weaponDescription, "upgrade:UISprite", "chartBgYellow1:UISprite", "chartBgYellow2:UISprite",
			"chartBgYellow3:UISprite", "chartBgBlue1:UISprite", "chartBgBlue2:UISprite", "chartBgBlue3:UISprite");
		Scene.Widgets(s.m_charDescription, "Text:UILabel");
		Scene.Widgets(s.m_charBuy, "Sprite:UISprite", "Coin:UILabel");
		Scene.Widgets(s.m_skillDescription, "Text:UILabel", "Title:UILabel");
		GameObject coins = Scene.Obj("Panel Show Coin", lobby.m_rightPanel);
		s.m_coinLabel = Scene.Obj("Coin/Count:UILabel", coins).GetComponent<UILabel>();
		s.m_woolLabel = Scene.Obj("Wool/Count:UILabel", coins).GetComponent<UILabel>();

		s.m_Stones = new GameObject[6];
		s.m_StoneSprites = new UISprite[6];
		s.m_stonePrices = new int[6];
		for (int i = 0; i < 6; i++)
		{
			s.m_Stones[i] = Scene.Obj("Stone" + i + ":UICheckbox", s.gameObject);
			Scene.Widgets(s.m_Stones[i], "Coin:UILabel", "Lock:UISprite", "Text:UILabel", "Bg:UISlicedSprite");
			s.m_StoneSprites[i] = Scene.Obj("Sprite:UISprite", s.m_Stones[i]).GetComponent<UISprite>();
			// Each character's bullet models, one per grade, in its hand.
			Scene.Obj(BulletModels + i, s.m_gili);
			Scene.Obj(BulletModels + i, s.m_anni);
		}
		s.m_bulletUpgrades = new GameObject[5];
		for (int i = 0; i < 5; i++)
			s.m_bulletUpgrades[i] = Scene.Obj("Upgrade" + (i + 1) + ":UISprite", s.gameObject);
		s.m_bulletCounts = new GameObject[4];
		for (int i = 0; i < 4; i++)
			s.m_bulletCounts[i] = Scene.Obj("BulletCount" + (i + 1) + ":UILabel", s.gameObject);
	}
}
