/*
 * Drives the game's social features end to end through a GameSession. Each test starts in its own
 * temporary data directory, optionally seeded with a playgames.json file holding the service's
 * stored state. The test plays a run with the Run helper, then checks the service's records by
 * re-reading that JSON file. Unlocked and Best parse the file on every call, so they see whatever
 * the game has written so far, and Unlocked counts a missing file as nothing unlocked. Each test
 * takes the Log writer before the steps whose output it searches.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Xunit;

namespace Game.Tests
{
	/// <summary>Google Play Games, the friends boards, Twitter, the recording, rating and links, each from a fresh start.</summary>
	public class SocialMediaTests
	{
		/// <summary>
		/// Key of the board in the service's Scores object. Board writes under it, Best reads under
		/// it, and one test expects the leaderboard log line to name it.
		/// </summary>
		private const string BOARD = "CgkIv_nvptUFEAIQKA";
		/// <summary>
		/// The tests expect this achievement once five points are scored, and SCORE_10 once ten are
		/// scored.
		/// </summary>
		private const string SCORE_5 = "CgkIv_nvptUFEAIQAA";
		private const string SCORE_10 = "CgkIv_nvptUFEAIQAQ";

		// a start whose earlier runs are done; prefs and the service's records of an earlier start
		private static GameSession Start(string prefs = "", string playGames = null)
		{
			// A fresh temporary directory per call keeps tests from sharing saved prefs or service
			// records.
			string dir = Directory.CreateTempSubdirectory("game-test").FullName;
			// playgames.json is written only when a service state is given, so otherwise the file
			// is absent until the game creates it.
			if (playGames != null)
			{
				File.WriteAllText(Path.Combine(dir, "playgames.json"), playGames);
			}
			return GameSession.AfterRuns(prefs, dir: dir);
		}

		private static string Board(long best)
		{
			// Builds a playgames.json body with one BOARD entry for local-player at the given
			// value. For example, Board(80) stores a best of 80, which the theory below weighs
			// against a local high score.
			return "{\"Scores\": {\"" + BOARD + "\": [{\"PlayerId\": \"local-player\", \"DisplayName\": \"me\", \"Value\": " + best + ", \"WriteTimestamp\": 0}]}}";
		}

		// a run that scores the points and ends at a spike, then the death screen
		private static void Run(GameSession game, int points = 0)
		{
			game.Run("click StartCollider", "wait 0.5");
			// Points are awarded straight to the goat instead of by jumping, so the count given
			// sets the score before the run ends.
			for (int i = 0; i < points; i++)
			{
				game.Goat.AwardPoint();
			}
			// Polls every half second for at most 40 steps, 20 seconds of game time, so a run that
			// never dies still leaves the loop.
			for (int i = 0; i < 40 && !(bool)game.Goat.IsDead; i++)
			{
				game.Run("wait 0.5");
			}
			// The extra wait lets the death screen come up before callers click its buttons.
			game.Run("wait 3");
		}

		private static JsonElement Service(GameSession game)
		{
			// Reads the whole file fresh on each call, so the file must already exist when this
			// runs.
			return JsonDocument.Parse(File.ReadAllText(Path.Combine(game.DataDir, "playgames.json"))).RootElement;
		}

		private static List<string> Unlocked(GameSession game)
		{
			if (!File.Exists(Path.Combine(game.DataDir, "playgames.json"))) return new List<string>();
			// Keeps the names of the Achievements entries whose IsUnlocked is true, in file order.
			return Service(game).GetProperty("Achievements").EnumerateObject().Where(a => a.Value.GetProperty("IsUnlocked").GetBoolean()).Select(a => a.Name).ToList();
		}

		private static long Best(GameSession game)
		{
			// Single demands exactly one local-player entry on BOARD, so zero or duplicate entries
			// fail the test.
			return Service(game).GetProperty("Scores").GetProperty(BOARD).EnumerateArray().Single(s => s.GetProperty("PlayerId").GetString() == "local-player").GetProperty("Value").GetInt64();
		}

		/// <summary>
		/// Five points are scored while signed out. Clicking GoogleLogin must then sign in, replay
		/// the five-point unlock, push the high score to the board, hide both login buttons and
		/// leave the game Dead.
		/// </summary>
		[Fact]
		public void TheGoogleButtonSignsInReplaysOfflineUnlocksLoadsTheBoardAndHidesAndSigningOutIsHeard()
		{
			using (GameSession game = Start())
			{
				Run(game, 5);
				game.Run("click GoogleLogin", "wait 0.5");
				Assert.True((bool)game.Call("PlayGameServices", "isSignedIn"));
				Assert.Equal("local-player", game.Static("SocialMediaManager", "Instance").UserID);
				Assert.Contains(SCORE_5, Unlocked(game));
				Assert.Equal(game.Interface.HighScore, Best(game));
				Assert.False(game.IsActive("GoogleLoginPanel"));
				Assert.False(game.IsActive("FacebookLogin"));
				Assert.Equal("Dead", game.State);

				// The log is taken just before signing out, so the sign-out event is searched only
				// in what follows.
				StringWriter log = game.Log();
				game.Call("PlayGameServices", "signOut");
				game.Run("wait 0.1");
				Assert.Contains("Analytics event: Google_Log_Out", log.ToString());
				Assert.False((bool)game.Call("PlayGameServices", "isSignedIn"));
			}
		}

		/// <summary>
		/// Signing out from the achievements screen also sends the sign-out analytics event and
		/// hides the SignOut button.
		/// </summary>
		[Fact]
		public void SignOutOnThePlayGamesScreenIsHeardAndClosesIt()
		{
			using (GameSession game = Start())
			{
				StringWriter log = game.Log();
				game.Run("click AchievementsButton", "wait 0.2", "click SignOut", "wait 0.1");
				Assert.Contains("Analytics event: Google_Log_Out", log.ToString());
				Assert.False(game.IsActive("SignOut"));
			}
		}

		[Fact]
		public void GameOfflineStartsWithNoNetworkSoPlayBBShowsTheNoInternetPopup()
		{
			// Set before Start so the session is created offline, and cleared in finally so later
			// tests run online even when an assertion fails.
			System.Environment.SetEnvironmentVariable("GAME_OFFLINE", "1");
			try
			{
				using (GameSession game = Start())
				{
					StringWriter log = game.Log();
					game.Run("click PlayBB", "wait 0.1");
					Assert.Contains("popup: NoInternetPopup(Clone)", game.Look());
					// No OpenURL line in the log shows that the link was not followed while
					// offline.
					Assert.DoesNotContain("OpenURL", log.ToString());
				}
			}
			finally
			{
				System.Environment.SetEnvironmentVariable("GAME_OFFLINE", null);
			}
		}

		/// <summary>
		/// One point unlocks nothing. Four more reach five, and setting the gems to 1000 adds a
		/// second achievement. The pair is compared sorted, so the order of unlocking does not
		/// matter.
		/// </summary>
		[Fact]
		public void ScoreAndGemHoardUnlockThroughPlayGamesAndTheAchievementsButtonSignsInToShowThem()
		{
			using (GameSession game = Start())
			{
				StringWriter log = game.Log();
				game.Run("click AchievementsButton", "wait 0.2");
				// The achievements click signs in first, so the log reports an empty list from the
				// service.
				Assert.Contains("Play Games: 0 achievements unlocked", log.ToString());
				game.Run("click StartCollider", "wait 0.5");
				game.Goat.AwardPoint();
				Assert.Empty(Unlocked(game));
				for (int i = 0; i < 4; i++)
				{
					game.Goat.AwardPoint();
				}
				game.Interface.GemScore = 1000;
				Assert.Equal(new[] { SCORE_5, "CgkIv_nvptUFEAIQJg" }, Unlocked(game).OrderBy(a => a));
			}
		}

		[Fact]
		public void ABeatenHighScoreIsSubmittedAndTheFriendsTabFillsItsRowsFromTheBoard()
		{
			// Seeds the board with another player's score of 30, so the friends tab has a row
			// besides the local one.
			string friends = "{\"Scores\": {\"" + BOARD + "\": [{\"PlayerId\": \"ann\", \"DisplayName\": \"Ann\", \"Value\": 30, \"WriteTimestamp\": 0}]}}";
			using (GameSession game = Start(playGames: friends))
			{
				StringWriter log = game.Log();
				game.Run("click GlobalLeaderboardButton", "wait 0.2");
				Assert.Contains("Play Games: leaderboard " + BOARD, log.ToString());
				Run(game, 3);
				Assert.Equal(game.Interface.HighScore, Best(game));
				// Ann's 30 must fill Row1 and the local high score Row2, and the tab button hides
				// once used.
				game.Run("click FBGoogleLeaderboard", "wait 0.5");
				string look = game.Look();
				// Carriage returns are stripped so the two-line match holds with either line
				// ending.
				Assert.Contains("text Row1 Name: Ann\ntext Row1 Score: 30\n", look.Replace("\r", ""));
				Assert.Contains("text Row2 Score: " + game.Interface.HighScore, look);
				Assert.False(game.IsActive("FBGoogleLeaderboard"));
			}
		}

		/// <summary>
		/// Signs in first, then logs in to Twitter, which hides its button. Posting writes a
		/// screenshot into the data directory and exactly one Twitter log line carrying the run's
		/// score.
		/// </summary>
		[Fact]
		public void TweetingTheScoreLogsInAndPostsTheRunsPhotoThenTheBirdFlies()
		{
			using (GameSession game = Start())
			{
				Run(game, 2);
				game.Run("click GoogleLogin", "wait 0.2");
				StringWriter log = game.Log();
				game.Run("click TwitterLogin", "wait 0.2");
				Assert.False(game.IsActive("TwitterLogin"));
				game.Run("click TwitterPostScore", "wait 0.5");
				string photo = Path.Combine(game.DataDir, "screenshots", "flabbyBearSpikesScreen.png");
				// The score must sit after a space or hash and before a space or exclamation mark,
				// so a longer number containing it does not match.
				Assert.Matches("[ #]" + game.Interface.Score + "[ !]", log.ToString().Split('\n').Single(l => l.StartsWith("Twitter: ")));
				Assert.Contains("\" with " + photo, log.ToString());
				Assert.True(File.Exists(photo));
				// The playing sprite animation and the enabled tween are the flying bird.
				Assert.True((bool)game.Find("UISpriteAnimation").Single().isPlaying);
				Assert.True((bool)game.Find("TweenTransform").Single().enabled);
				Assert.Contains("CgkIv_nvptUFEAIQGw", Unlocked(game));
			}
		}

		[Fact]
		public void ARunIsRecordedAndTheReplayButtonPlaysItAndUnlocksItsAchievement()
		{
			// The achievements click signs in before the run. The run leaves recording on, and
			// Replay plays the recording back and stops recording.
			using (GameSession game = Start())
			{
				game.Run("click AchievementsButton", "wait 0.2");
				Run(game);
				Assert.True((bool)game.Call("Everyplay", "IsRecording"));
				StringWriter log = game.Log();
				game.Run("click Replay");
				Assert.Contains("Everyplay: playing the last recording", log.ToString());
				Assert.False((bool)game.Call("Everyplay", "IsRecording"));
				Assert.Contains("CgkIv_nvptUFEAIQGQ", Unlocked(game));
			}
		}

		[Fact]
		public void TheRateButtonOpensTheReviewPageAndTheBigTryAgainFollowsAndLinksNeedTheNetwork()
		{
			// PlayBB while online logs one OpenURL. Once offline, a link click shows the
			// no-internet popup instead, and the log still holds just that single OpenURL.
			using (GameSession game = Start(", \"NumSessions\": 2"))
			{
				StringWriter log = game.Log();
				game.Run("click PlayBB");
				Assert.Contains("OpenURL https://control.kochava.com/", log.ToString());
				game.Online(false);
				game.Run("click JacksItunesLink", "wait 0.1");
				Assert.Contains("popup: NoInternetPopup(Clone)", game.Look());
				Assert.Single(log.ToString().Split('\n'), l => l.StartsWith("OpenURL"));
				// The one-second wait lets the popup close before the look.
				game.Run("click CloseButton", "wait 1");
				Assert.DoesNotContain("popup:", game.Look());
				game.Online(true);

				// After a run, Rate opens the review page, sets ClickedRateButton and hides
				// itself. The next run's death screen still shows TryAgain but not Rate.
				Run(game);
				game.Run("click Rate");
				Assert.Contains("Opening the Play Store review page", log.ToString());
				Assert.True((bool)game.Interface.ClickedRateButton);
				Assert.False(game.IsActive("Rate"));
				game.Run("click TryAgain", "wait 2");
				Run(game);
				Assert.True(game.IsActive("TryAgain"));
				Assert.False(game.IsActive("Rate"));
			}
		}

		[Fact]
		public void AnUnlockIsSentOncePerUser()
		{
			// The prefs already mark SCORE_5 as sent for local-player and SCORE_10 for another
			// user. Each marker key joins a user ID to an achievement ID, so ten points send only
			// SCORE_10.
			using (GameSession game = Start(", \"local-player" + SCORE_5 + "\": 1, \"someone-else" + SCORE_10 + "\": 1"))
			{
				game.Run("click AchievementsButton", "wait 0.2", "click StartCollider", "wait 0.5");
				for (int i = 0; i < 10; i++)
				{
					game.Goat.AwardPoint();
				}
				Assert.Equal(new[] { SCORE_10 }, Unlocked(game));
			}
		}

		[Fact]
		public void OnlyThresholdUnlocksEarnedSignedOutAreReplayedAtSignIn()
		{
			using (GameSession game = Start())
			{
				// PlayBB is clicked before the run. Only the gem and five-point unlocks earned
				// while signed out appear after sign-in, compared sorted.
				game.Run("click PlayBB");
				game.Run("click StartCollider", "wait 0.5");
				game.Interface.GemScore = 1000;
				Run(game, 5);
				game.Run("click GoogleLogin", "wait 0.5");
				Assert.Equal(new[] { SCORE_5, "CgkIv_nvptUFEAIQJg" }, Unlocked(game).OrderBy(a => a));
			}
		}

		[Fact]
		public void TheBoardsLoadAtSignInAndTheTabsLoadFillTheRowsOnce()
		{
			using (GameSession game = Start())
			{
				Run(game, 1);
				// Signing in loads the board, so the friends tab clicked right after shows one row
				// with the local high score and no Row2.
				game.Run("click GoogleLogin", "click FBGoogleLeaderboard", "wait 0.5");
				string look = game.Look();
				Assert.Contains("text Row1 Score: " + game.Interface.HighScore, look);
				Assert.DoesNotContain("Row2", look);
			}
		}

		/// <summary>
		/// The board's value is weighed against the local one. With 80 on the board, the local high
		/// score rises to 80 and the board keeps 80. With 5 on the board, the run's 12 points beat
		/// the saved 10, and the board rises to 12.
		/// </summary>
		[Theory]
		[InlineData(80, 80, 80)]
		[InlineData(5, 12, 12)]
		public void AnUploadComparesWithTheBoardFirstAndTheHigherScoreWins(long onBoard, int highScore, long boardAfter)
		{
			// The prefs set a saved high score of 10 and mark the first score as already uploaded
			// for local-player.
			using (GameSession game = Start(", \"Highscore\": 10, \"local-playeruploadedFirstScore\": 1", Board(onBoard)))
			{
				game.Run("click GlobalLeaderboardButton", "wait 0.2");
				Run(game, 12);
				Assert.Equal(highScore, (int)game.Interface.HighScore);
				Assert.Equal(boardAfter, Best(game));
			}
		}
	}
}
