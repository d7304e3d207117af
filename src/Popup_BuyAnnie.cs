/*
 * Defines a click callback type that takes a popup state, and a struct that groups one coin
 * offer's UI widgets.
 */
using UnityEngine;

public delegate void ClickDelegate(UIPopupState state);

public struct Coin
{
    public UIEventListener buyButtonListener;
    public UILabel countLabel;
    public UILabel priceLabel;
    public UISprite coinSprite;
}
