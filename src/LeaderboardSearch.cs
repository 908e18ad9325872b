/*
 * Lets the player search challenges from the leaderboard screen and fills the leaderboard grid
 * with what comes back. Input made only of digits searches by score, and any other input searches
 * by name. Starting a search shows the spinner, spawns a Timer and locks the input box. While
 * Timer.Instance exists, Update shows its countdown in that box and unlocks the box at 0. The
 * fetch answers through PopuplateLeaderboardGrid or SearchFailure, and both hide the spinner.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using LitJson;
using SkyVuParse;
using System.Collections.Generic;

public class LeaderboardSearch : MonoBehaviour
{
    [SerializeField]
    private UIInput _input;
    [SerializeField]
    private UILeaderboard _leaderboard;
    [SerializeField]
    private GameObject _timer;
    [SerializeField]
    private GameObject _disabledSprite;
    [SerializeField]
    private GameObject _spinner;

    public void ClickedSearch()
    {
        // An empty box, or a search still cooling down, refills the grid with the cached local top
        // leaderboards instead.
        if (_input.value != string.Empty && Timer.Instance == null)
        {
            Debug.Log("Searching for: " + _input.value);
            _leaderboard.ClearGrid();
            var regex = new Regex("^[0-9]*$");

            if (regex.IsMatch(_input.value))
            {
                int number = 0;
                // Too many digits for an int, such as 99999999999, fail the parse, so the search
                // uses int.MaxValue.
                if (!int.TryParse(_input.value, out number)) number = int.MaxValue;
                GoatChallengeSearchManager.FetchChallengesByScore(number, PopuplateLeaderboardGrid, SearchFailure);
            }
            else
            {
                GoatChallengeSearchManager.FetchChallengesByName(_input.value, PopuplateLeaderboardGrid, SearchFailure);
            }

            _spinner.SetActive(true);

            if (Timer.Instance == null)
            {
                Instantiate(_timer);
                DisableSearch();
            }
        }
        else
        {
            StartCoroutine(_leaderboard.PopulateGrid(CachedDataManager.Instance.LocalTopLeaderboards, true));
        }

        // Cleared on every path, so the box is empty after a click whether or not a search ran.
        _input.value = null;
    }

    private void OnEnable()
    {
        // A screen enabled again while the Timer still exists keeps the input locked.
        if (Timer.Instance != null)
        {
            DisableSearch();
        }
        else
        {
            EnableSearch();
        }
    }

    private void Update()
    {
        if (Timer.Instance != null)
        {
            // While the timer runs, the input box is its countdown display and is overwritten
            // every frame.
            _input.value = Mathf.RoundToInt(Timer.Instance.Duration).ToString();

            if (_input.value == "0")
            {
                EnableSearch();
            }
        }
    }

    private void DisableSearch()
    {
        _input.GetComponent<Collider>().enabled = false;
        _input.RemoveFocus();
        _disabledSprite.SetActive(true);
    }

    private void EnableSearch()
    {
        _input.value = null;
        _input.GetComponent<Collider>().enabled = true;
        _disabledSprite.SetActive(false);
    }

    private void PopuplateLeaderboardGrid(List<Challenge> results)
    {
        Debug.Log("Search successful with " + results.Count + " results!");
        List<GoatChallenge> goatChallenges = new List<GoatChallenge>();

        foreach (var challenge in results)
        {
            var gc = GoatChallenge.CreateGoatChallengeFromChallenge(challenge);

            // Challenges from another game version are dropped, so the grid can show fewer rows
            // than the count logged above.
            if (gc.Version == BootLoader.VERSION_NUMBER)
                goatChallenges.Add(gc);
        }

        StartCoroutine(_leaderboard.PopulateGrid(goatChallenges, true));
        _spinner.SetActive(false);
    }

    private void SearchFailure(string result)
    {
        Debug.Log("Could not complete search: " + result);
        // The grid was cleared when the search began, so it stays empty on failure.
        _spinner.SetActive(false);
    }
}
