/*
 * Handles clicks on the shop slot for the TOOL bullet grade. Unlocked slots are equipped. Locked
 * slots always bring up the unlock popup. Confirming it either starts a store purchase when
 * GameManager.moneySystem is zero, or, when enough wool is held, spends wool at the alternate
 * price and completes the purchase under a fixed id. Nothing in this class marks the slot unlocked
 * directly.
 */
using UnityEngine;

public class Bullet6CheckboxClick : UICheckbox
{
    private int idx = 5;

    void OnClick()
	{
        SoundManager.Instance.PlayEffectSound(SoundManager.EFFECTLIST.BUTTON, 1f, 1f);

		int price = DataManager.Instance.GetWeaponPrices( idx, 0 );
		int shortfall = price - DataManager.Instance.myWool.Value;

		// Only flag 1 equips; the checked state prevents reapplying the same choice.
		if( 1 == UIShopController.Instance.GetBulletUnLockData( idx ) )
		{
			if (!isChecked) {
				print ("ChooseStone1");
				GameManager.Instance.itemSlot1	= GameManager.bulletGrade.TOOL;
				DataManager.Instance.prevWeapon	= (int)GameManager.Instance.itemSlot1;
				isChecked = true;
				UIShopController.Instance.SetBulletModel();
			}
		}
		else if( 0 == UIShopController.Instance.GetBulletUnLockData( idx ) )
		{
			// The locked branch shows the popup regardless of the wool balance; affordability is
			// tested only after OK.
			GameObject p = NGUITools.AddChild( GameObject.Find("Popup Pos"), Resources.Load("_UI/Prefeb/Panel Popup") as GameObject );

            p.GetComponent<UIPopup>().explanationLabel.text = Localization.instance.Get( "Unlock5" );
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
			if( GameManager.moneySystem == (int)MoneySystem.Australility )
                NativeExtention.Instance.InAppPurchase(NativeExtention.EInAppPurchseID.InAppBuyWeapon6);
			else
			{
				// The alternate price for index 5 is the one checked against wool, not the
				// GetWeaponPrices value read on click.
				int price = DataManager.Instance.GetWeaponPricesAlter( 5, 0 );
				// For example, 40 wool against a price of 50 gives -10, which leads to lackWool.
				int woolLeft = DataManager.Instance.myWool.Value - price;

                if (woolLeft >= 0)
                {
                    // On enough wool, the completion call gets the id string "12" and the wool is
                    // deducted afterwards.
                    NativeExtention.Instance.CompleteInAppPurchase("" + 12);
                    DataManager.Instance.myWool.Value -= price;
				}
				else
				{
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
