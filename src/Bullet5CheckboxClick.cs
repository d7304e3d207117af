/*
 * Handles clicks on the shop slot for the FRUIT bullet grade. An unlocked slot is equipped. A
 * locked slot always opens the unlock popup, with no balance check on click. On OK the payment
 * route depends on GameManager.moneySystem: zero starts a store purchase, and any other value pays
 * with wool at the alternate price when enough wool is held.
 */
using UnityEngine;

public class Bullet5CheckboxClick : UICheckbox
{
    private int idx = 4;

    void OnClick()
	{
        SoundManager.Instance.PlayEffectSound(SoundManager.EFFECTLIST.BUTTON, 1f, 1f);

		int price = DataManager.Instance.GetWeaponPrices( idx, 0 );

		// Unlock flag 1 equips the grade; a flag other than 0 or 1 does nothing at all.
		if( 1 == UIShopController.Instance.GetBulletUnLockData( idx ) )
		{
			if (!isChecked) {
				print ("ChooseStone1");
				GameManager.Instance.itemSlot1	= GameManager.bulletGrade.FRUIT;
				DataManager.Instance.prevWeapon	= (int)GameManager.Instance.itemSlot1;
				isChecked = true;
				UIShopController.Instance.SetBulletModel();
			}
		}
		else if( 0 == UIShopController.Instance.GetBulletUnLockData( idx ) )
		{
			GameObject p = NGUITools.AddChild( GameObject.Find("Popup Pos"), Resources.Load("_UI/Prefeb/Panel Popup") as GameObject );

            p.GetComponent<UIPopup>().explanationLabel.text = Localization.instance.Get( "Unlock4" );
            p.GetComponent<UIPopup>().submitLabel.text = Localization.instance.Get( "Unlock" );

			p.GetComponent<UIPopup>().SetClickDelegate( UpgradeClickDelegate );
		}
	}

    void OkClickDelegate( UIPopupState state )
	{
        SoundManager.Instance.PlayEffectSound(SoundManager.EFFECTLIST.BUTTON, 1f, 1f);
	}

	void UpgradeClickDelegate( UIPopupState state )
	{
        SoundManager.Instance.PlayEffectSound(SoundManager.EFFECTLIST.BUTTON, 1f, 1f);

		if( UIPopupState.OK == state )
		{
			// moneySystem selects between a store purchase and paying with wool.
			if( GameManager.moneySystem == (int)MoneySystem.Australility )
			    NativeExtention.Instance.InAppPurchase(NativeExtention.EInAppPurchseID.InAppBuyWeapon5);
			else
			{
				// The wool price comes from GetWeaponPricesAlter with this slot's index 4.
				int price = DataManager.Instance.GetWeaponPricesAlter( 4, 0 );
				// Here the sign is wool minus price, so zero or more means affordable: 30 wool and
				// a price of 25 gives 5.
				int woolLeft = DataManager.Instance.myWool.Value - price;

                if (woolLeft >= 0)
                {
                    // CompleteInAppPurchase is called with the fixed id string "11" before the
                    // wool is deducted.
                    NativeExtention.Instance.CompleteInAppPurchase("" + 11);
                    DataManager.Instance.myWool.Value -= price;
				}
				else
				{
					// Insufficient wool leaves the balance untouched and shows the lobby's
					// lack-of-wool notice.
					UILobbyController.Instance.lackWool();
				}
			}
        }
	}

	void GetPAClickDelegate( UIPopupState state )
	{
        SoundManager.Instance.PlayEffectSound(SoundManager.EFFECTLIST.BUTTON, 1f, 1f);

		if( UIPopupState.OK == state )
		    UILobbyController.Instance.ShowWoolInAppPanel();
	}
}
