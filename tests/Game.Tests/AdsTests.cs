using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace Game.Tests
{
	/// <summary>Ads, free gems and analytics, each from a start with the host's commands.</summary>
	public class AdsTests
	{
		// resumed three times, the daily reward of today collected
		private static string Resumed(string prefs = "")
		{
			// The fragment starts with a comma because AfterRuns puts it after "totalRuns": 1
			// inside braces; any extra prefs go at the end, so Resumed(", \"CompletedIAP\": 1")
			// ends with ..."Today": <day>, "CompletedIAP": 1. Dates here are days of the year, not
			// full dates.
			int today = DateTime.Today.DayOfYear;
			return ", \"NumResumes\": 3, \"CollectedDailyReward\": 1, \"LastDate\": " + today + ", \"Today\": " + today + prefs;
		}

		// sets a static of the stand-ins, as the outside world would (the player, the network)
		private static void SetStatic(GameSession game, string type, string property, string value)
		{
			// The type is looked up in the assembly of the SkyVuAdManager instance's runtime type,
			// which this session loaded in its own context, so the change reaches only this start;
			// a name that assembly lacks gives null, and the next line then throws.
			Type t = ((object)game.Static("SkyVuAdManager", "Instance")).GetType().Assembly.GetType(type);
			PropertyInfo p = t.GetProperty(property);
			// The text is parsed into the property's own enum type, so value must be one of its
			// member names (for example "Skipped" or "NotReachable"), and the property must be
			// static because no instance is passed.
			p.SetValue(null, Enum.Parse(p.PropertyType, value));
		}

		private static StringWriter CaptureLog(GameSession game)
		{
			Type debug = ((object)game.Static("SkyVuAdManager", "Instance")).GetType().Assembly.GetType("UnityEngine.Debug");
			StringWriter log = new StringWriter();
			debug.GetField("Output").SetValue(null, log);
			debug.GetField("Verbose").SetValue(null, true);
			return log;
		}

		// a run that ends at the first spike, then what the end of the run shows
		private static void DieAndTryAgain(GameSession game)
		{
			// Each call is one whole run and the end-of-run screen: 14 seconds after the start
			// click, then Try Again and 3 seconds for the next start. The run counters the tests
			// check go up by one per call.
			game.Run("click StartCollider", "wait 14", "click TryAgain", "wait 3");
		}

		[Fact]
		public void AWatchedUnityAdAddsFiveToElevenGems()
		{
			using (GameSession game = GameSession.AfterRuns())
			{
				game.Run("click UnityAdsButton");
				// InRange is inclusive, so 5 and 11 both pass; the gem count starts from the prefs
				// written by AfterRuns, which hold no GemScore. A missing BottomLabel means no
				// skip or no-ad message was shown.
				Assert.InRange((int)game.Interface.GemScore, 5, 11);
				Assert.DoesNotContain("label BottomLabel", game.Look());
			}
		}

		[Fact]
		public void ASkippedUnityAdOrNoAdOfflineAddsNoGems()
		{
			using (GameSession game = GameSession.AfterRuns())
			{
				SetStatic(game, "UnityEngine.Advertisements.Advertisement", "PlayerResult", "Skipped");
				// Run returns what only its last line, "look", printed, so the label is read after
				// the click has been handled.
				Assert.Contains("label BottomLabel: You skipped the Ad", game.Run("click UnityAdsButton", "look"));
				SetStatic(game, "UnityEngine.Application", "internetReachability", "NotReachable");
				Assert.Contains("label BottomLabel: Dont have any ad right now", game.Run("click UnityAdsButton", "look"));
				Assert.Equal(0, (int)game.Interface.GemScore);
			}
		}

		[Fact]
		public void TapjoyConnectsAddsARiseInItsBalanceAndShowsTheAfterRunVideoOnTheCountedRuns()
		{
			using (GameSession game = GameSession.AfterRuns())
			{
				StringWriter log = CaptureLog(game);
				Assert.True((bool)game.Static("TapjoyUnity.Tapjoy", "IsConnected"));
				// The balance file sits in this start's own DataDir. The first click turns a
				// balance of 7 into 7 gems; the second click, with the file unchanged, adds
				// nothing, so the count stays 7.
				File.WriteAllText(Path.Combine(game.DataDir, "tapjoy-balance.txt"), "7");
				game.Run("click InAppStoreButton");
				Assert.Contains("Tapjoy: InAppStore shown and finished", log.ToString());
				Assert.Equal(7, (int)game.Interface.GemScore);
				game.Run("click InAppStoreButton");
				Assert.Equal(7, (int)game.Interface.GemScore);

				DieAndTryAgain(game);
				DieAndTryAgain(game);
				// After two runs the after-run video has not been logged; it is logged after the
				// third, and PlayGameCount then reads 1.
				Assert.DoesNotContain("AfterRun shown", log.ToString());
				DieAndTryAgain(game);
				Assert.Contains("Tapjoy: AfterRun shown and finished", log.ToString());
				Assert.Equal(1, (int)game.Static("TapjoyAdManager", "Instance").PlayGameCount);
			}
		}

		[Fact]
		public void TheEndRunVideoIsFetchedAndShownAfterThePreAdPopupAndTheNativeAdOnTheCountedRuns()
		{
			using (GameSession game = GameSession.AfterRuns(Resumed()))
			{
				StringWriter log = CaptureLog(game);
				// The counter is set through the dynamic Interface. One run takes it from 29 to
				// 30, and the next run brings the video.
				game.Interface.NumOfRunsWithoutVideoAd = 29;
				DieAndTryAgain(game);
				Assert.Equal(30, (int)game.Interface.NumOfRunsWithoutVideoAd);
				// Four seconds into the run the Timer label still shows, so the run is in progress
				// when the counter is 30; six seconds later the video has played, the counter is
				// back to 0 and the label is gone.
				game.Run("click StartCollider", "wait 4");
				Assert.Contains("label Timer:", game.Look());
				game.Run("wait 6");
				Assert.Contains("Ad EndRunVideo shown and finished", log.ToString());
				Assert.DoesNotContain("not fetched", log.ToString());
				Assert.Equal(1, (int)game.Interface.VideosAdsShownToday);
				Assert.Equal(0, (int)game.Interface.NumOfRunsWithoutVideoAd);
				Assert.DoesNotContain("label Timer:", game.Look());

				game.Run("wait 4", "click TryAgain", "wait 3");
				// After the video run the counter without any ad reads 30, and one more run shows
				// the full-screen ad without a fetch and leaves it at 1.
				Assert.Equal(30, (int)game.Interface.NumOfRunsWithoutAd);
				DieAndTryAgain(game);
				Assert.Contains("Ad EndRunFAA (not fetched) shown and finished", log.ToString());
				Assert.Equal(1, (int)game.Interface.NumOfRunsWithoutAd);
			}
		}

		[Fact]
		public void WithAdsShownTryAgainReloadsAsSoonAsTheAdIsFetched()
		{
			using (GameSession game = GameSession.AfterRuns(Resumed()))
			{
				StringWriter log = CaptureLog(game);
				DieAndTryAgain(game);
				game.Run("click StartCollider", "wait 14");
				// The counter is raised while the end-of-run screen shows, before Try Again, so
				// the video is fetched during the following 3 seconds.
				game.Interface.NumOfRunsWithoutVideoAd = 40;
				game.Run("click TryAgain", "wait 3");
				Assert.Contains("Ad EndRunVideo fetched", log.ToString());
				// The state must be New only 0.7 seconds after Try Again, which holds only if the
				// fetched ad lets Try Again reload at once.
				game.Run("click StartCollider", "wait 20", "click TryAgain", "wait 0.7");
				Assert.Equal("New", game.State);
			}
		}

		[Fact]
		public void NoAdAfterAnIAPOrOfflineAndAtMostTwoVideosADay()
		{
			// Each using block is a separate start with its own temp DataDir, so a pref set in one
			// block does not carry into the next.
			using (GameSession game = GameSession.AfterRuns(Resumed(", \"CompletedIAP\": 1")))
			{
				StringWriter log = CaptureLog(game);
				game.Interface.NumOfRunsWithoutVideoAd = 40;
				game.Interface.NumOfRunsWithoutAd = 40;
				DieAndTryAgain(game);
				Assert.DoesNotContain("Ad End", log.ToString());
			}
			using (GameSession game = GameSession.AfterRuns(Resumed()))
			{
				StringWriter log = CaptureLog(game);
				SetStatic(game, "UnityEngine.Application", "internetReachability", "NotReachable");
				game.Interface.NumOfRunsWithoutVideoAd = 40;
				DieAndTryAgain(game);
				Assert.DoesNotContain("Ad End", log.ToString());
			}
			using (GameSession game = GameSession.AfterRuns(Resumed(", \"DailyVideoAdsShown\": 1")))
			{
				StringWriter log = CaptureLog(game);
				game.Interface.NumOfRunsWithoutVideoAd = 40;
				DieAndTryAgain(game);
				// Starting from one video shown today, this run's video makes two. The next run,
				// with both counters at 40, gets the full-screen ad instead and the count stays at
				// 2.
				Assert.Equal("New", game.State);
				Assert.Equal(2, (int)game.Interface.VideosAdsShownToday);
				game.Interface.NumOfRunsWithoutVideoAd = 40;
				game.Interface.NumOfRunsWithoutAd = 40;
				DieAndTryAgain(game);
				Assert.Equal(2, (int)game.Interface.VideosAdsShownToday);
				Assert.Contains("Ad EndRunFAA", log.ToString());
			}
		}

		[Fact]
		public void FreeGemsShowsAfterThreeResumesAndItsAdTimeoutClearsTheAdAfterEightSeconds()
		{
			using (GameSession game = GameSession.AfterRuns(Resumed()))
			{
				game.Run("click FreeGems");
				dynamic ads = game.Static("SkyVuAdManager", "Instance");
				dynamic social = game.Static("SocialMediaManager", "Instance");
				// Both flags are set by hand to stand for an ad in progress; they must still be
				// set at 7.5 seconds and cleared by 8.5 seconds, which puts the timeout between
				// the two.
				ads.PlayingAd = true;
				social.OtherAppFocus = true;
				game.Run("wait 7.5");
				Assert.True((bool)ads.PlayingAd && (bool)social.OtherAppFocus);
				game.Run("wait 1");
				Assert.False((bool)ads.PlayingAd || (bool)social.OtherAppFocus);

				SetStatic(game, "UnityEngine.Application", "internetReachability", "NotReachable");
				Assert.Contains("popup: NoInternetPopup(Clone)", game.Run("click FreeGems", "look"));
			}
			// With two resumes, one short of three, the button is not there; IsActive uses
			// GameObject.Find, which finds only active objects.
			using (GameSession game = GameSession.AfterRuns(", \"NumResumes\": 2"))
			{
				Assert.False(game.IsActive("FreeGems"));
			}
		}

		[Fact]
		public void LeavingTheAppThreeTimesBringsTheFreeGemsButtonAndTheNativeAdOnTheCountedRun()
		{
			using (GameSession game = GameSession.AfterRuns())
			{
				StringWriter log = CaptureLog(game);
				// Each leave counts as one resume, so three of them give NumOfResumes 3 without
				// prefs. The button appears after the next run, and the full-screen ad is logged
				// two runs later.
				game.Run("leave", "leave", "leave");
				Assert.Equal(3, (int)game.Interface.NumOfResumes);
				DieAndTryAgain(game);
				Assert.True(game.IsActive("FreeGems"));
				DieAndTryAgain(game);
				DieAndTryAgain(game);
				Assert.Contains("Ad EndRunFAA", log.ToString());
			}
		}

		[Fact]
		public void AnalyticsEventsAreWrittenWithTheirParameters()
		{
			using (GameSession game = GameSession.AfterRuns())
			{
				StringWriter log = CaptureLog(game);
				DieAndTryAgain(game);
				string text = log.ToString();
				Assert.Contains("Upsight event: Begin {\"st1\":\"Game\"}", text);
				Assert.Contains("Analytics event: Game_Begin", text);
				Assert.Contains("Upsight event: 0 {\"st1\":\"Comparison\",\"st2\":\"Score\"}", text);
				Assert.Contains("Upsight event: Try_Again {\"st1\":\"End_Of_Run\"}", text);
				// Contains checks only a prefix, so any parameters after the cause of death are
				// not checked.
				Assert.Contains("Analytics event: run_info {Time_Lasted=2, Score=0, Cause_of_Death=spike_floor", text);

				// a score past 500 falls in the last range, which Try Again names at once
				game.Run("click StartCollider", "wait 0.5");
				// 501 points give a score of at least 501, which is past 500. The stopwatch limits
				// the Try Again click to one second, and the range label's upper bound equals
				// int.MaxValue.
				for (int i = 0; i < 501; i++)
				{
					game.Goat.AwardPoint();
				}
				game.Run("wait 14");
				System.Diagnostics.Stopwatch click = System.Diagnostics.Stopwatch.StartNew();
				game.Run("click TryAgain");
				Assert.InRange(click.ElapsedMilliseconds, 0, 1000);
				Assert.Contains("Analytics event: run_score_range_0-2147483647", log.ToString());
			}
		}
	}
}
