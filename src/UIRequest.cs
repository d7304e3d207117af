/*
 * Shows one friend entry with a picture, a coloured name and a request button. Initalize stores
 * the FriendList and sets all three. The button is disabled up front when invitations are off or
 * the friend is already invited, and a click only switches it to the disabled look.
 */
using UnityEngine;

public class UIRequest : MonoBehaviour 
{
    public GameObject m_pictrueSprite;
    public UILabel m_nameLabel;
    public UIButton m_requestButton;
    public UIEventListener m_requestButtonListener;

    private FriendList m_friendList;
    private Texture2D m_pictureTextrue;

	// Use this for initialization
	void Start () 
    {
        if (m_requestButtonListener)
        {
            m_requestButtonListener.onClick = OnRequestButtonClicked;
        }
	}
    
    /// <summary>
    /// Must run before use, because every Set method reads m_friendList.
    /// </summary>
    public void Initalize(FriendList a_friendList)
    {
        m_friendList = a_friendList;

        SetImage();
        SetNickName();
        SetInvitation();
    }

	// Update is called once per frame
	void Update()
    { 
	}

    private void SetImage()
    {
        // The string "null" marks a missing picture, and the Resources texture replaces it.
        if(m_friendList.imageUrl != "null")
        {
            m_pictureTextrue = Utils.loadImage(m_friendList.imageUrl) as Texture2D;
            m_pictrueSprite.GetComponent<UITexture>().mainTexture = m_pictureTextrue;
        }
        else
        {
            m_pictrueSprite.GetComponent<UITexture>().mainTexture = Resources.Load("image", typeof(Texture2D)) as Texture2D;
        }
    }

    private void SetNickName()
    {
        // The name is wrapped in NGUI colour markup and placed before any text already in the
        // label, so the prefab's text follows it.
        m_nameLabel.text = "[3abeff]" + m_friendList.nickName + "[-]" + m_nameLabel.text;
    }

    private void SetInvitation()
    {
        // Either flag is enough to lock the button, so an already-invited friend cannot be
        // requested again.
        if (m_friendList.InvitationYN == "N" || m_friendList.InvitedYN == "Y")
        {
            m_requestButton.GetComponent<UIButton>().tweenTarget.GetComponent<UISprite>().spriteName = "sendx";
            m_requestButton.collider.enabled = false;
        }
    }

    void OnRequestButtonClicked(GameObject go)
    {
        // The click gives the same locked state as SetInvitation, so each row can be pressed at
        // most once.
        m_requestButton.GetComponent<UIButton>().tweenTarget.GetComponent<UISprite>().spriteName = "sendx";
        m_requestButton.collider.enabled = false;
    }
}
