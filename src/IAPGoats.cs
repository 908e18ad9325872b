/*
 * With network, starts a purchase of the first product ID and runs the interface's focus-waiting
 * coroutine; otherwise it spawns the no-connectivity popup.
 */
using UnityEngine;

public class IAPGoats : UIButtonBase
{
	public override void ClickEvent()
	{
		if(Interface.Instance.NetworkReachable)
		{
			FlurryCombo.Instance.LogEvent("Begin_Purchase");
			IAPManager.Instance.PurchaseProduct(IAPManager.ProductIDs[0]);
			UpsightManager.CustomEvent("Begin", "Power_Up_Menu", null, "Purchase", null);
			StartCoroutine(Interface.Instance.WaitForFocus());
		}
		else
		{
			Instantiate(Interface.Instance.PopupNoConnectivity);
		}
	}
}
