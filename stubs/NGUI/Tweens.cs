// Stand-in for NGUI 2.x tweens (UITweener, TweenPosition, TweenScale, TweenAlpha, TweenColor, TweenRotation),
// not the real NGUI library. A tween runs on real time while enabled, applying its value every Update,
// and disables itself when it reaches the end.
using UnityEngine;

public abstract class UITweener : IgnoreTimeScale
{
	public enum Method
	{
		Linear,
		EaseIn,
		EaseOut,
		EaseInOut,
	}

	public Method method = Method.Linear;
	public float duration = 1f;

	float mFactor;
	bool mForward = true;

	protected void Update()
	{
		float delta = UpdateRealTimeDelta();
		float step = duration > 0f ? delta / duration : 1f;
		mFactor = System.Math.Clamp(mFactor + (mForward ? step : -step), 0f, 1f);
		Sample(mFactor);
		if (mForward ? mFactor >= 1f : mFactor <= 0f)
		{
			enabled = false;
		}
	}

	// Runs the tween towards "to" (forward) or back towards "from".
	public void Play(bool forward)
	{
		mForward = forward;
		if (!enabled)
		{
			StartRealTime();
			enabled = true;
		}
	}

	// Back to the start: factor 0, the "from" value applied.
	public void Reset()
	{
		mFactor = 0f;
		Sample(0f);
	}

	protected void Sample(float factor)
	{
		float f = factor;
		switch (method)
		{
			case Method.EaseIn:
				f = 1f - (float)System.Math.Cos(factor * System.Math.PI * 0.5);
				break;
			case Method.EaseOut:
				f = (float)System.Math.Sin(factor * System.Math.PI * 0.5);
				break;
			case Method.EaseInOut:
				f = (float)(0.5 - 0.5 * System.Math.Cos(factor * System.Math.PI));
				break;
		}
		OnUpdate(f);
	}

	protected abstract void OnUpdate(float factor);

	protected static float Lerp(float a, float b, float f)
	{
		return a * (1f - f) + b * f;
	}

	protected static Vector3 Lerp(Vector3 a, Vector3 b, float f)
	{
		return new Vector3(Lerp(a.x, b.x, f), Lerp(a.y, b.y, f), Lerp(a.z, b.z, f));
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor)
	{
		transform.localPosition = Lerp(from, to, factor);
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = new Vector3(1f, 1f, 1f);
	public Vector3 to = new Vector3(1f, 1f, 1f);

	protected override void OnUpdate(float factor)
	{
		transform.localScale = Lerp(from, to, factor);
	}
}

public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor)
	{
		transform.localRotation = Quaternion.Euler(Lerp(from, to, factor));
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate(float factor)
	{
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null)
		{
			widget.alpha = Lerp(from, to, factor);
		}
	}
}

public class TweenColor : UITweener
{
	public Color from = new Color(1f, 1f, 1f, 1f);
	public Color to = new Color(1f, 1f, 1f, 1f);

	protected override void OnUpdate(float factor)
	{
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null)
		{
			widget.color = new Color(Lerp(from.r, to.r, factor), Lerp(from.g, to.g, factor),
				Lerp(from.b, to.b, factor), Lerp(from.a, to.a, factor));
		}
	}

	// Tweens go's widget from its current colour to color over duration (0: at once).
	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor comp = go.GetComponent<TweenColor>();
		if (comp == null)
		{
			comp = go.AddComponent<TweenColor>();
		}
		UIWidget widget = go.GetComponent<UIWidget>();
		comp.from = widget != null ? widget.color : color;
		comp.to = color;
		comp.duration = duration;
		comp.Reset();
		comp.Play(true);
		if (duration <= 0f)
		{
			comp.Sample(1f);
			comp.enabled = false;
		}
		return comp;
	}
}
