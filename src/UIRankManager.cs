/*
 * Rebuilds the ranking grid every time the object is enabled. It clears the old rows, then adds
 * one UIRank row per entry of the static m_rankList. A guest gets a single local row built from
 * the stored best score. The friend list shows every entry, and the global list stops after index
 * 25.
 */
using UnityEngine;

public class UIRankManager : MonoBehaviour 
{
    public GameObject m_rankPrefeb;
    public GameObject m_rankGrid;

    /// <summary>
    /// Static and filled outside this class; it must hold data before OnEnable runs for logged-in
    /// users.
    /// </summary>
    public static RankList[] m_rankList;

	// Use this for initialization
	void Start () 
    {
	}

	// Update is called once per frame
	void Update () 
    {
        
	}

    void OnEnable()
    {
        // Clears the rows left from an earlier enable, so repeated enables do not stack
        // duplicates.
        foreach (Transform row in m_rankGrid.transform)
            Destroy(row.gameObject);
        // Guest mode replaces m_rankList with a one-entry list, so the guest row shows rank 1 with
        // the local best score.
        if (UIController.Instance.m_isGuest)
        {
            m_rankList = new RankList[1];
            m_rankList[0].nickName = "Guest";
            m_rankList[0].point = DataManager.Instance.bestScore.Value.ToString();
            m_rankList[0].ranking = "1";
            // The "null" URL makes UIRank.SetImage use the default texture.
            m_rankList[0].imageUrl = "null";
            GameObject a_rank = NGUITools.AddChild(m_rankGrid, m_rankPrefeb);
            a_rank.GetComponent<UIRank>().Initalize(m_rankList[0], 0);
        }
        else if (UILobbyController.Instance.m_isFriendRankList)
        {
            for (int i = 0; i < m_rankList.Length; i++)
            {
                GameObject a_rank = NGUITools.AddChild(m_rankGrid, m_rankPrefeb);
                a_rank.GetComponent<UIRank>().Initalize(m_rankList[i], i);                
            }
        }
        else if (!UILobbyController.Instance.m_isFriendRankList)
        {
            for (int i = 0; i < m_rankList.Length; i++)
            {
                GameObject a_rank = NGUITools.AddChild(m_rankGrid, m_rankPrefeb);
                a_rank.GetComponent<UIRank>().Initalize(m_rankList[i], i);

                // 最高ランキング25位まで表示させる。
                if (i >= 25)
                {
                    // The check runs after the row is added, so the loop ends once index 25 is
                    // placed.
                    break;
                }
            }
        }
    }
}
