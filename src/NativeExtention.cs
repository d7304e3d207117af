/*
 * The game's bridge to the platform. InAppPurchase asks the platform store to sell a product; a
 * paid answer completes it through CompleteInAppPurchase, an unpaid one grants nothing and tells
 * the player. CompleteInAppPurchase grants what a product holds and is also what the wool payments
 * call directly, with the product's number as a string. Scores go to the leaderboards; Game
 * Center, more games and rating open the platform's pages.
 */
using UnityEngine;

public class NativeExtention : MonoBehaviour
{
	// The store products in NativeAction's order from LoasdStore on, so (int)id is the product's
	// NativeAction value minus 1: the number string that callers pass to CompleteInAppPurchase.
	public enum EInAppPurchseID
	{
		LoasdStore,

		//wool packs
		InAppPurchase001,
		InAppPurchase002,
		InAppPurchase003,
		InAppPurchase004,

		//coin packs
		InAppPurchaseC01,
		InAppPurchaseC02,
		InAppPurchaseC03,

		//weapons
		InAppBuyWeapon2,
		InAppBuyWeapon3,
		InAppBuyWeapon4,
		InAppBuyWeapon5,
		InAppBuyWeapon6,

		//skill ammo packs
		InAppBuyInGameBullet1,
		InAppBuyInGameBullet2,
		InAppBuyInGameBullet3,
		InAppBuyInGameBullet4,

		InAppWakePetInGame,
		InAppCallFoxInGame,

		InAppRebirth,
		InAppBySlingshot5,
		InAppBySlingshot30,
		InAppBySlingshotMax,

		InAppBuyGift,
		InAppBuyTool,

		InAppBuyGift2,
		InAppBuyGift3,

		//skill upgrades
		InAppUpgradeSkill1,
		InAppUpgradeSkill2,
		InAppUpgradeSkill3,
		InAppUpgradeSkill4,

		InAppBuyAnnie,
		InAppBuyAuto
	}

	// The ids of the four leaderboards.
	public class LeaderboardPlugin
	{
		public string bestScore = "best_score";
		public string highestCombo = "highest_combo";
		public string highestKilledWolf = "highest_killed_wolf";
		public string highestSavedSheep = "highest_saved_sheep";
	}

	public LeaderboardPlugin _plugin = new LeaderboardPlugin();

	private static NativeExtention m_nativeExtention;
	public static NativeExtention Instance
	{
		get
		{
			if (m_nativeExtention == null)
			{
				m_nativeExtention = FindObjectOfType(typeof(NativeExtention)) as NativeExtention;
				if (m_nativeExtention == null)
				{
					m_nativeExtention = new GameObject("Native Extention").AddComponent<NativeExtention>();
				}
			}
			return m_nativeExtention;
		}
	}

	public void InAppPurchase(EInAppPurchseID id)
	{
		Debug.Log("InAppPurchase " + id);
		if (Store.Buy(id.ToString()))
		{
			CompleteInAppPurchase(((int)id).ToString());
		}
		else
		{
			UIController.Instance.CreateMessagePopup("PurchaseFailed");
		}
	}

	public void CompleteInAppPurchase(string productIndex)
	{
		Debug.Log("CompleteInAppPurchase " + productIndex);
		int index;
		if (!int.TryParse(productIndex, out index))
		{
			return;
		}

		EInAppPurchseID id = (EInAppPurchseID)index;
		switch (id)
		{
		case EInAppPurchseID.InAppPurchase001:
		case EInAppPurchseID.InAppPurchase002:
		case EInAppPurchseID.InAppPurchase003:
		case EInAppPurchseID.InAppPurchase004:
			DataManager.Instance.myWool.Value += DataManager.Instance.GetWoolPrice(0, index - (int)EInAppPurchseID.InAppPurchase001);
			break;

		case EInAppPurchseID.InAppPurchaseC01:
		case EInAppPurchseID.InAppPurchaseC02:
		case EInAppPurchseID.InAppPurchaseC03:
			DataManager.Instance.myMoney.Value += DataManager.Instance.GetCoinPrice(0, index - (int)EInAppPurchseID.InAppPurchaseC01);
			break;

		case EInAppPurchseID.InAppBuyWeapon2:
		case EInAppPurchseID.InAppBuyWeapon3:
		case EInAppPurchseID.InAppBuyWeapon4:
		case EInAppPurchseID.InAppBuyWeapon5:
		case EInAppPurchseID.InAppBuyWeapon6:
			unlockWeapon(index - (int)EInAppPurchseID.InAppBuyWeapon2 + 1);
			break;

		case EInAppPurchseID.InAppBuyInGameBullet1:
		case EInAppPurchseID.InAppBuyInGameBullet2:
		case EInAppPurchseID.InAppBuyInGameBullet3:
		case EInAppPurchseID.InAppBuyInGameBullet4:
			addSkillBullets(index - (int)EInAppPurchseID.InAppBuyInGameBullet1);
			break;

		case EInAppPurchseID.InAppCallFoxInGame:
			GameManager.Instance.callFox();
			break;

		case EInAppPurchseID.InAppRebirth:
			GameManager.Instance.continueGame();
			break;

		case EInAppPurchseID.InAppBySlingshot5:
		case EInAppPurchseID.InAppBySlingshot30:
		case EInAppPurchseID.InAppBySlingshotMax:
			// 9999 or more slingshots is unlimited.
			DataManager.Instance.m_numSlingshot.Value += DataManager.Instance.GetTweakerPrice(0, index - (int)EInAppPurchseID.InAppBySlingshot5);
			break;

		case EInAppPurchseID.InAppBuyGift:
			DataManager.Instance.hasGotGift1 = true;
			break;

		case EInAppPurchseID.InAppBuyGift2:
			DataManager.Instance.hasGotGift2 = true;
			break;

		case EInAppPurchseID.InAppBuyGift3:
			DataManager.Instance.hasGotGift3 = true;
			break;

		case EInAppPurchseID.InAppUpgradeSkill1:
		case EInAppPurchseID.InAppUpgradeSkill2:
		case EInAppPurchseID.InAppUpgradeSkill3:
		case EInAppPurchseID.InAppUpgradeSkill4:
			int skill = index - (int)EInAppPurchseID.InAppUpgradeSkill1;
			int level = DataManager.Instance.GetUnlockSkills(skill);
			if (level < 5)
			{
				DataManager.Instance.SetUnlockSkills(skill, level + 1);
			}
			break;

		case EInAppPurchseID.InAppBuyAnnie:
			UIShopController shop = FindObjectOfType(typeof(UIShopController)) as UIShopController;
			if (shop != null)
			{
				shop.buyAnnieDone();
			}
			else
			{
				DataManager.Instance.m_isAnnieGained.Value = 1;
			}
			break;

		default:
			// Nothing in the game says what these hold (LoasdStore, wake pet, tool, auto): the
			// purchase is only recorded, by the log above.
			break;
		}
	}

	// Weapon 1..5 (MACE..TOOL) owned, and unlocked and equipped in the shop when it is open.
	private void unlockWeapon(int weapon)
	{
		DataManager.Instance.SetUnlockWeaponState(weapon);

		UIShopController shop = FindObjectOfType(typeof(UIShopController)) as UIShopController;
		if (shop == null)
		{
			// The shop marks it unlocked from the saved state once it is shown again.
			return;
		}
		if (weapon == 1)
		{
			shop.unlockBullet2();
		}
		else if (weapon == 2)
		{
			shop.unlockBullet3();
		}
		else if (weapon == 3)
		{
			shop.unlockBullet4();
		}
		else if (weapon == 4)
		{
			shop.unlockBullet5();
		}
		else
		{
			shop.unlockBullet6();
		}
	}

	// One pack of skill ammo (skill 0..3 = shot, pierce, dog, bomb): the count UIGameController
	// shows, added to the ammo in play and to the saved ammo.
	private void addSkillBullets(int skill)
	{
		int count = DataManager.Instance.GetBulletBaseCounts(skill) * 10;
		int option = skill + 1;

		if (GameManager.Instance.bulletCounts != null)
		{
			GameManager.Instance.bulletCounts[option] += count;
		}
		DataManager.Instance.setBulletCounts(skill, DataManager.Instance.GetBulletCounts(skill) + count);
	}

	public void ReportScore(string leaderboardId, int score)
	{
		GameCenter.ReportScore(leaderboardId, score);
	}

	public void MoreGame()
	{
		GameCenter.OpenMoreGames();
	}

	public void ShowGameCenter()
	{
		GameCenter.ShowLeaderboards();
	}

	public void Rating()
	{
		GameCenter.OpenRatingPage();
	}
}
