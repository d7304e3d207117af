/*
 * A menu selector between two characters. Start reflects the saved DataManager.Character, Player
 * and Annie store the choice, and each of them shows the matching object and enlarges its button
 * background. BuyAnnie records the character as gained, hides the purchase panel and selects it;
 * ConcelBuy only hides the panel.
 */
using UnityEngine;

public class CharacterSwitch : MonoBehaviour {
	
	public GameObject m_Player;
	public GameObject m_Annie;
	public GameObject m_buyAnnie;

	/// <summary>
	/// The pressed size is 1.2 times the normal size on both axes (180/150 and 48/40).
	/// </summary>
	private Vector3 noramlbuttonscale=new Vector3(150,40,1);
	private Vector3 pressedbuttonscale=new Vector3(180,48,1);
	
	private bool isCharged=false;
	
	private static CharacterSwitch _instance;
    public static CharacterSwitch Instance
    {
        get {
            if( _instance == null) {
                _instance = FindObjectOfType(typeof(CharacterSwitch)) as CharacterSwitch;
				
				// CharacterSwitch가 없으면 임의로 생성
                if (_instance == null)
                    _instance = new GameObject("characters").AddComponent<CharacterSwitch>();
			}
            return _instance;
		}
	}
	
	// Use this for initialization
	void Start () {
		
		if(DataManager.Instance.Character == 0)
		{
			NGUITools.SetActive(m_Player, true);
			NGUITools.SetActive(m_Annie, false);
			// Depends on siblings named "player" and "Annie" under the parent, each with a
			// "Background" child; renaming them makes FindChild return null and this line throw.
			this.transform.parent.FindChild("player").FindChild("Background").localScale = pressedbuttonscale;
			this.transform.parent.FindChild("Annie").FindChild("Background").localScale = noramlbuttonscale;
			
		}
		else
		{
			NGUITools.SetActive(m_Player, false);
			NGUITools.SetActive(m_Annie, true);

			this.transform.parent.FindChild("player").FindChild("Background").localScale = noramlbuttonscale;
			this.transform.parent.FindChild("Annie").FindChild("Background").localScale = pressedbuttonscale;
			
		}
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void Player()
	{
		DataManager.Instance.Character = 0;
		NGUITools.SetActive(m_Player, true);
		NGUITools.SetActive(m_Annie, false);

		this.transform.parent.FindChild("player").FindChild("Background").localScale = pressedbuttonscale;
		this.transform.parent.FindChild("Annie").FindChild("Background").localScale = noramlbuttonscale;
	}
	void Annie()
	{
		DataManager.Instance.Character = 1;
		NGUITools.SetActive(m_Player, false);
		NGUITools.SetActive(m_Annie, true);
		
		this.transform.parent.FindChild("player").FindChild("Background").localScale = noramlbuttonscale;
		this.transform.parent.FindChild("Annie").FindChild("Background").localScale = pressedbuttonscale;
	}
	void BuyAnnie()
	{
		isCharged = true;
		
		if(isCharged == true) {
			NGUITools.SetActive(m_buyAnnie, false);
			// Ownership is stored before Annie() switches the selection.
			DataManager.Instance .m_isAnnieGained.Value = 1;
			Annie();
		}
	}
	void ConcelBuy()
	{
		// Closes the panel without changing the current character.
		NGUITools.SetActive(m_buyAnnie, false);
	}
}
