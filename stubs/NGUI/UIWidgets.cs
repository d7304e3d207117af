// Stand-in for NGUI 2.x widgets (UIWidget, UISprite, UISlicedSprite, UIFilledSprite, UILabel, UITexture, UIFont).
// Not the real NGUI library: it keeps the state the game's scripts read and write; nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	[SerializeField]
	Color mColor = new Color(1f, 1f, 1f, 1f);

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public float alpha
	{
		get { return mColor.a; }
		set
		{
			Color c = mColor;
			c.a = value;
			mColor = c;
		}
	}
}

public class UISprite : UIWidget
{
	[SerializeField]
	string mSpriteName;

	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value; }
	}
}

public class UISlicedSprite : UISprite
{
}

public class UIFilledSprite : UISprite
{
	[SerializeField]
	float mFillAmount = 1f;

	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = System.Math.Clamp(value, 0f, 1f); }
	}
}

public class UILabel : UIWidget
{
	[SerializeField]
	string mText = "";
	[SerializeField]
	UIFont mFont;

	public string text
	{
		get { return mText; }
		set { mText = value; }
	}

	public UIFont font
	{
		get { return mFont; }
		set { mFont = value; }
	}
}

public class UITexture : UIWidget
{
	[SerializeField]
	Texture mTexture;

	public Texture mainTexture
	{
		get { return mTexture; }
		set { mTexture = value; }
	}
}

public class UIFont : MonoBehaviour
{
}
