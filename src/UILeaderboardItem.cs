/*
 * One leaderboard row: shows a challenge's owner, score, hours left and level icon, and switches
 * replay playback when its toggle changes.
 */
using System;
using UnityEngine;

public class UILeaderboardItem : MonoBehaviour
{
	private const string CLASSIC_LEVEL_SPRITE = "Level_Classic";
	private const string FROZEN_LEVEL_SPRITE = "Level_Frozen";
	private const string JUNGLE_LEVEL_SPRITE = "Level_Jungle";
	private const string EXPLOSIONBAY_LEVEL_SPRITE = "Level_Paradise";
	private const string CHRISTMAS_LEVEL_SPRITE = "Level_Xmas";
	
	private const int TOGGLE_GROUP_ID = 3;

	[SerializeField] private UILabel _name, _score, _remainingHours;
	[SerializeField] private UISprite _iconSprite;

	private GoatChallenge _challenge;
	private bool _wasToggled;
	
	
	
	public void Initialize (GoatChallenge challenge)
	{
		_challenge = challenge;
		_name.text = challenge.Owner;
		_score.text = challenge.Score.ToString();

		_remainingHours.text = GetHoursRemaining(challenge.CreatedAt) + "H";

		// A level name outside the five cases keeps whatever sprite the prefab already has.
		switch (challenge.Level)
		{
			case "Classic":
				_iconSprite.spriteName = CLASSIC_LEVEL_SPRITE;
				break;
			case "Frozen":
				_iconSprite.spriteName = FROZEN_LEVEL_SPRITE;
				break;
			case "Jungle":
				_iconSprite.spriteName = JUNGLE_LEVEL_SPRITE;
				break;
			case "ExplosionBay":
				_iconSprite.spriteName = EXPLOSIONBAY_LEVEL_SPRITE;
				break;
			case "Christmas":
				_iconSprite.spriteName = CHRISTMAS_LEVEL_SPRITE;
				break;
		}
	}

	public void Clicked ()
	{
		// On selection the mode goes through Record before Play, even when a replay is already
		// playing, and the challenge is then handed to ReplayPlayer.
		if (UIToggle.current.value)
		{
			_wasToggled = true;
			ReplayManager.Instance.Mode = ReplayMode.Record;
			ReplayManager.Instance.Mode = ReplayMode.Play;
			ReplayPlayer.Instance.SetRunData(_challenge);
		}
		else if (_wasToggled)
		{
			_wasToggled = false;
			ReplayManager.Instance.Mode = ReplayMode.Record;
		}
	}

	/// <summary>
	/// A challenge lasts two days from CreatedAt, compared against UtcNow, with hours rounded up.
	/// Example: created 47.2 hours ago leaves 0.8, shown as "1H"; after expiry the value is zero or
	/// negative.
	/// </summary>
	private double GetHoursRemaining(DateTime createdDate)
	{
		DateTime endDate = createdDate.AddDays(2);
		double remaining = Math.Ceiling((endDate - DateTime.UtcNow).TotalHours);

		return remaining;
	}
}
