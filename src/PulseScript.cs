/*
 * Expands and fades a pulse effect, then removes it after 1.5 seconds; pet pulses grow more slowly
 * and drift backward.
 */
using UnityEngine;

public class PulseScript : MonoBehaviour {

	public bool bPetPulse;
	private float startTime;
	private float currentTime;

	private Vector3 petPulseScale = new Vector3(0.1f, 0.1f, 0.1f);
	private Vector3 nonPetPulseScale = new Vector3(0.15f, 0.15f, 0.15f);
	private Color32 changeColor;
	
	private Transform thisTransform;
	// Use this for initialization
	void Start () {
	
		startTime = Time.time;
		thisTransform = transform;
		changeColor = thisTransform.renderer.material.GetColor("_Color");
	}
	
	// Update is called once per frame
	void Update () {
	
		// Growth and fading are per frame, not scaled by time.
		currentTime = Time.time;
		if(currentTime - startTime > 1.5f)
		{
			bPetPulse = false;
			Destroy(gameObject);
		}
		else if(bPetPulse == true)
		{
			thisTransform.localScale += petPulseScale;
		}
		else
		{
			thisTransform.localScale += nonPetPulseScale;
		}
		
		if(bPetPulse == true)
		{
			thisTransform.Translate(-Vector3.forward * 0.1f);		
		}
		// Alpha is a byte, so it is clamped to 0 instead of wrapping past zero.
		if(changeColor.a <= 2){
			changeColor.a = 0;	
		}
		else{
			changeColor.a -= 2;
		}
		thisTransform.renderer.material.SetColor("_Color", changeColor);
	}
}
