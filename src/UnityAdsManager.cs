using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAdsManager : MonoBehaviour
{
	[SerializeField]
	private string androidGameId = "YOUR_ANDROID_GAME_ID";
	[SerializeField]
	private string iosGameId = "YOUR_IOS_GAME_ID";

	// test mode - effectively disables analytics
	public bool bTestMode = false;

	//notification label
	public UILabel notifycationUI;

	private int _minVideoAdReward = 5;
	private int _maxVideoAdReward = 12;

	void Start()
	{
		string gameId = null;

#if UNITY_IOS
        gameId = iosGameId;
#elif UNITY_ANDROID
		gameId = androidGameId;
#endif

		// Initiaize unity video ads
		if (Advertisement.isSupported && !Advertisement.isInitialized)
		{
			Advertisement.Initialize(gameId, bTestMode);
		}
	}

	public void ShowUnityAds()
	{
		if (Advertisement.IsReady())
		{
			// Create a new ShowOptions instance, and populate its resultCallback variable with a new function call - in this case the HandleShowResult function.
			ShowOptions options = new ShowOptions();
			options.resultCallback = HandleShowResult;

			Advertisement.Show(string.Empty, options);

			notifycationUI.text = string.Empty ;
		}
		else
		{
			notifycationUI.text = "Dont have any ad right now, please come back later";
		}
	}

	// Implement a function for acting on the video ad's return value:
	private void HandleShowResult(ShowResult result)
	{
		switch (result)
		{
			case ShowResult.Finished:
				int rand = Random.Range(_minVideoAdReward, _maxVideoAdReward);
				Interface.Instance.GemScore += rand;
				notifycationUI.text = string.Empty ;
				break;
			case ShowResult.Skipped:
				notifycationUI.text = "You skipped the Ad. Can not receive Diamonds" ;
				break;
			case ShowResult.Failed:
				notifycationUI.text = "Dont have any ad right now, please come back later";
				break;
		}
	}
}
