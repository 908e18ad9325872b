using UnityEngine;

public class IAPButton : MonoBehaviour
{
	[SerializeField] private string _IAPLabelGOAT;
	[SerializeField] private string _IAPLabelMOO;
	[SerializeField] private UILabel _priceLabel;

	private string _inAppPurchaseLabel;
	private string _currencySymbol;

	private void Awake()
	{
		_inAppPurchaseLabel = _IAPLabelGOAT;
		
		// make sure price labels contains a dictionary element with cost
		if(IAPManager.PriceLabels.ContainsKey(_inAppPurchaseLabel))
		{
			// if we are in japan, the symbol is a yen symbol
			_currencySymbol = (IAPManager.CurrencyCode == "JPY") ? "¥" : "$";
			
			// set the price
			_priceLabel.text = IAPManager.PriceLabels[_inAppPurchaseLabel];
		}
	}

	// When button is clicked, let's purchase the item
	public void ClickEvent()
	{
		Debug.Log("Click event on IAP Button : " + _inAppPurchaseLabel);

		if(Interface.Instance.NetworkReachable)
		{
			IAPManager.Instance.PurchaseProduct(_inAppPurchaseLabel);
		}
		else
		{
			Instantiate(Interface.Instance.PopupNoConnectivity,
			            new Vector3(-50.5f, 3.5f, 0), Quaternion.identity); 
		}
	}
}
