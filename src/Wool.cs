/*
 * The widgets of one wool pack in InAppWool, like Coin for InAppCoin.
 */
public struct Wool
{
	public UIEventListener buyButtonListener;
	public UILabel countLabel;
	public UILabel priceLabel;
}
