/*
 * Wires the lobby menu buttons to their actions and keeps the gift button visible only while
 * DataManager reports the gift as not yet taken. Options and stats open by instancing their
 * prefabs under set parent objects. More games, Game Center, gift and achievements hand off to
 * NativeExtention or UILobbyController.
 */
using UnityEngine;

public class Menu : MonoBehaviour {

	public UIEventListener m_optionButtonEL;
	public UIEventListener m_statsButtonEL;
    public UIEventListener m_moreGameButtonEL;
    public UIEventListener m_GameCenterButtonEL;
    public UIEventListener m_AchievementButtonEL;
    public UIEventListener m_giftButtonEL;
	public GameObject m_panelOptionPrefeb;
	public GameObject m_panelOptionPos;
	public GameObject m_panelStatsPrefab;
	public GameObject m_panelStatsPos;
    public GameObject m_giftButton;
	// Use this for initialization
	void Start () {
	
		m_optionButtonEL.onClick = OptionButtonClick;
		m_statsButtonEL.onClick = StatsButtonClick;
        m_moreGameButtonEL.onClick = OnMoreGameButtonClick;
        m_GameCenterButtonEL.onClick = OnGameCenterButtonClick;
        m_giftButtonEL.onClick = OnGiftClick;
        m_AchievementButtonEL.onClick = OnAchClick;
        if (DataManager.Instance.hasGotGift)
        {
            m_giftButton.SetActive(false);
        }
        else
        {
            m_giftButton.SetActive(true);

        }
	}
	
	// Update is called once per frame
	void Update () {

        // This check repeats every frame, so the button hides as soon as hasGotGift turns true
        // anywhere else.
        if (DataManager.Instance.hasGotGift)
        {
            m_giftButton.SetActive(false);
        }
        else
        {
            m_giftButton.SetActive(true);

        }
	}

	void OptionButtonClick(GameObject go)
	{
		// Every click adds a new instance of the prefab, and the minislot panel is deactivated as
		// well.
		NGUITools.AddChild (m_panelOptionPos, m_panelOptionPrefeb);
        NGUITools.SetActive(UILobbyController.Instance.m_minislotPanel, false);
	}

	void StatsButtonClick(GameObject go)
	{
		NGUITools.AddChild (m_panelStatsPos, m_panelStatsPrefab);
        NGUITools.SetActive(UILobbyController.Instance.m_minislotPanel, false);
	}

    void OnMoreGameButtonClick(GameObject go)
    {
        NativeExtention.Instance.MoreGame();
    }

    void OnGameCenterButtonClick(GameObject go)
    {
        NativeExtention.Instance.ShowGameCenter();
    }

    void OnGiftClick(GameObject go)
    {
        Debug.Log("show me the gift");
        UILobbyController.Instance.showGiftPanel();
    }

    void OnAchClick(GameObject go)
    {
        Debug.Log("archievement ");
        UILobbyController.Instance.showAchievementPanel();
    }
}
