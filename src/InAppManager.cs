/*
 * Switches the shop between its slingshot, coin and wool tabs by checking that tab's checkbox and
 * activating its panel.
 */
using UnityEngine;

public class InAppManager : MonoBehaviour {

	public enum EInAppState
	{
		Slinghshot,
		Coin,
		Wool
	}

	public EInAppState m_inAppState;

	public UICheckbox m_buySlingshotTap;
	public UICheckbox m_buyCoinTap;
	public UICheckbox m_buyWoolTap;

	public GameObject m_buySlingshotPanel;
	public GameObject m_buyCoinPanel;
	public GameObject m_buyWoolPanel;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetInAppState (EInAppState state)
	{
		// The wool panel is deactivated on every call before the chosen panel is shown, so
		// choosing Wool hides it and then shows it again.
		NGUITools.SetActive (m_buyWoolPanel, false);
		if (state == EInAppState.Slinghshot) {

			m_buySlingshotTap.isChecked = true;
			NGUITools.SetActive (m_buySlingshotPanel, true);
		} else if (state == EInAppState.Coin) {

			m_buyCoinTap.isChecked = true;
			NGUITools.SetActive(m_buyCoinPanel,true);

		} else if(state == EInAppState.Wool) {

			m_buyWoolTap.isChecked = true;
			NGUITools.SetActive(m_buyWoolPanel,true);
		}
	}
}
