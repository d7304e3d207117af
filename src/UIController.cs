/*
 * Central UI singleton that changes screens through a state machine: FixedUpdate calls whichever
 * step updateSceneDelegate holds, and each step hands off to the next. The cycle activates the
 * next screen, fades in, waits for loading progress, runs until SwitchScene requests another
 * screen, fades out, unloads, and starts again. It also opens the help, loading and message
 * panels, fills the stage goal panel and switches between the story and endless views. On Escape
 * it shows a quit prompt. Popups freeze play by saving Time.timeScale and setting it to 0.
 */
using UnityEngine;

public class UIController : MonoBehaviour {
	
	public const int STATUS_NO_MEMBER = 0;
	public const int STATUS_DISABLE_CONNECTION = 1;
	
	public const int REQUEST_TYPE_ENABLE_CONNECTION = 0;
	public const int REQUEST_TYPE_DISABLE_CONNECTION = 1;
	
	public int backFlag;
	
	public GameObject m_uiCamera;
	public bool m_isGuest;
	/// <summary>
	/// Read from and written to PlayerPrefs on every access, so the value lasts between runs and
	/// reads as 0 if it was never set.
	/// </summary>
	public int m_prevExp
	{
		get
		{
			return PlayerPrefs.GetInt("preExp");
		}
		set
		{
			PlayerPrefs.SetInt("preExp", value);
		}
	}	
	
	/// <summary>
	/// Fades change alpha by deltaTime / m_fadeInOutTime * 2, so one full fade takes half this
	/// time, 0.5 seconds.
	/// </summary>
	public static readonly float m_fadeInOutTime = 1.0f;
	
	public enum EUIScene
	{
		Logo,
		Title,
		Lobby,
		Game,
		GameOver
	}
	
	private EUIScene m_curUIScene;
	private EUIScene m_nextUIScene;
	
	/// <summary>
	/// Indexed by casting EUIScene to int, so the array must follow the enum's order, with Logo at
	/// 0 through GameOver at 4.
	/// </summary>
	public GameObject[] m_uiControllers;
	
	public GameObject m_panelInApp;
	public GameObject m_panelPause;
	public GameObject m_panelFadeInOut;
	public GameObject m_SceneButtons;

	[System.NonSerialized]
	public int m_prevBestScore;
	[System.NonSerialized]
	public int m_prevLevel;
	[System.NonSerialized]
	public float m_prevTimeScale;

	[System.NonSerialized]
	public bool m_isInvokeTstore;
	
	[System.NonSerialized]
	public string imageType;
	[System.NonSerialized]
	public string imageUrl;
	[System.NonSerialized]
	public string imageId;
	
	public int LoginPageType;
	public string MY_VERSION;
	
	public UIButton m_sendSlingshotButton;
	
	public string m_MDN;

	public int CharacterLevelPercent
	{
		get
		{
			return PlayerPrefs.GetInt("CharacterLevelPercent");
		}
		set
		{
			PlayerPrefs.SetInt("CharacterLevelPercent", value);
		}
	}

	public void CreateHelpPanel()
	{
		// Setting bPopup stops Escape from opening the quit prompt over the help panel, and play
		// is frozen after the current scale is saved in m_prevTimeScale.
		GameManager.Instance.bPopup = true;
		Instance.m_prevTimeScale = Time.timeScale;
		Time.timeScale = 0.0f;
		
		GameObject obj = NGUITools.AddChild (GameObject.Find ("UI Controller"), Resources.Load ("_UI/Prefeb/Panel Help") as GameObject);
		obj.transform.localPosition = new Vector3 (0, 0, -65);
		
	}
	
	GameObject m_loadingPanel;
	
	public void CreateLoadingPanel(bool a_value)
	{
		// True creates the loading panel only when none exists, so repeated calls still leave a
		// single panel; false destroys it if present.
		if(a_value)
		{
			if(m_loadingPanel == null)
			{
				m_loadingPanel = NGUITools.AddChild (GameObject.Find ("UI Controller"), Resources.Load ("_UI/Prefeb/Panel Loading") as GameObject);
				m_loadingPanel.transform.localPosition = new Vector3 (0, 0, -30);
			}
		}
		else
		{
			if(m_loadingPanel != null)
				Destroy(m_loadingPanel);
		}
	}
	public void CreateMessagePopup(string a_msg)
	{
		GameObject obj = NGUITools.AddChild (GameObject.Find ("Popup Pos"), Resources.Load ("_UI/Prefeb/Panel Popup Ok") as GameObject);
		obj.transform.localPosition = new Vector3 (0, 0, 3);
		// a_msg is a localization key, not display text.
		obj.GetComponent<UIPopup> ().explanationLabel.text = Localization.instance.Get (a_msg);
		obj.GetComponent<UIPopup> ().submitLabel.text = Localization.instance.Get("Ok");
	}
	
	//# METHODS #
	private static UIController m_uiController;
	public static UIController Instance 
	{  
		get 
		{   
			if(m_uiController == null)
			{   
					m_uiController = FindObjectOfType(typeof(UIController)) as UIController;
				
					if(m_uiController == null) 
					{
						m_uiController = new GameObject("UI Controller").AddComponent<UIController>();
					}
			}
			return m_uiController;
		}	
	}
	
	/// <summary>
	/// SwitchScene, CurScene and SetLoadingProgress read the static field directly, so Awake must
	/// have run first. During a transition, cleanup activates whatever target was set most
	/// recently.
	/// </summary>
	public static void SwitchScene(EUIScene _uiScene)
	{
		m_uiController.m_nextUIScene = _uiScene;
	}
	
	public static EUIScene CurScene()
	{
		return m_uiController.m_curUIScene;
	}
	
	private delegate void UpdateDelegate();
	private UpdateDelegate updateSceneDelegate;
	
	private float m_loadingProgress;
	
	public static void SetLoadingProgress(float amount)
	{
		m_uiController.m_loadingProgress = amount;
	}
	
	/// <summary>
	/// Local scales for the mode tab buttons: the active tab uses pressed and the other uses
	/// normal.
	/// </summary>
	private Vector3 normal = new Vector3 (150, 40, 1);
	private Vector3 pressed = new Vector3 (180, 48, 1);

	/// <summary>
	/// Two icons per stage, one for each of its first two conditions. Stage n uses entries 2(n-1)
	/// and 2(n-1)+1, so stage 3 reads entries 4 and 5, and the 60 entries cover stages 1 to 30.
	/// </summary>
	private readonly string[] QuestIcons = new string[]{ "kill", "resque", "resque", "skill_pen", "fox", "option_icon", "kill", "kill", "skill_dog", "kill", "fox", "fox", "kill", "resque", "fox", "resque", "option_icon", "kill", "kill", "kill", "kill", "kill", "resque", "skill_shot", "skill_bomb", "kill", "kill", "kill", "fox", "fox", "kill", "kill", "skill_pen", "kill", "option_icon", "kill", "kill", "kill", "kill", "option_icon", "kill", "kill", "resque", "kill", "skill_shot", "kill", "kill", "resque", "fox", "fox", "kill", "kill", "skill_dog", "kill", "kill", "kill", "kill", "kill", "resque", "kill"};
	public GameObject m_stagePanel;
	
	public void setupStagePanel(int index)
	{
		// index is the 1-based stage number and also builds the localization keys, such as
		// Condition1Stage3 for stage 3; the third row gets a label but no icon.
		m_stagePanel.transform.FindChild("StageNumber").GetComponent<UILabel>().text = "" + index;
		m_stagePanel.transform.FindChild("Q1").FindChild("q1Label").GetComponent<UILabel>().text = Localization.instance.Get("Condition1Stage" + index);
		m_stagePanel.transform.FindChild("Q1").FindChild("q1Icon").GetComponent<UISlicedSprite>().spriteName = QuestIcons[(index - 1) * 2];
		m_stagePanel.transform.FindChild("Q2").FindChild("q2Label").GetComponent<UILabel>().text = Localization.instance.Get("Condition2Stage" + index);
		m_stagePanel.transform.FindChild("Q2").FindChild("q2Icon").GetComponent<UISlicedSprite>().spriteName = QuestIcons[(index - 1) * 2 + 1];
		m_stagePanel.transform.FindChild("Q3").FindChild("q3Label").GetComponent<UILabel>().text = Localization.instance.Get("DescriptionStage" + index);
	}
	
	/// <summary>
	/// Hides the mode views and both button rows, then shows the stage panel filled in for
	/// GameManager.currentStage.
	/// </summary>
	public void goStage()
	{
		transform.FindChild("Buttons").FindChild("UIButtons").gameObject.SetActive(false);
		transform.FindChild("UI Story Mode").gameObject.SetActive(false);
		transform.FindChild("UI Endless Mode").gameObject.SetActive(false);
		transform.FindChild("Buttons").FindChild("GameButtons").gameObject.SetActive(false);
		transform.FindChild("Buttons").FindChild("UIButtons").gameObject.SetActive(false);
		NGUITools.SetActive(m_stagePanel, true);
		Instance.setupStagePanel(GameManager.Instance.currentStage);
	}
	
	public void goStory()
	{
		GameManager.Instance.currentGameMode = GameManager.gameMode.STAGE;
		
		transform.FindChild("UI Lobby Controller").gameObject.SetActive(false);
		transform.FindChild("UI Endless Mode").gameObject.SetActive(false);
		transform.FindChild("UI Story Mode").gameObject.SetActive(true);
		transform.FindChild("Buttons").FindChild("UIButtons").gameObject.SetActive(false);
		transform.FindChild("Buttons").FindChild("GameButtons").gameObject.SetActive(true);
		// The lobby button gets a fixed 120 by 40 scale, and the story tab is drawn at the pressed
		// size to mark the active mode.
		transform.FindChild("Buttons").FindChild("GameButtons").FindChild("Lobby Button").GetChild(0).localScale = new Vector3 (120, 40, 1);
		transform.FindChild("Buttons").FindChild("GameButtons").FindChild("Endless Mode Button").GetChild(0).localScale = normal;
		transform.FindChild("Buttons").FindChild("GameButtons").FindChild("Story Mode Button").GetChild(0).localScale = pressed;
	}
	
	public void goEndless()
	{
		GameManager.Instance.currentGameMode = GameManager.gameMode.ENDLESS;
		
		transform.FindChild("UI Lobby Controller").gameObject.SetActive(false);
		transform.FindChild("UI Endless Mode").gameObject.SetActive(true);
		transform.FindChild("UI Story Mode").gameObject.SetActive(false);
		transform.FindChild("Buttons").FindChild("UIButtons").gameObject.SetActive(false);
		transform.FindChild("Buttons").FindChild("GameButtons").gameObject.SetActive(true);
		transform.FindChild("Buttons").FindChild("GameButtons").FindChild("Lobby Button").GetChild(0).localScale = new Vector3 (120, 40, 1);
		transform.FindChild("Buttons").FindChild("GameButtons").FindChild("Endless Mode Button").GetChild(0).localScale = pressed;
		transform.FindChild("Buttons").FindChild("GameButtons").FindChild("Story Mode Button").GetChild(0).localScale = normal;
	}
	
	void OkClickDelegate(UIPopupState state)
	{
		// OK quits the application, while cancel clears bPopup and restores the time scale saved
		// when the prompt opened.
		if(state == UIPopupState.OK)
		{
			Application.Quit ();
		}
		else if(state == UIPopupState.CANCEL)
		{
			GameManager.Instance.bPopup = false;
			Time.timeScale = Instance.m_prevTimeScale;
		}
	}
	
	// Use this for initialization
	void Awake() 
	{
		// The orthographic size comes from height / width against 0.5625. A 1280 by 720 screen
		// gives 0.5625 / 0.5625 = 1, and 1024 by 768 gives 0.75 / 0.5625, about 1.33; wider
		// screens fall below 1 and are raised to 1.
		float ratio = (float)Screen.height/(float)Screen.width;
		ratio = ratio/0.5625f;
		
		if(ratio < 1)
			ratio = 1;
		
		print(ratio);
		
		m_uiCamera.GetComponent<Camera>().orthographicSize = ratio; 
		
		
		// Assigned here so the static helpers, which read the field directly, work from the first
		// frame.
		m_uiController = this;
		backFlag = 0;
	}
	
	// Use this for initialization
	void Start () 
	{
		// Every screen starts inactive, and cleanup then activates only the requested one.
		foreach(GameObject uiController in m_uiControllers)
		{
			NGUITools.SetActive(uiController, false);
		}
		
		NGUITools.SetActive(m_panelFadeInOut, false);
		NGUITools.SetActive(m_panelInApp, false);
		NGUITools.SetActive(m_panelPause, false);
		NGUITools.SetActive(m_SceneButtons, false);
		
		// Starting in cleanup with progress at 1.0 makes the first fixed steps open Title and pass
		// the loading wait at once.
		m_nextUIScene = EUIScene.Title;
		updateSceneDelegate = UpdateSceneCleanup;
		m_loadingProgress = 1.0f;
		
	}
	
	// Update is called once per frame
	void Update () 
	{	
		// The bPopup check stops a second prompt from stacking on an open one.
		if(Input.GetKeyDown(KeyCode.Escape) && !GameManager.Instance.bPopup)
		{
			GameManager.Instance.bPopup = true;
			Instance.m_prevTimeScale = Time.timeScale;
			Time.timeScale = 0.0f;

			GameObject obj = NGUITools.AddChild (GameObject.Find ("Popup Pos"), Resources.Load ("_UI/Prefeb/Panel Popup") as GameObject);
			obj.GetComponent<UIPopup>().explanationLabel.text = Localization.instance.Get("QuitGame");
			obj.GetComponent<UIPopup>().submitLabel.text = Localization.instance.Get("Ok");
			obj.GetComponent<UIPopup> ().SetClickDelegate (OkClickDelegate);
		}		
	}

	void FixedUpdate()
	{
		// Unity does not call FixedUpdate while Time.timeScale is 0, so screen transitions stall
		// while a popup has frozen play.
		if(updateSceneDelegate != null)
			updateSceneDelegate();
	}
	
	void UpdateSceneCleanup()
	{
		//#heap data cleanup
		System.GC.Collect();
		
		// The newly activated screen receives SceneLoad first, then SetActivity(true).
		NGUITools.SetActive(m_uiControllers[(int)m_nextUIScene], true);
		m_uiControllers[(int)m_nextUIScene].SendMessage("SceneLoad");
		m_uiControllers[(int)m_nextUIScene].SendMessage("SetActivity", true);
		
		// Once current equals next, UpdateSceneRun idles until SwitchScene changes the target.
		m_curUIScene = m_nextUIScene;
		
		updateSceneDelegate = UpdateSceneFadeIn;
		
		// The scene buttons appear on entering Lobby, except when backFlag is 3.
		if(m_nextUIScene == EUIScene.Lobby && backFlag != 3)
		{
			NGUITools.SetActive(m_SceneButtons, true);
		}
		
		if(CurScene() == EUIScene.Game)
		{
		}
	}
	
	void UpdateSceneFadeIn()
	{
		// With a 0.02 second fixed step, alpha drops 0.04 per call and reaches 0 after 25 calls.
		m_panelFadeInOut.GetComponent<UISprite>().alpha -= Time.deltaTime / m_fadeInOutTime * 2.0f;
		
		if(m_panelFadeInOut.GetComponent<UISprite>().alpha <= 0.0f)
		{
			
			updateSceneDelegate = UpdateSceneLoad;
			
			m_panelFadeInOut.GetComponent<UISprite>().alpha = 0.0f;
			NGUITools.SetActive(m_panelFadeInOut, false);
		}
	}
	
	void UpdateSceneLoad()
	{
		if(m_loadingProgress < 1.0f)
		{
			
		}
		updateSceneDelegate = UpdateSceneLoadingScreen;
	}
	
	void UpdateSceneLoadingScreen()
	{
		// Progress is reset to 0 here, so every later transition waits until SetLoadingProgress is
		// passed 1 or more.
		if(m_loadingProgress >= 1.0f)
		{
			updateSceneDelegate = UpdateSceneRun;
			m_loadingProgress = 0.0f;
		}

	}
	
	void UpdateSceneRun()
	{
		if(m_curUIScene != m_nextUIScene)
		{
			updateSceneDelegate = UpdateSceneFadeOut;
		}
	}
	
	void UpdateSceneFadeOut()
	{
		NGUITools.SetActive(m_panelFadeInOut, true);
		// Once alpha passes 1 it is clamped back to 1, and the old screen is unloaded behind the
		// opaque panel.
		m_panelFadeInOut.GetComponent<UISprite>().alpha += Time.deltaTime / m_fadeInOutTime * 2.0f;
		
		if(m_panelFadeInOut.GetComponent<UISprite>().alpha > 1.0f)
		{
			m_panelFadeInOut.GetComponent<UISprite>().alpha = 1.0f;	
			updateSceneDelegate = UpdateSceneUnload;
		}
		
	}
	
	void UpdateSceneUnload()
	{	
		// Only an active screen is sent SetActivity(false) and then deactivated, after which
		// cleanup activates m_nextUIScene.
		if(m_uiControllers[(int)m_curUIScene].activeInHierarchy)
		{
			m_uiControllers[(int)m_curUIScene].SendMessage("SetActivity", false);
			NGUITools.SetActive(m_uiControllers[(int)m_curUIScene], false);
		}
		
		updateSceneDelegate = UpdateSceneCleanup;
	}
	
	// # Button 클릭시 Sound 출력
	void ButtonClickSoundPlay()
	{
		SoundManager.Instance.PlayEffectSound(SoundManager.EFFECTLIST.BUTTON, 1.0f, 1.0f);
	}
	
	public void GameMessageButtonDisable()
	{
		//쪽지 보내기 버튼의 데이터도 초기화 한다.
		m_sendSlingshotButton.GetComponent<UIButton>().tweenTarget.GetComponent<UISprite>().spriteName = "tweaker_off";
		// With its collider disabled, the button no longer receives clicks.
		m_sendSlingshotButton.collider.enabled = false;
	}
}
