/*
 * Handles clicks on the shop slot for the MACE bullet grade. An unlocked slot is equipped. A
 * locked slot the player can afford opens an unlock popup, and confirming it pays in coins,
 * unlocks and equips the slot. Both the popup and the equip step read and update shared state in
 * DataManager, GameManager and UIShopController.
 */
using UnityEngine;

public class Bullet2CheckboxClick : UICheckbox
{
    /// <summary>
    /// Index used both for the coin price lookup and for the unlock flag read from
    /// UIShopController.
    /// </summary>
    private int idx = 1;
	
    void OnClick()
	{
        SoundManager.Instance.PlayEffectSound(SoundManager.EFFECTLIST.BUTTON, 1f, 1f);

		int price = DataManager.Instance.GetWeaponPrices( idx, 0 );
		// A positive value is the shortfall: price 500 with 300 coins gives 200, which falls
		// through to lackMoney.
		int shortfall = price - DataManager.Instance.myMoney.Value;

		// Flag 1 means unlocked; the isChecked guard makes a second click on the already chosen
		// slot do nothing.
		if( 1 == UIShopController.Instance.GetBulletUnLockData( idx ) )
		{
			if (!isChecked) {
				print ("ChooseStone1");
				GameManager.Instance.itemSlot1	= GameManager.bulletGrade.MACE;
				DataManager.Instance.prevWeapon	= (int)GameManager.Instance.itemSlot1;
				isChecked = true;
				UIShopController.Instance.SetBulletModel();
			}
		}
		else if( 0 == UIShopController.Instance.GetBulletUnLockData( idx ) && shortfall <= 0 )
		{
			GameObject p = NGUITools.AddChild( GameObject.Find("Popup Pos"), Resources.Load("_UI/Prefeb/Panel Popup") as GameObject );

            p.GetComponent<UIPopup>().explanationLabel.text = Localization.instance.Get( "Unlock1" );
            p.GetComponent<UIPopup>().submitLabel.text = Localization.instance.Get( "Unlock" );

			p.GetComponent<UIPopup>().SetClickDelegate( UpgradeClickDelegate );
		}
		else
		{
			// Also reached when the flag is neither 0 nor 1, not only when coins are short.
			UILobbyController.Instance.lackMoney();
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
			// The price is read again at confirmation time and is not rechecked against the
			// balance here.
			DataManager.Instance.myMoney.Value -= DataManager.Instance.GetWeaponPrices( idx, 0 );
			DataManager.Instance.SetUnlockWeaponState( 1 );

	    	UIShopController.Instance.unlockBullet2();

			print ("ChooseStone1");
			GameManager.Instance.itemSlot1	= GameManager.bulletGrade.MACE;
			DataManager.Instance.prevWeapon	= (int)GameManager.Instance.itemSlot1;
			isChecked = true;
			UIShopController.Instance.SetBulletModel();
        }
	}

	void GetPAClickDelegate( UIPopupState state )
	{
        SoundManager.Instance.PlayEffectSound(SoundManager.EFFECTLIST.BUTTON, 1f, 1f);

		if( UIPopupState.OK == state )
		    UILobbyController.Instance.ShowCoinInAppPanel();
	}
}
