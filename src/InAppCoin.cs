/*
 * Builds the three coin offers and runs their purchase flow. Start reads each offer's amount and
 * price from DataManager's coin price table and shows them. A buy click records the offer in
 * m_index and opens a confirmation popup. The popup's callback later reads that same m_index, so
 * it either starts a store purchase or trades wool for coins, depending on
 * GameManager.moneySystem.
 */
using UnityEngine;

public class InAppCoin : MonoBehaviour {

	Coin[] m_coins;

	int m_index;

	// Use this for initialization
	void Start () {
		
		m_coins = new Coin[3];
		// Children are found by name: Grid holds Coin1 to Coin3, each with its own Button1 to
		// Button3 plus Count Label, Price Label and Wool Sprite.
		Transform coins = transform.FindChild ("Grid");
		
		for (int i = 0; i < m_coins.Length; i++) {
			Transform eachCoin = coins.FindChild("Coin"+(i+1));

			m_coins[i].buyButtonListener = eachCoin.FindChild("Button"+(i+1)).GetComponent<UIEventListener>();
			m_coins[i].buyButtonListener.onClick=OnBuyButtonClick;

			m_coins[i].countLabel = eachCoin.FindChild ("Count Label").GetComponent<UILabel>();
			// Row 0 of the price table is the coin amount granted. Row 1 is the price shown under
			// Australility, and row 2 is the wool cost used otherwise.
			m_coins [i].countLabel.text = "x" + DataManager.Instance.GetCoinPrice (0, i).ToString ();
			
			m_coins [i].priceLabel = eachCoin.FindChild ("Price Label").GetComponent<UILabel>();


            m_coins[i].coinSprite = eachCoin.FindChild("Wool Sprite").GetComponent<UISprite>();
			if (GameManager.moneySystem == (int)MoneySystem.Australility) {
			
				// The stored price is divided by 10 for display, so a stored 30 shows as "3".
				m_coins [i].priceLabel.text = (DataManager.Instance.GetCoinPrice (1, i) / 10f).ToString ();
			    m_coins[i].coinSprite.spriteName = "diamond";
			} else {
			
				m_coins [i].priceLabel.text = DataManager.Instance.GetCoinPrice (2, i).ToString ();
			    m_coins[i].coinSprite.spriteName = "wool1";
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnBuyButtonClick(GameObject go)
	{
		if (go.name == "Button1") {
			
			print ("CoinBuyButtonClick1");
			m_index=0;
		}else if (go.name == "Button2") {
			
			print ("CoinBuyButtonClick2");
			m_index = 1;
		}else if (go.name == "Button3") {
			
			print ("CoinBuyButtonClick3");
			m_index = 2;
		}else if(go.name == "Button4"){
			
			print ("CoinBuyButtonClick4");
			m_index = 3;
		}
		// Australility always leads to a store purchase. Norland opens a popup only when the wool
		// balance covers the offer's row 2 cost. Every other case, including Norland without
		// enough wool, calls lackWool and opens no popup.
		if (GameManager.moneySystem == (int)MoneySystem.Australility) {
			
			// The popup prefab is loaded from Resources and added as a child of the object named
			// Popup Pos.
			GameObject popupObj = NGUITools.AddChild (GameObject.Find ("Popup Pos"), Resources.Load ("_UI/Prefeb/Panel Popup") as GameObject);
			if (m_index == 0) {
				
				popupObj.GetComponent<UIPopup> ().explanationLabel.text = Localization.instance.Get ("BuyCoin1");
			} else if (m_index == 1) {
				
				popupObj.GetComponent<UIPopup> ().explanationLabel.text = Localization.instance.Get ("BuyCoin2");
			} else {
				
				popupObj.GetComponent<UIPopup> ().explanationLabel.text = Localization.instance.Get ("BuyCoin3");
			}
			popupObj.GetComponent<UIPopup> ().submitLabel.text = Localization.instance.Get ("Buy");
			popupObj.GetComponent<UIPopup> ().SetClickDelegate (BuyClickDelegate);
		} else if (GameManager.moneySystem == (int)MoneySystem.Norland
           && DataManager.Instance.myWool.Value >= DataManager.Instance.GetCoinPrice(2, m_index))
        {
			
			GameObject popupObj = NGUITools.AddChild (GameObject.Find ("Popup Pos"), Resources.Load ("_UI/Prefeb/Panel Popup") as GameObject);
			popupObj.GetComponent<UIPopup> ().explanationLabel.text = Localization.instance.Get ("BuyCoin"+(m_index+1));
			popupObj.GetComponent<UIPopup> ().submitLabel.text = Localization.instance.Get ("Buy");
			popupObj.GetComponent<UIPopup>().SetClickDelegate(buyCoin);
		} else {
			UILobbyController.Instance.lackWool();
		}
	}

	void BuyClickDelegate(UIPopupState state)
    {
		SoundManager.Instance.PlayEffectSound (SoundManager.EFFECTLIST.BUTTON, 1, 1);
        if (state == UIPopupState.Submit)
        {
		
			// Offers 0 and 1 map to their own products; any other index takes the third product
			// and is the only one that also sets purchaseWay.
			if (m_index == 0 ) {
				
				NativeExtention.Instance.InAppPurchase (NativeExtention.EInAppPurchseID.InAppPurchaseC01);	
			} else if (m_index == 1) {
				
				NativeExtention.Instance.InAppPurchase (NativeExtention.EInAppPurchseID.InAppPurchaseC02);	
			} else {
				DataManager.Instance.purchaseWay = (int)PurchaseWay.ByMoney;
				NativeExtention.Instance.InAppPurchase (NativeExtention.EInAppPurchseID.InAppPurchaseC03);	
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

     void buyCoin(UIPopupState state)
    {
		SoundManager.Instance.PlayEffectSound (SoundManager.EFFECTLIST.BUTTON, 1, 1);
        if (state == UIPopupState.Submit)
        {
            // Row 2 is the wool paid and row 0 the coins received; for example, a cost of 50 wool
            // adds 100 coins if row 0 holds 100.
            DataManager.Instance.myWool.Value -= DataManager.Instance.GetCoinPrice(2, m_index);
            DataManager.Instance.myMoney.Value += DataManager.Instance.GetCoinPrice(0, m_index);
        }
    }
}
