/*
 * On click, swaps which of the first two children is active: if child 0 is active, it shows child
 * 1 instead, and otherwise the reverse.
 */
using UnityEngine;

public class ButtonManager : MonoBehaviour {
	
	void Start () {
	
	}
	
	void Update () {
	
	}
	
	void OnClick () {
		
		if(transform.GetChild(0).gameObject.active) {
			transform.GetChild(0).gameObject.SetActive(false);
			transform.GetChild(1).gameObject.SetActive(true);
		}
		else {
			transform.GetChild(0).gameObject.SetActive(true);
			transform.GetChild(1).gameObject.SetActive(false);
		}
			
	}
}
