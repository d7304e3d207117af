/*
 * Three-second countdown popup whose slider drains from 1 to 0, ending the game unless
 * GameManager.bQuitSheepAddPopup is set first.
 */
using UnityEngine;

public class SheepAddBuy : MonoBehaviour {

	
	public UISlider m_sheepAddSlider;
	
	float m_maxTime;
	float m_startTime;
	
	public bool m_isQuit;

	public GameObject m_submitButton;
	
	// Use this for initialization
	void Start () {
		m_maxTime = 3.0f;
		// Real time keeps counting while Time.timeScale is 0, so after 1.5 seconds the slider
		// shows 1 - 1.5 / 3 = 0.5.
		m_startTime = Time.realtimeSinceStartup;

		if (GameManager.moneySystem == (int)MoneySystem.Australility) 
		{
			m_submitButton.transform.FindChild ("Coin Sprite").GetComponent<UISprite> ().spriteName = "diamond";
		}
		else
		{
			m_submitButton.transform.FindChild ("Coin Sprite").GetComponent<UISprite> ().spriteName = "wool1";
		}

	}
	
	// Update is called once per frame
	void Update () {
		
		float elapsed = Time.realtimeSinceStartup - m_startTime;
	
		m_sheepAddSlider.sliderValue = 1.0f - (elapsed / m_maxTime);
		
		if(elapsed >= m_maxTime && !GameManager.Instance.bQuitSheepAddPopup)
		{
			Destroy(this.gameObject);
			GameManager.Instance.GameOver();
		}
	}
}
