/*
 * What a popup hands to its ClickDelegate. UIPopup raises SUBMIT or CANCEL; the handlers that
 * compare OK, Submit, COMMIT or OkClick mean the same confirm, so those names share SUBMIT's value.
 */
public enum UIPopupState
{
	SUBMIT,
	CANCEL,
	OK = SUBMIT,
	Submit = SUBMIT,
	COMMIT = SUBMIT,
	OkClick = SUBMIT,
}
