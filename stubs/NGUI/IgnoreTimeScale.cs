// Stand-in for NGUI 2.x IgnoreTimeScale, not the real NGUI library.
// Base of components that run on real time: gives the unscaled time passed since the previous call.
using UnityEngine;

public class IgnoreTimeScale : MonoBehaviour
{
	float mLastTime;

	protected void OnEnable()
	{
		StartRealTime();
	}

	// Starts counting real time from now.
	protected void StartRealTime()
	{
		mLastTime = Time.realtimeSinceStartup;
	}

	// Real (unscaled) seconds since the previous call, never negative.
	protected float UpdateRealTimeDelta()
	{
		float now = Time.realtimeSinceStartup;
		float delta = System.Math.Max(0f, now - mLastTime);
		mLastTime = now;
		return delta;
	}
}
