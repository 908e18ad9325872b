using UnityEngine;

public class GemPurchasePowerUp : UIButtonBase
{
	private int _powerUpPrice = 100;

	public override void ClickEvent()
	{
		// Check to see if we can afford it
		if(Interface.Instance.GemScore >= _powerUpPrice)
		{
			FlurryCombo.Instance.LogEvent("Buy_Suit_Gems");
			UpsightManager.CustomEvent("Buy_Suit_Gems", "Power_Up_Menu", null, null, null);
			// Take away the gems
			Interface.Instance.GemScore -= _powerUpPrice;
			// Give the player a suit
			Interface.Instance.PowerSuitCount++;
		}
	}
}
