/*
 * Keeps itself alive across scene loads and passes app lifecycle events to Umeng analytics: resume
 * on Awake and when unpaused, pause when paused, and onKillProcess on quit.
 */
using UnityEngine;

public class UmengManager : MonoBehaviour {
	
	private bool isPause = true;
	
	void Awake () {
		DontDestroyOnLoad(gameObject);
		
		Umeng.Analytics.onResume(Umeng.Analytics.AppKey, Umeng.Analytics.ChannelId);
	}

	void OnApplicationPause (bool pauseStatus) {
		isPause = pauseStatus;
		if(isPause) {
			Umeng.Analytics.onPause();
		} else {
			Umeng.Analytics.onResume(Umeng.Analytics.AppKey, Umeng.Analytics.ChannelId);
		}
	}

	void OnApplicationQuit() {
		Umeng.Analytics.onKillProcess();
	}
}
