using System.Collections.Generic;
using UnityEngine;
using Xunit;
using S = UIController.EUIScene;

// Jobs 1-3: boot and screens, the quit prompt, popups and panels.
public class BootTests : GameTest
{
	// The boot scene after its first frame: the Title screen is up.
	static UIController Boot()
	{
		UIController ui = BootScene.Build();
		Host.Frame();
		return ui;
	}

	static void Until(S screen)
	{
		for (int i = 0; i < 500 && UIController.CurScene() != screen; i++)
			Host.Frame();
	}

	static GameObject Screen(UIController ui, S screen)
	{
		return ui.m_uiControllers[(int)screen];
	}

	// "_UI/Prefeb/Panel Popup" and its kin: UIPopup with its buttons and labels.
	static GameObject PopupPrefab(string path = "_UI/Prefeb/Panel Popup")
	{
		return Scene.Prefab(path, p => BootScene.Fields(p.AddComponent<UIPopup>(), "submitButton:UIEventListener,BoxCollider",
			"cancelButton:UIEventListener,BoxCollider", "titleLabel:UILabel", "explanationLabel:UILabel", "submitLabel:UILabel", "cancelLabel:UILabel"));
	}

	static UIPopup OpenPopup()
	{
		Transform pos = GameObject.Find("Popup Pos").transform;
		return pos.childCount == 0 ? null : pos.GetChild(pos.childCount - 1).GetComponent<UIPopup>();
	}

	[Fact]
	public void BootOpensTitleAndAClickOnItLeadsToTheLobby()
	{
		UIController ui = Boot();

		Assert.Equal(S.Title, UIController.CurScene());
		Assert.True(Screen(ui, S.Title).activeSelf);
		Assert.False(Screen(ui, S.Lobby).activeSelf);
		Assert.True(SoundManager.Instance.IsBGMPlaying(SoundManager.BGMLIST.INTRO));

		Host.Seconds(1f);
		Host.Click(Screen(ui, S.Title));
		Until(S.Lobby);
		Host.Seconds(1f);

		Assert.False(Screen(ui, S.Title).activeSelf);
		Assert.True(Screen(ui, S.Lobby).activeSelf);
		UILobbyController lobby = Screen(ui, S.Lobby).GetComponent<UILobbyController>();
		Assert.Equal("Lv. 1", lobby.m_characterLevel.transform.FindChild("Count").GetComponent<UILabel>().text);
		Assert.Equal("0", UIShopController.Instance.m_coinLabel.text);
		Assert.True(ui.m_SceneButtons.activeSelf);
		Assert.False(ui.m_panelFadeInOut.activeSelf);
		NoErrors();
	}

	// backFlag 3 keeps the scene buttons hidden on entering the lobby; 2 still shows them (the lobby hides itself).
	[Theory]
	[InlineData(2, true)]
	[InlineData(3, false)]
	public void LobbyShowsTheSceneButtonsUnlessBackFlagIsThree(int backFlag, bool shown)
	{
		UIController ui = Boot();
		ui.backFlag = backFlag;

		UIController.SwitchScene(S.Lobby);
		Until(S.Lobby);

		Assert.Equal(shown, ui.m_SceneButtons.activeSelf);
		Assert.False(Screen(ui, S.Lobby).activeSelf);
	}

	// A logo screen asks for the next screen after its time and is destroyed when it is left.
	[Theory]
	[InlineData(typeof(UILogoController), 1.8f, S.Title)]
	[InlineData(typeof(UISKPLogoController), 1.2f, S.Logo)]
	public void LogoScreenAsksForTheNextScreenAfterItsTime(System.Type logoType, float time, S next)
	{
		UIController ui = Boot();
		GameObject logo = Scene.Obj("Logo Screen", ui.gameObject);
		logo.SetActive(false);
		logo.AddComponent(logoType);
		ui.m_uiControllers[(int)S.Game] = logo;

		UIController.SwitchScene(S.Game);
		Until(S.Game);
		Assert.True(logo.activeSelf);
		Host.Seconds(time - 0.1f);
		Assert.False(ui.m_panelFadeInOut.activeSelf);
		Host.Seconds(0.2f);
		Assert.True(ui.m_panelFadeInOut.activeSelf);
		Host.Seconds(1f);

		Assert.Equal(next, UIController.CurScene());
		Assert.True(logo == null);
		NoErrors();
	}

	// The switch waits until the new screen reports loading done (SetLoadingProgress(1)).
	[Fact]
	public void ScreenChangeWaitsForLoadingDone()
	{
		UIController ui = Boot();
		GameObject silent = Scene.Obj("Silent Screen", ui.gameObject);
		silent.SetActive(false);
		ui.m_uiControllers[(int)S.Game] = silent;
		UIController.SwitchScene(S.Game);
		Until(S.Game);

		UIController.SwitchScene(S.Lobby);
		Host.Seconds(2f);
		Assert.Equal(S.Game, UIController.CurScene());

		UIController.SetLoadingProgress(1f);
		Host.Seconds(2f);
		Assert.Equal(S.Lobby, UIController.CurScene());
	}

	// Job 2: Escape opens the quit prompt (once) and freezes time; OK quits, Cancel resumes. Also the rule
	// that UIPopup's SUBMIT reaches a handler comparing OK (UIController's); the COMMIT and Submit ones are
	// reached the same way in StageTests (no slingshots) and ShopTests (offers).
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void EscapeOpensTheQuitPrompt(bool ok)
	{
		Boot();
		PopupPrefab();
		Host.Seconds(0.5f);

		Host.PressKey(KeyCode.Escape);
		Host.Frame();
		UIPopup popup = OpenPopup();
		Assert.Equal("QuitGame", popup.explanationLabel.text);
		Assert.Equal(0f, Time.timeScale);
		Host.PressKey(KeyCode.Escape);
		Host.Frame();
		Assert.Equal(1, GameObject.Find("Popup Pos").transform.childCount);

		Host.Click((ok ? popup.submitButton : popup.cancelButton).gameObject);
		Host.Frames(2);

		Assert.Equal(ok, Host.QuitRequested);
		Assert.Equal(ok ? 0f : 1f, Time.timeScale);
		Assert.Equal(ok, GameManager.Instance.bPopup);
		Assert.True(popup == null);
		NoErrors();
	}

	// Job 3: a popup hands SUBMIT or CANCEL to its delegate and goes away.
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void PopupHandsTheAnswerToItsDelegateAndCloses(bool submit)
	{
		GameObject pos = Scene.Obj("Popup Pos");
		UIPopup popup = NGUITools.AddChild(pos, PopupPrefab()).GetComponent<UIPopup>();
		var answers = new List<UIPopupState>();
		popup.SetClickDelegate(answers.Add);
		Host.Frame();

		Host.Click((submit ? popup.submitButton : popup.cancelButton).gameObject);
		Host.Frames(2);

		Assert.Equal(new[] { submit ? UIPopupState.SUBMIT : UIPopupState.CANCEL }, answers);
		Assert.True(popup == null);
		Assert.Equal(0, pos.transform.childCount);
		NoErrors();
	}

	[Fact]
	public void MessagePopupAndHelpPanelOpenUnderTheUI()
	{
		UIController ui = Boot();
		PopupPrefab("_UI/Prefeb/Panel Popup Ok");
		Scene.Prefab("_UI/Prefeb/Panel Help");
		Localization.instance.AddLanguage("English", new Dictionary<string, string> { { "NoCoin", "Not enough coins" }, { "Ok", "OK" } });

		ui.CreateMessagePopup("NoCoin");
		UIPopup popup = OpenPopup();
		Assert.Equal("Not enough coins", popup.explanationLabel.text);
		Assert.Equal("OK", popup.submitLabel.text);

		Time.timeScale = 0.5f;
		ui.CreateHelpPanel();
		Assert.NotNull(ui.transform.FindChild("Panel Help(Clone)"));
		Assert.Equal(-65f, ui.transform.FindChild("Panel Help(Clone)").localPosition.z);
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(0.5f, ui.m_prevTimeScale);
		Assert.True(GameManager.Instance.bPopup);
		NoErrors();
	}

	// Job 3 with job 1's UILoading: one loading panel at most, spinning while shown, gone when closed.
	[Fact]
	public void LoadingPanelIsSingleAndSpins()
	{
		UIController ui = Boot();
		Scene.Prefab("_UI/Prefeb/Panel Loading", p => p.AddComponent<UILoading>().m_loading = Scene.Obj("Spinner", p));

		ui.CreateLoadingPanel(true);
		ui.CreateLoadingPanel(true);
		Host.Frames(2);
		UILoading[] panels = ui.GetComponentsInChildren<UILoading>();
		Assert.Single(panels);
		Quaternion before = panels[0].m_loading.transform.rotation;
		Host.Frame();
		Assert.NotEqual(before.z, panels[0].m_loading.transform.rotation.z);

		ui.CreateLoadingPanel(false);
		Host.Frame();
		Assert.True(panels[0] == null);
		NoErrors();
	}
}
