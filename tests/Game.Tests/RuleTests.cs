/*
 * Plays scripted sessions from a fresh start and checks the rules a run depends on. These are a
 * tap kept shortly before landing, combo levels within one jump, a stored high score that a lower
 * run leaves alone, and a level layout fixed by its seed. GameSession.AfterRuns starts a player
 * who is past the first runs. Run takes text commands such as clicks, taps and waits, and the
 * assertions read state through dynamic static lookups.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace Game.Tests
{
	/// <summary>The rules that the run rests on, each from a fresh start.</summary>
	public class RuleTests
	{
		private static int Jumps(GameSession game)
		{
			// TotalJumps comes back as a dynamic value, so it is cast to int before comparing.
			return (int)game.Static("LifetimeStatsManager", "MyStats").TotalJumps;
		}

		[Fact]
		public void ATapIsKeptForATenthOfASecondBeforeLanding()
		{
			using (GameSession game = GameSession.AfterRuns())
			{
				game.Run("click StartCollider");
				Assert.Equal(1, Jumps(game));
				// A tap 0.3 s into the first jump is too early to be kept, so the count is still 1
				// after landing.
				game.Run("wait 0.3", "tap", "wait 0.6");
				Assert.True((bool)game.Goat.Grounded);
				Assert.Equal(1, Jumps(game));
				game.Run("wait 0.4", "tap");
				Assert.Equal(2, Jumps(game));
				// This tap comes 0.66 s into the jump, just before landing, so it fires a jump on
				// landing and the count reaches 3.
				game.Run("wait 0.66", "tap", "wait 0.2");
				Assert.Equal(3, Jumps(game));
			}
		}

		[Fact]
		public void PointsInOneJumpClimbTheComboLevelsAndLandingResetsThem()
		{
			using (GameSession game = GameSession.AfterRuns())
			{
				game.Run("click StartCollider", "wait 1");
				// Four points in one jump give levels 1, 2, 3, 3, so the level stops rising at 3.
				// Each point adds one to the score, making 4.
				Assert.Equal(new[] { 1, 2, 3, 3 }, Enumerable.Range(0, 4).Select(i => (int)game.Goat.AwardPoint().Level));
				Assert.Equal(4, game.Interface.Score);
				// A further 0.1 s lands the goat, so the next point starts again at level 1.
				game.Run("wait 0.1");
				Assert.Equal(1, (int)game.Goat.AwardPoint().Level);
			}
		}

		[Fact]
		public void TheHighScoreIsKeptUnlessARunBeatsIt()
		{
			using (GameSession game = GameSession.AfterRuns(", \"Highscore\": 500"))
			{
				game.Run("click StartCollider");
				game.Play(60);
				// The run ends below the stored 500, so both the shown high score and its saved
				// prefs entry must stay at 500.
				Assert.InRange((int)game.Interface.Score, 1, 499);
				game.Run("wait 2");
				Assert.Equal(500, game.Interface.HighScore);
				Assert.Contains("\"Highscore\": 500", File.ReadAllText(Path.Combine(game.DataDir, "prefs.json")));
			}
		}

		[Fact]
		public void OneSeedGivesOneLevel()
		{
			// Seeds 5, 5 and 6 are used. Both runs with seed 5 must give the same sorted hazard
			// positions, and seed 6 must give a different one.
			string[] layouts = new[] { 5, 5, 6 }.Select(seed =>
			{
				using (GameSession game = new GameSession(seed: seed))
				{
					game.Run("click StartCollider", "wait 2", "tap", "wait 3");
					return string.Join(" ", game.Hazards().OrderBy(x => x).Select(x => x.ToString("F1")));
				}
			}).ToArray();
			Assert.NotEmpty(layouts[0]);
			Assert.Equal(layouts[0], layouts[1]);
			Assert.NotEqual(layouts[0], layouts[2]);
		}
	}
}
