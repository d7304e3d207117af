/*
 * The checkbox of a boost choice in the shop (UIShopController.m_ChooseBoosts); two boosts can be
 * chosen at once, which UIShopController keeps track of. It behaves as a plain UICheckbox.
 */
public class UICheckboxTowSelect : UICheckbox
{
}
