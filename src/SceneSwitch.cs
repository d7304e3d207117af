/*
 * Drives the front-end menu: it switches between the lobby, endless-mode and story-mode panels
 * found by name under this object, resizes the tab buttons to mark the active one, and starts a
 * run. A run starts in one of three ways. StartToOldGameMode starts scene 3 directly, and
 * StartGame starts an endless scene once it is unlocked. In story mode StartGame only prepares the
 * stage panel, and the EnterGameEL button then calls OnEnterGameClick, which runs StartStage. Each
 * start resets GameManager's wave and item slots, switches UIController to the game scene, spends
 * a slingshot, copies the best score and level to UIController and hides the menu.
 */
using UnityEngine;

public class SceneSwitch : MonoBehaviour {
	
	/// <summary>
	/// Root of the play scene; SetScene puts the background texture on its second and third
	/// children.
	/// </summary>
	public GameObject scene;
	/// <summary>
	/// Label shown when an endless scene is still locked.
	/// </summary>
	public UILabel requirements;
	/// <summary>
	/// Chapter card whose Background sprite SetChapterTexture picks before showing it.
	/// </summary>
	public GameObject m_ChapterTexture;
	/// <summary>
	/// Button whose click starts a prepared story stage; Start hooks its onClick, so it must be
	/// assigned in the inspector.
	/// </summary>
	public UIEventListener EnterGameEL;
	bool TextureClicked;
	
	
	/// <summary>
	/// Local scales put on a tab button's first child: normal for unselected tabs, pressed (larger)
	/// for the selected mode tab.
	/// </summary>
	Vector3 normal = new Vector3 (150f, 40f, 1f);
	Vector3 pressed = new Vector3(180f, 48f, 1f);
	
	/// <summary>
	/// Cached instance behind Instance, cleared on quit.
	/// </summary>
	static SceneSwitch _instance;

	/// <summary>
	/// One object per fence choice; each run start activates Fences[DataManager.Instance.Fence], so
	/// that value must be a valid index here.
	/// </summary>
	public GameObject[] Fences = new GameObject[4];
	
	/// <summary>
	/// Background textures in pairs, two per scene: 0-1 for scene 1, 2-3 for scene 2, 4-5 for scene
	/// 3; effects holds one effect per scene in the same order.
	/// </summary>
	public Texture2D[] BgTextures=new Texture2D[6];
	public GameObject[] effects=new GameObject[3];
	public GameObject[] m_Players=new GameObject[2];
	public GameObject[] textureStages=new GameObject[3];
	
	/// <summary>
	/// Lazily resolves the single instance: reuses the cached one, else finds one in the loaded
	/// scene, else creates a new GameObject carrying this component.
	/// </summary>
	public static SceneSwitch Instance
	{
		get
		{
			if( _instance == null )
			{
				_instance = FindObjectOfType( typeof( SceneSwitch ) ) as SceneSwitch;
				
				if( !_instance )
				{
					_instance = new GameObject( "UI Controller" ).AddComponent< SceneSwitch >();
				}
			}
			
			return _instance;
		}
	}
	
	void OnApplicationQuit()
	{
		_instance = null;
	}
	


	void Start(){
		EnterGameEL.onClick = OnEnterGameClick;
	}
	
	void Update () {
	}
	
	
	/// <summary>
	/// Shows the lobby panel and hides both mode panels, giving the top-level Lobby Button a 150 by
	/// 50 scale and the two mode buttons the normal one.
	/// </summary>
	void Lobby() {

		transform.FindChild("UI Lobby Controller").gameObject.SetActive(true);
		transform.FindChild ("UI Endless Mode").gameObject.SetActive(false);
		transform.FindChild ("UI Story Mode").gameObject.SetActive(false);
		
		transform.FindChild ("Buttons").FindChild ("Lobby Button").GetChild (0).localScale = new Vector3(150f, 50f, 1f);
		transform.FindChild ("Buttons").FindChild ("Endless Mode Button").GetChild (0).localScale = normal;
		transform.FindChild ("Buttons").FindChild ("Story Mode Button").GetChild (0).localScale = normal;
	}
	
	/// <summary>
	/// Opens the lobby on its character page, showing the UI button bar in place of the game-mode
	/// bar, resetting UIController.backFlag to 0 and showing the mini slot panel.
	/// </summary>
	void LobbyToChar() {
		print ("lobby to char");
		UIController.Instance.backFlag = 0;
		transform.FindChild ("UI Lobby Controller").gameObject.SetActive(true);
		transform.FindChild ("UI Endless Mode").gameObject.SetActive(false);
		transform.FindChild ("UI Story Mode").gameObject.SetActive(false);
		transform.FindChild ("Buttons").FindChild ("UIButtons").gameObject.SetActive(true);
		transform.FindChild ("Buttons").FindChild ("GameButtons").gameObject.SetActive(false);
		UILobbyController.Instance.m_minislotPanel.gameObject.SetActive(true);
		 
		
		transform.FindChild("UI Lobby Controller").gameObject.GetComponent<UILobbyController>().ShowChar();
	}
	
	/// <summary>
	/// Same panel and button-bar switch as LobbyToChar, then the weapon page; LobbyToSkill does the
	/// same for the skill page.
	/// </summary>
	void LobbyToWeapon() {
		
		transform.FindChild ("UI Lobby Controller").gameObject.SetActive(true);
		transform.FindChild ("UI Endless Mode").gameObject.SetActive(false);
		transform.FindChild ("UI Story Mode").gameObject.SetActive(false);
		transform.FindChild ("Buttons").FindChild ("UIButtons").gameObject.SetActive(true);
		transform.FindChild ("Buttons").FindChild ("GameButtons").gameObject.SetActive(false);
		
		transform.FindChild("UI Lobby Controller").gameObject.GetComponent<UILobbyController>().ShowWeapon();
	}
	
	void LobbyToSkill() {
		
		transform.FindChild ("UI Lobby Controller").gameObject.SetActive(true);
		transform.FindChild ("UI Endless Mode").gameObject.SetActive(false);
		transform.FindChild ("UI Story Mode").gameObject.SetActive(false);
		transform.FindChild ("Buttons").FindChild ("UIButtons").gameObject.SetActive(true);
		transform.FindChild ("Buttons").FindChild ("GameButtons").gameObject.SetActive(false);
		
		transform.FindChild("UI Lobby Controller").gameObject.GetComponent<UILobbyController>().ShowSkill();
	}

	/// <summary>
	/// Gate before story mode: with character 1 selected but not owned, only the shop reminder is
	/// shown; with no slingshots left, a popup is shown; otherwise the button bar switches to the
	/// game-mode buttons and the story panel opens.
	/// </summary>
	void StartToGameMode() {
		if( DataManager.Instance.Character==1 && DataManager.Instance.m_isAnnieGained.Value==0 )
		{
			UIShopController.Instance.remindBuyAnnie();
			return;
		}

		if( DataManager.Instance.m_numSlingshot.Value <= 0 ) {
			GameObject popup;
			// Instantiates the popup prefab from Resources under the "Popup Pos" object; its
			// confirm press opens the slingshot purchase panel through GetSlingshotClickDelegate.
			popup = NGUITools.AddChild(GameObject.Find("Popup Pos"), Resources.Load("_UI/Prefeb/Panel Popup")as GameObject);
			popup.GetComponent<UIPopup>().explanationLabel.text = Localization.instance.Get("Slingshot") + Localization.instance.Get("ShortageMove");
			popup.GetComponent<UIPopup>().submitLabel.text = Localization.instance.Get("Ok");
			popup.GetComponent<UIPopup>().SetClickDelegate(GetSlingshotClickDelegate);
		}
		else {
			transform.FindChild ("Buttons").FindChild ("UIButtons").gameObject.SetActive(false);
			transform.FindChild ("Buttons").FindChild ("GameButtons").gameObject.SetActive(true);

			StoryMode();

		}
		
	}
	
	/// <summary>
	/// Starts a run on scene 3 at once when at least one slingshot is left, with no unlock check.
	/// </summary>
	void StartToOldGameMode() {

		if( DataManager.Instance.m_numSlingshot.Value <= 0 ) {
			GameObject popup;
			popup = NGUITools.AddChild(GameObject.Find("Popup Pos"), Resources.Load("_UI/Prefeb/Panel Popup")as GameObject);
			popup.GetComponent<UIPopup>().explanationLabel.text = Localization.instance.Get("Slingshot") + Localization.instance.Get("ShortageMove");
			popup.GetComponent<UIPopup>().submitLabel.text = Localization.instance.Get("Ok");
			popup.GetComponent<UIPopup>().SetClickDelegate(GetSlingshotClickDelegate);
		}
		else {
			transform.FindChild ("Buttons").FindChild ("UIButtons").gameObject.SetActive(false);
			transform.FindChild ("Buttons").FindChild ("GameButtons").gameObject.SetActive(false);

			GameManager.Instance.currentScene = 3;
			SetScene(GameManager.Instance.currentScene);
			
			bool sceneOpenFlag = true;

			if(sceneOpenFlag == true) {
				
				GameManager.Instance.currentWave = 1;
				GameManager.Instance.itemSlot2 = GameManager.bulletOption.SHOT;
				GameManager.Instance.itemSlot3 = GameManager.bulletOption.PIERCE;
				GameManager.Instance.itemSlot4 = GameManager.bulletOption.DOG;
				GameManager.Instance.itemSlot5 = GameManager.bulletOption.BOMB;
				
				GameManager.Instance.bStartGame = true;

				// A player with a GameCount of 0 gets the tutorial mode instead of endless.
				if( DataManager.Instance.GameCount == 0)
					GameManager.Instance.currentGameMode = GameManager.gameMode.TUTORIAL;
				else
					GameManager.Instance.currentGameMode = GameManager.gameMode.ENDLESS;

				UIController.SwitchScene(UIController.EUIScene.Game);
			
				// Counts of 9999 or more are not decremented; below that, each start spends one
				// slingshot.
				if(DataManager.Instance.m_numSlingshot.Value < 9999) {
					DataManager.Instance.m_numSlingshot.Value--;
				}
				
				// Snapshots the best score and level on UIController at run start.
				UIController.Instance.m_prevBestScore = DataManager.Instance.bestScore.Value;
				UIController.Instance.m_prevLevel = DataManager.Instance.gameLevel.Value;
				UIShopController.Instance.CalculateFreeBooster();
				Fences[DataManager.Instance.Fence].SetActive(true);
				transform.FindChild("UI Lobby Controller").gameObject.SetActive(false);
				transform.FindChild ("UI Endless Mode").gameObject.SetActive(false);
				transform.FindChild ("UI Story Mode").gameObject.SetActive(false);
				transform.FindChild ("PanelStage").gameObject.SetActive(false);
				transform.FindChild ("Buttons").gameObject.SetActive(false);
				TextureClicked = false;
			}
			
		}
		
	}
	
	/// <summary>
	/// Selects endless mode, shows its panel alone and marks its tab with the pressed scale; the
	/// Lobby tab gets 120 by 40.
	/// </summary>
	public void EndlessMode() {
		GameManager.Instance.currentGameMode = GameManager.gameMode.ENDLESS;

		transform.FindChild ("UI Lobby Controller").gameObject.SetActive(false);
		transform.FindChild ("UI Endless Mode").gameObject.SetActive(true);
		transform.FindChild ("UI Story Mode").gameObject.SetActive(false);

		transform.FindChild ("Buttons").FindChild ("GameButtons").FindChild ("Lobby Button").GetChild (0).localScale = new Vector3(120f, 40f, 1f);
		transform.FindChild ("Buttons").FindChild ("GameButtons").FindChild ("Endless Mode Button").GetChild (0).localScale = pressed;
		transform.FindChild ("Buttons").FindChild ("GameButtons").FindChild ("Story Mode Button").GetChild (0).localScale = normal;

	}
	
	/// <summary>
	/// Story-mode counterpart of EndlessMode: sets the mode to STAGE, shows the story panel and
	/// marks the story tab pressed.
	/// </summary>
	public void StoryMode() {
		GameManager.Instance.currentGameMode = GameManager.gameMode.STAGE;

		transform.FindChild ("UI Lobby Controller").gameObject.SetActive(false);
		transform.FindChild ("UI Endless Mode").gameObject.SetActive(false);
		transform.FindChild ("UI Story Mode").gameObject.SetActive(true);
		
		transform.FindChild ("Buttons").FindChild ("GameButtons").FindChild ("Lobby Button").GetChild (0).localScale = new Vector3(120f, 40f, 1f);
		transform.FindChild ("Buttons").FindChild ("GameButtons").FindChild ("Endless Mode Button").GetChild (0).localScale = normal;
		transform.FindChild ("Buttons").FindChild ("GameButtons").FindChild ("Story Mode Button").GetChild (0).localScale = pressed;
	}
	
	
	/// <summary>
	/// Shows the fence identification panel and hides the lobby and the whole button bar.
	/// </summary>
	void IdentifyFence () {
		transform.FindChild ("UI Identify Fence").gameObject.SetActive(true);
		transform.FindChild ("UI Lobby Controller").gameObject.SetActive(false);

		transform.FindChild ("Buttons").gameObject.SetActive(false);
	}
	/// <summary>
	/// Starts the prepared story stage with the same run setup as StartGame and StartToOldGameMode,
	/// but checks neither the slingshot count nor any unlock state.
	/// </summary>
	void StartStage () {

		GameManager.Instance.currentWave = 1;
		GameManager.Instance.itemSlot2 = GameManager.bulletOption.SHOT;
		GameManager.Instance.itemSlot3 = GameManager.bulletOption.PIERCE;
		GameManager.Instance.itemSlot4 = GameManager.bulletOption.DOG;
		GameManager.Instance.itemSlot5 = GameManager.bulletOption.BOMB;
		GameManager.Instance.bStartGame = true;
		
		UIController.SwitchScene(UIController.EUIScene.Game);
		
		if(DataManager.Instance.m_numSlingshot.Value < 9999) {
			DataManager.Instance.m_numSlingshot.Value--;
		}
		
		UIController.Instance.m_prevBestScore = DataManager.Instance.bestScore.Value;
		UIController.Instance.m_prevLevel = DataManager.Instance.gameLevel.Value;
		UIShopController.Instance.CalculateFreeBooster();
		print ("fence" + DataManager.Instance.Fence);
		Fences[DataManager.Instance.Fence].SetActive(true);
		transform.FindChild("UI Lobby Controller").gameObject.SetActive(false);
		transform.FindChild ("UI Endless Mode").gameObject.SetActive(false);
		transform.FindChild ("UI Story Mode").gameObject.SetActive(false);
		transform.FindChild ("PanelStage").gameObject.SetActive(false);
		transform.FindChild ("Buttons").gameObject.SetActive(false);
		TextureClicked = false;
		
	}
	
	/// <summary>
	/// Backs out of the stage panel to the story-mode view with the game-mode buttons showing.
	/// </summary>
	void LeaveStage () {
		transform.FindChild ("Buttons").gameObject.SetActive(true);
		transform.FindChild ("Buttons").FindChild ("UIButtons").gameObject.SetActive(false);
		transform.FindChild ("Buttons").FindChild ("GameButtons").gameObject.SetActive(true);
		transform.FindChild ("PanelStage").gameObject.SetActive(false);
		StoryMode();
	}

	/// <summary>
	/// Stage detail panel shown when a story stage is picked.
	/// </summary>
	public GameObject m_stagePanel;

	/// <summary>
	/// Handles a click on a stage or scene button whose GameObject name carries the number. In
	/// STAGE mode it only prepares: it hides the menus, opens m_stagePanel for that stage and sets
	/// the scene, leaving the start to OnEnterGameClick. In any other mode it starts the run if the
	/// scene is unlocked.
	/// </summary>
	public void StartGame(GameObject go) {

		float redGem = DataManager.Instance.CurEquipPrice;


		bool sceneOpenFlag = false;
		
		if(GameManager.Instance.currentGameMode == GameManager.gameMode.STAGE) {
			
			string targetName = go.name;
			string replaceText = "pass";
			int index = targetName.IndexOf(replaceText);
			// Only the first "pass" is removed, so "pass12" gives "12"; a name without it is
			// parsed whole, and int.Parse throws if what remains is not a number.
			string numberText = (index < 0) ? targetName : targetName.Remove(index, replaceText.Length);
			
			transform.FindChild ("Buttons").FindChild ("UIButtons").gameObject.SetActive(false);
			transform.FindChild ("UI Story Mode").gameObject.SetActive(false);
			transform.FindChild ("UI Endless Mode").gameObject.SetActive(false);
			transform.FindChild ("Buttons").FindChild ("GameButtons").gameObject.SetActive(false);
			
			GameManager.Instance.currentStage = int.Parse(numberText);
			NGUITools.SetActive(m_stagePanel, true);
			UIController.Instance.setupStagePanel(GameManager.Instance.currentStage);

			// Ten stages per scene: stages up to 10 use scene 1, 11 to 20 scene 2, the rest scene
			// 3; stage 12 gives SetScene(2).
			if(GameManager.Instance.currentStage <= 10)
				SetScene(1);
			else if(GameManager.Instance.currentStage <= 20)
				SetScene(2);
			else
				SetScene(3);
			

			
		}
		else {
			string targetName = go.name;
			string replaceText = "Scene";
			int index = targetName.IndexOf(replaceText);
			// "Scene2" gives 2, parsed the same way as the stage names above.
			string numberText = (index < 0) ? targetName : targetName.Remove(index, replaceText.Length);
			
			GameManager.Instance.currentScene = int.Parse(numberText);
			
			// An unlock state of 0 or more for stage 19 sets the endless status to 3, otherwise
			// one for stage 9 sets it to 2; with neither, the stored status is kept.
			if(DataManager.Instance.GetUnlockStagesState(19) >= 0){
				DataManager.Instance.EndlessModeSceneStatus= 3;
			} else if (DataManager.Instance.GetUnlockStagesState(9) >= 0) {
				DataManager.Instance.EndlessModeSceneStatus= 2;
			}
			
			// A scene opens when its number is at most the status: scene 2 with status 2 starts,
			// while scene 3 shows the requirement label and returns without starting.
			if(GameManager.Instance.currentScene <= DataManager.Instance.EndlessModeSceneStatus) {
				SetScene(GameManager.Instance.currentScene);
				sceneOpenFlag = true;
			} 
			else {
				// Only scenes 2 and 3 set a message; any other locked number shows the label with
				// its earlier text.
				if(GameManager.Instance.currentScene == 2) {
					requirements.text = "[ff0000]剧情模式第一章未通关[-]";
				}
				if(GameManager.Instance.currentScene == 3) {
					requirements.text = "[ff0000]剧情模式第二章未通关[-]";
				}
				
				requirements.gameObject.SetActive(true);
				return;
			}
		}
		
		// sceneOpenFlag is set only in the endless branch, so story stages never reach this block
		// from StartGame.
		if(sceneOpenFlag == true) {
			
			GameManager.Instance.currentWave = 1;
			GameManager.Instance.itemSlot2 = GameManager.bulletOption.SHOT;
			GameManager.Instance.itemSlot3 = GameManager.bulletOption.PIERCE;
			GameManager.Instance.itemSlot4 = GameManager.bulletOption.DOG;
			GameManager.Instance.itemSlot5 = GameManager.bulletOption.BOMB;
			
			GameManager.Instance.bStartGame = true;
			
			UIController.SwitchScene(UIController.EUIScene.Game);
			
			if(DataManager.Instance.m_numSlingshot.Value < 9999) {
				DataManager.Instance.m_numSlingshot.Value--;
			}
			
			UIController.Instance.m_prevBestScore = DataManager.Instance.bestScore.Value;
			UIController.Instance.m_prevLevel = DataManager.Instance.gameLevel.Value;
			UIShopController.Instance.CalculateFreeBooster();
			Fences[DataManager.Instance.Fence].SetActive(true);
			transform.FindChild("UI Lobby Controller").gameObject.SetActive(false);
			transform.FindChild ("UI Endless Mode").gameObject.SetActive(false);
			transform.FindChild ("UI Story Mode").gameObject.SetActive(false);
			transform.FindChild ("PanelStage").gameObject.SetActive(false);
			transform.FindChild ("Buttons").gameObject.SetActive(false);
			TextureClicked = false;
		}
	}
	
	/// <summary>
	/// Popup callbacks: only a COMMIT press opens the matching purchase panel; any other state does
	/// nothing here.
	/// </summary>
	void GetCoinClickDelegate(UIPopupState state) {
		if(state == UIPopupState.COMMIT)
			UILobbyController.Instance.ShowCoinInAppPanel();
	}
	
	void GetSlingshotClickDelegate(UIPopupState state) {
		if(state == UIPopupState.COMMIT)
			UILobbyController.Instance.ShowSlingshotInAppPanel();
	}

	
	/// <summary>
	/// Maps scenes 1 to 3 onto ChangeDayScript's two background textures, the texture of the
	/// scene's children 1 and 2, and its firefly effect; scenes 2 and 3 also activate that effect,
	/// and any other number changes nothing.
	/// </summary>
	public void SetScene(int SceneIndex) {

		switch(SceneIndex) {
		case 1: 
			ChangeDayScript.Instance.bgTextures[0]=BgTextures[0];
			ChangeDayScript.Instance.bgTextures[1]=BgTextures[1];
			scene.transform.GetChild(1).renderer.material.mainTexture=BgTextures[0];
			scene.transform.GetChild(2).renderer.material.mainTexture=BgTextures[0];
			ChangeDayScript.Instance.fireFly=effects[0];
			break;
			
		case 2: 
			ChangeDayScript.Instance.bgTextures[0]=BgTextures[2];
			ChangeDayScript.Instance.bgTextures[1]=BgTextures[3];
			scene.transform.GetChild(1).renderer.material.mainTexture=BgTextures[2];
			scene.transform.GetChild(2).renderer.material.mainTexture=BgTextures[2];
			ChangeDayScript.Instance.fireFly=effects[1];
			ChangeDayScript.Instance.fireFly.SetActive(true);

			break;
			
		case 3: 
			ChangeDayScript.Instance.bgTextures[0]=BgTextures[4];
			ChangeDayScript.Instance.bgTextures[1]=BgTextures[5];
			scene.transform.GetChild(1).renderer.material.mainTexture=BgTextures[4];
			scene.transform.GetChild(2).renderer.material.mainTexture=BgTextures[4];
			ChangeDayScript.Instance.fireFly=effects[2];
			ChangeDayScript.Instance.fireFly.SetActive(true);

			break;
			
				
		}
		

	}

	/// <summary>
	/// Picks the chapter card sprite for chapters 1, 11 and 21 only; for any other value the sprite
	/// stays as it was, but the buttons are still hidden and the card shown.
	/// </summary>
	private void SetChapterTexture(int chapter)
	{
		switch(chapter)
		{
		case 1:
			m_ChapterTexture.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "tex3";
			break;
		case 11:
			m_ChapterTexture.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "tex1";
			break;
		case 21:
			m_ChapterTexture.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "tex2";
			break;
		}

		transform.FindChild("Buttons").gameObject.SetActive(false);
		m_ChapterTexture.SetActive(true);
	}

	/// <summary>
	/// Enter button handler: starts the stage, then hides the clicked button.
	/// </summary>
	private void OnEnterGameClick(GameObject go)
	{
		TextureClicked = true;
		StartStage();
		go.SetActive(false);
	}

}
