using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Game.Tests
{
	/// <summary>The daily reward card and the shopping, submit-run and leaderboard tutorials, from starts with the prefs of an earlier start.</summary>
	public class DailyRewardAndTutorialsTests
	{
		/// <summary>
		/// A day of the year, so the count wraps over New Year: on 2 January, Day(3) is 30
		/// December, which is 364, or 365 after a leap year.
		/// </summary>
		private static int Day(int daysAgo)
		{
			return DateTime.Today.AddDays(-daysAgo).DayOfYear;
		}

		// the prefs of a start yesterday that took its reward: the card's count began on a day of that number
		private static GameSession CardWith(int startDate, int daysPlayed, string prefs = "")
		{
			// Today and LastDate are both yesterday, so this start is the first of a new day.
			// GameSession's defaults fill only keys that are missing, so these values stand. The
			// 2-second wait lets the card appear before a test looks.
			GameSession game = GameSession.AfterRuns(", \"Today\": " + Day(1) + ", \"LastDate\": " + Day(1) + ", \"StartDate\": " + startDate + ", \"ConsecutiveDaysPlayed\": " + daysPlayed + ", \"CollectedDailyReward\": 1" + prefs);
			game.Run("wait 2");
			return game;
		}

		private static Type Stub(GameSession game, string type)
		{
			return ((object)game.Goat.transform).GetType().Assembly.GetType(type);
		}

		private static int Pref(GameSession game, string key)
		{
			// Only the one-argument GetInt is picked, and its boxed result is unboxed to int.
			return (int)Stub(game, "UnityEngine.PlayerPrefs").GetMethod("GetInt", new[] { typeof(string) }).Invoke(null, new object[] { key });
		}

		private static int Amount(GameSession game, string id)
		{
			return (int)game.Static("UnlockManager", "Instance").GetUnlockable(id).Amount;
		}

		[Fact]
		public void TheFirstStartOfADayShowsTheCardWhichGivesThatDaysGemsOnceAndClosesOnItsExit()
		{
			string dir;
			// Starting with 10 gems, the day's 100 make 110. Days 1 and 2 are checked because
			// yesterday began the count and today is its second day.
			using (GameSession game = CardWith(Day(1), 1, ", \"GemScore\": 10"))
			{
				dir = game.DataDir;
				string look = game.Look();
				Assert.Contains("label RewardText: x 100", look);
				Assert.Contains("gems: 110", look);
				Assert.Equal(new[] { true, true, false, false, false }, Enumerable.Range(1, 5).Select(day => game.IsActive("UI Root/DailyRewards(Clone)/Week1/Day" + day + "/Check")));
				Assert.Equal(2, Pref(game, "ConsecutiveDaysPlayed"));
				Assert.Equal(1, Pref(game, "CollectedDailyReward"));
				game.Run("click DailyPrizeExit", "wait 0.1");
				Assert.Empty(game.Find("WeekEnabler"));
			}
			// A new start on the same folder reads the saved prefs. No card and still 110 gems
			// show that the reward was given only once.
			using (GameSession game = new GameSession(dir))
			{
				game.Run("wait 2");
				Assert.Empty(game.Find("WeekEnabler"));
				Assert.Equal(110, (int)game.Interface.GemScore);
			}
		}

		[Fact]
		public void AMissedDayRestartsTheCountLastYearsDaysCountWithLastYearsLengthAndDayFiveGivesThePowerUpInTurn()
		{
			// Begun three days ago with one day played, the count has a gap, so it restarts at 1
			// from today, and the first day gives 50 gems from 0.
			using (GameSession game = CardWith(Day(3), 1))
			{
				Assert.Equal(1, Pref(game, "ConsecutiveDaysPlayed"));
				Assert.Equal(DateTime.Today.DayOfYear, Pref(game, "StartDate"));
				Assert.Equal(50, (int)game.Interface.GemScore);
			}

			// begun on the last day of last year: within five days the count goes on, later it restarts
			int today = DateTime.Today.DayOfYear;
			// The start is the last day of last year, 365 or 366. On day 3 that is three days
			// back, so a count of 3 becomes 4; on day 10 it restarts at 1.
			int lastYear = DateTime.IsLeapYear(DateTime.Today.Year - 1) ? 366 : 365;
			using (GameSession game = CardWith(lastYear, today))
			{
				Assert.Equal(today < 5 ? today + 1 : 1, Pref(game, "ConsecutiveDaysPlayed"));
			}

			// Four days played since four days ago makes today the fifth. That day gives one
			// Powerup_Maxy instead of gems, and the next reward power-up is a different Powerup_
			// item.
			using (GameSession game = CardWith(Day(4), 4, ", \"CurrentRewardPowerup\": \"Powerup_Maxy\""))
			{
				Assert.Equal(5, Pref(game, "ConsecutiveDaysPlayed"));
				Assert.Contains("label RewardText: x 1", game.Look());
				Assert.Equal(0, (int)game.Interface.GemScore);
				Assert.Equal(1, Amount(game, "Powerup_Maxy"));
				string next = (string)game.Interface.CurrentRewardPowerup;
				Assert.StartsWith("Powerup_", next);
				Assert.NotEqual("Powerup_Maxy", next);
			}
		}

		/// <summary>
		/// One bear purchase: open the power-ups, buy the bear, confirm, close the dialog and wait
		/// half a second.
		/// </summary>
		private static readonly string[] BuyBear = { "click Powerups", "click Buy_Powerup_Bear", "click Purchase", "click CloseBuy", "wait 0.5" };

		[Fact]
		public void TheShoppingTutorialGivesGemsLeadsThroughBearASkinAndAThemeKeepsItsPhaseAndEndsInNew()
		{
			string dir;
			// Setting CompletedShoppingTutorial to 0 overrides GameSession's default of 1. The
			// tutorial gives 4000 gems, hides the start button and keeps the Skins tab closed.
			using (GameSession game = GameSession.AfterRuns(", \"CompletedShoppingTutorial\": 0"))
			{
				dir = game.DataDir;
				Assert.Equal("ShoppingTutorial", game.State);
				Assert.Equal(4000, (int)game.Interface.GemScore);
				Assert.False(game.IsActive("StartCollider"));
				game.Run("click Skins");
				Assert.False(game.IsActive("SkinsTab"));
				game.Run(BuyBear);
				Assert.Equal(3, Pref(game, "ShoppingTutorialPhase"));
			}
			// The restart keeps phase 3 and 3750 gems, so the bear cost 250. The skin and the
			// theme together take it down to 750, a cost of 3000. The final tap ends the tutorial
			// in New, and a start click then begins a run.
			using (GameSession game = new GameSession(dir))
			{
				Assert.Equal(3750, (int)game.Interface.GemScore);
				Assert.Contains("label TutorialText: Equip the bear for your next run.", game.Look());
				game.Run("click Equip_Powerup_Bear", "click Skins", "click Buy_PlayerSkin_Elsa", "click Purchase", "click CloseBuy", "wait 0.5",
					"click Equip_PlayerSkin_Elsa", "click Themes", "click Buy_LevelSkin_Classic", "click Purchase", "click CloseBuy", "wait 0.5",
					"click Equip_LevelSkin_Classic", "wait 0.1", "click CloseStore", "tap");
				Assert.Equal("New", game.State);
				Assert.Equal(1, Pref(game, "CompletedShoppingTutorial"));
				Assert.Equal("Bear", game.Goat.CurrentPowerUp.ToString());
				dynamic unlocks = game.Static("UnlockManager", "Instance");
				Assert.Equal("Elsa", unlocks.CurrentPlayerSkin.ToString());
				Assert.Equal("Classic", unlocks.CurrentLevelSkin.ToString());
				Assert.Equal(750, (int)game.Interface.GemScore);
				game.Run("click StartCollider");
				Assert.Equal("InSession", game.State);
			}
		}

		[Fact]
		public void ARunWorthPostingWhileSignedInStartsTheSubmitTutorialAtTheFlag()
		{
			// A fresh folder holding a saved current-user file starts the game signed in; seed 10
			// fixes the level, so the scripted play is repeatable.
			string dir = Directory.CreateTempSubdirectory("game-test").FullName;
			File.WriteAllText(Path.Combine(dir, "parse_current_user.json"), "{\"ObjectId\": \"p1\", \"Username\": \"Local Player\", \"Fields\": {\"FBName\": \"Local Player\"}}");
			using (GameSession game = new GameSession(dir, seed: 10))
			{
				game.Run("click StartCollider", "wait 2", "tap");
				game.Play(60);
				game.Run("wait 2", "click TryAgain", "wait 2", "click StartCollider");
				game.Play(40);
				// Look's output is the failure message if the score stays under 20. The next play
				// does not jump spikes, so the run ends and the tutorial can begin.
				Assert.True((int)game.Interface.Score >= 20, game.Look());
				game.Play(120, false);
				game.Run("wait 3");
				Assert.Equal("SubmitRunTutorial", game.State);
				Assert.True((bool)game.Interface.ShowSubmitTutorial);
				Assert.Equal(1, Pref(game, "CompletedSubmitTutorial"));
				// Of the tutorial objects, only the one with no parent is used. The arrow's left
				// anchor must point at FlagButton, and Try Again leaves the state unchanged.
				dynamic arrow = game.Find("SubmitRunTutorial").First(tutorial => tutorial.transform.parent == null).transform.Find("SubmitArrow").GetComponent(Stub(game, "UISprite"));
				Assert.True((bool)arrow.enabled);
				Assert.Equal("FlagButton", (string)arrow.leftAnchor.target.name);
				game.Run("click TryAgain", "wait 1");
				Assert.Equal("SubmitRunTutorial", game.State);
			}
		}

		[Fact]
		public void AfterTheSubmitTutorialTheLeaderboardTutorialsFiveStepsAdvanceAndItsDoneFlagIsKept()
		{
			string dir;
			// A finished submit tutorial with LBTStatus 0 starts the leaderboard tutorial; the
			// start click is held back while it runs.
			using (GameSession game = GameSession.AfterRuns(", \"CompletedSubmitTutorial\": 1, \"LBTStatus\": 0"))
			{
				dir = game.DataDir;
				Assert.Equal("LeaderboardTutorial", game.State);
				game.Run("click StartCollider");
				Assert.Equal("LeaderboardTutorial", game.State);
				game.Run("click LeaderboardArrow");
				Assert.Contains("label SearchText: Find runs by name or by score.", game.Look());
				// The host's reply shows that no field takes typing at this step.
				Assert.Equal("nothing takes text now", game.Run("type goat"));
				game.Run("click SearchNext", "click LeaderboardNext", "click SelectNext");
				Assert.Contains("label PickTitle: Pick a run", game.Look());
				game.Run("click PickNext");
				Assert.Equal("New", game.State);
				Assert.False(game.IsActive("LeaderboardTutorial"));
				// LBTStatus 1 is saved, so the restart on the same folder comes up in New without
				// the arrow.
				Assert.Equal(1, Pref(game, "LBTStatus"));
			}
			using (GameSession game = new GameSession(dir))
			{
				Assert.Equal("New", game.State);
				Assert.False(game.IsActive("LeaderboardArrow"));
			}
		}
	}
}
