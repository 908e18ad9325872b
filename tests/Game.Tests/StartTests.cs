/*
 * Checks what the game does at start and during a run through GameSession, driven by host commands
 * such as click, wait, tap, quit and back, and by Play. Results are read from the state line and
 * labels in Look, from objects in Find, and from Interface. A session built on an earlier
 * session's DataDir reads what that session saved, which is how persistence is tested. A new
 * player's first run stops at the jump tutorial, so FinishTutorialRun plays that run and returns
 * to New before a test's real run.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Game.Tests
{
	/// <summary>The jobs of the start and the run, each from a fresh start with the host's commands.</summary>
	public class StartTests
	{
		[Fact]
		public void FirstStartShowsNothingSavedAndTheNextStartShowsTheSavedHighScoreAndGems()
		{
			string dir;
			// The first session is disposed before the second opens on its directory, so the high
			// score comes back from what was saved.
			using (GameSession game = new GameSession())
			{
				dir = game.DataDir;
				// A fresh start has nothing saved, so the state line shows zeroes and there is no
				// HighScore label.
				Assert.StartsWith("state: New  score: 0  gems: 0  high score: 0", game.Look());
				Assert.DoesNotContain("label HighScore", game.Look());
				game.Run("click StartCollider", "wait 2", "tap");
				game.Play(30);
				Assert.Equal("Dead", game.Goat.CurrentPlayerState.ToString());
				Assert.True(game.Interface.HighScore > 0);
			}
			using (GameSession game = new GameSession(dir))
			{
				string look = game.Look();
				Assert.Contains("state: New", look);
				Assert.Contains("label HighScore: " + game.Interface.HighScore, look);
				Assert.True(game.Interface.HighScore > 0);
			}
		}

		[Fact]
		public void TheFirstRunStopsAtTheJumpTutorialUntilATap()
		{
			using (GameSession game = new GameSession())
			{
				// The first run pauses between x 10 and 14 with the hand shown. A tap resumes it,
				// hides the hand and earns the first point.
				game.Run("click StartCollider");
				Assert.Equal("JumpTutorial", game.State);
				game.Run("wait 3");
				Assert.Equal("Paused", game.Goat.CurrentPlayerState.ToString());
				float stoppedAt = game.GoatX;
				Assert.InRange(stoppedAt, 10f, 14f);
				Assert.True(game.IsActive("TutorialHand"));
				game.Run("tap", "wait 1");
				Assert.Equal("Running", game.Goat.CurrentPlayerState.ToString());
				Assert.False(game.IsActive("TutorialHand"));
				Assert.True(game.GoatX > stoppedAt + 5f);
				Assert.Equal(1, game.Interface.Score);
			}
		}
	
		/// <summary>The jump tutorial run, then Try Again: the second run is a whole run.</summary>
		private static void FinishTutorialRun(GameSession game)
		{
			// The tap clears the tutorial pause, Play(60) plays the run out, and TryAgain after
			// the death screen returns to New.
			game.Run("click StartCollider", "wait 2", "tap");
			game.Play(60);
			game.Run("wait 2", "click TryAgain", "wait 2");
		}

		[Fact]
		public void ARunScoresCatchesFireEndsAndTryAgainStartsANewOneWithTheHighScore()
		{
			// Seed 10 fixes the layout so that 40 seconds of play reach at least 20 points and the
			// flames.
			using (GameSession game = new GameSession(seed: 10))
			{
				FinishTutorialRun(game);
				Assert.Equal("New", game.State);
				game.Run("click StartCollider");
				Assert.Equal("InSession", game.State);
				game.Play(40);
				int score = game.Interface.Score;
				Assert.True(score >= 20, "score " + score);
				Assert.NotEmpty(game.Find("ScoreThresholdFlames"));
				game.Play(120);
				Assert.Equal("Dead", game.State);
				game.Run("wait 3");
				Assert.True(game.IsActive("TryAgain"));
				// The run's score becomes the high score. TryAgain keeps it while the next run
				// starts from zero.
				Assert.Equal(game.Interface.Score, game.Interface.HighScore);
				Assert.Contains("label HighScore: " + game.Interface.HighScore, game.Look());
				int highScore = game.Interface.HighScore;
				game.Run("click TryAgain", "wait 2");
				Assert.Equal("New", game.State);
				Assert.Equal(highScore, game.Interface.HighScore);
				game.Run("click StartCollider", "wait 1");
				Assert.Equal("InSession", game.State);
				Assert.Equal(0, game.Interface.Score);
			}
		}
	
		/// <summary>
		/// The gem total must equal the total before the run plus this run's gems. Quitting saves
		/// it, and the next session shows it with thousands separators, so 1234 reads 1,234.
		/// </summary>
		[Fact]
		public void GemsRunThroughAreCountedAndKeptAfterARestart()
		{
			string dir;
			int gems;
			using (GameSession game = new GameSession(seed: 1))
			{
				dir = game.DataDir;
				FinishTutorialRun(game);
				int before = game.Interface.GemScore;
				game.Run("click StartCollider");
				game.Play(60);
				gems = game.Interface.GemScore;
				Assert.True(game.Interface.GemCollectThisRun > 0);
				Assert.Equal(before + game.Interface.GemCollectThisRun, gems);
				game.Run("quit");
				Assert.True(game.Quit);
			}
			using (GameSession game = new GameSession(dir))
			{
				Assert.Equal(gems, game.Interface.GemScore);
				Assert.Contains("label Gems: " + gems.ToString("#,0"), game.Look());
			}
		}

		/// <summary>
		/// Score and gems are summed over two runs in one session. A second session's lifetime
		/// stats must match them, with two deaths spread over the four causes and at least one jump
		/// per two points.
		/// </summary>
		[Fact]
		public void LifetimeStatsAddUpAcrossRunsAndStartsAndThePopupShowsThem()
		{
			string dir;
			int score = 0, gems = 0;
			using (GameSession game = new GameSession())
			{
				dir = game.DataDir;
				game.Run("click StartCollider", "wait 2", "tap");
				game.Play(60);
				score += game.Interface.Score;
				gems += game.Interface.GemCollectThisRun;
				game.Run("wait 2", "click TryAgain", "wait 2", "click StartCollider");
				game.Play(60);
				score += game.Interface.Score;
				gems += game.Interface.GemCollectThisRun;
				game.Run("wait 2");
			}
			using (GameSession game = new GameSession(dir))
			{
				dynamic stats = game.Static("LifetimeStatsManager", "MyStats");
				Assert.Equal(2, (int)stats.TotalRuns);
				Assert.Equal(score, (int)stats.TotalScore);
				Assert.Equal(gems, (int)stats.TotalGems);
				Assert.True((int)stats.TotalJumps >= score / 2);
				Assert.Equal(2, (int)stats.TotalDeathSpike + (int)stats.TotalDeathFall + (int)stats.TotalDeathWall + (int)stats.TotalDeathZombie);
				// Look is asked for in the same Run call so the popup's labels are captured.
				string look = game.Run("click StatsButton", "look");
				Assert.Contains("popup: StatsPopup(Clone)", look);
				Assert.Contains("label TotalGoats: 2", look);
				Assert.Contains("label TotalScore: " + score.ToString("#,0"), look);
			}
		}

		[Fact]
		public void TheBackKeyClosesAnOpenPopupElseOpensTheExitMenuWhoseQuitEndsTheProgram()
		{
			// Prefs are written before the session opens on the directory, so it starts from them.
			string dir = Directory.CreateTempSubdirectory("game-test").FullName;
			File.WriteAllText(Path.Combine(dir, "prefs.json"), "{\"totalRuns\": 2, \"CompletedShoppingTutorial\": 1}");
			using (GameSession game = new GameSession(dir))
			{
				// The first back closes the stats popup. A second back with nothing open shows the
				// exit menu, whose Quit ends the program.
				game.Run("click StatsButton", "back");
				Assert.DoesNotContain("popup:", game.Look());
				game.Run("back");
				Assert.Contains("popup: ExitMenu(Clone)", game.Look());
				game.Run("click QuitButton");
				Assert.True(game.Quit);
			}
		}
	}
}
