// Stand-in for the in-app billing manager (IAPManager). No store answers here: no product has a
// price to show and no purchase goes through. The purchase dialog takes the app's focus and gives
// it back at once, as the store's own screen would.
using System.Collections.Generic;
using UnityEngine;

public class IAPManager
{
	private static IAPManager _instance;

	public static IAPManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new IAPManager();
			}
			return _instance;
		}
	}

	/// The IDs of the products the game sells, as the game sets them up.
	public static List<string> ProductIDs = new List<string>();

	/// Price text by product ID, filled from the store's answer; the store never answers here.
	public static Dictionary<string, string> PriceLabels = new Dictionary<string, string>();

	/// The store's currency for the prices; empty while the store has not answered.
	public static string CurrencyCode = string.Empty;

	/// The purchase is not paid for, so it fails and nothing is granted.
	public void PurchaseProduct(string productID)
	{
		Engine.Leave();
		Debug.Log("Purchase of " + productID + " failed: payment is not available");
	}
}
