/*
 * Plays SoundManager's HIT effect, with both numeric arguments 1.0, on each NGUI click.
 */
using UnityEngine;

public class UIButtonClickSoundRevange : MonoBehaviour {
	
	void OnClick () {
		SoundManager.Instance.PlayEffectSound(SoundManager.EFFECTLIST.HIT, 1.0f, 1.0f);
	}
}
