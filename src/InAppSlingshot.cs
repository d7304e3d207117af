/*
 * Builds the three slingshot offers and runs their purchase flow. Start shows each offer's count
 * and price from DataManager's tweaker price table. A buy click records the offer in m_index and
 * opens a confirmation popup. The callback reads that m_index to charge coins, start a store
 * purchase or trade wool, following GameManager.moneySystem and the offer's entry in tweekBuyWay.
 * A slingshot count of 9999 or more blocks any further buying.
 */
using UnityEngine;

public class InAppSlingshot : MonoBehaviour {
	
	Slingshot[] m_slingshots;
	
	int m_index;
	
	// Use this for initialization
	void Start () {
		
		m_slingshots = new Slingshot[3];
		// Children are found by name: Grid holds Slingshot1 to Slingshot3, each with Button1 to
		// Button3, Count Label, Coin Sprite and Price Label.
		Transform slingshots = transform.FindChild ("Grid");
		for (int i = 0; i < m_slingshots.Length; i++) {
			Transform eachSlingshot = slingshots.FindChild("Slingshot"+(i+1));
			
			m_slingshots[i].buyButtonListener = eachSlingshot.FindChild("Button"+(i+1)).GetComponent<UIEventListener>();
			m_slingshots[i].buyButtonListener.onClick=OnBuyButtonClick;
			
			m_slingshots[i].countLabel = eachSlingshot.FindChild ("Count Label").GetComponent<UILabel>();
            m_slingshots[i].coinSprite = eachSlingshot.FindChild("Coin Sprite").GetComponent<UISprite>();
			int count = DataManager.Instance.GetTweakerPrice(0,i);
			// A count of 9999 in the price table is shown as fixed text instead of an "x" count.
			if(count!=9999)
            {

			    m_slingshots[i].countLabel.text = "x"+DataManager.Instance.GetTweakerPrice (0, i).ToString ();
            }else
            {
				
			    m_slingshots[i].countLabel.text = "无限";
            }
			m_slingshots[i].priceLabel = eachSlingshot.FindChild ("Price Label").GetComponent<UILabel>();
			if (GameManager.moneySystem == (int)MoneySystem.Australility) {
				
				// Both buy ways show the same row 1 price divided by 10, for example 45 as "4.5";
				// only the sprite distinguishes a coin price from a diamond price.
				if(DataManager.Instance.tweekBuyWay[i]==(int)BuyWay.ByGold)
                {

				    m_slingshots[i].priceLabel.text = (DataManager.Instance.GetTweakerPrice (1, i)/10f).ToString ();
				    m_slingshots[i].coinSprite.spriteName = "coin1";
                }else //by diamond
                {

				    m_slingshots[i].priceLabel.text = (DataManager.Instance.GetTweakerPrice(1, i) / 10f).ToString();
				    m_slingshots[i].coinSprite.spriteName = "diamond";
                }
			} else {
				
				m_slingshots[i].priceLabel.text = DataManager.Instance.GetTweakerPrice (2, i).ToString ();
				m_slingshots[i].coinSprite.spriteName = "wool1";
			}

		}
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnBuyButtonClick(GameObject go)
	{
		if (go.name == "Button1") {
			
			print ("SlingshotBuyButtonClick1");
			m_index=0;
		}else if (go.name == "Button2") {
			
			print ("SlingshotBuyButtonClick2");
			m_index=1;
		}else if (go.name == "Button3") {
			
			print ("SlingshotBuyButtonClick3");
			m_index=2;
		}else if(go.name == "Button4"){
			
			print ("SlingshotBuyButtonClick4");
			m_index=3;
		}

        // This check runs before the money system is looked at. At 9999 or more, every offer only
        // shows the nobuy notice, whose callback does nothing beyond the click sound.
        if (DataManager.Instance.m_numSlingshot.Value >= 9999)
        {
            GameObject popupObjTemp = NGUITools.AddChild(GameObject.Find("Popup Pos"), Resources.Load("_UI/Prefeb/Panel Popup") as GameObject);
            popupObjTemp.GetComponent<UIPopup>().explanationLabel.text = Localization.instance.Get("nobuy");
            popupObjTemp.GetComponent<UIPopup>().submitLabel.text = Localization.instance.Get("Ok");
            popupObjTemp.GetComponent<UIPopup>().SetClickDelegate(reminderClickDelegate);
            }
        else if (GameManager.moneySystem == (int)MoneySystem.Australility) {
			
			GameObject popupObj = NGUITools.AddChild (GameObject.Find ("Popup Pos"), Resources.Load ("_UI/Prefeb/Panel Popup") as GameObject);
			if (m_index == 0) {
				
				popupObj.GetComponent<UIPopup> ().explanationLabel.text = Localization.instance.Get ("BuySlingshot1");
			} else if (m_index == 1) {
				
				popupObj.GetComponent<UIPopup> ().explanationLabel.text = Localization.instance.Get ("BuySlingshot2");
			} else {
				
				popupObj.GetComponent<UIPopup> ().explanationLabel.text = Localization.instance.Get ("BuySlingshot3");
			}
			popupObj.GetComponent<UIPopup> ().submitLabel.text = Localization.instance.Get ("Buy");
			popupObj.GetComponent<UIPopup> ().SetClickDelegate (BuyClickDelegate);
		} 
		else if (GameManager.moneySystem == (int)MoneySystem.Norland && DataManager.Instance.myWool.Value >= DataManager.Instance.GetTweakerPrice (2, m_index))
        {
			
			GameObject popupObj = NGUITools.AddChild (GameObject.Find ("Popup Pos"), Resources.Load ("_UI/Prefeb/Panel Popup") as GameObject);
			popupObj.GetComponent<UIPopup> ().explanationLabel.text = Localization.instance.Get ("BuySlingshot" + (m_index + 1));
			popupObj.GetComponent<UIPopup> ().submitLabel.text = Localization.instance.Get ("Buy");
			popupObj.GetComponent<UIPopup>().SetClickDelegate(buySlingshot);
		} else {
			UILobbyController.Instance.lackWool();
		}
	}

        void reminderClickDelegate(UIPopupState state)
        {
		    SoundManager.Instance.PlayEffectSound (SoundManager.EFFECTLIST.BUTTON, 1, 1);
            if (state == UIPopupState.Submit)
            {

            }
         }

	void BuyClickDelegate(UIPopupState state)
    {
		SoundManager.Instance.PlayEffectSound (SoundManager.EFFECTLIST.BUTTON, 1, 1);
        if (state == UIPopupState.Submit)
        {
            // Offers whose buy way is ByGold are paid from in-game coins; all other offers go to
            // the store.
            if (DataManager.Instance.tweekBuyWay[m_index] == (int)BuyWay.ByGold)
            {
                // The row 1 price is integer-divided by 10 before the comparison. A price of 45
                // costs 4 coins, and a balance of exactly 4 is enough because moneyLeft may be 0.
                int moneyLeft = DataManager.Instance.myMoney.Value - DataManager.Instance.GetTweakerPrice(1, m_index) / 10;
                if (moneyLeft >= 0)
                {
                    // Offer 0 grants row 0 of entry 0, and every other offer grants row 0 of entry
                    // 1.
                    if (m_index == 0)
                    {
                        DataManager.Instance.m_numSlingshot.Value += DataManager.Instance.GetTweakerPrice(0, 0);
                    }
                    else
                    {
                        DataManager.Instance.m_numSlingshot.Value += DataManager.Instance.GetTweakerPrice(0, 1);
                    }

                    // The slingshots are added before the coins are taken, and both steps use the
                    // same divided price that was checked above.
                    DataManager.Instance.myMoney.Value -= DataManager.Instance.GetTweakerPrice(1, m_index) / 10;
                }
                else
                {
                    UILobbyController.Instance.lackMoney();
                }
            }
            else
            {
                // Offers 0 and 1 map to their own products, and any other index maps to the third.
                if(m_index == 0)
                {
                    NativeExtention.Instance.InAppPurchase(NativeExtention.EInAppPurchseID.InAppBySlingshot5);
                }
                else if (m_index == 1)
                {
                    NativeExtention.Instance.InAppPurchase(NativeExtention.EInAppPurchseID.InAppBySlingshot30);
                }
                else
                {
                    NativeExtention.Instance.InAppPurchase(NativeExtention.EInAppPurchseID.InAppBySlingshotMax);
                }
            }
        }
    }

    void GetClickDelegate(UIPopupState state)
    {
		SoundManager.Instance.PlayEffectSound (SoundManager.EFFECTLIST.BUTTON, 1, 1);
        if (state == UIPopupState.Submit)
        {
            UILobbyController.Instance.ShowWoolInAppPanel();
        }
    }

     void buySlingshot(UIPopupState state)
    {
		SoundManager.Instance.PlayEffectSound (SoundManager.EFFECTLIST.BUTTON, 1, 1);
        if (state == UIPopupState.Submit)
        {
            // Wool pays row 2 and the count grows by row 0 of the same offer; for example, 200
            // wool buys 30 slingshots when those are the table values.
            DataManager.Instance.myWool.Value -= DataManager.Instance.GetTweakerPrice(2, m_index);
            DataManager.Instance.m_numSlingshot.Value += DataManager.Instance.GetTweakerPrice(0, m_index);
        }
    }
}
