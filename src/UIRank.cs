/*
 * Fills one ranking row from a RankList entry and its position in the list. Initalize stores both
 * and then sets the picture, name, score, rank badge and message toggle. Rows in the friend list
 * show the toggle, and the row marked isMine can switch its own messageYN. Clicking another
 * player's toggle opens a loading panel and hands this row's button and MDN to UIController
 * through its shared fields. Guests never see the toggle.
 */
using UnityEngine;

public class UIRank : MonoBehaviour 
{
    public UISprite m_backgroundSprite;
    public UISprite m_rankingBackgroundSprite;
    public GameObject m_rankingLabel;
    public GameObject m_pictrueSprite;
    public UILabel m_nameLabel;
    public UILabel m_scoreLabel;
    public UIButton m_sendSlingshotButton;
    public UIEventListener m_slingshotButtonListener;
    public GameObject m_boastLabel;

    private RankList m_rankList;
    /// <summary>
    /// The row's position in the list; it drives the alternating backgrounds and the first-row
    /// highlight.
    /// </summary>
    private int m_index;

    private Texture2D m_pictureTextrue;

	// Use this for initialization
	void Start () 
    {
        if (m_slingshotButtonListener)
        {
            m_slingshotButtonListener.onClick = OnSlingshotSendClicked;
        }
	}

    /// <summary>
    /// Must be called before the row is shown; every Set method reads m_rankList and m_index.
    /// </summary>
    public void Initalize(RankList a_rankList, int a_index)
    {
        m_rankList = a_rankList;
        m_index = a_index;

        SetImage();
        SetNickName();
        SetPoint();
        SetRanking();
        SetReception();
        // This runs after SetReception, so for guests it overrides whatever that method set on the
        // button.
        if (UIController.Instance.m_isGuest)
        {
            NGUITools.SetActive(m_sendSlingshotButton.gameObject, false);
            m_sendSlingshotButton.collider.enabled = false;
        }
    }

	// Update is called once per frame
	void Update () 
    {
	}

    private void SetRanking()
    {
        m_rankingBackgroundSprite.enabled = false;
        // The rank arrives as a string, and int.Parse throws if it is not numeric.
        int a_rankValue = int.Parse(m_rankList.ranking);
        // Only ranks 1 to 3 get a badge; any other rank leaves the badge disabled by the line
        // above.
        if(a_rankValue == 1)
        {
            m_rankingBackgroundSprite.enabled = true;
            m_rankingBackgroundSprite.spriteName = "rank_1st";
        }
        else if(a_rankValue == 2)
        {
            m_rankingBackgroundSprite.enabled = true;
            m_rankingBackgroundSprite.spriteName = "rank_2nd";
        }
        else if(a_rankValue == 3)
        {
            m_rankingBackgroundSprite.enabled = true;
            m_rankingBackgroundSprite.spriteName = "rank_3rd";
        }

        // The player's own row always gets the highlighted background.
        if (m_rankList.isMine == "Y")
        {
            m_backgroundSprite.spriteName = "rank_list1_1";
        }
        else
        {
            // Other rows alternate, with odd indices using the first variant and even ones the
            // second; for example, index 3 uses rank_list2_1.
            if (m_index % 2 == 1)
            {
                m_backgroundSprite.spriteName = "rank_list2_1";
            }
            else
            {
                m_backgroundSprite.spriteName = "rank_list2_2";
            }
        }

        // In the non-friend list, the first row takes the highlighted background whatever its
        // owner, overriding the choice above.
        if (m_index == 0 && !UILobbyController.Instance.m_isFriendRankList)
        {
            m_backgroundSprite.spriteName = "rank_list1_1";
        }
        m_rankingLabel.GetComponent<UILabel>().text = m_rankList.ranking;
    }

    private void SetImage()
    {
        // The literal string "null" marks a missing picture URL, and the Resources texture is used
        // instead.
        if (m_rankList.imageUrl != "null")
        {
            m_pictureTextrue = Utils.loadImage(m_rankList.imageUrl) as Texture2D;
            m_pictrueSprite.GetComponent<UITexture>().mainTexture = m_pictureTextrue;
        }
        else
        {
            m_pictrueSprite.GetComponent<UITexture>().mainTexture = Resources.Load("image", typeof(Texture2D)) as Texture2D;
        }
    }

    private void SetNickName()
    {
        m_nameLabel.text = m_rankList.nickName;
    }
    
    private void SetPoint()
    {
        // Only the first space-separated token is parsed as the score, so "1234 pts" reads as
        // 1234.
        string[] points = m_rankList.point.Split(' ');
        long longPoint = long.Parse(points[0]);
        // Any value outside 0 to 9999999 becomes 9999999, which keeps the int cast below from
        // overflowing.
        if (longPoint < 0 || 9999999 < longPoint)
        {
            longPoint = 9999999;
        }
        int point = (int)longPoint;
        // Small scores skip the grouping format, because "#,###" would print 0 as an empty string.
        if (point < 1000)
        {
            m_scoreLabel.text = point.ToString();
        }
        else 
        {
            // For example, 1234567 becomes "1,234,567" under a culture that uses comma separators.
            m_scoreLabel.text = string.Format("{0:#,###}", point);
        }

        // The own row's server score also raises the locally stored best score when it is higher;
        // it never lowers it.
        if (m_rankList.isMine == "Y")
        {
            // ベストスコア記録
            if(DataManager.Instance.bestScore.Value < point)  DataManager.Instance.bestScore.Value = point;
        }
    }

    private void SetReception()
    {
        m_boastLabel.SetActive(false);
        
        // The toggle sprite only matters in the friend list; the global list hides the button
        // entirely.
        if (UILobbyController.Instance.m_isFriendRankList)
        {
            if (m_rankList.isMine == "Y")
            {
                // For the own row, the sprite reflects whether messages are enabled, and the
                // button stays clickable so it can be toggled.
                if (m_rankList.messageYN == "Y")
                {
                    m_sendSlingshotButton.GetComponent<UIButton>().tweenTarget.GetComponent<UISprite>().spriteName = "tweaker_on";
                }
                else
                {
                    m_sendSlingshotButton.GetComponent<UIButton>().tweenTarget.GetComponent<UISprite>().spriteName = "tweaker_off";
                }
            }
            else
            {
                // For another player who has messages turned off, the button is shown off and its
                // collider is disabled so it cannot be clicked.
                if (m_rankList.messageYN == "N")
                {
                    m_sendSlingshotButton.GetComponent<UIButton>().tweenTarget.GetComponent<UISprite>().spriteName = "tweaker_off";
                    m_sendSlingshotButton.collider.enabled = false;
                }
                else
                {
                    print("SendTest " + PlayerPrefs.GetString(m_rankList.MDN));
                    if (PlayerPrefs.GetString(m_rankList.MDN) != "")
                    {
                    }
                }
                // Every other player's row in the friend list shows the boast label.
                m_boastLabel.SetActive(true);
            }
        }
        else
        {
            NGUITools.SetActive(m_sendSlingshotButton.gameObject, false);
        }
        
    }

    private void OnSlingshotSendClicked(GameObject go)
    {
        // On the own row, a click only flips messageYN and the sprite locally.
        if (m_rankList.isMine == "Y")
        {    
            if (m_rankList.messageYN == "Y")
            {
                m_sendSlingshotButton.GetComponent<UIButton>().tweenTarget.GetComponent<UISprite>().spriteName = "tweaker_off";
                m_rankList.messageYN = "N";            
            }
            else
            {
                m_sendSlingshotButton.GetComponent<UIButton>().tweenTarget.GetComponent<UISprite>().spriteName = "tweaker_on";
                m_rankList.messageYN = "Y";                            
            }
        }
        else
        {
            // For another player, UIController keeps the button and MDN in its fields, ready for
            // whatever acts after the loading panel.
            UIController.Instance.CreateLoadingPanel(true);
            UIController.Instance.m_sendSlingshotButton = m_sendSlingshotButton;
            UIController.Instance.m_MDN = m_rankList.MDN;
        }
    }
}
