/*
 * Option panel that shows the sound settings as two checkboxes, connects its buttons to handlers,
 * and opens the help, contact and user info panels. Start must run before any click arrives,
 * because it both sets each checkbox from SoundManager and assigns the listeners. Each sound
 * handler reads its checkbox, mutes or unmutes through SoundManager, and copies the result into
 * DataManager as 1 or 0. Closing destroys the panel and shows the lobby's minislot panel again.
 */
using UnityEngine;

public class PanelOption : MonoBehaviour {
	
	private static PanelOption m_panelOption;
	/// <summary>
	/// Returns the PanelOption already in the scene, searching for it on first use, and creates a
	/// bare GameObject with the component only when none is found.
	/// </summary>
	public static PanelOption Instance {
		get {
			if(m_panelOption == null) {
				m_panelOption = FindObjectOfType(typeof(PanelOption)) as PanelOption;
				if(m_panelOption == null) { 
					
					m_panelOption = new GameObject("Panel Option").AddComponent<PanelOption>();
				}
			}
			return m_panelOption;
		}
	}
	
	public UICheckbox m_bgmSoundCheckbox;
	public UICheckbox m_effectSoundCheckbocx;
	
	public UIEventListener m_bgmSoundEL;
	public UIEventListener m_effectSoundEL;
	public UIEventListener m_closeEL;
	public UIEventListener m_helpButtonEL;
	public UIEventListener m_infoButtonEL;
	
	public GameObject m_panelUserInfoPrefeb;
	public GameObject m_panelUserInfoPos;
	
	public UILabel m_versionLabel;
	
	public void CreatePanelUserInfo()
	{
		NGUITools.AddChild(m_panelUserInfoPos, m_panelUserInfoPrefeb);
	}
	
	void Start() 
	{
		//# check botton #
		//BGM sound
		if(SoundManager.Instance.m_isBGMSoundPlay)
		{
			// A checked box means the sound is off, so each box is set to the opposite of its
			// playing flag.
			m_bgmSoundCheckbox.isChecked = false;
		}
		else
		{
			m_bgmSoundCheckbox.isChecked = true;
		}
		
		//Effect sound
		if(SoundManager.Instance.m_isEffectSoundPlay)
		{
			m_effectSoundCheckbocx.isChecked = false;
		}
		else
		{
			m_effectSoundCheckbocx.isChecked = true;
		}
		
		m_bgmSoundEL.onClick = OnClickBGMSoundButton;
		m_effectSoundEL.onClick = OnClickEffectSoundButton;
		m_closeEL.onClick = OnClickCloseButton;
		m_helpButtonEL.onClick = OnClickHelpButton;
		m_infoButtonEL.onClick = OnClickInfoButton;
		
		// This replaces the inspector value, and CreatePanelUserInfo parents its clone under
		// whatever is found here.
		m_panelUserInfoPos = GameObject.Find("Panel User Info Pos");
		
		m_versionLabel.text = "( " + Localization.instance.Get("Version") + " 2.1.3 )";
	}
	
	void Update () 
	{
	
	}
	
	void OnClickBGMSoundButton(GameObject go)
	{
		// Checked means off: muting sets the playing flag false, which then stores 0 in swBGM,
		// while unchecked stores 1.
		if(m_bgmSoundCheckbox.isChecked)
		{
			SoundManager.Instance.MuteBgmSwitch(true);
			SoundManager.Instance.m_isBGMSoundPlay = false;
		}
		else
		{
			SoundManager.Instance.MuteBgmSwitch(false);
			SoundManager.Instance.m_isBGMSoundPlay = true;
		}
		
		if(SoundManager.Instance.m_isBGMSoundPlay)
			DataManager.Instance.swBGM = 1;
		else
			DataManager.Instance.swBGM = 0;
	}
	
	void OnClickEffectSoundButton(GameObject go)
	{
		if(m_effectSoundCheckbocx.isChecked)
		{
			SoundManager.Instance.MuteEffSwitch(true);
			SoundManager.Instance.m_isEffectSoundPlay = false;
		}
		else
		{
			SoundManager.Instance.MuteEffSwitch(false);
			SoundManager.Instance.m_isEffectSoundPlay = true;
		}
		
		if(SoundManager.Instance.m_isEffectSoundPlay)
			DataManager.Instance.swEffSound = 1;
		else
			DataManager.Instance.swEffSound = 0;
	}
	
	void OnClickProfileButton(GameObject go)
	{
		if(!UIController.Instance.m_isGuest)
			UIController.Instance.CreateLoadingPanel(true);
	}
	
	void OnClickHelpButton(GameObject go)
	{
		UIController.Instance.CreateHelpPanel();
	}
	
	void OnClickCloseButton(GameObject go)
	{
		// Destroy takes effect at the end of the frame, so the next line still runs on this
		// instance.
		Destroy(gameObject);
		NGUITools.SetActive(UILobbyController.Instance.m_minislotPanel, true);
	}
	
	void OnClickInfoButton(GameObject go)
	{
		GameObject obj = NGUITools.AddChild (GameObject.Find ("UI Lobby Controller"), Resources.Load ("_UI/Prefeb/Panel Contact Info") as GameObject);
		obj.transform.localPosition = new Vector3 (176.0227f, 21.06903f, -65);
	}
}
