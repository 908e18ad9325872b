/*
 * Exercises the store, power-ups, power suits and gem packs. Each session comes from
 * GameSession.AfterRuns with extra prefs text appended to set gems, amounts, unlocks or dates.
 * Amount and PowerUp read the live unlock manager and goat, Rows parses store buttons out of a
 * look, and RunWith equips one owned power-up before starting. The power-up tests play with Play's
 * second argument false, PlayWhile stops when the power-up changes, and KnockedAway counts
 * obstacles that gained a component of the goat's rigidbody type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

namespace Game.Tests
{
	/// <summary>The store, the power-ups and the gem packs, from starts after an earlier run, through the host's commands.</summary>
	public class StoreTests
	{
		private static int Amount(GameSession game, string id)
		{
			// Reads through the unlock manager singleton, so the count reflects purchases and uses
			// made in this session.
			return (int)game.Static("UnlockManager", "Instance").GetUnlockable(id).Amount;
		}

		private static string PowerUp(GameSession game)
		{
			return game.Goat.CurrentPowerUp.ToString();
		}

		// equips one owned power-up in the store and starts the run with it
		private static GameSession RunWith(string kind, int seed = 1)
		{
			// The prefs give exactly one of the kind, so using it brings the count to zero.
			GameSession game = GameSession.AfterRuns(", \"Amount:Powerup_" + kind + "\": 1");
			game.Run("click Powerups", "click Equip_Powerup_" + kind, "click CloseStore", "click StartCollider");
			// Fails at once if equipping did not make the power-up current at the start.
			Assert.Equal(kind, PowerUp(game));
			return game;
		}

		[Fact]
		public void BuyingWithGemsTakesTheTotalAndKeepsTheAmountAfterARestartButNotWithTooFewGems()
		{
			string dir;
			using (GameSession game = GameSession.AfterRuns(", \"GemScore\": 1000"))
			{
				dir = game.DataDir;
				// Plus raises the quantity to 2, so Total reads 500 at 250 each, and buying takes
				// 1000 down to 500.
				game.Run("click Powerups", "click Buy_Powerup_Bear", "click Plus");
				Assert.Contains("label Total: 500", game.Look());
				string look = game.Run("click Purchase", "look");
				Assert.Contains("gems: 500", look);
				Assert.Contains("label Powerup_Bear_Amount: 2", look);
				Assert.Contains("label Message: Purchase complete!", look);

				// After a purchase the quantity starts again at 1, so two Plus clicks give 3 × 250
				// = 750. That is above the 500 left, so nothing changes.
				look = game.Run("click Plus", "click Plus", "click Purchase", "look");
				Assert.Contains("label Total: 750", look);
				Assert.Contains("label Message: Not enough gems!", look);
				Assert.Contains("gems: 500", look);
				Assert.Equal(2, Amount(game, "Powerup_Bear"));
			}
			using (GameSession game = new GameSession(dir))
			{
				string look = game.Run("click Powerups", "look");
				Assert.Contains("gems: 500", look);
				Assert.Contains("label Powerup_Bear_Amount: 2", look);
			}
		}

		// the kinds of the store rows of one tab on the screen
		private static string[] Rows(string look, string type)
		{
			// Keeps lines starting with the Equip prefix for the tab and cuts the prefix off, so
			// "button: Equip_Powerup_Bear" yields Bear, in screen order.
			return look.Split('\n').Where(line => line.StartsWith("button: Equip_" + type + "_")).Select(line => line.Trim().Substring(("button: Equip_" + type + "_").Length)).ToArray();
		}

		[Fact]
		public void TheStoreSellsWhatHasTextsEachSkinSoldHasItsPowerUpsAndDayFiveGivesAPowerUpOfTheStore()
		{
			// Prefs dated yesterday with four consecutive days played make this start the fifth
			// day, which brings up the daily prize.
			int yesterday = DateTime.Today.AddDays(-1).DayOfYear;
			using (GameSession game = GameSession.AfterRuns(", \"Today\": " + yesterday + ", \"LastDate\": " + yesterday + ", \"StartDate\": " + DateTime.Today.AddDays(-4).DayOfYear + ", \"ConsecutiveDaysPlayed\": 4"))
			{
				game.Run("wait 2");
				dynamic week = game.Find("WeekEnabler").Single();
				// The prize pool is a private field, read by reflection.
				List<string> pool = (List<string>)((object)week).GetType().GetField("_powerupRewardIDs", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(week);
				string[] sold = Rows(game.Run("click DailyPrizeExit", "wait 0.1", "click Powerups", "look"), "Powerup");
				Assert.Equal(new[] { "Bear", "Buster", "PrincessFloat", "Punchy", "Maxy" }, sold);
				Assert.Equal(sold.Select(kind => "Powerup_" + kind).OrderBy(id => id), pool.OrderBy(id => id));
				// The owned amounts over all sold kinds add up to 1, the one power-up the prize
				// gave.
				Assert.Equal(1, sold.Sum(kind => Amount(game, "Powerup_" + kind)));

				string look = game.Run("click Buy_Powerup_Buster", "look");
				Assert.Contains("label BuyName: Buster", look);
				Assert.Contains("label BuyDescription: Sucks up the first three spikes in your way, then blows them out.", look);

				// Each of the 12 skins shown must be a key of the skin-to-power-up mapping.
				IEnumerable<string> mapped = ((IEnumerable)game.Static("PowerUpInitializer", "PowerupSkinMapping").Keys).Cast<object>().Select(skin => skin.ToString());
				string[] skins = Rows(game.Run("click CloseBuy", "wait 0.5", "click Skins", "look"), "PlayerSkin");
				Assert.Equal(12, skins.Length);
				Assert.All(skins, skin => Assert.Contains(skin, mapped));
			}
		}

		[Fact]
		public void BuyingASkinUnlocksItOnceAndHidesItsBuyButtons()
		{
			// 1500 gems less the skin's price leaves 500, so the skin costs 1000. A skin's buy
			// screen has no Plus, and after purchase its Purchase and Buy buttons are gone.
			using (GameSession game = GameSession.AfterRuns(", \"GemScore\": 1500"))
			{
				game.Run("click Skins", "click Buy_PlayerSkin_Elsa");
				Assert.DoesNotContain("button: Plus", game.Look());
				string look = game.Run("click Purchase", "look");
				Assert.Contains("gems: 500", look);
				Assert.True((bool)game.Static("UnlockManager", "Instance").GetUnlockable("PlayerSkin_Elsa").Unlocked);
				Assert.DoesNotContain("button: Purchase", look);
				Assert.DoesNotContain("button: Buy_PlayerSkin_Elsa", look);
			}
		}

		[Fact]
		public void AnEquippedSkinAndPowerUpAreCurrentTheSkinIsSavedOnCloseAndTheNextRunHasThem()
		{
			string dir;
			using (GameSession game = GameSession.AfterRuns(", \"Unlock:PlayerSkin_JackBrown\": 1, \"Amount:Powerup_Maxy\": 1"))
			{
				dir = game.DataDir;
				// The owned skin becomes current and is written to prefs.json when the store
				// closes. The equipped power-up is applied as the run starts, and a new session on
				// the directory loads the skin again.
				game.Run("click Skins", "click Equip_PlayerSkin_JackBrown", "click Powerups", "click Equip_Powerup_Maxy", "click CloseStore");
				Assert.Equal("JackBrown", game.Static("UnlockManager", "Instance").CurrentPlayerSkin.ToString());
				Assert.Equal("JackBrown", (string)game.Goat.Components.goatAnimator.Library.name);
				Assert.Contains("\"CurrentPlayerSkin\": \"JackBrown\"", File.ReadAllText(Path.Combine(dir, "prefs.json")));
				game.Run("click StartCollider");
				Assert.Equal("Maxy", PowerUp(game));
				Assert.Single(game.Find("MaxyPowerUp"));
			}
			using (GameSession game = new GameSession(dir))
			{
				Assert.Equal("JackBrown", (string)game.Goat.Components.goatAnimator.Library.name);
			}
		}

		[Fact]
		public void ASkinNotOwnedIsOnlyShownAndAPowerUpWithNoneLeftCannotBeChosen()
		{
			using (GameSession game = GameSession.AfterRuns(""))
			{
				// An unowned skin only previews on the goat until the store closes, and then
				// Classic returns. A power-up with none owned leaves None current.
				game.Run("click Skins", "click Equip_PlayerSkin_Elsa");
				Assert.Equal("Elsa", (string)game.Goat.Components.goatAnimator.Library.name);
				game.Run("click CloseStore");
				Assert.Equal("Classic", game.Static("UnlockManager", "Instance").CurrentPlayerSkin.ToString());
				Assert.Equal("Classic", (string)game.Goat.Components.goatAnimator.Library.name);
				game.Run("click Powerups", "click Equip_Powerup_Buster");
				Assert.Equal("None", PowerUp(game));
			}
		}

		// plays on, jumping gaps but running into obstacles, while the power-up lasts
		private static void PlayWhile(GameSession game, string kind)
		{
			// At most 100 steps of 0.2 seconds, 20 seconds in all, ending early when the power-up
			// changes or the goat dies.
			for (int i = 0; i < 100 && PowerUp(game) == kind && !(bool)game.Goat.IsDead; i++)
			{
				game.Play(0.2f, false);
			}
		}

		// the obstacles knocked away: each has a body of its own
		private static int KnockedAway(GameSession game)
		{
			// The goat's rigidbody gives the component type to look for. An obstacle carrying one
			// has been knocked away.
			Type body = ((object)game.Goat.Components.rigidbody).GetType();
			return game.Find("DeadlyObstacle").Count(obstacle => obstacle.GetComponent(body) != null);
		}

		[Fact]
		public void BearTakesTheFirstDeathThenPowerBallCarriesTheGoatOnOnlyForItsCycleAndOneBearIsUsed()
		{
			using (GameSession game = RunWith("Bear"))
			{
				// Bear takes the first death within 2.5 seconds and turns into PowerBall, which
				// carries the goat past x 30. After PowerBall ends, the run's death knocks nothing
				// more away, so the count stays the same.
				game.Run("wait 2.5");
				Assert.Equal("PowerBall", PowerUp(game));
				Assert.Single(game.Find("BearDeath"));
				Assert.Equal("Running", game.Goat.CurrentPlayerState.ToString());
				Assert.True(game.GoatX > 17f);
				Assert.Equal(0, Amount(game, "Powerup_Bear"));
				PlayWhile(game, "PowerBall");
				Assert.Equal("None", PowerUp(game));
				Assert.True(game.GoatX > 30f);
				int knocked = KnockedAway(game);
				game.Play(20, false);
				Assert.Equal("Dead", game.State);
				Assert.Equal(knocked, KnockedAway(game));
			}
		}

		[Fact]
		public void BusterPullsInThreeObstaclesThenThrowsThemOut()
		{
			using (GameSession game = RunWith("Buster"))
			{
				// Within five seconds at least one obstacle is parented to the Buster clone. When
				// Buster ends the goat is alive, and exactly three unparented obstacles each have
				// a body.
				game.Play(5, false);
				Assert.NotEmpty(game.Find("DeadlyObstacle").Where(obstacle => obstacle.transform.parent != null && obstacle.transform.parent.name == "BusterPowerUp(Clone)"));
				Assert.Equal(0, Amount(game, "Powerup_Buster"));
				PlayWhile(game, "Buster");
				Assert.False((bool)game.Goat.IsDead);
				Assert.Equal(3, game.Find("DeadlyObstacle").Count(obstacle => obstacle.transform.parent == null));
				Assert.Equal(3, KnockedAway(game));
			}
		}

		[Fact]
		public void MaxyShieldsThreeHitsAndTheFourthKills()
		{
			using (GameSession game = RunWith("Maxy"))
			{
				// Maxy survives three hits, each knocking an obstacle away. The fourth hit kills
				// and knocks nothing away, so the count stays at 3.
				PlayWhile(game, "Maxy");
				Assert.False((bool)game.Goat.IsDead);
				Assert.Equal(3, KnockedAway(game));
				Assert.Equal(0, Amount(game, "Powerup_Maxy"));
				game.Play(20, false);
				Assert.Equal("Dead", game.State);
				Assert.Equal(3, KnockedAway(game));
			}
		}

		[Fact]
		public void PunchyPunchesTheObstacleAheadOfTheGoat()
		{
			using (GameSession game = RunWith("Punchy"))
			{
				// The projectile lies more than 3 units ahead of the goat. The stock drops to 0,
				// yet Punchy is still current.
				game.Play(5, false);
				dynamic punched = game.Find("PunchyProjectile").Single();
				Assert.True((float)punched.transform.position.x > game.GoatX + 3f);
				Assert.Equal(0, Amount(game, "Powerup_Punchy"));
				Assert.Equal("Punchy", PowerUp(game));
				Assert.False((bool)game.Goat.IsDead);
			}
		}

		[Fact]
		public void PrincessFloatFloatsWhileTheTouchIsHeldThenIsUsedUp()
		{
			using (GameSession game = RunWith("PrincessFloat"))
			{
				// A jump, then a 0.8-second hold, keeps the height within 0.25 while moving more
				// than 7 forward, after which the power-up is gone.
				game.Run("wait 2", "tap", "wait 0.25");
				float y = (float)game.Goat.transform.position.y;
				float x = game.GoatX;
				game.Run("hold 0.8");
				Assert.InRange((float)game.Goat.transform.position.y, y - 0.25f, y + 0.25f);
				Assert.True(game.GoatX > x + 7f);
				Assert.Equal("None", PowerUp(game));
				Assert.Equal(0, Amount(game, "Powerup_PrincessFloat"));
			}
		}

		[Fact]
		public void APowerSuitBoughtWithGemsPutsOnBearAndWithNoSuitTheMenuOpens()
		{
			using (GameSession game = GameSession.AfterRuns(", \"GemScore\": 150"))
			{
				// From 150 gems, buying a suit leaves 50 and one suit.
				game.Run("click ShoppingCart", "click BuySuit", "click BuySuit");
				Assert.Equal(50, (int)game.Interface.GemScore);
				Assert.Equal(1, (int)game.Interface.PowerSuitCount);
				// Using the suit puts on Bear, spends the suit and closes the menu. With no suit,
				// the same click opens the menu instead.
				game.Run("click ClosePowerUpMenu", "click PowerSuit");
				Assert.Equal("Bear", PowerUp(game));
				Assert.Equal(0, (int)game.Interface.PowerSuitCount);
				Assert.False(game.IsActive("PowerUpMenu"));
			}
			using (GameSession game = GameSession.AfterRuns(""))
			{
				game.Run("click PowerSuit");
				Assert.Equal("None", PowerUp(game));
				Assert.True(game.IsActive("PowerUpMenu"));
			}
		}

		[Fact]
		public void ThePowerUpMenusPurchaseIsRefusedTheGameComesBackFromTheStoreDialogAndOfflineTellsSo()
		{
			using (GameSession game = GameSession.AfterRuns(", \"GemScore\": 10"))
			{
				StringWriter log = game.Log();
				// Billing refuses the suit, and the game hides during the store dialog. After the
				// wait it is back at New with gems and suits unchanged, and a run can still start.
				game.Run("click PowerSuit", "click IAPGoats");
				Assert.Contains("Begin_Purchase", log.ToString());
				Assert.Contains("Purchase of powersuit failed", log.ToString());
				Assert.Equal("Hidden", game.State);
				game.Run("wait 3");
				Assert.Equal("New", game.State);
				Assert.Equal(10, (int)game.Interface.GemScore);
				Assert.Equal(0, (int)game.Interface.PowerSuitCount);
				game.Run("click StartCollider");
				Assert.Equal("InSession", game.State);
			}
			using (GameSession game = GameSession.AfterRuns(""))
			{
				// Offline, the same purchase click shows the no-internet popup.
				game.Online(false);
				Assert.Contains("popup: NoInternetPopup", game.Run("click PowerSuit", "click IAPGoats", "look"));
			}
		}

		[Fact]
		public void AGemPackIsRefusedByBillingAndTheGameGoesOn()
		{
			using (GameSession game = GameSession.AfterRuns(", \"GemScore\": 10"))
			{
				string look = game.Run("click GemsButton", "look");
				Assert.Contains("popup: GemPacks", look);
				Assert.Contains("button: GemPack1", look);
				// The refused pack leaves the 10 gems as they were. Starting a run closes the pack
				// popup.
				look = game.Run("click GemPack1", "wait 1", "look");
				Assert.Contains("state: New  score: 0  gems: 10", look);
				look = game.Run("click GemsButton", "click StartCollider", "look");
				Assert.DoesNotContain("GemPack", look);
				Assert.Equal("InSession", game.State);
			}
		}
	}
}
