// Stand-in for the Google Play Game Services plugin (PlayGameServices, GPGManager and their data
// types). authenticate signs the local player in at once; submitted scores and unlocked or
// incremented achievements are kept in memory (for the current data folder) and score loads are
// answered from them. Every call answers through the GPGManager events, as the plugin does.
using System;
using System.Collections.Generic;
using System.Linq;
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

	/// What the service holds for one data folder.
	private class State
	{
		public bool SignedIn;
		public Dictionary<string, GPGScore> BestScores = new Dictionary<string, GPGScore>();
		public Dictionary<string, GPGAchievementMetadata> Achievements = new Dictionary<string, GPGAchievementMetadata>();
	}

	private static State _state;
	private static string _statePath;

	private static State Current
	{
		get
		{
			string path = Application.persistentDataPath;
			if (_state == null || _statePath != path)
			{
				_state = new State();
				_statePath = path;
			}
			return _state;
		}
	}

	public static bool isSignedIn()
	{
		return Current.SignedIn;
	}

	public static void authenticate()
	{
		Current.SignedIn = true;
		GPGManager.AuthenticationSucceeded(PLAYER_ID);
	}

	/// Keeps the better of the stored and the submitted score.
	public static void submitScore(string leaderboardId, long score)
	{
		if (!Current.SignedIn)
		{
			GPGManager.SubmitScoreFailed(leaderboardId, NOT_SIGNED_IN);
			return;
		}
		GPGScore best;
		bool newBest = !Current.BestScores.TryGetValue(leaderboardId, out best) || score > best.value;
		if (newBest)
		{
			Current.BestScores[leaderboardId] = new GPGScore
			{
				leaderboardId = leaderboardId,
				playerId = PLAYER_ID,
				displayName = FacebookCombo.UserName,
				rank = 1,
				value = score,
				writeTimestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()
			};
		}
		Dictionary<string, object> report = new Dictionary<string, object>();
		report["leaderboardId"] = leaderboardId;
		report["playerId"] = PLAYER_ID;
		report["score"] = score;
		report["newBest"] = newBest;
		GPGManager.SubmitScoreSucceeded(leaderboardId, report);
	}

	/// Answers with the scores kept for the leaderboard that were written within the time scope:
	/// the local player's best, ranked first, or none.
	public static void loadScoresForLeaderboard(string leaderboardId, GPGLeaderboardTimeScope timeScope, bool isSocial, bool personalWindow)
	{
		if (!Current.SignedIn)
		{
			GPGManager.LoadScoresFailed(leaderboardId, NOT_SIGNED_IN);
			return;
		}
		List<GPGScore> scores = new List<GPGScore>();
		GPGScore best;
		if (Current.BestScores.TryGetValue(leaderboardId, out best))
		{
			DateTime written = DateTimeOffset.FromUnixTimeMilliseconds(best.writeTimestamp).UtcDateTime;
			bool inScope = timeScope == GPGLeaderboardTimeScope.AllTime
				|| (timeScope == GPGLeaderboardTimeScope.Week && DateTime.UtcNow - written <= TimeSpan.FromDays(7))
				|| (timeScope == GPGLeaderboardTimeScope.Today && written.Date == DateTime.UtcNow.Date);
			if (inScope)
			{
				scores.Add(new GPGScore
				{
					leaderboardId = best.leaderboardId,
					playerId = best.playerId,
					displayName = best.displayName,
					rank = 1,
					value = best.value,
					writeTimestamp = best.writeTimestamp
				});
			}
		}
		GPGManager.LoadScoresSucceeded(scores);
	}

	public static void showLeaderboard(string leaderboardId, GPGLeaderboardTimeScope timeScope)
	{
		Debug.Log("Play Games: leaderboard " + leaderboardId + " (" + timeScope + ")");
	}

	public static void showAchievements()
	{
		Debug.Log("Play Games: " + Current.Achievements.Values.Count(a => a.isUnlocked) + " achievements unlocked");
	}

	public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
	{
		if (!Current.SignedIn)
		{
			GPGManager.UnlockAchievementFailed(achievementId, NOT_SIGNED_IN);
			return;
		}
		GPGAchievementMetadata achievement = AchievementOf(achievementId);
		bool newlyUnlocked = !achievement.isUnlocked;
		achievement.isUnlocked = true;
		if (newlyUnlocked && showsCompletionNotification)
			Debug.Log("Play Games: achievement unlocked " + achievementId);
		GPGManager.UnlockAchievementSucceeded(achievementId, newlyUnlocked);
	}

	/// Adds the steps. How many steps unlock an achievement is set on the service's console, which
	/// this stand-in has not got, so steps alone unlock nothing.
	public static void incrementAchievement(string achievementId, int numSteps)
	{
		if (!Current.SignedIn)
		{
			GPGManager.IncrementAchievementFailed(achievementId, NOT_SIGNED_IN);
			return;
		}
		AchievementOf(achievementId).completedSteps += numSteps;
		GPGManager.IncrementAchievementSucceeded(achievementId, false);
	}

	/// The achievements the player has unlocked or made progress on.
	public static List<GPGAchievementMetadata> getAllAchievementMetadata()
	{
		return Current.Achievements.Values.Select(a => new GPGAchievementMetadata { achievementId = a.achievementId, completedSteps = a.completedSteps, isUnlocked = a.isUnlocked }).ToList();
	}

	private static GPGAchievementMetadata AchievementOf(string achievementId)
	{
		GPGAchievementMetadata achievement;
		if (!Current.Achievements.TryGetValue(achievementId, out achievement))
		{
			achievement = new GPGAchievementMetadata { achievementId = achievementId };
			Current.Achievements[achievementId] = achievement;
		}
		return achievement;
	}
}
