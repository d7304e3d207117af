/*
 * Handles clicks on the shop slot for the WEIGHT bullet grade. An unlocked slot is equipped at
 * once. A locked one opens a coin unlock popup only when the balance covers the price, and
 * otherwise the lobby's lack-of-money notice appears. Confirming the popup deducts coins, records
 * the unlock, updates the shop and equips the grade. Both paths leave the same state behind.
 */
using UnityEngine;

public class Bullet3CheckboxClick : UICheckbox
{
    private int idx = 2;

    void OnClick()
	{
        SoundManager.Instance.PlayEffectSound(SoundManager.EFFECTLIST.BUTTON, 1f, 1f);

		int price = DataManager.Instance.GetWeaponPrices( idx, 0 );
		int shortfall = price - DataManager.Instance.myMoney.Value;

		// Equipping writes the grade to GameManager.itemSlot1, stores it as an int in prevWeapon,
		// marks this checkbox and refreshes the shop's bullet model, in that order.
		if( 1 == UIShopController.Instance.GetBulletUnLockData( idx ) )
		{
			if (!isChecked) {
				print ("ChooseStone1");
				GameManager.Instance.itemSlot1	= GameManager.bulletGrade.WEIGHT;
				DataManager.Instance.prevWeapon	= (int)GameManager.Instance.itemSlot1;
				isChecked = true;
				UIShopController.Instance.SetBulletModel();
			}
		}
		else if( 0 == UIShopController.Instance.GetBulletUnLockData( idx ) && shortfall <= 0 )
		{
			// The popup prefab is added under the object named "Popup Pos", and its OK or cancel
			// choice comes back through UpgradeClickDelegate.
			GameObject p = NGUITools.AddChild( GameObject.Find("Popup Pos"), Resources.Load("_UI/Prefeb/Panel Popup") as GameObject );

            p.GetComponent<UIPopup>().explanationLabel.text = Localization.instance.Get( "Unlock2" );
            p.GetComponent<UIPopup>().submitLabel.text = Localization.instance.Get( "Unlock" );

			p.GetComponent<UIPopup>().SetClickDelegate( UpgradeClickDelegate );
		}
		else
		{
			// Runs for a shortfall (price 800, coins 600 gives shortfall 200) and for any unlock
			// flag other than 0 or 1.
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
			// Coins are taken before the unlock is recorded, and the weapon state index 2 matches
			// idx.
			DataManager.Instance.myMoney.Value -= DataManager.Instance.GetWeaponPrices( idx, 0 );
			DataManager.Instance.SetUnlockWeaponState( 2 );

			UIShopController.Instance.unlockBullet3();

			print ("ChooseStone1");
			GameManager.Instance.itemSlot1	= GameManager.bulletGrade.WEIGHT;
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
