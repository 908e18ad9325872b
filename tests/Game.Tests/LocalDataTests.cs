/*
 * Checks that player data saved by one CachedDataManager reaches disk, is queued for sync and can
 * be read back by a second manager through Load. It also checks that a key that was never saved
 * reads as empty and leaves the defaults. Each test points GAME_DATA_DIR at a new temp folder in
 * the constructor. This must happen before any manager is created in that test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	public class LocalDataTests
	{
		public LocalDataTests()
		{
			// xUnit builds a new instance of the class for each test, so every test starts with
			// its own empty data folder.
			Environment.SetEnvironmentVariable("GAME_DATA_DIR", Directory.CreateTempSubdirectory("game-test").FullName);
		}

		[Fact]
		public void PlayerDataSavedIsPendingForSyncAndLoadsInAFreshCache()
		{
			CachedDataManager saved = new CachedDataManager();
			saved.LocalPlayerData.Currency = 321;
			saved.LocalPlayerData.HighScore = 45;
			saved.LocalPlayerData.Unlocks["Powerup_Bear"] = 2;
			saved.SavePlayerData();

			// SYNCED_KEYS holds a JSON list of the keys still to be sent, and a save must add the
			// player data key to it.
			List<string> pending = JsonMapper.ToObject<List<string>>(ObscuredPrefs.GetString("SYNCED_KEYS"));
			Assert.Contains(CachedDataManager.PLAYER_DATA_KEY, pending);
			Assert.Contains("\"Currency\":321", LocalDataManager.Instance.GetData(CachedDataManager.PLAYER_DATA_KEY));
			Assert.Contains("Currency", File.ReadAllText(Path.Combine(Environment.GetEnvironmentVariable("GAME_DATA_DIR"), "prefs.json")));

			// A second manager starts from defaults, so these asserts pass only if Load reads what
			// SavePlayerData wrote.
			CachedDataManager loaded = new CachedDataManager();
			loaded.Load();
			Assert.Equal(321, loaded.LocalPlayerData.Currency);
			Assert.Equal(45, loaded.LocalPlayerData.HighScore);
			Assert.Equal(2, loaded.LocalPlayerData.Unlocks["Powerup_Bear"]);
		}

		[Fact]
		public void MissingKeyReadsAsEmptyAndLeavesTheDefaults()
		{
			// An absent key reads as the empty string, not null. Load then keeps zero currency and
			// an empty run list.
			Assert.Equal(string.Empty, LocalDataManager.Instance.GetData("NoSuchKey"));
			CachedDataManager loaded = new CachedDataManager();
			loaded.Load();
			Assert.Equal(0, loaded.LocalPlayerData.Currency);
			Assert.Empty(loaded.LocalRunData);
		}
	}
}
