/*
 * The user-info panel (the "Panel User Info" that PanelOption.CreatePanelUserInfo adds). It shows
 * the player's picture: SetImage loads it from m_userInfo.imageUrl, SetImageTexture sets a texture
 * (an album image) directly. UIImageSelect opens the loading panel before either, and setting the
 * picture closes it.
 */
using UnityEngine;

public class UIUserInfo : MonoBehaviour
{
	public class UserInfo
	{
		public string imageUrl;
	}

	public static UserInfo m_userInfo = new UserInfo();

	public GameObject m_pictrueSprite;

	private static UIUserInfo m_uiUserInfo;

	// The panel in the scene; null while none is open.
	public static UIUserInfo Instance
	{
		get
		{
			if(m_uiUserInfo == null)
			{
				m_uiUserInfo = FindObjectOfType(typeof(UIUserInfo)) as UIUserInfo;
			}
			return m_uiUserInfo;
		}
	}

	public void SetImage()
	{
		SetImageTexture(Utils.loadImage(m_userInfo.imageUrl));
	}

	public void SetImageTexture(Texture texture)
	{
		m_pictrueSprite.GetComponent<UITexture>().mainTexture = texture;
		UIController.Instance.CreateLoadingPanel(false);
	}
}
