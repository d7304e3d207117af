/*
 * Lets the user pick a profile image. Start shows the current profile texture and builds a grid of
 * buttons from the static basicImageUrl array, which must be set beforehand. Clicking a grid
 * button stores that image's id and URL, marks type "1" and loads a preview. SetAlbum, called from
 * elsewhere, decodes album bytes into the preview and marks type "3". The complete button shows a
 * loading panel and hands the choice to UIUserInfo by type; with nothing chosen it closes the
 * panel and hides the loading panel again. The selection is kept in static fields.
 */
using UnityEngine;

public class UIImageSelect : MonoBehaviour 
{
	public const string IMG_TYPE_BASE = "1";
	public const string IMG_TYPE_ALBUM = "3";

	public GameObject m_basicImagePrefeb;

	/// <summary>
	/// Stays null until a basic or album image is chosen, and it picks the branch in
	/// OnClickImageCompleteButton.
	/// </summary>
	private string m_imgType;

	public UIEventListener m_albumImageButtonEL;
	public UIEventListener m_imageCompleteButtonEL;
	public UIEventListener m_closeButtonEL;

	/// <summary>
	/// Its length sizes every array in SetBasicImageInfo, and basicImageId is read at the same
	/// indices.
	/// </summary>
	public static string[] basicImageUrl;

	public static string[] basicImageId;

	public static Texture[] basicImages;

	public GameObject m_profileImage;
	public GameObject m_basicImageParentPos;

	private GameObject[] m_basicImageButtons;
	private UIEventListener[] m_basicImageButtonELs;

	public static Texture mProfileImg = new Texture();
	public static byte[] mAlbumByteImage;
	public static string mImgId = null;
	public static string mImgUrl = null;

	private static UIImageSelect m_uiImageSelect;

	/// <summary>
	/// Returns the cached instance, or else one found in the scene, or else adds the component to a
	/// new object, which has no inspector references set.
	/// </summary>
	public static UIImageSelect Instance
	{
		get
		{
			if(m_uiImageSelect == null)
			{
				m_uiImageSelect = FindObjectOfType(typeof(UIImageSelect)) as UIImageSelect;

				if(m_uiImageSelect == null)
				{
					GameObject gameObject;
					gameObject = new GameObject();
					gameObject.name = "Panel Image Select";
					m_uiImageSelect = gameObject.AddComponent <UIImageSelect>();
				}
			}
	
			return m_uiImageSelect;
		}
	}

	void OnApplicationQuit()
	{
		m_uiImageSelect = null;
	}

	// Use this for initialization
	void Start () 
	{
		mImgId = UIController.Instance.imageId;
		mImgUrl = UIUserInfo.m_userInfo.imageUrl;
		m_imgType = null;

		m_albumImageButtonEL.onClick = OnClickAlbumImageButton;
		m_imageCompleteButtonEL.onClick = OnClickImageCompleteButton;
		m_closeButtonEL.onClick = OnClickCloseButton;

		// The preview starts as the texture already on the user info picture.
		m_profileImage.GetComponent<UITexture>().mainTexture = UIUserInfo.Instance.m_pictrueSprite.GetComponent<UITexture>().mainTexture;

		SetBasicImageInfo();
	}
	
	// Update is called once per frame
	void Update () {
	}

	void OnClickAlbumImageButton(GameObject go) 
	{
	}
	
	void OnClickImageCompleteButton(GameObject go) {
		UIController.Instance.CreateLoadingPanel(true);

		if( m_imgType == IMG_TYPE_BASE ) {
			UIUserInfo.m_userInfo.imageUrl = mImgUrl;
			UIUserInfo.Instance.SetImage();
		}
		else if( m_imgType == IMG_TYPE_ALBUM ) {
			UIUserInfo.Instance.SetImageTexture(mProfileImg);
		}
		else if( m_imgType == null ) { 
			Destroy (this.gameObject);
			UIController.Instance.CreateLoadingPanel(false);
		}
	}

	void OnClickCloseButton(GameObject go) 
	{
		Destroy(this.gameObject);
	}

	void SetImage() {
		mProfileImg = Utils.loadImage(mImgUrl);
		
		m_profileImage.GetComponent<UITexture>().mainTexture = mProfileImg;
	}

	void SetBasicImageInfo()
	{
		basicImages = new Texture[basicImageUrl.Length];
		m_basicImageButtons = new GameObject[basicImageUrl.Length];
		m_basicImageButtonELs = new UIEventListener[basicImageUrl.Length];

		for (int i = 0; i < basicImageUrl.Length; i++)
		{
			m_basicImageButtons[i] = NGUITools.AddChild(m_basicImageParentPos, m_basicImagePrefeb);
			// The index after the space is parsed back in OnClickBasicImageButton, so this name
			// format must stay.
			m_basicImageButtons[i].name = "BasicImage " + i;

			// Three columns on a 154 step, shifted 20 left. For example, i = 4 gives column 1, row
			// 1, so the position is (134, -154).
			m_basicImageButtons[i].transform.localPosition = new Vector3((i%3) * 154-20, -(i/3) * 154, 0);
			m_basicImageButtons[i].transform.localScale= new Vector3(140f, 140f, 1f);

			m_basicImageButtonELs[i] = (UIEventListener) m_basicImageButtons[i].GetComponent(typeof(UIEventListener));
			m_basicImageButtonELs[i].onClick = OnClickBasicImageButton;

			// A null URL still gets a clickable button, but no texture.
			if( basicImageUrl[i] == null ) {
				basicImages[i] = null;
			}
			else {
				basicImages[i] = Utils.loadImage(basicImageUrl[i]);
				m_basicImageButtons[i].GetComponent<UITexture>().mainTexture =  basicImages[i];
			}
		}
	}
	
	void OnClickBasicImageButton(GameObject go) 
	{
		string[] nameParts = go.name.Split(' ');
		// "BasicImage 4" splits into two parts, and the second part parses to 4.
		int i = int.Parse(nameParts[1]);
		mImgId = basicImageId[i];
		mImgUrl = basicImageUrl[i];
		m_imgType = IMG_TYPE_BASE;
		SetImage();
	}

	public void SetAlbum( byte[] img ) {
		mAlbumByteImage = img;
		// The 4x4 size is a placeholder that LoadImage replaces with the decoded image size.
		Texture2D tex = new Texture2D(4, 4);
		tex.LoadImage(img);

		mProfileImg = tex;
		// An album image has no id or URL, so both are cleared.
		mImgId = string.Empty;
		mImgUrl = string.Empty;
		m_imgType = IMG_TYPE_ALBUM;

		m_profileImage.GetComponent<UITexture>().mainTexture = mProfileImg;
	}
}
