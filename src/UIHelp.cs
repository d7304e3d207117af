/*
 * Runs a three-page help screen. Start loads three textures from Resources, puts localized text on
 * five tutorial labels, hooks the close button and shows the page-one labels. Update records the
 * pointer x on press and, on release, passes the horizontal distance to DragHelpSprite. A
 * rightward drag goes back a page and a leftward drag goes forward, wrapping around; either way
 * the texture, the "n / 3" label and the visible tutorial labels are updated. Closing restores the
 * saved time scale and destroys the object.
 */
using UnityEngine;

public class UIHelp : MonoBehaviour
{
	const int MAX_SPRITE_COUNT = 3;

	public UITexture	m_helpTextrue;
	public UILabel	 	m_pageLabel;
	public UIEventListener m_closeButtonEL;
	/// <summary>
	/// Filled in Start from tutorial1 to tutorial3 and indexed by m_curSpriteCount.
	/// </summary>
	private Texture2D[]	m_helpTextures = new Texture2D[MAX_SPRITE_COUNT];
	/// <summary>
	/// Zero-based page index, starting at 0, so the label first reads "1 / 3".
	/// </summary>
	private int 		m_curSpriteCount;

	float				m_mouseDownPositionX;
	float				m_deltaPositionX;

	/// <summary>
	/// Needs at least five entries, because TutorialMentSetting and TutorialMentActive index 0
	/// through 4.
	/// </summary>
	public GameObject[] tutoMents;

	// Use this for initialization
	void Start ()
	{
		m_pageLabel.text = ((m_curSpriteCount) + 1).ToString()+" / "+MAX_SPRITE_COUNT;
		
		for(int i=0; i< m_helpTextures.Length; i++) {
			m_helpTextures[i] = Resources.Load("Help Textrue/tutorial"+(i+1).ToString(), typeof(Texture2D)) as Texture2D;
		}

		m_closeButtonEL.onClick = ButtonClick;

		TutorialMentSetting ();
		TutorialMentActive (1);
	}

	void TutorialMentSetting () {
		tutoMents [0].GetComponent<UILabel> ().text = Localization.instance.Get("ment_3");
		tutoMents [1].GetComponent<UILabel> ().text = Localization.instance.Get("ment_4");
		tutoMents [2].GetComponent<UILabel> ().text = Localization.instance.Get("ment_6");
		tutoMents [3].GetComponent<UILabel> ().text = Localization.instance.Get("ment_7");
		tutoMents [4].GetComponent<UILabel> ().text = Localization.instance.Get("ment_5");
	}

	/// <summary>
	/// Page 1 shows entry 0 and page 2 shows entries 2 and 3. Any other value shows entries 1 and
	/// 4, so page 3 (index 2 plus 1) reaches the else branch.
	/// </summary>
	void TutorialMentActive (int _pageNum) {
		if (_pageNum == 1) {
			tutoMents [0].SetActive (true);
			tutoMents [1].SetActive (false);
			tutoMents [2].SetActive (false);
			tutoMents [3].SetActive (false);
			tutoMents [4].SetActive (false);
		} else if (_pageNum == 2) {
			tutoMents [0].SetActive (false);
			tutoMents [1].SetActive (false);
			tutoMents [2].SetActive (true);
			tutoMents [3].SetActive (true);
			tutoMents [4].SetActive (false);
		} else {
			tutoMents [0].SetActive (false);
			tutoMents [1].SetActive (true);
			tutoMents [2].SetActive (false);
			tutoMents [3].SetActive (false);
			tutoMents [4].SetActive (true);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Check touch on help image
		if(Input.GetMouseButtonDown(0)) {
			m_mouseDownPositionX = Input.mousePosition.x;
		}
		else if (Input.GetMouseButtonUp(0)) {
			// A release at the press position gives a delta of 0, and DragHelpSprite then changes
			// nothing.
			m_deltaPositionX = Input.mousePosition.x - m_mouseDownPositionX;
			DragHelpSprite(m_deltaPositionX);
		}
	}
	
	void DragHelpSprite(float deltaPositionX)
	{
		if(deltaPositionX > 0) {
			m_curSpriteCount--;

			// Wraps backwards: from index 0, the decrement gives -1, and adding 3 gives 2, so page
			// 1 goes to page 3.
			if(m_curSpriteCount < 0) {
				m_curSpriteCount += MAX_SPRITE_COUNT;
			}

			m_helpTextrue.mainTexture = m_helpTextures[m_curSpriteCount];
			m_pageLabel.text = ((m_curSpriteCount) + 1).ToString()+" / "+MAX_SPRITE_COUNT;
			TutorialMentActive (m_curSpriteCount + 1);
		}
		else if(deltaPositionX < 0) {
			m_curSpriteCount++;
			
			// Wraps forwards: from index 2, the increment gives 3, and subtracting 3 gives 0.
			if(m_curSpriteCount >= MAX_SPRITE_COUNT) {
				m_curSpriteCount -= MAX_SPRITE_COUNT;
			}
			
			m_helpTextrue.mainTexture = m_helpTextures[m_curSpriteCount];
			m_pageLabel.text = ((m_curSpriteCount) + 1).ToString()+" / "+MAX_SPRITE_COUNT;
			TutorialMentActive (m_curSpriteCount + 1);
		}
	}

	void ButtonClick(GameObject go) {
		// Senders with any other name are ignored.
		if (go.name == "Return Button"){
			GameManager.Instance.bPopup=false;
			// Puts back the time scale kept in UIController before this popup goes away.
			Time.timeScale = UIController.Instance.m_prevTimeScale;
			Destroy(this.gameObject);
		}
	}
}
