// Stand-in for NGUI 2.x controls (UIButtonColor, UIButton, UICheckbox, UIEventListener, UISlider),
// not the real NGUI library. Clicks arrive as the OnClick message, as NGUI's UICamera sends it.
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public GameObject tweenTarget;

	protected void Awake()
	{
		if (tweenTarget == null)
		{
			tweenTarget = gameObject;
		}
	}
}

public class UIButton : UIButtonColor
{
	// A disabled button has its collider switched off, so it can't be clicked.
	public bool isEnabled
	{
		get
		{
			Collider col = collider;
			return col != null ? col.enabled : enabled;
		}
		set
		{
			Collider col = collider;
			if (col != null)
			{
				col.enabled = value;
			}
			else
			{
				enabled = value;
			}
		}
	}
}

public class UICheckbox : MonoBehaviour
{
	public UISprite checkSprite;

	[SerializeField]
	bool mChecked;

	// Checking shows the check sprite (alpha 1), unchecking hides it (alpha 0).
	public bool isChecked
	{
		get { return mChecked; }
		set
		{
			mChecked = value;
			if (checkSprite != null)
			{
				checkSprite.alpha = value ? 1f : 0f;
			}
		}
	}

	// Subclasses that declare their own OnClick replace this one.
	void OnClick()
	{
		isChecked = !isChecked;
	}
}

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);

	public VoidDelegate onClick;

	void OnClick()
	{
		if (onClick != null)
		{
			onClick(gameObject);
		}
	}
}

public class UISlider : IgnoreTimeScale
{
	[SerializeField]
	float mValue = 1f;

	public float sliderValue
	{
		get { return mValue; }
		set { mValue = System.Math.Clamp(value, 0f, 1f); }
	}
}
