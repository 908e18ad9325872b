/*
 * Leaderboard panel that, for logged-in users, fills an NGUI grid from cached challenges on enable
 * and otherwise shows the login panel. PopulateGrid is a coroutine: it shows a loading overlay and
 * optionally clears old rows, then waits a frame so Destroy has taken effect. It then adds one row
 * per challenge, sorted by descending score.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UILeaderboard : MonoBehaviour
{
	[SerializeField] private GameObject _leaderboardItem, _noResults, _loginGUI, _searchGUI;
	[SerializeField] private UIGrid _grid;
	[SerializeField] private UIScrollView _scrollView;

	private void OnEnable ()
	{
		if (SkyVuParse.UserManager.IsLoggedIn)
		{
			_loginGUI.SetActive(false);
			_searchGUI.SetActive(true);
			StartCoroutine(PopulateGrid(CachedDataManager.Instance.LocalTopLeaderboards, true));
		}
		else
		{
			_loginGUI.SetActive(true);
			_searchGUI.SetActive(false);
			
		}
	}
	
	public IEnumerator PopulateGrid (List<GoatChallenge> list, bool clearExisting = false)
	{
		Interface.Instance.ShowLoadingOverlay();
		if (clearExisting)
		{
			ClearGrid();
			yield return null;
		}
		
		if (list != null && list.Any())
		{
			_noResults.SetActive(false);
			List<GoatChallenge> sortedChallenges = list.OrderByDescending(o => o.Score).ToList();
			foreach (GoatChallenge challenge in sortedChallenges)
			{
				GameObject item = Instantiate(_leaderboardItem);
				item.transform.parent = this.gameObject.transform;
				item.transform.localScale = Vector3.one;
				item.GetComponent<UILeaderboardItem>().Initialize(challenge);
			}
			// Reposition first, then wait a frame before resetting the scroll view so it sees the
			// laid-out rows.
			_grid.Reposition();
			yield return null;
			_scrollView.ResetPosition();
		}
		else
		{
			// A null or empty list shows the no-results panel; the loading overlay is hidden on
			// both paths.
			_noResults.SetActive(true);
		}
		Interface.Instance.HideLoadingOverlay();
	}

	public void ClearGrid ()
	{
		foreach (Transform child in _grid.GetChildList())
		{
			Destroy(child.gameObject);
		}
	}
}
