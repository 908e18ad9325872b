using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// This class will be on the Days and Weeks branch to initially enable the menus when the menu is opened
/// </summary>
public class WeekEnabler : MonoBehaviour
{
	// For setting in the inspector
	[SerializeField] private GameObject[] _weeks;                          // The weeks (groups of five days)
	[SerializeField] private GameObject[] _days;                           // The days that are given rewards
	[SerializeField] private Rewards[] _dailyRewards;                      // The rewards given for each day
	[SerializeField] private int _daysPerWeek = 5;                         // The amount of days before switching weeks
	[SerializeField] private List<string> _powerupRewardIDs;               // The powerup rewards for the 5th day
	// UI to show/hide on certain days and weeks
	[SerializeField] private GameObject _checkMark;                        // Shows up for rewarded days
	[SerializeField] private GameObject _gemBurst;                         // The particle system to burst when receiving a gem reward
	[SerializeField] private GameObject _goatBurst;                        // The particle system to burst when receiving a power up reward
	[SerializeField] private GameObject _rewardText;                       // The text representing reward amount
	[SerializeField] private GameObject _sparkle;                          // The sparkle game object that loops around the current week/day
	[SerializeField] private GameObject _xIcon;                            // The close button that closes the daily reward menu
	[SerializeField] private UISprite _bigReward;                          // To pop up in the middle of the daily reward menu
	[SerializeField] private UISprite _day5Sprite;                         // The 5th day's powerup reward sprite
	[SerializeField] private UIButton _closeCollider;                      // To enable the close button
	[SerializeField] private AudioClip _gemClick;                          // The noise to play when getting a gem reward
	[SerializeField] private AudioClip _goatClick;                         // The noise to play when getting a power up reward
	[SerializeField] private List<UILabel> _dayLabels;                     // For setting the text names of the days
	// Instance variables
	private int _weekNum;                                                  // The number of weeks played
	private Rewards _myRewards;                                            // The reward amount for the day
	private string _rewardSprite;                                          // The big reward sprite for the day
	private AudioClip _currentClick;                                       // The reward noise to play when awarded
	private int _consecutiveDays;                                          // The number of consecutive days played, to determine which reward to give
	private string _currentDay5Reward;                                     // The power up reward item id for the 5th day

	// Sets the localized day labels on load, before the daily reward menu is opened
	private void Awake()
	{
		for(int i = 0; i < _dayLabels.Count; i++)
		{
			_dayLabels[i].text = Language.Get(Enums.TextKeys.DAILY_BONUS_DAY.ToString()) + " " + (i + 1).ToString();
		}
	}

	private void Start()
	{
		// Set the 5th day's reward before the user reaches it
		SetPowerup();

		// Get the consecutive days and adjust it if it needs to be reset back to day 1
		_consecutiveDays = Interface.Instance.ConsecutiveDaysPlayed;
		if(_consecutiveDays > 5)
		{
			_consecutiveDays = 1;
			Interface.Instance.ConsecutiveDaysPlayed = _consecutiveDays;
			Interface.Instance.StartDate = DateTime.Today.DayOfYear;
		}
		// Initialize all the UI
		InitializeReward(DetermineWeek(Interface.Instance.ConsecutiveDaysPlayed), _consecutiveDays - 1);
	}

	private GameObject DetermineWeek(int day)
	{
		return _weeks[0];
	}

	#region Set Powerup Sprites
	// Sets the reward on the 5th day
	private void SetPowerup()
	{
		// If the persistent powerup variable is empty, pick a new rewardId at random, otherwise get the persistent powerup
		if(Interface.Instance.CurrentRewardPowerup == string.Empty)
		{
			_currentDay5Reward = _powerupRewardIDs[UnityEngine.Random.Range(0, _powerupRewardIDs.Count)];
			Interface.Instance.CurrentRewardPowerup = _currentDay5Reward;
		} else
		{
			_currentDay5Reward = Interface.Instance.CurrentRewardPowerup;
		}
	}


	// Sets the Powerup for the next 5th day reward after the reward is rewarded
	private void SetNewPowerup()
	{
		// Remove the current powerup from the pool of options
		_powerupRewardIDs.Remove(_currentDay5Reward);
		// Pick a random one from the pool
		Interface.Instance.CurrentRewardPowerup = _powerupRewardIDs[UnityEngine.Random.Range(0, _powerupRewardIDs.Count)];
		// Replace the swapped out powerup back into the pool
		_powerupRewardIDs.Add(_currentDay5Reward);
		 // Set the current reward to the new powerup
		_currentDay5Reward = Interface.Instance.CurrentRewardPowerup;
	}
	#endregion

	/// <summary>
	/// Initializes the reward UI for the day.
	/// </summary>
	/// <param name="week">The container for the day children.</param>
	/// <param name="day">The index of the day being rewarded</param>
	private void InitializeReward(GameObject week, int day)
	{
		// If the day's container has been set, activate it and all sub-objects
		if(week != null)
		{
			week.SetActive(true);
		} else
		{
			Debug.LogError("Week is null.  Error in DetermineWeek.");
		}
		// Set the 5th day's sprite to the current powerup reward
		_day5Sprite.spriteName = UnlockManager.Instance.GetUnlockable(_currentDay5Reward).SpriteName;
		// Set the UI for the day
		_checkMark = _days[day].transform.GetChild(0).gameObject;
		_myRewards = _dailyRewards[day];
		_rewardSprite = _days[day].transform.GetChild(2).GetComponent<UISprite>().spriteName;
		_currentClick = _dailyRewards[day].Gems > 0 ? _gemClick : _goatClick;
		// Pop up the reward for the day
		StartCoroutine(GetDailyReward());
		// Give the days of the week that have already been played a check mark
		int weekStartDay = _daysPerWeek * _weekNum;
		for(int i = (day - weekStartDay), j = 0; j < i; j++)
		{
			GameObject checkMark = _days[j + weekStartDay].transform.GetChild(0).gameObject;
			checkMark.SetActive(true);
		}
	}

	/* 
	 * Pops up the reward for the day in the middle of the menu, with a central particle system
	 * and plays a reward noise
	 */
	public IEnumerator GetDailyReward()
	{
		yield return null;
		while(ZoomTransitioner.Instance.Zooming)
			yield return null;
		Interface.Instance.CollectedDailyReward = true;

		// Play all of the sounds
		SoundManager.Instance.Play(_currentClick, false);

		// Pop up the  reward
		_bigReward.spriteName = _rewardSprite;

		/* Pop up the reward text */
		_rewardText.GetComponent<UILabel>().text = "x " + (_myRewards.Gems > 0 ? _myRewards.Gems.ToString() : _myRewards.Powerup.ToString());
		_rewardText.SetActive(true);

		/* Pop up the sparkle behind the big reward */
		GameObject sparkleClone = Instantiate(_sparkle) as GameObject;
		sparkleClone.transform.parent = _bigReward.transform;
		sparkleClone.transform.localPosition = new Vector3(0, 1.1f, -0.3f);
		sparkleClone.transform.localScale *= _bigReward.transform.localScale.x;

		// Check off the day
		_checkMark.SetActive(true);

		// Add to the player's attributes
		Interface.Instance.GemScore += _myRewards.Gems;

		// Add to the player's powerup attributes the proper reward
		UnlockManager.Instance.GetUnlockable(_currentDay5Reward).Amount += _myRewards.Powerup;
		UnlockManager.Instance.GetUnlockable(_currentDay5Reward).Save();

		// Sets the new powerup to offer up for day 5
		if(_myRewards.Powerup > 0)
		{
			SetNewPowerup();
		}

		// Instantiate and emit the proper reward burst
		GameObject partClone = Instantiate(_myRewards.Gems > 0 ? _gemBurst : _goatBurst
			, new Vector3(_bigReward.transform.position.x, _bigReward.transform.position.y
			, gameObject.transform.position.z - 1f), Quaternion.identity) as GameObject;
		
		// Emit the particles
		ParticleSystem prt = partClone.GetComponent<ParticleSystem>();
		prt.Emit(_myRewards.Gems > 0 ? _myRewards.Gems : _myRewards.Powerup * 40);
		
		/* Wait until the particle system is done before destroying it */
		float wait = prt.startLifetime;
		yield return new WaitForSeconds(wait);
		Destroy(partClone);
		_closeCollider.enabled = true;
		_xIcon.SetActive(true);
	}
}
