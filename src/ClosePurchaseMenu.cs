/*
 * Logs two analytics events for hiding the power-up menu, then deactivates the assigned menu
 * object.
 */
using UnityEngine;

public class ClosePurchaseMenu : UIButtonBase
{
	[SerializeField] private GameObject _purchaseMenu;

	public override void ClickEvent()
	{
		FlurryCombo.Instance.LogEvent("PowerUp_Menu_Hide");
		UpsightManager.CustomEvent("Hide", "Power_Up_Menu", null, null, null);
		_purchaseMenu.SetActive(false);
	}
}
