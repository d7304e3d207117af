/*
 * Spins a material pickup. Once other code sets isTouched, it adds one to the DataManager counter
 * matching the parent's clone name, plays a sound and destroys the parent; pickups also vanish on
 * game over or menu.
 */
using UnityEngine;

public class materialScript : MonoBehaviour {
	public int materialKind;
	public bool isTouched;
	// Use this for initialization
	void Start () {
		isTouched = false;
	}
	
	// Update is called once per frame
	void Update () {
		// Turns by a fixed step per frame, so the spin rate depends on frame rate.
		this.transform.RotateAroundLocal(Vector3.up, 0.05f);
		if (isTouched) {
			// Matches names Unity gives instantiated prefabs; an unmatched name is still destroyed
			// without adding to any counter.
			if (transform.parent.name == "Hammer(Clone)") {
				DataManager.Instance.Hammer++;
				SoundManager.Instance.PlayEffectSound(SoundManager.EFFECTLIST.PET_WAKEUP, 1, 1);
			} else if (transform.parent.name == "Wood(Clone)") {
				DataManager.Instance.Wood++;
				SoundManager.Instance.PlayEffectSound(SoundManager.EFFECTLIST.MATERIALS, 1, 1);				
			} else if (transform.parent.name == "Nail(Clone)") {
				DataManager.Instance.Nail++;
				SoundManager.Instance.PlayEffectSound(SoundManager.EFFECTLIST.PET_WAKEUP, 1, 1);				
			} else if (transform.parent.name == "Iron(Clone)") {
				DataManager.Instance.Iron++;
				SoundManager.Instance.PlayEffectSound(SoundManager.EFFECTLIST.MATERIALS, 1, 1);				
			} 
			Destroy(transform.parent.gameObject);

		}
		if (GameManager.Instance.currState == GameManager.gameState.GAMEOVER 
		    || GameManager.Instance.currState == GameManager.gameState.MENU) {
			Destroy (this.transform.parent.gameObject);		
		}
	}
}
