/*
 * Logs a shopping-cart analytics event and activates the assigned store object.
 */
using UnityEngine;

public class OpenStore : UIButtonBase
{
	[SerializeField] private GameObject _store;

	public override void ClickEvent()
	{
		UpsightManager.CustomEvent("Show_ShoppingCart", "Power_Up_Menu", null, null, null, true);
		_store.SetActive(true);
	}
}
