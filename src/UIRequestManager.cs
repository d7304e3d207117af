/*
 * Builds a scrolling list of friend request rows from the static m_friendList, creating them in
 * batches of 20. OnEnable creates the first batch. Each frame, Update turns the panel's y position
 * into a row index, adds another batch when that index nears the last created row, and activates
 * only the rows near the index. Rows sit 100 units apart, which is the spacing the index
 * calculation assumes.
 */
using UnityEngine;

public class UIRequestManager : MonoBehaviour 
{
    /// <summary>
    /// Batch size; it is also the number of rows OnEnable creates.
    /// </summary>
    const int ADD_SIZE = 20;
    public GameObject m_requestPanel;
    public GameObject m_requestPrefeb;
    public GameObject m_requestGrid;

    public UIEventListener m_buttonClick;
    public UIEventListener m_kakaoFriendInviteButtonEL;

    /// <summary>
    /// Static and filled elsewhere; it must be set before the object is enabled.
    /// </summary>
    public static FriendList[] m_friendList;

    /// <summary>
    /// Sized to the whole friend list, with slots left null until their batch is created.
    /// </summary>
    private GameObject[] m_requests;
    /// <summary>
    /// Number of row slots covered by the batches so far; it can exceed the friend count.
    /// </summary>
    private int m_curSize;

    private float m_positionY;
    private int m_index;

	// Use this for initialization
	void Start () 
    {
        if (m_buttonClick)
        {
            m_buttonClick.onClick = OnButtonClick;
        }
        m_kakaoFriendInviteButtonEL.onClick = OnKakaoFriendIniteButtonClick;
        // Start runs after the first OnEnable, so this matches the batch OnEnable already created.
        m_curSize = ADD_SIZE;
	}

	// Update is called once per frame
	void Update()
    {
        m_positionY = transform.localPosition.y;
        // Rows are placed every 100 units, so for example a y of 1050 gives index 10.
        m_index = (int)(m_positionY / 100);

        // With m_curSize 20, reaching index 10 triggers rows 20 to 39 and raises m_curSize to 40,
        // so the next batch waits until index 30.
        if (m_index >= m_curSize - 10)
        {
            print("Index " + m_index);
            print("CurSize " + m_curSize);
            AddRequest();
        }

        for (int i = 0; i < m_friendList.Length; i++)
        {
            // Rows from batches not yet created are null and are skipped.
            if (m_requests[i] == null)
            {
                continue;
            }

            // Only the rows from three above the index to seven below it stay active; at index 10,
            // rows 7 to 17 are active.
            if (i < m_index - 3 || i > m_index + 7)
            {
                m_requests[i].SetActive(false);
            }
            else
            {
                m_requests[i].SetActive(true);
            }
        }
	}

    void OnEnable()
    {
        // Allocated for every friend at once so later batches can fill their slots by index.
        m_requests = new GameObject[m_friendList.Length];

        for (int i = 0; i < ADD_SIZE; i++)
        {
            if (i < m_friendList.Length)
            {
                m_requests[i] = NGUITools.AddChild(m_requestGrid, m_requestPrefeb);
                // Each row sits 100 units below the one before it, the spacing Update divides by.
                m_requests[i].transform.localPosition = new Vector3(-5.848053f, i * -100, 0);
                m_requests[i].GetComponent<UIRequest>().Initalize(m_friendList[i]);
                print(i);
            }
        }
    }

    private void AddRequest()
    {
        for (int i = m_curSize; i < m_curSize + ADD_SIZE; i++)
        {
            // The bound check stops the last batch at the end of the friend list.
            if (i < m_friendList.Length)
            {
                m_requests[i] = NGUITools.AddChild(m_requestGrid, m_requestPrefeb);
                m_requests[i].transform.localPosition = new Vector3(-5.848053f, i * -100, 0);
                m_requests[i].GetComponent<UIRequest>().Initalize(m_friendList[i]);
                print(i);
            }
        }

        m_curSize += ADD_SIZE;
    }

    void OnButtonClick(GameObject go)
    {
        NGUITools.Destroy(m_requestPanel);
    }

    void OnKakaoFriendIniteButtonClick(GameObject go)
    {
    }
}
