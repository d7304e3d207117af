/*
 * The widgets of one slingshot offer in InAppSlingshot, like Coin for InAppCoin.
 */
public struct Slingshot
{
	public UIEventListener buyButtonListener;
	public UILabel countLabel;
	public UILabel priceLabel;
	public UISprite coinSprite;
}
