/*
 * Checks level themes, the day and night cycle, events in a run, sound and settings. Sessions come
 * from GameSession.AfterRuns, with prefs for the theme, unlocks or high score and with seeds whose
 * layouts the tests rely on. PlayUntil steps play until a condition holds, Played reads the sounds
 * shown in a look, and Ahead lists objects more than a unit in front of the goat. NightRun tries
 * seeds until a signed-in run survives into the night, then hands that live session to the night
 * test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace Game.Tests
{
	/// <summary>Level themes, day and night, the run's events, sound and settings, each from a fresh start.</summary>
	public class ThemesDayNightSoundSettingsTests
	{
		private static void PlayUntil(GameSession game, Func<bool> done)
		{
			// At most 600 steps of 0.1 seconds, 60 seconds of play, ending early on the condition
			// or a death. The condition is asserted afterwards, so dying first fails the test.
			for (int i = 0; i < 600 && !done() && !(bool)game.Goat.IsDead; i++)
			{
				game.Play(0.1f);
			}
			Assert.True(done());
		}

		// the sounds that the look shows played since the last look
		private static string[] Played(GameSession game)
		{
			// Takes the text after the last "played: " and splits it on commas, so "played: A, B"
			// gives A and B. Since it calls Look, a call also moves the start of the next call's
			// window.
			return game.Look().Split("played: ").Last().Split(", ");
		}

		private static IEnumerable<dynamic> Ahead(GameSession game, string type)
		{
			float x = game.GoatX;
			// ToList fixes the set of objects at the time of the call.
			return game.Find(type).Where(o => (float)o.transform.position.x > x + 1f).ToList();
		}

		[Fact]
		public void TheEquippedThemeSkinsTheRunsBlocksAndSpikesAndPlaysItsMusic()
		{
			using (GameSession game = GameSession.AfterRuns(", \"CurrentLevelSkin\": \"Jungle\""))
			{
				game.Run("click StartCollider", "wait 1");
				Assert.Contains("looping: Music_Jungle", game.Look());
				Assert.NotEmpty(game.Find("PlatformBlocks"));
				// Every tiled block, and each spike's sprite and animation library, must carry the
				// theme's name.
				Assert.All(game.Find("PlatformBlocks"), b => Assert.Equal("Jungle", (string)b.GetComponent("tk2dTiledSprite").Collection.name));
				Assert.NotEmpty(game.Find("DeadlyObstacle"));
				foreach (dynamic spike in game.Find("DeadlyObstacle"))
				{
					Assert.Equal("Jungle", (string)spike.ObstacleSprite.Collection.name);
					Assert.Equal("JungleAnimations", (string)spike.Anim.Library.name);
				}
			}
		}

		// a signed-in run played into the night: the first of these seeds whose run outlives the dusk
		private static GameSession NightRun()
		{
			// A run that dies before 0.46 of the day is disposed and the next seed tried. If all
			// three die, the exception ends the test.
			foreach (int seed in new[] { 38, 24, 37 })
			{
				GameSession game = GameSession.AfterRuns(seed: seed);
				((object)game.Goat).GetType().BaseType.BaseType.Assembly.GetType("PlayGameServices").GetMethod("authenticate").Invoke(null, null);
				game.Run("click StartCollider");
				dynamic day = game.Static("DayTimeTracker", "Instance");
				// Steps half a second at a time until the normalized time of day reaches 0.46 or
				// the goat dies.
				while ((float)day.NormalizedTimeOfDay < 0.46f && !(bool)game.Goat.IsDead)
				{
					game.Play(0.5f);
				}
				if (!(bool)game.Goat.IsDead)
				{
					return game;
				}
				game.Dispose();
			}
			throw new InvalidOperationException("no run lasted into the night");
		}

		[Fact]
		public void AtNightNewSpikesComeAsNightObstaclesUnderTheMoonAndTheNightAchievementUnlocks()
		{
			using (GameSession game = NightRun())
			{
				// Under the moon, the sun is at z -1000, the moon at local z 90 and the sky's blue
				// below 0.5, and the ground ahead uses the Night/Ground sprite.
				Assert.True((bool)game.Static("DayTimeTracker", "Instance").MoonIsOut());
				Dictionary<string, dynamic> bodies = game.Find("HeavenlyBody").ToDictionary(b => (string)b.name);
				Assert.Equal(-1000f, (float)bodies["Sun"].transform.position.z);
				Assert.Equal(90f, (float)bodies["Moon"].transform.localPosition.z);
				dynamic sky = game.Find("DayNightCycleSprite").Single(t => t.name == "Sky").GetComponent("tk2dSprite");
				Assert.True((float)sky.color.b < 0.5f);
				Assert.All(Ahead(game, "PlatformBlocks"), b => Assert.Equal("Night/Ground", (string)b.GetComponent("tk2dTiledSprite").CurrentSprite.name));

				// a lone spike stands as one, a pair as the two halves of one
				List<dynamic> spikes = Ahead(game, "DeadlyObstacle").OrderBy(o => (float)o.transform.position.x).ToList();
				Assert.NotEmpty(spikes);
				// Spikes under 1.1 apart form a pair. The left half is DoubleLeft with its
				// renderer off, the right half is DoubleRight and renders, and a lone spike is
				// Single and renders. For example, spikes at 40, 41 and 45 give DoubleLeft,
				// DoubleRight and Single.
				for (int i = 0; i < spikes.Count; i++)
				{
					float x = (float)spikes[i].transform.position.x;
					bool left = i > 0 && x - (float)spikes[i - 1].transform.position.x < 1.1f;
					bool right = i + 1 < spikes.Count && (float)spikes[i + 1].transform.position.x - x < 1.1f;
					Assert.Equal(right ? "DoubleLeft" : left ? "DoubleRight" : "Single", spikes[i].Night.ToString());
					Assert.Equal(!right, (bool)spikes[i].GetComponent("MeshRenderer").enabled);
				}

				// A pair is followed through its right half, the one whose renderer is on.
				dynamic passed = spikes[0].Night.ToString() == "DoubleLeft" ? spikes[1] : spikes[0];
				PlayUntil(game, () => (bool)passed.PAward.IsSpent);
				Assert.EndsWith("/Pass", (string)passed.Anim.CurrentClip.name);
				Assert.Contains("ZombiePass_Frozen", Played(game));

				// walking into a night obstacle is a zombie's death
				float next = Ahead(game, "DeadlyObstacle").Min(o => (float)o.transform.position.x);
				PlayUntil(game, () => game.GoatX > next - 3f);
				game.Run("wait 3");
				Assert.True((bool)game.Goat.IsDead);
				Assert.Contains("Zombie_Frozen", Played(game));

				// The night achievement must be in the listed metadata, and the other ID must be
				// absent from it.
				Dictionary<string, bool> unlocked = ((IEnumerable<dynamic>)game.Static("SocialMediaManager", "Instance").GetAllAchievementMetadata()).ToDictionary(a => (string)a.achievementId, a => (bool)a.isUnlocked);
				Assert.True(unlocked.ContainsKey("CgkIv_nvptUFEAIQFg"));
				Assert.False(unlocked.ContainsKey("CgkIv_nvptUFEAIQFw"));
			}
		}

		[Fact]
		public void ARunPastTheHighScoreDrawsItsLineCatchesFireAt20AndBackdropsPassTheCamera()
		{
			// Seed 38 with a saved high score of 5. There is no line at score 5, and one line at
			// score 6 sits at the point awarder's x over a spike already scored. At 19 points
			// there are no flames, and at 20 there is one with its sound.
			using (GameSession game = GameSession.AfterRuns(", \"Highscore\": 5", seed: 38))
			{
				game.Run("click StartCollider");
				PlayUntil(game, () => game.Interface.Score >= 5);
				Assert.Empty(game.Find("HighScoreLine"));
				PlayUntil(game, () => game.Interface.Score >= 6);
				dynamic line = game.Find("HighScoreLine").Single();
				Assert.Equal((float)game.Static("PointAwarder", "CurrentPosition").x, (float)line.transform.position.x);
				Assert.Contains(game.Find("DeadlyObstacle"), s => (float)s.transform.position.x == (float)line.transform.position.x && (bool)s.PAward.IsSpent);

				PlayUntil(game, () => game.Interface.Score >= 19);
				Assert.Empty(game.Find("ScoreThresholdFlames"));
				// Called only to clear the sounds played so far, so the next check sees the
				// twentieth point's sound.
				Played(game);
				PlayUntil(game, () => game.Interface.Score >= 20);
				Assert.Single(game.Find("ScoreThresholdFlames"));
				Assert.Contains("OnFire_Classic", Played(game));

				dynamic backdrop = game.Find("ParallaxBackgroundEvent").First();
				// Backdrop x minus camera x must fall by more than 0.5 over one second of play.
				Func<float> offset = () => (float)backdrop.transform.position.x - (float)game.Static("CameraRunnerScript", "Instance").transform.position.x;
				float before = offset();
				game.Play(1f);
				Assert.True(offset() < before - 0.5f);
			}
		}

		[Fact]
		public void AFirstRunSetsNoHighScoreLine()
		{
			// Without a saved high score, no line appears even after three points.
			using (GameSession game = GameSession.AfterRuns(seed: 38))
			{
				game.Run("click StartCollider");
				PlayUntil(game, () => game.Interface.Score >= 3);
				Assert.Empty(game.Find("HighScoreLine"));
			}
		}

		[Fact]
		public void TheThemesMusicPlaysInARunAndStopsAtDeathAndTheSkinsSoundsPlay()
		{
			using (GameSession game = GameSession.AfterRuns())
			{
				game.Run("click StartCollider", "wait 0.5");
				Assert.Contains("looping: Music_Frozen", game.Look());
				// Steps 0.01 seconds until within 2 of x 16.5, then taps. It then waits until the
				// first spike past x 30 is within 1.4 and taps late to get the close call.
				while (16.5f - game.GoatX > 2f)
				{
					game.Run("wait 0.01");
				}
				game.Run("tap");
				// a late jump rises through the next spike: a close call
				float spike = game.Find("DeadlyObstacle").Select(s => (float)s.transform.position.x).Where(x => x > 30f).Min();
				while (spike - game.GoatX > 1.4f)
				{
					game.Run("wait 0.01");
				}
				game.Run("tap", "wait 0.3");
				string[] played = Played(game);
				Assert.Contains("CloseCall_Classic", played);
				Assert.Contains("Point1", played);

				game.Play(120);
				game.Run("wait 1");
				string look = game.Look();
				// The empty looping field shows the music stopped at death, and a spike, fall or
				// wall death sound played.
				Assert.Contains("looping:   played:", look);
				Assert.Contains(look.Split("played: ").Last().Split(", "), s => s == "Spike_Frozen" || s == "Fall_Frozen" || s == "Wall_Frozen");
				// TryAgain and a new run restart the theme's music.
				game.Run("wait 2", "click TryAgain", "wait 2", "click StartCollider", "wait 0.5");
				Assert.Contains("looping: Music_Frozen", game.Look());
			}
		}

		[Fact]
		public void TheSettingsSlideOutAndTheirMusicAndVibrateTogglesAreKeptAfterARestart()
		{
			string dir;
			using (GameSession game = GameSession.AfterRuns())
			{
				dir = game.DataDir;
				dynamic music = game.Find("MusicToggle").Single();
				// The first click slides the settings to x 0 with the toggle shown. The second
				// slides them back to x -1 and hides it.
				game.Run("click SettingsButton", "wait 1.5");
				Assert.True((bool)music.GetComponent("MeshRenderer").enabled);
				Assert.Equal(0f, (float)music.transform.parent.localPosition.x);
				game.Run("click SettingsButton", "wait 1.5");
				Assert.False((bool)music.GetComponent("MeshRenderer").enabled);
				Assert.Equal(-1f, (float)music.transform.parent.localPosition.x);

				game.Run("click MusicToggle", "click VibrateToggle");
				Assert.Contains("sound: off", game.Look());
				game.Run("click StartCollider", "wait 0.5");
				game.Play(60);
				Assert.True((bool)game.Goat.IsDead);
				// With vibrate off, the death vibrates zero times.
				Assert.Equal(0, (int)game.Static("UnityEngine.Handheld", "VibrateCount"));
			}
			// Both toggles stay off in a second session on the same directory. A third session
			// turns them back on, and its death vibrates once.
			using (GameSession game = new GameSession(dir))
			{
				Assert.False((bool)game.Static("SoundManager", "Instance").MusicEnabled);
				Assert.False((bool)game.Interface.VibrateOn);
				game.Run("click StartCollider", "wait 0.5");
				Assert.Contains("sound: off  looping:   played:", game.Look());
			}
			using (GameSession game = new GameSession(dir))
			{
				game.Run("click MusicToggle", "click VibrateToggle", "click StartCollider", "wait 0.5");
				Assert.Contains("sound: on  looping: Music_Frozen", game.Look());
				game.Play(60);
				Assert.Equal(1, (int)game.Static("UnityEngine.Handheld", "VibrateCount"));
			}
		}

		[Fact]
		public void AThemeEquippedReskinsTheLaidOutLevelSoClassicStartsClassicAndParadiseRunsPastTheFirstSpike()
		{
			using (GameSession game = GameSession.AfterRuns(", \"GemScore\": 2000, \"Unlock:LevelSkin_Classic\": 1"))
			{
				// True when every block, and every spike other than the first, wears the given
				// theme.
				Func<string, bool> skinned = theme => game.Find("PlatformBlocks").All(b => (string)b.GetComponent("tk2dTiledSprite").Collection.name == theme)
					&& game.Find("DeadlyObstacle").All(s => (bool)s.FirstSpike || (string)s.ObstacleSprite.Collection.name == theme);
				game.Run("click Themes", "click Equip_LevelSkin_Classic", "click CloseStore");
				Assert.True(skinned("Classic"));
				// ExplosionBay is bought with gems and equipped, which reskins the level already
				// laid out. With it the goat runs past x 20 still running.
				game.Run("click Themes", "click Buy_LevelSkin_ExplosionBay", "click Purchase", "click CloseBuy", "wait 0.5", "click Equip_LevelSkin_ExplosionBay", "click CloseStore");
				Assert.True(skinned("ExplosionBay"));
				game.Run("click StartCollider", "wait 2.5");
				Assert.True(game.GoatX > 20f);
				Assert.Equal("Running", game.Goat.CurrentPlayerState.ToString());
			}
		}

		[Fact]
		public void ExplosionBayTakesTheFirstSpikeAway()
		{
			using (GameSession game = GameSession.AfterRuns(", \"CurrentLevelSkin\": \"ExplosionBay\""))
			{
				// The goat is past x 20 and running two seconds in.
				game.Run("click StartCollider", "wait 2");
				Assert.True(game.GoatX > 20f);
				Assert.Equal("Running", game.Goat.CurrentPlayerState.ToString());
			}
		}

		[Fact]
		public void InExplosionBayAMissileWarnedOfScoresWhenJumpedAndKillsWhenNot()
		{
			using (GameSession game = GameSession.AfterRuns(", \"Unlock:LevelSkin_ExplosionBay\": 1, \"CurrentLevelSkin\": \"ExplosionBay\""))
			{
				// over the first block's two spikes and into the first missile's trigger
				game.Run("click StartCollider", "wait 3.2", "tap", "wait 0.75", "tap", "wait 0.15");
				Assert.Contains("warning: a missile at y -0.5", game.Look());
				dynamic missile = game.Find("DeadlyObstacle").Where(o => o.name == "Missile").OrderBy(o => (float)o.transform.position.x).First();
				while ((float)missile.transform.position.x - game.GoatX > 7f)
				{
					game.Run("wait 0.05");
				}
				// Jumping once the missile is within 7 scores it, making 3 after the first block's
				// two spikes.
				game.Run("tap", "wait 0.6");
				Assert.Equal(3, (int)game.Interface.Score);
				Assert.True((bool)missile.PAward.IsSpent);

				// the next one is not jumped
				game.Run("wait 1.5");
				Assert.Equal("Dead", game.Goat.CurrentPlayerState.ToString());
				Assert.Contains("KillObstacle", Played(game));
				Assert.Single(game.Find("ScoreThresholdFlames"));
			}
		}
	}
}
