/*
 * Builds small scenes through the Scene, BootScene and Host helpers and drives them frame by frame
 * to check the profile-image picker, the analytics call order, button toggles and click sounds,
 * the pause-help and contact panels, and several display scripts. Each test first creates objects
 * and sets their fields in lambdas, before the first Host.Frame runs their startup code. It then
 * clicks or advances time and asserts on the scene state, and all but the analytics test end with
 * NoErrors. Png and Picture let a test tell images apart by width alone.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Jobs 24, 25, 27: the profile image, analytics, small behaviours.
public class SmallJobTests : GameTest
{
	// The head of a PNG w pixels wide (the stand-in reads the size from IHDR).
	static byte[] Png(int w)
	{
		// The cast width is the only varying byte, and the cast keeps just its low 8 bits, so
		// widths used here must stay below 256 to read back distinctly.
		return new byte[] { 0x89, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 0, (byte)w, 0, 0, 0, 1 };
	}

	/// <summary>
	/// Follows m_pictrueSprite to its UITexture and returns the texture width, which identifies
	/// which Png was loaded.
	/// </summary>
	static int Picture(UIUserInfo info)
	{
		return info.m_pictrueSprite.GetComponent<UITexture>().mainTexture.width;
	}

	// Job 24: a basic image picked and confirmed becomes the user-info picture, and so does an album
	// image; the loading panel opened meanwhile is closed again.
	[Fact]
	public void ChosenProfileImageBecomesTheUserInfoPicture()
	{
		// Two temporary files hold images 3 and 5 pixels wide; their paths become basicImageUrl,
		// so the select panel loads them from disk, and they are deleted at the end.
		string[] files = { Path.GetTempFileName(), Path.GetTempFileName() };
		File.WriteAllBytes(files[0], Png(3));
		File.WriteAllBytes(files[1], Png(5));
		UIController ui = BootScene.Build();
		// Registering the loading-panel prefab lets the picker instantiate it; the test later
		// checks that its clone has gone.
		Scene.Prefab("_UI/Prefeb/Panel Loading");
		// Both static arrays are set before Host.Frame so the panel's startup sees them; entry i
		// of each describes the same image.
		UIImageSelect.basicImageUrl = files;
		UIImageSelect.basicImageId = new[] { "b0", "b1" };
		UIUserInfo info = Scene.Script<UIUserInfo>("Panel User Info", ui.gameObject,
			u => u.m_pictrueSprite = Scene.Obj("Picture:UITexture", u.gameObject));
		UIImageSelect select = Scene.Script<UIImageSelect>("Panel Image Select", ui.gameObject, s =>
		{
			BootScene.Fields(s, "m_albumImageButtonEL:UIEventListener", "m_imageCompleteButtonEL:UIEventListener",
				"m_closeButtonEL:UIEventListener", "m_profileImage:UITexture");
			// Each thumbnail needs a UITexture to show its image and a UIEventListener to receive
			// the click.
			s.m_basicImagePrefeb = Scene.Prefab("Basic Image", p => p.AddComponent<UITexture>().gameObject.AddComponent<UIEventListener>());
		});
		Host.Frame();
		Transform basic = select.m_basicImageParentPos.transform;
		// One thumbnail per URL; child 1 being 5 pixels wide shows the children follow the array
		// order.
		Assert.Equal(2, basic.childCount);
		Assert.Equal(5, basic.GetChild(1).GetComponent<UITexture>().mainTexture.width);

		// A click only previews the image in m_profileImage; nothing reaches the user info until
		// confirmation.
		Host.Click(basic.GetChild(1).gameObject);
		Assert.Equal(5, select.m_profileImage.GetComponent<UITexture>().mainTexture.width);
		Host.Click(select.m_imageCompleteButtonEL.gameObject);
		// The extra frame lets the picker close its loading panel after the image is applied.
		Host.Frame();
		Assert.Equal(files[1], UIUserInfo.m_userInfo.imageUrl);
		Assert.Equal(5, Picture(info));
		Assert.True(ui.transform.FindChild("Panel Loading(Clone)") == null);

		// Album bytes go straight to the picker without a file, and confirming updates the picture
		// without waiting a frame.
		select.SetAlbum(Png(7));
		Host.Click(select.m_imageCompleteButtonEL.gameObject);
		Assert.Equal(7, Picture(info));
		foreach (string file in files)
			File.Delete(file);
		NoErrors();
	}

	// Job 25: the analytics stand-in hears the start (Awake, then the engine's OnApplicationPause(false)), a pause,
	// the resume and the quit.
	[Fact]
	public void UmengReportsResumePauseAndQuit()
	{
		new GameObject("Umeng").AddComponent<UmengManager>();
		Host.Frame();

		Host.Pause();
		Host.Resume();
		Host.Quit();

		// Two onResume calls come from startup, and the pause, resume and quit then add one event
		// each in order.
		Assert.Equal(new[] { "onResume", "onResume", "onPause", "onResume", "onKillProcess" }, Umeng.Analytics.Events);
	}

	// Job 27: a ButtonManager click swaps its two faces; click-sound buttons play their effects.
	[Fact]
	public void ButtonsToggleAndPlayTheirSounds()
	{
		SoundManager sound = Scene.Script<SoundManager>("Sound", null, s =>
		{
			// Every effect clip gets a distinct name so the played clips can be identified below.
			for (int i = 0; i < s.effectClips.Length; i++)
				s.effectClips[i] = new AudioClip { name = "fx" + i };
		});
		GameObject toggle = Scene.Obj("Toggle:ButtonManager");
		Scene.Obj("On", toggle);
		// ButtonManager swaps which of its two children is active: On starts active and Off
		// inactive.
		Scene.Obj("Off", toggle).SetActive(false);
		// One button carries both click-sound components; one click must play exactly clips 0 and
		// 11.
		GameObject button = Scene.Obj("Button:UIButtonClickSound,UIButtonClickSoundRevange");
		Host.Frame();

		Host.Click(toggle);
		Assert.False(toggle.transform.GetChild(0).gameObject.activeSelf);
		Assert.True(toggle.transform.GetChild(1).gameObject.activeSelf);
		// The second click swaps the faces back, so On is active again.
		Host.Click(toggle);
		Assert.True(toggle.transform.GetChild(0).gameObject.activeSelf);
		Host.Click(button);

		// Clips are collected across every AudioSource under the sound manager.
		Assert.Equal(new[] { "fx0", "fx11" }, sound.GetComponentsInChildren<AudioSource>().SelectMany(a => a.PlayedClips).Select(c => c.name));
		NoErrors();
	}

	// Job 27: the pause panel's help button opens the help over frozen time; the contact panel
	// closes on its Close Button.
	[Fact]
	public void PauseHelpAndContactClose()
	{
		UIController ui = BootScene.Build();
		// The help panel prefab must be registered for the pause panel's help button to
		// instantiate it under the UI root.
		Scene.Prefab("_UI/Prefeb/Panel Help");
		UIPause pause = Scene.Script<UIPause>("Panel Pause", ui.gameObject,
			p => p.m_helpButtonEL = Scene.Obj("Help Button:UIEventListener", p.gameObject).GetComponent<UIEventListener>());
		UIContactInfo contact = Scene.Script<UIContactInfo>("Panel Contact Info", ui.gameObject,
			c => c.m_closeButtonEL = Scene.Obj("Close Button:UIEventListener", c.gameObject).GetComponent<UIEventListener>());
		Host.Frame();

		Host.Click(pause.m_helpButtonEL.gameObject);
		// Both clicks come before the frame; the destroyed contact panel compares equal to null
		// only after that frame, through Unity's overloaded equality.
		Host.Click(contact.m_closeButtonEL.gameObject);
		Host.Frame();

		Assert.NotNull(ui.transform.FindChild("Panel Help(Clone)"));
		// Help opened from pause leaves time frozen and the game flagged as showing a popup.
		Assert.Equal(0f, Time.timeScale);
		Assert.True(GameManager.Instance.bPopup);
		Assert.True(contact == null);
		NoErrors();
	}

	// Job 27: the viewport camera fits its markers, a pulse grows and fades then goes, the rank list
	// fills its grid, the Chinese font is chosen, and the held support model follows the grade in play.
	[Fact]
	public void ViewportPulseListFontAndSupportModel()
	{
		// The markers span 1.0 world units across and 1.2 down; the asserted orthographicSize of
		// 0.6 is half that vertical span.
		Host.SetScreen(1000, 500);
		Camera main = Scene.Obj("Main Camera:Camera").GetComponent<Camera>();
		// The tag makes Camera.main return this camera.
		main.tag = "MainCamera";
		UIViewport viewport = Scene.Script<UIViewport>("Viewport", null, v =>
		{
			v.topLeft = Scene.Obj("TL").transform;
			v.bottomRight = Scene.Obj("BR").transform;
			v.topLeft.position = new Vector3(-0.8f, 0.6f, 0);
			v.bottomRight.position = new Vector3(0.2f, -0.6f, 0);
		});
		PulseScript pulse = Scene.Script<PulseScript>("Pulse:Renderer");
		// Starting from opaque white makes the fade measurable as alpha falling below 1.
		pulse.renderer.material.SetColor("_Color", new Color(1, 1, 1, 1));
		PopupListScript list = Scene.Script<PopupListScript>("List", null, l =>
		{
			l.rootGrid = Scene.Obj("Panel:UIDraggablePanel/Grid:UIGrid");
			l.itemPrefab = Host.NewPrefab("Row");
			Scene.Obj("Icon:UISprite", l.itemPrefab);
			// Six rows are requested: rows 0 to 3 get rank_1 to rank_4, and the rest get
			// rank_empty.
			l.itemCount = 6;
		});
		// The private _uiFonts field is set by reflection, so the font manager has one font to
		// give the UILocalizeFont label.
		Scene.Script<UIFontManager>("Fonts", null, f => typeof(UIFontManager).GetField("_uiFonts",
			System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(f, new[] { Scene.Obj("Font:UIFont").GetComponent<UIFont>() }));
		UILabel label = Scene.Obj("Label:UILabel").GetComponent<UILabel>();
		label.gameObject.AddComponent<UILocalizeFont>();
		BulletSupportScript support = Scene.Script<BulletSupportScript>("Support", null,
			b => b.supportPrefabs = Enumerable.Range(0, 6).Select(i => Host.NewPrefab("support" + i)).ToArray());
		GameManager.Instance.currBulletGrade = GameManager.bulletGrade.EGG;
		GameManager.Instance.currState = GameManager.gameState.GAME;
		// Ten frames give the pulse time to grow past scale 2 and start fading.
		Host.Frames(10);

		Assert.Equal(0.6f, viewport.camera.rect.height, 3);
		Assert.Equal(0.25f, viewport.camera.rect.width, 3);
		Assert.Equal(0.6f, viewport.camera.orthographicSize, 3);
		Assert.True(pulse.transform.localScale.x > 2);
		Assert.True(pulse.renderer.material.GetColor("_Color").a < 1);
		Transform grid = list.rootGrid.transform;
		Assert.Equal(6, grid.childCount);
		Assert.Equal(new[] { "rank_1", "rank_2", "rank_3", "rank_4", "rank_empty", "rank_empty" },
			Enumerable.Range(0, 6).Select(i => grid.GetChild(i).GetChild(0).GetComponent<UISprite>().spriteName));
		Assert.NotEqual(grid.GetChild(0).localPosition, grid.GetChild(1).localPosition);
		Assert.Equal("Chinese", Localization.instance.currentLanguage);
		Assert.NotNull(label.font);
		Assert.True(GameObject.Find("support3(Clone)").activeSelf);
		Assert.Null(GameObject.Find("support0(Clone)"));

		// Leaving GAME removes the held support model, and within the same 1.5 s the pulse
		// destroys itself.
		GameManager.Instance.currState = GameManager.gameState.MENU;
		Host.Seconds(1.5f);
		Assert.Null(GameObject.Find("support3(Clone)"));
		Assert.True(pulse == null);
		NoErrors();
	}
}
