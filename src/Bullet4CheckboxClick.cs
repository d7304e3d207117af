/*
 * Handles clicks on the shop slot for the EGG bullet grade. An unlocked slot is simply equipped. A
 * locked slot asks for confirmation only when the player has enough coins. On OK the price is
 * deducted, unlock state 3 is stored, and the shop shows the bullet as unlocked and equipped. The
 * click handler and the popup callback share idx and the DataManager balance.
 */
using UnityEngine;

public class Bullet4CheckboxClick : UICheckbox
{
    private int idx = 3;

    void OnClick()
	{
        SoundManager.Instance.PlayEffectSound(SoundManager.EFFECTLIST.BUTTON, 1f, 1f);

		int price = DataManager.Instance.GetWeaponPrices( idx, 0 );
		// shortfall is price minus coins, so zero or below means affordable: price 1000 with 1000
		// coins gives 0 and opens the popup.
		int shortfall = price - DataManager.Instance.myMoney.Value;

		if( 1 == UIShopController.Instance.GetBulletUnLockData( idx ) )
		{
			// Already unlocked: only equip, and skip everything when this checkbox is already
			// checked.
			if (!isChecked) {
				print ("ChooseStone1");
				GameManager.Instance.itemSlot1	= GameManager.bulletGrade.EGG;
				DataManager.Instance.prevWeapon	= (int)GameManager.Instance.itemSlot1;
				isChecked = true;
				UIShopController.Instance.SetBulletModel();
			}
		}
		else if( 0 == UIShopController.Instance.GetBulletUnLockData( idx ) && shortfall <= 0 )
		{
			// A new popup instance is created on every qualifying click.
			GameObject p = NGUITools.AddChild( GameObject.Find("Popup Pos"), Resources.Load("_UI/Prefeb/Panel Popup") as GameObject );

            p.GetComponent<UIPopup>().explanationLabel.text = Localization.instance.Get( "Unlock3" );
            p.GetComponent<UIPopup>().submitLabel.text = Localization.instance.Get( "Unlock" );

			p.GetComponent<UIPopup>().SetClickDelegate( UpgradeClickDelegate );
		}
		else
		{
			// Shown for any case that is neither unlocked nor affordable-and-locked.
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
			// The deduction uses the price as it stands when OK is pressed.
			DataManager.Instance.myMoney.Value -= DataManager.Instance.GetWeaponPrices( idx, 0 );
			DataManager.Instance.SetUnlockWeaponState( 3 );

			UIShopController.Instance.unlockBullet4();

			print ("ChooseStone1");
			GameManager.Instance.itemSlot1	= GameManager.bulletGrade.EGG;
			DataManager.Instance.prevWeapon	= (int)GameManager.Instance.itemSlot1;
			isChecked = true;
			UIShopController.Instance.SetBulletModel();
        }
	}

	void GetPAClickDelegate( UIPopupState state )
	{
        SoundManager.Instance.PlayEffectSound(SoundManager.EFFECTLIST.BUTTON, 1f, 1f);

		if( UIPopupState.OK == state )
		    UILobbyController.Instance.ShowWoolInAppPanel();
	}
}
