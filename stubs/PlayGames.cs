// Stand-in for the Google Play Game Services plugin (PlayGameServices, GPGManager and their data
// types). authenticate signs the local player in; the scores submitted to each leaderboard (one
// best a player) and the unlocked or incremented achievements are kept in a file in the data folder,
// and score loads are answered from them, best first. Every call answers through the GPGManager
// events on the next frame, as the plugin's messages from the service do. The achievements and
// leaderboard screens offer a SignOut button and a Close button (PlayGamesScreen).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

public enum GPGLeaderboardTimeScope
{
	Today = 1,
	Week = 2,
	AllTime = 3
}

public class GPGScore
{
	public string leaderboardId;
	public string playerId;
	public string displayName;
	public long rank;
	public long value;
	public long writeTimestamp;

	public override string ToString()
	{
		return string.Format("GPGScore {0}: #{1} {2} ({3}) {4}", leaderboardId, rank, displayName, playerId, value);
	}
}

public class GPGAchievementMetadata
{
	public string achievementId;
	public int completedSteps;
	public bool isUnlocked;

	public override string ToString()
	{
		return string.Format("GPGAchievementMetadata {0}: steps {1}, unlocked {2}", achievementId, completedSteps, isUnlocked);
	}
}

public static class GPGManager
{
	public static event Action<string> authenticationSucceededEvent;
	public static event Action<string> authenticationFailedEvent;
	public static event Action userSignedOutEvent;
	public static event Action licenseCheckFailedEvent;
	public static event Action<string> profileImageLoadedAtPathEvent;
	public static event Action<string> finishedSharingEvent;
	public static event Action<string, string> unlockAchievementFailedEvent;
	public static event Action<string, bool> unlockAchievementSucceededEvent;
	public static event Action<string, string> incrementAchievementFailedEvent;
	public static event Action<string, bool> incrementAchievementSucceededEvent;
	public static event Action<string, string> revealAchievementFailedEvent;
	public static event Action<string> revealAchievementSucceededEvent;
	public static event Action<string, string> submitScoreFailedEvent;
	public static event Action<string, Dictionary<string, object>> submitScoreSucceededEvent;
	public static event Action<string, string> loadScoresFailedEvent;
	public static event Action<List<GPGScore>> loadScoresSucceededEvent;

	internal static void AuthenticationSucceeded(string playerId)
	{
		if (authenticationSucceededEvent != null) authenticationSucceededEvent(playerId);
	}

	internal static void UserSignedOut()
	{
		if (userSignedOutEvent != null) userSignedOutEvent();
	}

	internal static void UnlockAchievementFailed(string id, string error)
	{
		if (unlockAchievementFailedEvent != null) unlockAchievementFailedEvent(id, error);
	}

	internal static void UnlockAchievementSucceeded(string id, bool newlyUnlocked)
	{
		if (unlockAchievementSucceededEvent != null) unlockAchievementSucceededEvent(id, newlyUnlocked);
	}

	internal static void IncrementAchievementFailed(string id, string error)
	{
		if (incrementAchievementFailedEvent != null) incrementAchievementFailedEvent(id, error);
	}

	internal static void IncrementAchievementSucceeded(string id, bool newlyUnlocked)
	{
		if (incrementAchievementSucceededEvent != null) incrementAchievementSucceededEvent(id, newlyUnlocked);
	}

	internal static void SubmitScoreFailed(string leaderboardId, string error)
	{
		if (submitScoreFailedEvent != null) submitScoreFailedEvent(leaderboardId, error);
	}

	internal static void SubmitScoreSucceeded(string leaderboardId, Dictionary<string, object> report)
	{
		if (submitScoreSucceededEvent != null) submitScoreSucceededEvent(leaderboardId, report);
	}

	internal static void LoadScoresFailed(string leaderboardId, string error)
	{
		if (loadScoresFailedEvent != null) loadScoresFailedEvent(leaderboardId, error);
	}

	internal static void LoadScoresSucceeded(List<GPGScore> scores)
	{
		if (loadScoresSucceededEvent != null) loadScoresSucceededEvent(scores);
	}
}

public static class PlayGameServices
{
	private const string PLAYER_ID = "local-player";
	private const string NOT_SIGNED_IN = "The player is not signed in.";
	private const string FILE_NAME = "playgames.json";

	/// One player's best on a leaderboard.
	internal class ScoreRecord
	{
		public string PlayerId { get; set; }
		public string DisplayName { get; set; }
		public long Value { get; set; }
		public long WriteTimestamp { get; set; }
	}

	internal class AchievementRecord
	{
		public int CompletedSteps { get; set; }
		public bool IsUnlocked { get; set; }
	}

	/// What the service holds for one data folder.
	internal class Store
	{
		public Dictionary<string, List<ScoreRecord>> Scores { get; set; } = new Dictionary<string, List<ScoreRecord>>();
		public Dictionary<string, AchievementRecord> Achievements { get; set; } = new Dictionary<string, AchievementRecord>();
	}

	private static Store _store;
	private static string _storePath;
	private static bool _signedIn;

	private static Store Current
	{
		get
		{
			string path = Path.Combine(Application.persistentDataPath, FILE_NAME);
			if (_store == null || _storePath != path)
			{
				_store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) : null;
				if (_store == null) _store = new Store();
				if (_store.Scores == null) _store.Scores = new Dictionary<string, List<ScoreRecord>>();
				if (_store.Achievements == null) _store.Achievements = new Dictionary<string, AchievementRecord>();
				_storePath = path;
			}
			return _store;
		}
	}

	private static void Save()
	{
		File.WriteAllText(_storePath, JsonSerializer.Serialize(_store, new JsonSerializerOptions { WriteIndented = true }));
	}

	public static bool isSignedIn()
	{
		return _signedIn;
	}

	/// The sign-in is answered on the next frame; the player is signed in from then.
	public static void authenticate()
	{
		GPGMessages.Send(() =>
		{
			_signedIn = true;
			GPGManager.AuthenticationSucceeded(PLAYER_ID);
		});
	}

	/// Signs the player out, as the player does from the service's own screens.
	public static void signOut()
	{
		GPGMessages.Send(() =>
		{
			_signedIn = false;
			GPGManager.UserSignedOut();
		});
	}

	/// Keeps the better of the player's stored and submitted score.
	public static void submitScore(string leaderboardId, long score)
	{
		if (!isSignedIn())
		{
			GPGMessages.Send(() => GPGManager.SubmitScoreFailed(leaderboardId, NOT_SIGNED_IN));
			return;
		}
		List<ScoreRecord> scores;
		if (!Current.Scores.TryGetValue(leaderboardId, out scores))
		{
			scores = new List<ScoreRecord>();
			Current.Scores[leaderboardId] = scores;
		}
		ScoreRecord best = scores.FirstOrDefault(s => s.PlayerId == PLAYER_ID);
		bool newBest = best == null || score > best.Value;
		if (newBest)
		{
			scores.Remove(best);
			scores.Add(new ScoreRecord { PlayerId = PLAYER_ID, DisplayName = FacebookCombo.UserName, Value = score, WriteTimestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() });
			Save();
		}
		Dictionary<string, object> report = new Dictionary<string, object>();
		report["leaderboardId"] = leaderboardId;
		report["playerId"] = PLAYER_ID;
		report["score"] = score;
		report["newBest"] = newBest;
		GPGMessages.Send(() => GPGManager.SubmitScoreSucceeded(leaderboardId, report));
	}

	/// Answers with the bests kept for the leaderboard that were written within the time scope,
	/// highest first and ranked from 1. Every player kept counts as a friend.
	public static void loadScoresForLeaderboard(string leaderboardId, GPGLeaderboardTimeScope timeScope, bool isSocial, bool personalWindow)
	{
		if (!isSignedIn())
		{
			GPGMessages.Send(() => GPGManager.LoadScoresFailed(leaderboardId, NOT_SIGNED_IN));
			return;
		}
		List<ScoreRecord> kept;
		if (!Current.Scores.TryGetValue(leaderboardId, out kept))
			kept = new List<ScoreRecord>();
		DateTime now = DateTime.UtcNow;
		List<GPGScore> scores = kept.Where(s =>
			{
				DateTime written = DateTimeOffset.FromUnixTimeMilliseconds(s.WriteTimestamp).UtcDateTime;
				return timeScope == GPGLeaderboardTimeScope.AllTime
					|| (timeScope == GPGLeaderboardTimeScope.Week && now - written <= TimeSpan.FromDays(7))
					|| (timeScope == GPGLeaderboardTimeScope.Today && written.Date == now.Date);
			})
			.OrderByDescending(s => s.Value)
			.Select((s, i) => new GPGScore { leaderboardId = leaderboardId, playerId = s.PlayerId, displayName = s.DisplayName, rank = i + 1, value = s.Value, writeTimestamp = s.WriteTimestamp })
			.ToList();
		GPGMessages.Send(() => GPGManager.LoadScoresSucceeded(scores));
	}

	public static void showLeaderboard(string leaderboardId, GPGLeaderboardTimeScope timeScope)
	{
		List<ScoreRecord> kept;
		int count = Current.Scores.TryGetValue(leaderboardId, out kept) ? kept.Count : 0;
		Debug.Log("Play Games: leaderboard " + leaderboardId + " (" + timeScope + "), " + count + " scores");
		PlayGamesScreen.Show();
	}

	public static void showAchievements()
	{
		Debug.Log("Play Games: " + Current.Achievements.Values.Count(a => a.IsUnlocked) + " achievements unlocked");
		PlayGamesScreen.Show();
	}

	public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
	{
		if (!isSignedIn())
		{
			GPGMessages.Send(() => GPGManager.UnlockAchievementFailed(achievementId, NOT_SIGNED_IN));
			return;
		}
		AchievementRecord achievement = AchievementOf(achievementId);
		bool newlyUnlocked = !achievement.IsUnlocked;
		achievement.IsUnlocked = true;
		Save();
		if (newlyUnlocked && showsCompletionNotification)
			Debug.Log("Play Games: achievement unlocked " + achievementId);
		GPGMessages.Send(() => GPGManager.UnlockAchievementSucceeded(achievementId, newlyUnlocked));
	}

	/// Adds the steps. How many steps unlock an achievement is set on the service's console, which
	/// this stand-in has not got, so steps alone unlock nothing.
	public static void incrementAchievement(string achievementId, int numSteps)
	{
		if (!isSignedIn())
		{
			GPGMessages.Send(() => GPGManager.IncrementAchievementFailed(achievementId, NOT_SIGNED_IN));
			return;
		}
		AchievementOf(achievementId).CompletedSteps += numSteps;
		Save();
		GPGMessages.Send(() => GPGManager.IncrementAchievementSucceeded(achievementId, false));
	}

	/// The achievements the player has unlocked or made progress on.
	public static List<GPGAchievementMetadata> getAllAchievementMetadata()
	{
		return Current.Achievements.Select(a => new GPGAchievementMetadata { achievementId = a.Key, completedSteps = a.Value.CompletedSteps, isUnlocked = a.Value.IsUnlocked }).ToList();
	}

	private static AchievementRecord AchievementOf(string achievementId)
	{
		AchievementRecord achievement;
		if (!Current.Achievements.TryGetValue(achievementId, out achievement))
		{
			achievement = new AchievementRecord();
			Current.Achievements[achievementId] = achievement;
		}
		return achievement;
	}
}

/// The plugin's object that hears the service: the answers sent before a frame are raised in that
/// frame's Update.
internal sealed class GPGMessages : MonoBehaviour
{
	private static readonly List<Action> _waiting = new List<Action>();
	private static GPGMessages _instance;

	internal static void Send(Action answer)
	{
		if (_instance == null)
		{
			GameObject go = new GameObject("GPGManager");
			DontDestroyOnLoad(go);
			_instance = go.AddComponent<GPGMessages>();
		}
		_waiting.Add(answer);
	}

	private void Update()
	{
		Action[] answers = _waiting.ToArray();
		_waiting.Clear();
		foreach (Action answer in answers)
		{
			answer();
		}
	}
}

/// The service's own achievements or leaderboard screen over the game: its button SignOut signs the
/// player out and closes the screen; Close closes it and leaves the player signed in.
internal sealed class PlayGamesScreen : MonoBehaviour
{
	private static PlayGamesScreen _instance;

	internal static void Show()
	{
		if (_instance != null) return;
		GameObject go = new GameObject("PlayGamesScreen");
		DontDestroyOnLoad(go);
		_instance = go.AddComponent<PlayGamesScreen>();
		GameObject signOut = new GameObject("SignOut", typeof(UIButton));
		signOut.transform.parent = go.transform;
		EventDelegate.Add(signOut.GetComponent<UIButton>().onClick, _instance.SignOut);
		GameObject close = new GameObject("Close", typeof(UIButton));
		close.transform.parent = go.transform;
		EventDelegate.Add(close.GetComponent<UIButton>().onClick, _instance.Close);
	}

	public void Close()
	{
		Destroy(gameObject);
	}

	public void SignOut()
	{
		PlayGameServices.signOut();
		Close();
	}
}
