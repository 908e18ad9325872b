using UnityEngine;
using TapjoyUnity;
using CodeStage.AntiCheat.ObscuredTypes;

public class TapjoyAdManager : MonoBehaviour
{
	// Tapjoy Placement
	private const string _tapJoyAfterRunVideo = "AfterRun";
	private const string _tapJoyInAppStoreVideo = "InAppStore";

	//saved amount of currency before click offerwall,
	//balance - beginBalance = gems adding
	private ObscuredInt _beginBalance;

	//count get balance callback
	private ObscuredInt _getBalanceCallCount;

	//Gems counter per one run
	private ObscuredInt _videoAdReward = 20;

	//Placement for InAppStore
	private TJPlacement AfterRunVideoPlacement;
	private TJPlacement OfferWallVideoPlacement;

	private static int playGameCount;

	public GameObject clickStartCollider;
	public UILabel notifycationUI;

	public int PlayGameCount
	{
		get { return playGameCount; }
		set { playGameCount = value; }
	}

	public static TapjoyAdManager Instance;
	
	//GameObject placeholder to test loading overlay
	public GameObject LoadingOverlay;

	void Start()
	{
		Instance = this;

		//Now video ad show after user click Start 5 times, Instead setting 5 you can change count what you want
		playGameCount++;

		//find gameobject include collider to access gameplay start
		if (clickStartCollider == null)
		{
			clickStartCollider = GameObject.Find("StartCollider");
		}

		//find ui for notifying you can't activate collider while offerwall
		if (notifycationUI == null)
		{
			notifycationUI = GameObject.Find("BottomLabel").GetComponent<UILabel>();
		}
	}

	void OnEnable()
	{
		// Get balance currency event listener
		Tapjoy.OnGetCurrencyBalanceResponse += HandleGetCurrencyBalanceResponse;

		// Connect delegates
		Tapjoy.OnConnectSuccess += HandleConnectSuccess;
		Tapjoy.OnConnectFailure += HandleConnectFailure;
	}

	//When user click app launcher icon again
	//if click on the StartCollider again gameplay will begin (user skip InAppStore)
	void OnApplicationFocus(bool hasFocus)
	{
		Tapjoy.GetCurrencyBalance();

		if (clickStartCollider != null)
		{
			clickStartCollider.GetComponent<BoxCollider>().enabled = true;            
        }
	}

	void OnDisable()
	{
		// Unsubscribe
		Tapjoy.OnGetCurrencyBalanceResponse -= HandleGetCurrencyBalanceResponse;

		// Unsubscribe
		Tapjoy.OnConnectSuccess -= HandleConnectSuccess;
		Tapjoy.OnConnectFailure -= HandleConnectFailure;

		// Unsubscribe placements
		TJPlacement.OnRequestSuccess -= HandleAfterRunPlacementRequestSuccess;
		TJPlacement.OnContentDismiss -= HandleAfterRunContentDismiss;
		TJPlacement.OnContentReady -= HandleAfterRunPlacementContentReady;
		TJPlacement.OnVideoComplete -= HandleAfterRunPlacementVideoComplete;
		TJPlacement.OnVideoError -= HandleAfterRunPlacementVideoError;
		TJPlacement.OnRequestSuccess -= HandleInAppStorePlacementRequestSuccess;
		TJPlacement.OnContentReady -= HandleInAppStorePlacementContentReady;
		TJPlacement.OnVideoComplete -= HandleInAppStorePlacementVideoComplete;
		TJPlacement.OnContentDismiss -= HandleInAppStorePlacementContentDismiss;
	}

	//adds the currency gained since the first balance response to the gem score
	public void HandleGetCurrencyBalanceResponse(string currencyName, int balance)
	{
		_getBalanceCallCount++;

		if (_getBalanceCallCount <= 1)
		{
			_beginBalance = balance;
		}
		else if ((_getBalanceCallCount >= 2) && (balance > _beginBalance))
		{
			Interface.Instance.GemScore += (balance - (int)_beginBalance);
			_beginBalance = balance;
		}
	}

	//HandleConnectFailure
	public void HandleConnectFailure()
	{
		clickStartCollider.GetComponent<BoxCollider>().enabled = true;            
    }

	//HandleConnectSuccess
	public void HandleConnectSuccess()
	{
		Tapjoy.GetCurrencyBalance();

		AfterRunPlacementInit();

		OfferWallPlacementInit();
	}

	//Init and request content for AfterRun placement
	private void AfterRunPlacementInit()
	{
		AfterRunVideoPlacement = TJPlacement.CreatePlacement(_tapJoyAfterRunVideo);

		// Subscribe
		TJPlacement.OnRequestSuccess += HandleAfterRunPlacementRequestSuccess;
		TJPlacement.OnContentDismiss += HandleAfterRunContentDismiss;
		TJPlacement.OnContentReady += HandleAfterRunPlacementContentReady;
		TJPlacement.OnVideoComplete += HandleAfterRunPlacementVideoComplete;
		TJPlacement.OnVideoError += HandleAfterRunPlacementVideoError;

		// Request content for a placement
		AfterRunVideoPlacement.RequestContent();
	}

	//Show AfterRun Video
	public void ShowAfterRunVideo()
	{
		if (!Tapjoy.IsConnected) { return; }            
		if (!AfterRunVideoPlacement.IsContentAvailable()) { return; }

		playGameCount++;

		if ((playGameCount >= 5) && AfterRunVideoPlacement.IsContentReady())
		{
			AfterRunVideoPlacement.ShowContent();
			playGameCount = 0;
		}
	}
	//error request AfterRun Video -> request again
	void HandleAfterRunPlacementVideoError(TJPlacement placement, string errorMessage)
	{
		AfterRunVideoPlacement.RequestContent();
	}

	//HandleAfterRunContentDismiss – after video ad dismissed -> request video ad again
	void HandleAfterRunContentDismiss(TJPlacement placement)
	{
		AfterRunVideoPlacement.RequestContent();
	}

	//OfferWall Placement Init & Request Contents for InAppShopping Button
	private void OfferWallPlacementInit()
	{
		OfferWallVideoPlacement = TJPlacement.CreatePlacement(_tapJoyInAppStoreVideo);

		// Subscribe
		TJPlacement.OnRequestSuccess += HandleInAppStorePlacementRequestSuccess;
		TJPlacement.OnContentReady += HandleInAppStorePlacementContentReady;
		TJPlacement.OnVideoComplete += HandleInAppStorePlacementVideoComplete;
		TJPlacement.OnContentDismiss += HandleInAppStorePlacementContentDismiss;

		// Request content for a placement
		OfferWallVideoPlacement.RequestContent();
	}

	public void HandleInAppStorePlacementContentDismiss(TJPlacement placement)
	{
		Tapjoy.GetCurrencyBalance();
		clickStartCollider.GetComponent<BoxCollider>().enabled = true;            
        OfferWallVideoPlacement.RequestContent();
	}

	public void HandleAfterRunPlacementRequestSuccess(TJPlacement placement)
	{
	}

	public void HandleAfterRunPlacementVideoComplete(TJPlacement placement)
	{
		AfterRunVideoPlacement.RequestContent();
	}

	public void HandleAfterRunPlacementContentReady(TJPlacement placement)
	{
	}

	public void HandleInAppStorePlacementRequestSuccess(TJPlacement placement)
	{
	}

	public void HandleInAppStorePlacementVideoComplete(TJPlacement placement)
	{
	}

	public void HandleInAppStorePlacementContentReady(TJPlacement placement)
	{
	}

	public void InAppStoreShowVideoAd()
	{
		if (!Tapjoy.IsConnected)
		{
			notifycationUI.text = "Please check Internet Connection";
			Tapjoy.Connect();
			return;
		}

		if (OfferWallVideoPlacement == null)
		{
			notifycationUI.text = "Dont have any offer right now, please come back later";            
            OfferWallPlacementInit();
			return;
		}

		if (OfferWallVideoPlacement.IsContentReady())
		{
			OfferWallVideoPlacement.ShowContent();
			notifycationUI.text = string.Empty ;
		}
		else
		{
			notifycationUI.text = "Offer are not ready, please wait 1 minute." ;            
        }
	}
}
