/*
 * Shows the three wool packs and starts their store purchases. Start fills each pack's amount and
 * price from DataManager's wool price table. Each buy button opens a confirmation popup bound to
 * its own callback, and that callback starts the matching store product only when the popup is
 * submitted. No index is kept between the click and the callback.
 */
using UnityEngine;

public class InAppWool : MonoBehaviour {

	Wool[] m_wools;
	
	// Use this for initialization
	void Start () {
		
		m_wools = new Wool[3];
		// Children are found by name: Grid holds Wool1 to Wool3, each with Button1 to Button3,
		// Count Label and Price Label.
		Transform wools = transform.FindChild ("Grid");
		for (int i = 0; i < m_wools.Length; i++) {
			Transform eachWool = wools.FindChild("Wool"+(i+1));
			
			m_wools[i].buyButtonListener = eachWool.FindChild("Button"+(i+1)).GetComponent<UIEventListener>();
			m_wools[i].buyButtonListener.onClick=OnBuyButtonClick;
			
			m_wools[i].countLabel = eachWool.FindChild ("Count Label").GetComponent<UILabel>();
			m_wools[i].countLabel.text = "x" + DataManager.Instance.GetWoolPrice (0, i).ToString ();
			
			m_wools[i].priceLabel = eachWool.FindChild ("Price Label").GetComponent<UILabel>();
			// Row 1 is divided by 1000 for display, so a stored 990 shows as "$ 0.99".
			m_wools[i].priceLabel.text = "$ " + (DataManager.Instance.GetWoolPrice (1, i) / 1000f).ToString ();
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnBuyButtonClick(GameObject go)
	{
		// The clicked GameObject's name selects the pack, and a click from any other name opens
		// nothing.
		if (go.name == "Button1") {
			
			print ("WoolBuyButtonClick1");
			// Each click adds a fresh instance of the Resources prefab under Popup Pos, then sets
			// its text, submit label and callback.
			GameObject popupObj = NGUITools.AddChild (GameObject.Find ("Popup Pos"), Resources.Load ("_UI/Prefeb/Panel Popup") as GameObject);
			popupObj.GetComponent<UIPopup> ().explanationLabel.text = Localization.instance.Get ("BuyWool1");
			popupObj.GetComponent<UIPopup> ().submitLabel.text = Localization.instance.Get ("Buy");
			popupObj.GetComponent<UIPopup> ().SetClickDelegate (BuyWool1);
		}else if (go.name == "Button2") {
			
			print ("WoolBuyButtonClick2");
			GameObject popupObj = NGUITools.AddChild (GameObject.Find ("Popup Pos"), Resources.Load ("_UI/Prefeb/Panel Popup") as GameObject);
			popupObj.GetComponent<UIPopup> ().explanationLabel.text = Localization.instance.Get ("BuyWool2");
			popupObj.GetComponent<UIPopup> ().submitLabel.text = Localization.instance.Get ("Buy");
			popupObj.GetComponent<UIPopup> ().SetClickDelegate (BuyWool2);
		}else if (go.name == "Button3") {
			
			print ("WoolBuyButtonClick3");
			GameObject popupObj = NGUITools.AddChild (GameObject.Find ("Popup Pos"), Resources.Load ("_UI/Prefeb/Panel Popup") as GameObject);
			popupObj.GetComponent<UIPopup> ().explanationLabel.text = Localization.instance.Get ("BuyWool3");
			popupObj.GetComponent<UIPopup> ().submitLabel.text = Localization.instance.Get ("Buy");
			popupObj.GetComponent<UIPopup> ().SetClickDelegate (BuyWool3);
		}else if(go.name == "Button4"){
			
			print ("WoolBuyButtonClick4");
			GameObject popupObj = NGUITools.AddChild (GameObject.Find ("Popup Pos"), Resources.Load ("_UI/Prefeb/Panel Popup") as GameObject);
			popupObj.GetComponent<UIPopup> ().explanationLabel.text = Localization.instance.Get ("BuyWool4");
			popupObj.GetComponent<UIPopup> ().submitLabel.text = Localization.instance.Get ("Buy");
			popupObj.GetComponent<UIPopup> ().SetClickDelegate (BuyWool4);
		}
	}
        
	void BuyWool1(UIPopupState state)
    {
        // Any state other than Submit closes without a purchase; these callbacks play no click
        // sound.
        if(state == UIPopupState.Submit)
        {  
        	// Product IDs follow pack order, so the first pack starts InAppPurchase001.
        	NativeExtention.Instance.InAppPurchase(NativeExtention.EInAppPurchseID.InAppPurchase001);	
        }
    }
	void BuyWool2(UIPopupState state)
    {
        if(state == UIPopupState.Submit)
        {  
        	NativeExtention.Instance.InAppPurchase(NativeExtention.EInAppPurchseID.InAppPurchase002);	
        }
    }
	void BuyWool3(UIPopupState state)
    {
        if(state == UIPopupState.Submit)
        {  
        	NativeExtention.Instance.InAppPurchase(NativeExtention.EInAppPurchseID.InAppPurchase003);	
        }
    }
	void BuyWool4(UIPopupState state)
    {
        if(state == UIPopupState.Submit)
        {  
        	NativeExtention.Instance.InAppPurchase(NativeExtention.EInAppPurchseID.InAppPurchase004);	
		}    
	}
}
