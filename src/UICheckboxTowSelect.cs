/*
 * The checkbox of a boost choice in the shop (UIShopController.m_ChooseBoosts). At most two boosts
 * are chosen at once: a click checks an unchecked box only while fewer than two are checked, and
 * UIShopController.mChooseCheckCount counts the clicks that check and uncheck. Setting isChecked
 * from code (ChooseSlot gives a boost back and counts it down itself) does not count.
 */
public class UICheckboxTowSelect : UICheckbox
{
	void OnClick()
	{
		if (isChecked) {
			isChecked = false;
			UIShopController.mChooseCheckCount--;
		} else if (UIShopController.mChooseCheckCount < 2) {
			isChecked = true;
			UIShopController.mChooseCheckCount++;
		}
	}
}
