/*
 * Plays SoundManager's BUTTON effect, with both numeric arguments 1.0, on each NGUI click.
 */
using UnityEngine;

public class UIButtonClickSound : MonoBehaviour {
	
	void OnClick () {
		SoundManager.Instance.PlayEffectSound(SoundManager.EFFECTLIST.BUTTON, 1.0f, 1.0f);
	}
}
