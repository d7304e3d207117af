/*
 * On click, asks UIGameOverController's instance to buy its recommended goods.
 */
using UnityEngine;

public class UIButtonClickBuy : MonoBehaviour {

	void OnClick()
	{
		UIGameOverController.Instance.buyRecommandGoods ();
	}
}
