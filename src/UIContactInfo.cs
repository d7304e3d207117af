/*
 * Contact info panel that destroys itself when its listener reports a click from an object named
 * Close Button, and ignores any other name.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIContactInfo : MonoBehaviour {

	public UIEventListener m_closeButtonEL;

	private static Dictionary<string, int> cb = null; 
	// Use this for initialization
	void Start () {
		m_closeButtonEL.onClick = OnButtonClick;
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void OnButtonClick(GameObject go)
	{
		switch(go.name)
		{
		case "Close Button":
			Destroy(this.gameObject);
			break;
		}
	}
			
}
