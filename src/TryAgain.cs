/*
 * Restarts the run from the end screen. It logs analytics, with run time and score bucketed into
 * labelled ranges, disables its collider, zooms in and beeps. It may then wait for an ad to load
 * or fail before reloading the current level. Each DataRangeGrouping pairs value bands with a
 * bucket width per band: RangeName picks the band and RangeXtoY names the bucket.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DataRangeGrouping
{
	public int data;
	public List<int[]> MinMax;
	public List<int> Range;

	public DataRangeGrouping(List<int[]> minMax, List<int> range)
	{
		MinMax = minMax;
		Range = range;
	}
}

public class TryAgain : MonoBehaviour
{
	private float _waitCounter = 0;
	[SerializeField] private float _maxWaitTime = 1f;
	public AudioClip BtnClick;
	/// <summary>
	/// Static, so timeouts accumulate across level reloads for the whole session; after three, the
	/// ad wait is skipped.
	/// </summary>
	private static int _timeOutCounter = 0;
	
	// Data Groupings
	private DataRangeGrouping _timeGrouping;
	private DataRangeGrouping _scoreGrouping;

	public TryAgain()
	{
		// Data Groupings
		List<int[]> minMax = new List<int[]>();
		minMax.Add(new int[]{-1, 20});
		minMax.Add(new int[]{20, 45});
		minMax.Add(new int[]{45, 120});
		minMax.Add(new int[]{120, 300});
		minMax.Add(new int[]{300, int.MaxValue});
		List<int[]> timeMinMax = minMax;

		List<int> range = new List<int>();
		range.Add(2);
		range.Add(5);
		range.Add(15);
		range.Add(30);
		range.Add(int.MaxValue);
		_timeGrouping = new DataRangeGrouping(timeMinMax, range);

		// A new list is required here, because timeMinMax still refers to the first one; adding to
		// it would mix score bands into the time grouping.
		minMax = new List<int[]>();
		minMax.Add(new int[]{-1, 30});
		minMax.Add(new int[]{30, 90});
		minMax.Add(new int[]{90, 150});
		minMax.Add(new int[]{150, 500});
		minMax.Add(new int[]{500, int.MaxValue});
		List<int[]> scoreMinMax = minMax;

		range = new List<int>();
		range.Add(1);
		range.Add(5);
		range.Add(10);
		range.Add(30);
		range.Add(int.MaxValue);
		_scoreGrouping = new DataRangeGrouping(scoreMinMax, range);
	}

	/*
	 * Restart game
	 */
	public void ClickEvent()
	{
		// Clear Achievement Screen
		SocialMediaManager.Instance.LeaderboardLoaded = false;
		
		// Clear Menu
		Interface.Instance.CurrentGameState = Enums.GameState.Hidden;
		
		// Log Restart Event
		FlurryCombo.Instance.LogEvent("try_again");

		UpsightManager.CustomEvent("Try_Again", "End_Of_Run", null, null, null);

		// TIME
		_timeGrouping.data = Mathf.RoundToInt(Interface.Instance.SessionTime);
		// SCORE
		_scoreGrouping.data = Interface.Instance.Score;
		
		FlurryCombo.Instance.LogEvent("run_length" + RangeName(_timeGrouping), false);
		FlurryCombo.Instance.LogEvent("run_score" + RangeName(_scoreGrouping), false);
		FlurryCombo.Instance.LogEvent("death_cause_" + Player.CauseOfDeath, false);
		
		Dictionary<string, string> deathComponent = new Dictionary<string, string>();
		deathComponent.Add("collider", Player.DeathComponent[1]);
		FlurryCombo.Instance.LogEventWithParameters("death_component_" + Player.DeathComponent[0], deathComponent, false);
		
		// Clearing drops the collider entry, so run_info carries only the five keys added below.
		deathComponent.Clear();
		deathComponent.Add("Time_Lasted", _timeGrouping.data.ToString());
		deathComponent.Add("Score", _scoreGrouping.data.ToString());
		deathComponent.Add("Cause_of_Death", Player.CauseOfDeath);
		deathComponent.Add("Level_Component", Player.DeathComponent[0]);
		deathComponent.Add("Component_Collider", Player.DeathComponent[1]);
		TapjoyAdManager.Instance.ShowAfterRunVideo();
		
		FlurryCombo.Instance.LogEventWithParameters("run_info", deathComponent, false);
		// Remove the collider
		gameObject.GetComponent<Collider>().enabled = false;

		// Start wating for beep
		StartCoroutine(WaitForBeep());
	}

	private IEnumerator WaitForBeep()
	{
		// Zoom in since it is the end of the run
		ZoomTransitioner.Instance.ZoomIn();
		
		// Play beep noise
		GetComponent<AudioSource>().Play();
		yield return null;

		// Start wait timer
		_waitCounter = _maxWaitTime;

		// Wait for zoom in to finsih
		while(ZoomTransitioner.Instance.Zooming)
		{
			_waitCounter -= Time.deltaTime;
			yield return null;
		}
		// see if generous users need a pop up
		if(_timeOutCounter < 3 && Interface.Instance.NumOfRuns >= 3 && Interface.Instance.NetworkReachable && !Interface.Instance.CompletedIAP && Interface.Instance.CanShowAds)
		{
			// Wait until an ad is loaded or has failed, or until the wait timer is up
			while(!Interface.Instance.AdLoaded && !Interface.Instance.AdError && _waitCounter > 0)
			{
				_waitCounter -= Time.deltaTime;
				yield return null;
			}
		}
		
		// This is also true when the ad wait was skipped but the zoom outlasted _maxWaitTime.
		if(_waitCounter <= 0)
		{
			_timeOutCounter++;
		}
		// Reload the level
		Application.LoadLevel(Application.loadedLevel);
	}

	private string RangeName(DataRangeGrouping group)
	{
		for(int i = 0; i < group.MinMax.Count; i++)
		{
			// Bands are open below and closed above, and the first match wins. Time 37 falls in
			// (20,45] with width 5, giving run_length_range_35-40. Values at or below -1 match no
			// band.
			if(group.data > group.MinMax[i][0] && group.data <= group.MinMax[i][1])
				return RangeXtoY(group.data, group.Range[i]);
		}
		return "_error_not_classifiable_in_dataRangeGroupings";
	}
	
	private string RangeXtoY(int toCheck, int range)
	{
		if(range > 1)
		{
			// i starts at the distance to the next multiple of range, so the first iteration
			// returns. For 37 with width 5, i starts at 3 and reaches 40, giving _range_35-40; 40
			// starts at 0 and gives the same name.
			for(int i = (range - toCheck % range) % range; i < range; i++)
			{
				int remainder = (toCheck + i) % range;
				
				// A top of 0 is named upward, so 0 with width 2 gives _range_0-2. With width
				// int.MaxValue, 500 reaches int.MaxValue and gives _range_0-2147483647.
				if(remainder == 0)
					return ((toCheck + i > 0) ?						// change logic for negative vs positive ranges
				        "_range_" + (toCheck + i - range).ToString() + "-" + (toCheck + i).ToString() :
				        "_range_" + (toCheck + i).ToString() + "-" + (toCheck + i + range).ToString());
			}
		}
		else
			return "_range_" + toCheck.ToString();
		
		return "_error_not_in_range";
	}
}
