using UnityEngine;

public class achievement : MonoBehaviour {

	public GameObject icon,title,discript,button;


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}



}
