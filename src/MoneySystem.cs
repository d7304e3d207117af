/*
 * Values of GameManager.moneySystem, DataManager.tweekBuyWay and DataManager.purchaseWay.
 */

// Australility pays in diamonds (store, *Price tables); Norland pays in wool (*PriceAlter tables).
public enum MoneySystem
{
	Australility = 0,
	Norland = 1,
}

// How a slingshot offer is paid under Australility: in the store, or with coins.
public enum BuyWay
{
	ByDiamond,
	ByGold,
}

public enum PurchaseWay
{
	ByMoney = 1,
}
