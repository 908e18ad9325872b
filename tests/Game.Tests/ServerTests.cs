/*
 * Drives whole game sessions against a data folder that holds prefs.json, an optional saved
 * signed-in user, and server_records.json with the server's players and runs. Helpers build these
 * folders: DataDir writes prefs and sign-in, PendingRuns adds runs not yet sent, OnServer writes
 * runs that other players sent, and CopyOf clones a folder. PostedRun plays one run, posts it by
 * the flag and restarts, and xUnit shares that single fixture across the class. Tests therefore
 * read its snapshots or copy its folder and never change it. The tests click, wait and read screen
 * text through Look and Rows to check sync, the leaderboard, search, challenges, continues and gem
 * rewards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// A run posted from a whole run (seed 7, score 35) by a signed-in player, then a restart that
	/// syncs it: the folder, and what the player saw on the way.
	/// </summary>
	public class PostedRun
	{
		/// <summary>
		/// This is the folder as left after the post and the restart. Tests that replay it work on
		/// a copy made by CopyOf.
		/// </summary>
		public readonly string Dir;
		/// <summary>
		/// Screen text and file contents captured at each step, for the flag test and for
		/// RivalOfThePostedRun to read.
		/// </summary>
		public readonly string AfterDeath, AfterFlag, AfterPost, PendingAfterPost, ServerAfterPost, ServerAfterRestart;
		public readonly int Score, RunsAfterPost, RunsAfterRestart;

		public PostedRun()
		{
			// A signed-in player with one run done. Seed 7 fixes the level so the played score
			// reaches the posting threshold checked later.
			Dir = ServerTests.DataDir("\"totalRuns\": 1, \"CompletedSubmitTutorial\": 1", true);
			using (GameSession game = new GameSession(Dir, 7))
			{
				game.Run("click StartCollider");
				game.Play(60);
				AfterDeath = game.Run("wait 3", "look");
				Score = game.Interface.Score;
				AfterFlag = game.Run("click FlagButton", "look");
				AfterPost = game.Run("click BuyWithGems", "wait 0.5", "look");
				// Counted right after the post and before any sync, so the run can be seen waiting
				// locally.
				RunsAfterPost = game.Static("CachedDataManager", "Instance").LocalRunData.Count;
				PendingAfterPost = File.ReadAllText(Path.Combine(Dir, "prefs.json"));
				ServerAfterPost = File.ReadAllText(Path.Combine(Dir, "server_records.json"));
			}
			// A second session on the same folder with no seed. Its start syncs the waiting run,
			// and the count and server file taken here show that.
			using (GameSession game = new GameSession(Dir))
			{
				RunsAfterRestart = game.Static("CachedDataManager", "Instance").LocalRunData.Count;
				ServerAfterRestart = File.ReadAllText(Path.Combine(Dir, "server_records.json"));
			}
		}
	}

	/// <summary>The game's server jobs from the start, with the host's commands, and the rules they rest on.</summary>
	public class ServerTests : IClassFixture<PostedRun>
	{
		private readonly PostedRun _posted;

		public ServerTests(PostedRun posted)
		{
			_posted = posted;
		}

		/// <summary>
		/// Each call makes a fresh temp folder. The prefs text becomes the body of a JSON object,
		/// so an empty string gives {}. Signing in writes a saved current user with object id u1.
		/// </summary>
		public static string DataDir(string prefs, bool signedIn)
		{
			string dir = Directory.CreateTempSubdirectory("game-test").FullName;
			File.WriteAllText(Path.Combine(dir, "prefs.json"), "{" + prefs + "}");
			if (signedIn)
			{
				File.WriteAllText(Path.Combine(dir, "parse_current_user.json"), "{\"ObjectId\": \"u1\", \"Username\": \"Tess\", \"Fields\": {\"FBName\": \"Tess\"}}");
			}
			return dir;
		}

		// an earlier start of a signed-in player whose runs are still to be sent
		private static string PendingRuns(string prefs, params string[] runs)
		{
			// The run list is serialized again as a JSON string, because prefs keeps RunData as
			// text that holds JSON, in the same way as SYNCED_KEYS.
			string list = JsonSerializer.Serialize("[" + string.Join(",", runs) + "]");
			// Listing RunData in SYNCED_KEYS marks the runs as not yet sent, so the session's
			// first sync posts them. Any extra prefs must begin with a comma.
			return DataDir("\"totalRuns\": 1, \"CompletedSubmitTutorial\": 1, \"SYNCED_KEYS\": \"[\\\"RunData\\\"]\", \"RunData\": " + list + prefs, true);
		}

		private static string Run(string owner, int score, int seed = 7, double death = 5000, string version = "1.0")
		{
			// Builds one run record as the game stores it. The default death position of 5000 puts
			// the goal line out of reach. It is formatted with the invariant culture so the
			// decimal point never becomes a comma.
			return "{\"Owner\":\"" + owner + "\",\"Score\":" + score + ",\"Seed\":" + seed + ",\"Jumps\":[],\"Skin\":\"Classic\",\"Level\":\"Frozen\",\"Powerup\":\"None\",\"PowerupStart\":-1000.0,\"PowerupEnd\":-1000.0,\"DeathPosition\":" + death.ToString("F1", System.Globalization.CultureInfo.InvariantCulture) + ",\"CreatedAt\":\"01/01/0001 00:00:00\",\"ID\":null,\"Version\":\"" + version + "\"}";
		}

		// runs that other players sent earlier, as the server keeps them
		private static string OnServer(string dir, params string[] runs)
		{
			// Each run becomes a server record with ids r0, r1, … and owner ids o0, o1, …, created
			// now so it is inside the 48-hour window. The owner name and score are copied out of
			// the run, and the whole run is kept as a JSON string in Data.
			IEnumerable<string> records = runs.Select((run, i) => "{\"ObjectId\": \"r" + i + "\", \"CreatedAt\": \"" + DateTime.UtcNow.ToString("o") + "\", \"OwnerId\": \"o" + i + "\", \"OwnerName\": \"" + JsonDocument.Parse(run).RootElement.GetProperty("Owner").GetString()
				+ "\", \"Score\": " + JsonDocument.Parse(run).RootElement.GetProperty("Score").GetInt32() + ", \"Data\": " + JsonSerializer.Serialize(run) + "}");
			// The players list is left empty, and any server file already in the folder is
			// replaced.
			File.WriteAllText(Path.Combine(dir, "server_records.json"), "{\"Players\": [], \"Runs\": [" + string.Join(",", records) + "]}");
			return dir;
		}

		private static string CopyOf(string dir)
		{
			// Copies only the top-level files, so a test can replay the shared fixture folder
			// without changing it.
			string copy = Directory.CreateTempSubdirectory("game-test").FullName;
			foreach (string file in Directory.GetFiles(dir))
			{
				File.Copy(file, Path.Combine(copy, Path.GetFileName(file)));
			}
			return copy;
		}

		private static dynamic TopRuns(GameSession game)
		{
			return game.Static("CachedDataManager", "Instance").LocalTopLeaderboards;
		}

		private static string[] Rows(GameSession game, string label)
		{
			// Keeps the screen lines shaped "label <name>: <value>" and returns their values. The
			// offset is the name length plus eight, the characters of "label " and ": ", so "label
			// RunScore: 707" gives "707".
			return game.Look().Split('\n').Where(l => l.StartsWith("label " + label + ": ")).Select(l => l.Substring(label.Length + 8).Trim()).ToArray();
		}

		// picks the first row of the leaderboard tab and closes the menu
		private static void ChooseTopRow(GameSession game)
		{
			// The 0.2 s wait lets the list fill before its first item is clicked.
			game.Run("click Leaderboard", "wait 0.2", "click LeaderboardItem(Clone)", "click Leaderboard");
		}

		private static void PlayUntilDeath(GameSession game)
		{
			game.Play(90);
			game.Run("wait 0.1");
		}

		[Fact]
		public void TheLoginButtonSignsInShowsTheLoggedInButtonAndTheTimedSyncReachesTheServer()
		{
			using (GameSession game = new GameSession())
			{
				// A new session has no saved user, so the login button shows.
				Assert.Contains("button: FBConnect", game.Look());
				game.Run("click FBConnect");
				string look = game.Look();
				Assert.Contains("button: FBLoggedIn", look);
				Assert.DoesNotContain("button: FBConnect", look);
				Assert.True((bool)game.Static("SkyVuParse.UserManager", "IsLoggedIn"));
				Assert.False(string.IsNullOrEmpty((string)game.Static("Parse.ParseUser", "CurrentUser").Get<string>("FBName")));
				// The log writer is taken before the wait so that it catches the sync message.
				StringWriter log = game.Log();
				// Waiting 61 s lets the timed sync run, and the player record reaches the server
				// file with its owner id.
				game.Run("wait 61");
				Assert.Contains("Starting Sync", log.ToString());
				Assert.Contains("\"OwnerId\"", File.ReadAllText(Path.Combine(game.DataDir, "server_records.json")));
			}
		}

		[Fact]
		public void TheLeaderboardTabOpenedBeforeSignInShowsTheSearchAndNotTheLoginTextAfterIt()
		{
			// One run is on the server and the player is signed out.
			using (GameSession game = new GameSession(OnServer(DataDir("", false), Run("Peach", 430))))
			{
				game.Run("click Leaderboard", "wait 0.2");
				Assert.Contains("label LoginText", game.Look());
				// The tab is closed, the player signs in and the tab is reopened, which must swap
				// the login text for the search. The lowercase query still finds the one run.
				game.Run("click CloseCollider", "click FBConnect", "wait 0.5", "click Leaderboard", "wait 0.2");
				Assert.DoesNotContain("label LoginText", game.Look());
				game.Run("type pea", "click SearchButton", "wait 0.3");
				Assert.Equal(new[] { "Peach" }, Rows(game, "Owner"));
			}
		}

		[Fact]
		public void ASignInFetchesTheTopRunsAndThePlayersRecordWhichFollowsThemToAnotherDataFolder()
		{
			// A signed-out player with 120 gems and one run on the server.
			string dir = OnServer(DataDir("\"GemScore\": 120", false), Run("Peach", 430));
			using (GameSession game = new GameSession(dir))
			{
				game.Run("click FBConnect", "wait 0.5", "click Leaderboard", "wait 0.2");
				Assert.Equal(new[] { "Peach" }, Rows(game, "Owner"));
				Assert.Contains("input SearchInput", game.Look());
				// The server had no player record yet, so the local 120 gems stay after sign-in.
				Assert.Equal(120, game.Interface.GemScore);
			}
			// the player's record as a sync from another device left it, and a new device
			JsonNode server = JsonNode.Parse(File.ReadAllText(Path.Combine(dir, "server_records.json")));
			// The first player record is the one this sign-in created. Its Data is replaced with
			// 900 currency and four unlocks.
			server["Players"][0]["Data"] = "{\"Currency\":900,\"HighScore\":40,\"Unlocks\":{\"PlayerSkin_Classic\":0,\"PlayerSkin_Hulk\":0,\"LevelSkin_Frozen\":0,\"PlayerSkin_Elsa\":0}}";
			string other = DataDir("\"GemScore\": 120", false);
			File.WriteAllText(Path.Combine(other, "server_records.json"), server.ToJsonString());
			using (GameSession game = new GameSession(other))
			{
				game.Run("click FBConnect", "wait 1");
				// After sign-in the server's 900 currency replaces the local 120 on screen.
				Assert.Contains("label Gems: 900", game.Look());
				// an unlock that this build doesn't sell is passed over
				Assert.True((bool)game.Static("UnlockManager", "Instance").GetUnlockable("PlayerSkin_Elsa").Unlocked);
			}
		}

		[Fact]
		public void TheFlagPostsTheRunFreeAndItIsSentAtTheNextSync()
		{
			// All steps ran once in the PostedRun fixture, and this test only reads its snapshots.
			// The first post is free and offers no video. It leaves PlayerData and RunData pending
			// and saves the free-post time. The server stays empty until the restart syncs the run
			// and empties the local list.
			Assert.True(_posted.Score >= 20);
			Assert.Contains("button: FlagButton", _posted.AfterDeath);
			Assert.Contains("label Price: Free", _posted.AfterFlag);
			Assert.DoesNotContain("BuyWithVideo", _posted.AfterFlag);
			Assert.Contains("popup: FlagCongratsPopup(Clone)", _posted.AfterPost);
			Assert.DoesNotContain("Post your run", _posted.AfterPost);
			Assert.Equal(1, _posted.RunsAfterPost);
			Assert.Contains("\"SYNCED_KEYS\": \"[\\u0022PlayerData\\u0022,\\u0022RunData\\u0022]\"", _posted.PendingAfterPost);
			Assert.Contains("\"LastFreeRunPost\"", _posted.PendingAfterPost);
			Assert.Contains("\"Runs\": []", _posted.ServerAfterPost);
			Assert.Equal(0, _posted.RunsAfterRestart);
			// The restart's sync wrote the run with the player's name and this score, in the
			// file's indented layout.
			Assert.Contains("\"OwnerName\": \"Tess\",\n      \"Score\": " + _posted.Score, _posted.ServerAfterRestart);
		}

		[Fact]
		public void ASyncSendsThePendingRunsPaysTheirPlacingsAtTheNewGameAndKeepsTheTopRunsOfThisVersion()
		{
			// Two runs wait to be sent, one of them from version 0.9.
			using (GameSession game = new GameSession(PendingRuns("", Run("Tess", 50), Run("Tess", 40, version: "0.9"))))
			{
				// The start has already synced, so nothing is pending and both runs are on the
				// server.
				Assert.Equal(0, game.Static("CachedDataManager", "Instance").LocalRunData.Count);
				Assert.DoesNotContain("RunData", Prefs(game, "SYNCED_KEYS"));
				Assert.Equal(2, Regex(File.ReadAllText(Path.Combine(game.DataDir, "server_records.json")), "\"OwnerName\""));
				// Both runs rank in the top twenty of an otherwise empty board, so each pays 200,
				// giving 400. The amount is paid at start, and the pending reward goes back to 0.
				Assert.Equal(400, game.Interface.GemScore);
				Assert.Equal(0, game.Interface.Top100RewardAmount);
				Assert.Contains("popup: Top100CongratsPopup(Clone)", game.Look());
				// Only the run of this version, score 50, stays among the top runs.
				Assert.Equal(1, TopRuns(game).Count);
				Assert.Equal(50, TopRuns(game)[0].Score);

				// A second sync 61 s later must neither pay again nor bring the old-version run
				// back.
				game.Run("wait 61");
				Assert.Equal(1, TopRuns(game).Count);
				Assert.Equal(400, game.Interface.GemScore);
			}
		}

		private static string Prefs(GameSession game, string key)
		{
			// Returns the raw text of one prefs.json entry. GetProperty throws if the key is
			// missing.
			return JsonDocument.Parse(File.ReadAllText(Path.Combine(game.DataDir, "prefs.json"))).RootElement.GetProperty(key).ToString();
		}

		private static int Regex(string text, string what)
		{
			// The argument is a regex pattern. The patterns used here are quoted names, which
			// match literally.
			return System.Text.RegularExpressions.Regex.Matches(text, what).Count;
		}

		[Fact]
		public void TheLeaderboardListsTheTopRunsAndSearchesByNameOrScoreWithACooldown()
		{
			// Four runs are on the server, and the board must list them by score, highest first.
			string[] samples = { Run("Sam K", 707), Run("Peach", 430), Run("Bowser", 123), Run("Mario", 23) };
			using (GameSession game = new GameSession(OnServer(DataDir("", true), samples)))
			{
				game.Run("click Leaderboard", "wait 0.2");
				Assert.Equal(new[] { "Sam K", "Peach", "Bowser", "Mario" }, Rows(game, "Owner"));
				Assert.Equal(new[] { "707", "430", "123", "23" }, Rows(game, "RunScore"));
				// A run created just now shows 48 hours left.
				Assert.Equal("48H", Rows(game, "HoursLeft")[0]);

				game.Run("type pea", "click SearchButton", "wait 0.3");
				Assert.Equal(new[] { "Peach" }, Rows(game, "Owner"));
				// After a search the input shows the 10-second cooldown and takes no text.
				// Clicking search during the cooldown brings back the full list of four.
				Assert.Contains("input SearchInput: 10", game.Look());
				Assert.Equal("nothing takes text now", game.Run("type 123"));
				game.Run("click SearchButton", "wait 0.1");
				Assert.Equal(4, Rows(game, "Owner").Length);

				// Once the 10 s have passed, a number searches by score, and a name with no match
				// shows the no-results label.
				game.Run("wait 10", "type 123", "click SearchButton", "wait 0.3");
				Assert.Equal(new[] { "Bowser" }, Rows(game, "Owner"));
				game.Run("wait 10", "type nobody", "click SearchButton", "wait 0.3");
				Assert.Empty(Rows(game, "Owner"));
				Assert.Contains("label NoResults: No results", game.Look());
				// An empty search, made with no further wait, lists all four runs again.
				game.Run("type", "click SearchButton", "wait 0.1");
				Assert.Equal(4, Rows(game, "Owner").Length);
			}
		}

		[Fact]
		public void AChosenRunIsReplayedByAGhostOnItsLevelAndPassingItsGoalLineWinsItsTopReward()
		{
			// Works on a copy of the fixture folder, whose one run came back from the server at
			// restart.
			using (GameSession game = new GameSession(CopyOf(_posted.Dir)))
			{
				dynamic run = TopRuns(game)[0];
				ChooseTopRow(game);
				// Choosing a row puts the replay manager in Play and sets the level generator to
				// the run's seed.
				Assert.Equal("Play", game.Static("ReplayManager", "Instance").Mode.ToString());
				Assert.Equal((int)run.Seed, (int)game.Static("RandomGenerator", "Instance").Seed);
				game.Run("click StartCollider", "wait 0.1");
				// The goal line sits at the run's death position, to two decimal places.
				Assert.Equal((float)(double)run.DeathPosition, (float)game.Find("ChallengeGoalLine").Single().transform.position.x, 2);

				PlayUntilDeath(game);
				dynamic ghost = game.Find("GhostPlayer").Single();
				// The ghost replays a run with the same seed and the same play, so it ends within
				// one unit of the goat in both x and y.
				Assert.InRange((float)ghost.transform.position.x - game.GoatX, -1f, 1f);
				Assert.InRange((float)ghost.transform.position.y - (float)game.Goat.transform.position.y, -1f, 1f);
				Assert.Contains("label Title: Continue?", game.Look());

				// A gem continue costs 100, and passing the goal line then wins 200, so the total
				// is gems − 100 + 200.
				int gems = game.Interface.GemScore;
				game.Run("click ContinueGems", "click ContinueReady", "wait 3");
				Assert.True((bool)game.Static("ReplayPlayer", "Instance").BeatChallenge);
				PlayUntilDeath(game);
				game.Run("wait 3");
				string look = game.Look();
				Assert.Contains("label Title: You won!", look);
				Assert.Contains("label Message: You beat a top run and won 200 gems!", look);
				Assert.Equal(gems - 100 + 200, game.Interface.GemScore);

				// After the win the game goes back to Record, and choosing the same run again
				// offers no reward.
				game.Run("click CloseButton", "wait 3", "click TryAgain", "wait 2");
				Assert.Equal("Record", game.Static("ReplayManager", "Instance").Mode.ToString());
				ChooseTopRow(game);
				Assert.Equal(0, game.Static("ReplayPlayer", "Instance").RewardAmount);
			}
		}

		// the posted run by another player, with its goal line out of reach
		private string RivalOfThePostedRun()
		{
			// Takes the stored run from the fixture's server file, moves its goal line to 5000 and
			// gives it another owner name.
			string data = JsonDocument.Parse(_posted.ServerAfterRestart).RootElement.GetProperty("Runs")[0].GetProperty("Data").GetString();
			data = System.Text.RegularExpressions.Regex.Replace(data, "\"DeathPosition\":[0-9.]+", "\"DeathPosition\":5000.0");
			return data.Replace("\"Owner\":\"Tess\"", "\"Owner\":\"Rival\"");
		}

		[Fact]
		public void AfterADeathInAChallengeGemsBuyARespawnWithThePowerBallAndTheTimeoutEndsTheRun()
		{
			// The rival run waits to be sent, with 300 gems preset, and the start's sync pays its
			// placing.
			using (GameSession game = new GameSession(PendingRuns(", \"GemScore\": 300", RivalOfThePostedRun())))
			{
				// CloseButton dismisses the popup shown at start.
				game.Run("click CloseButton", "wait 0.3");
				ChooseTopRow(game);
				game.Run("click StartCollider");
				PlayUntilDeath(game);
				float deathX = game.GoatX;
				Assert.Contains("label Price: 100", game.Look());
				game.Run("click ContinueGems");
				// 300 preset gems plus 200 for the synced run's placing, less the 100 continue,
				// leaves 400.
				Assert.Equal(400, game.Interface.GemScore);
				game.Run("click ContinueReady");
				Assert.Equal("Running", game.Find("GhostPlayer").Single().CurrentPlayerState.ToString());
				Assert.Equal("PowerBall", game.Goat.CurrentPowerUp.ToString());
				// The goat respawns within one unit past where it died, with the PowerBall, while
				// the ghost keeps running.
				Assert.InRange(game.GoatX, deathX, deathX + 1);
				Assert.DoesNotContain("ContinueReady", game.Run("wait 0.3", "look"));

				PlayUntilDeath(game);
				// The second death comes more than five units further on and asks 200. Left alone
				// for 7 s, the offer times out and the run ends with gems unchanged.
				Assert.True(game.GoatX > deathX + 5);
				Assert.Contains("label Price: 200", game.Look());
				game.Run("wait 7");
				Assert.Equal("Dead", game.Goat.CurrentPlayerState.ToString());
				Assert.Contains("label Title: So close!", game.Run("wait 2", "look"));
				Assert.Equal(400, game.Interface.GemScore);

				// Trying again keeps the replay in Play on the same rival run, with a single
				// ghost.
				game.Run("click CloseButton", "wait 3", "click TryAgain", "wait 2");
				Assert.Equal("Play", game.Static("ReplayManager", "Instance").Mode.ToString());
				Assert.Equal("Rival", game.Static("ReplayPlayer", "Instance").CurrentChallenge.Owner);
				Assert.Single(game.Find("GhostPlayer"));
			}
		}

		[Fact]
		public void PlacingsPayTwoHundredInTheTopTwentyOneHundredToFiftyElseFiftyOnceAtTheNewGame()
		{
			// Rivals score 10000 down to 9220 in steps of ten. The three pending runs then rank
			// 1st with 20000, 30th with 9725 (below 28 rivals and the 20000), and 80th with 9235
			// (below 77 rivals and both own runs). They pay 200 + 100 + 50 = 350.
			string[] rivals = Enumerable.Range(0, 79).Select(i => Run("Rival" + i, 10000 - 10 * i)).ToArray();
			string dir = OnServer(PendingRuns("", Run("Tess", 20000), Run("Tess", 9725), Run("Tess", 9235)), rivals);
			using (GameSession game = new GameSession(dir))
			{
				Assert.Equal(350, game.Interface.GemScore);
				Assert.Equal(0, game.Interface.Top100RewardAmount);
				Assert.Equal(82, TopRuns(game).Count);
			}
			// A restart on the same folder pays nothing more and shows no popup.
			using (GameSession game = new GameSession(dir))
			{
				Assert.Equal(350, game.Interface.GemScore);
				Assert.DoesNotContain("Top100CongratsPopup", game.Look());
			}
		}

		[Fact]
		public void WithinFortyEightHoursOfAFreePostAPostCostsGemsOrAVideoAndATooLowScorePostsNothing()
		{
			// The last free post was 47 hours ago, inside the 48-hour window, so this post has a
			// price.
			long lastFree = DateTime.Now.AddHours(-47).Ticks;
			string prefs = "\"totalRuns\": 1, \"CompletedSubmitTutorial\": 1, \"GemScore\": 50, \"LastFreeRunPost\": \"" + lastFree + "\"";
			using (GameSession game = new GameSession(DataDir(prefs, true), 7))
			{
				game.Run("click StartCollider");
				game.Play(60);
				string look = game.Run("wait 3", "click FlagButton", "look");
				Assert.Contains("label Price: 100", look);
				Assert.Contains("button: BuyWithVideo", look);
				int gems = game.Interface.GemScore;
				// 50 gems cannot pay 100, so no run is saved.
				Assert.Contains("label Status: Not enough gems!", game.Run("click BuyWithGems", "wait 0.5", "look"));
				Assert.Equal(0, game.Static("CachedDataManager", "Instance").LocalRunData.Count);
				// offline, no post, and the gems stay
				game.Interface.GemScore = gems = 150;
				game.Online(false);
				Assert.Contains("popup: NoInternetPopup(Clone)", game.Run("click BuyWithGems", "wait 0.5", "look"));
				Assert.Equal(150, game.Interface.GemScore);
				game.Online(true);
				game.Run("click CloseButton", "wait 1");
				// Back online, the video path posts the run without spending gems and leaves the
				// free-post time as it was.
				Assert.Contains("popup: FlagCongratsPopup(Clone)", game.Run("click BuyWithVideo", "wait 0.5", "look"));
				Assert.Equal(1, game.Static("CachedDataManager", "Instance").LocalRunData.Count);
				Assert.Equal(gems, game.Interface.GemScore);
				Assert.Equal(lastFree, (long)game.Interface.LastFreeRunPost);
			}
			// Seed 1 gives a score under 20, and below that the flag offers no way to post.
			using (GameSession game = new GameSession(DataDir("\"totalRuns\": 1, \"CompletedSubmitTutorial\": 1", true), 1))
			{
				game.Run("click StartCollider");
				game.Play(60);
				string look = game.Run("wait 3", "click FlagButton", "look");
				Assert.True(game.Interface.Score < 20);
				Assert.Contains("label Status: Your score is too low to post.", look);
				Assert.DoesNotContain("BuyWith", look);
				Assert.Equal(0, game.Static("CachedDataManager", "Instance").LocalRunData.Count);
			}
		}

		[Fact]
		public void TheVideoButtonsOfTheContinueAndTheFlagPopupsPlayTheAdFirst()
		{
			// Each video button is checked by the log line its ad writes.
			using (GameSession game = new GameSession(PendingRuns(", \"GemScore\": 1000", RivalOfThePostedRun())))
			{
				StringWriter log = game.Log();
				game.Run("click CloseButton", "wait 0.3");
				ChooseTopRow(game);
				game.Run("click StartCollider");
				PlayUntilDeath(game);
				Assert.Contains("button: ContinueReady", game.Run("click ContinueVideo", "look"));
				Assert.Contains("Ad ContinueVideo", log.ToString());
			}
			// A free post an hour ago makes the flag popup offer the video.
			string prefs = "\"totalRuns\": 1, \"CompletedSubmitTutorial\": 1, \"LastFreeRunPost\": \"" + DateTime.Now.AddHours(-1).Ticks + "\"";
			using (GameSession game = new GameSession(DataDir(prefs, true), 7))
			{
				StringWriter log = game.Log();
				game.Run("click StartCollider");
				game.Play(60);
				game.Run("wait 3", "click FlagButton");
				Assert.Contains("popup: FlagCongratsPopup(Clone)", game.Run("click BuyWithVideo", "wait 0.5", "look"));
				Assert.Contains("Ad PostRunVideo", log.ToString());
			}
		}

		[Fact]
		public void EachContinueCostsOneHundredGemsMoreOnlyTheFirstOffersAVideoAndTheFourthDeathEndsTheRun()
		{
			// Gems start at 1000, and the synced rival run's placing adds 200, making 1200.
			using (GameSession game = new GameSession(PendingRuns(", \"GemScore\": 1000", RivalOfThePostedRun())))
			{
				game.Run("click CloseButton", "wait 0.3");
				ChooseTopRow(game);
				game.Run("click StartCollider");
				PlayUntilDeath(game);
				string look = game.Look();
				Assert.Contains("label Price: 100", look);
				Assert.Contains("button: ContinueVideo", look);
				game.Run("click ContinueVideo", "click ContinueReady", "wait 0.3");
				// The second and third continues cost 200 and 300 and offer no video. The first,
				// taken by video, cost nothing, so 1200 − 200 − 300 remain.
				foreach (int price in new[] { 200, 300 })
				{
					PlayUntilDeath(game);
					look = game.Look();
					Assert.Contains("label Price: " + price, look);
					Assert.DoesNotContain("ContinueVideo", look);
					game.Run("click ContinueGems", "click ContinueReady", "wait 0.3");
				}
				Assert.Equal(1200 - 200 - 300, game.Interface.GemScore);
				// The fourth death offers no continue.
				PlayUntilDeath(game);
				Assert.DoesNotContain("ContinueGems", game.Look());
				Assert.Contains("label Title: So close!", game.Run("wait 3", "look"));
			}
		}

		[Fact]
		public void AChallengePaysByItsPlaceInTheTopRunsEvenFoundBySearchAndNothingOnceRewarded()
		{
			// Sixty rivals score 1000 down to 410. RewardedRuns lists r1, the 990 run, as already
			// paid.
			string[] rivals = Enumerable.Range(0, 60).Select(i => Run("Rival" + i, 1000 - 10 * i)).ToArray();
			using (GameSession game = new GameSession(OnServer(DataDir("\"RewardedRuns\": \"[\\\"r1\\\"]\"", true), rivals)))
			{
				game.Run("click Leaderboard", "wait 0.2");
				// Each search finds one run by score after a 10 s wait that clears the cooldown.
				// Ranks 1, 2, 36 and 56 pay 200, 0 (already rewarded), 100 and 50.
				int[] rewards = new[] { 1000, 990, 650, 450 }.Select(score =>
				{
					game.Run("wait 10", "type " + score, "click SearchButton", "wait 0.3", "click LeaderboardItem(Clone)");
					Assert.True((bool)game.Static("ReplayPlayer", "Instance").Top100);
					return (int)game.Static("ReplayPlayer", "Instance").RewardAmount;
				}).ToArray();
				Assert.Equal(new[] { 200, 0, 100, 50 }, rewards);
			}
		}

		// plays the chosen run until the goat dies; where the ghost is then, as the screen shows it
		private static float GhostXAfterPlay(GameSession game)
		{
			game.Run("click StartCollider");
			PlayUntilDeath(game);
			// The ghost line reads "ghost: x <x> y <y> …", so the third space-separated word is
			// the x value.
			return float.Parse(GhostLine(game).Split(' ')[2], System.Globalization.CultureInfo.InvariantCulture);
		}

		private static string GhostLine(GameSession game)
		{
			// Single throws unless exactly one ghost line is shown.
			return game.Look().Split('\n').Single(l => l.StartsWith("ghost: "));
		}

		[Fact]
		public void APostedBearRunsGhostUsesItsBearAndDiesWhereTheRunDied()
		{
			// One Bear power-up is in stock, and it is equipped before the run.
			string dir = DataDir("\"totalRuns\": 1, \"CompletedSubmitTutorial\": 1, \"Amount:Powerup_Bear\": 1", true);
			using (GameSession game = new GameSession(dir, 7))
			{
				game.Run("click Powerups", "click Equip_Powerup_Bear", "click CloseStore", "click StartCollider");
				game.Play(20);
				game.Play(60, false);
				// The flag posts the run, and the next session's start syncs it.
				game.Run("wait 3", "click FlagButton", "click BuyWithGems", "wait 0.5");
			}
			using (GameSession game = new GameSession(dir))
			{
				dynamic run = TopRuns(game)[0];
				Assert.Equal("Bear", (string)run.Powerup);
				ChooseTopRow(game);
				// Before the start, the ghost stands at the origin, idle, with the Bear.
				Assert.Contains("ghost: x 0.0 y 0.0  Idle grounded  power-up: Bear", game.Look());
				// The ghost stops within one unit of the recorded death position.
				Assert.InRange(GhostXAfterPlay(game), (float)(double)run.DeathPosition - 1, (float)(double)run.DeathPosition + 1);
			}
		}

		[Fact]
		public void APrincessFloatRunCanBeChallengedAndItsGhostUsesTheFloat()
		{
			// The rival run now holds a PrincessFloat with start 20.0 and end 24.0.
			string run = RivalOfThePostedRun().Replace("\"Powerup\":\"None\",\"PowerupStart\":-1000.0,\"PowerupEnd\":-1000.0", "\"Powerup\":\"PrincessFloat\",\"PowerupStart\":20.0,\"PowerupEnd\":24.0");
			using (GameSession game = new GameSession(PendingRuns("", run)))
			{
				game.Run("click CloseButton", "wait 0.3");
				ChooseTopRow(game);
				Assert.EndsWith("power-up: PrincessFloat", GhostLine(game));
				game.Run("click StartCollider");
				game.Play(3);
				// Soon after the start the ghost is running with no power-up active, though it
				// showed the float before the start.
				string ghost = GhostLine(game);
				Assert.Contains("Running", ghost);
				Assert.EndsWith("power-up: None", ghost);
			}
		}

		[Fact]
		public void ANewPlayersFirstRunPostedAfterSigningInIsChallengedOnItsOwnLevel()
		{
			// An empty folder, so a new player with no prefs.
			string dir = Directory.CreateTempSubdirectory("game-test").FullName;
			using (GameSession game = new GameSession(dir, 7))
			{
				game.Run("click FBConnect", "click StartCollider", "wait 2", "tap");
				// A new player's first run brings up the jump tutorial.
				Assert.Equal("JumpTutorial", game.State);
				game.Play(60);
				game.Run("wait 3", "click FlagButton", "click BuyWithGems", "wait 0.5");
			}
			// another start, whose own level is another
			using (GameSession game = new GameSession(dir, 8))
			{
				// The synced run keeps its own level, Frozen, even though this session was started
				// with another seed.
				dynamic run = TopRuns(game)[0];
				Assert.Equal("Frozen", (string)run.Level);
				ChooseTopRow(game);
				Assert.InRange(GhostXAfterPlay(game), (float)(double)run.DeathPosition - 1, (float)(double)run.DeathPosition + 1);
			}
		}

		[Fact]
		public void ASyncEmptiesTheSavedRunsSoALaterPostSendsOnlyItsNewRun()
		{
			string dir = PendingRuns("", Run("Tess", 50));
			using (GameSession game = new GameSession(dir))
			{
				// The timed sync sends the pending run and leaves RunData as an empty list.
				game.Run("wait 61");
				Assert.Equal("[]", Prefs(game, "RunData"));
			}
			using (GameSession game = new GameSession(dir, 7))
			{
				game.Run("click StartCollider");
				game.Play(60);
				// The post's sync sends only the new run, so the board holds the old 50 and this
				// score, with no second copy of the 50.
				game.Run("wait 3", "click FlagButton", "click BuyWithGems", "wait 61", "click Leaderboard", "wait 0.2");
				Assert.Equal(new[] { "50", game.Interface.Score.ToString() }, Rows(game, "RunScore"));
			}
		}

		[Fact]
		public void GemsSavedWhileASyncIsOutAreSentAtTheNextSync()
		{
			using (GameSession game = new GameSession(DataDir("\"totalRuns\": 1", true)))
			{
				StringWriter log = game.Log();
				game.Interface.GemScore = 200;
				// Polls until a sync has started, then changes gems while it is out. The following
				// sync must carry 555.
				game.Run("wait 59");
				while (!log.ToString().Contains("Starting Sync"))
				{
					game.Run("wait 0.05");
				}
				game.Interface.GemScore = 555;
				game.Run("wait 61");
				Assert.Contains("Currency\\u0022:555", File.ReadAllText(Path.Combine(game.DataDir, "server_records.json")));
			}
		}

		[Fact]
		public void ARunOlderThanFortyEightHoursLeavesTheTopRunsAndTheSearches()
		{
			string dir = OnServer(DataDir("", true), Run("Old", 300), Run("New", 200));
			string path = Path.Combine(dir, "server_records.json");
			JsonNode records = JsonNode.Parse(File.ReadAllText(path));
			// The first run is backdated 49 hours, past the 48-hour window.
			records["Runs"][0]["CreatedAt"] = DateTime.UtcNow.AddHours(-49).ToString("o");
			File.WriteAllText(path, records.ToJsonString());
			using (GameSession game = new GameSession(dir))
			{
				game.Run("click Leaderboard", "wait 0.2");
				Assert.Equal(new[] { "New" }, Rows(game, "Owner"));
				game.Run("type Old", "click SearchButton", "wait 0.3");
				Assert.Empty(Rows(game, "Owner"));
			}
		}
	}
}
