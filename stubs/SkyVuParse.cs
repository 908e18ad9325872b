// Stand-in for the game's server library (namespace SkyVuParse), written from the game's calls:
// a plain in-process server that keeps the users, the player data records and the submitted runs in
// one JSON file in Application.persistentDataPath. Sync stores what was sent and answers with the stored
// top runs and the placings of the runs just sent; the searches filter the stored runs. Answers
// come a moment later, on a later frame, as they would over the network.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Parse;
using UnityEngine;

namespace SkyVuParse
{
	public static class UserManager
	{
		public static bool IsLoggedIn
		{
			get { return ParseUser.CurrentUser != null; }
		}
	}

	/// The player's saved data as one JSON string.
	public class PlayerData : ParseObject
	{
		public string Data { get; set; }
	}

	/// One submitted run; Data is the JSON the game sent with it.
	public class Challenge : ParseObject
	{
		public string Data { get; set; }
	}

	public static class GoatBatchedRequestManager
	{
		/// How many runs the top list holds; only runs inside it get a placing.
		private const int TOP_COUNT = 100;

		public class RunData
		{
			public int Score { get; private set; }
			public string Data { get; private set; }

			public RunData(int score, string data)
			{
				Score = score;
				Data = data;
			}
		}

		public class LeaderboardAndChallengeData
		{
			public Challenge Challenge { get; internal set; }
		}

		/// Stores the player data (when it carries data) and the runs, then answers with the stored
		/// player data, the top runs and, for each run just sent that made the top list, its placing.
		public static void Sync(PlayerData playerData, List<RunData> runs, Action<PlayerData, List<LeaderboardAndChallengeData>, List<int>> success, Action<string> failure)
		{
			ParseUser user = ParseUser.CurrentUser;
			if (user == null)
			{
				if (failure != null) ServerConnection.Answer(() => failure("No user is logged in."));
				return;
			}

			ServerStore store = ServerStore.Load();
			ServerStore.PlayerRecord record = store.FindOrAddPlayer(user, playerData != null ? playerData.ObjectId : null);
			if (playerData != null && playerData.Data != null)
			{
				record.Data = playerData.Data;
			}

			List<ServerStore.RunRecord> sent = new List<ServerStore.RunRecord>();
			if (runs != null)
			{
				foreach (RunData run in runs)
				{
					ServerStore.RunRecord runRecord = new ServerStore.RunRecord
					{
						ObjectId = ParseObject.NewObjectId(),
						CreatedAt = DateTime.UtcNow,
						OwnerId = user.ObjectId,
						OwnerName = ServerStore.NameOf(user),
						Score = run.Score,
						Data = run.Data
					};
					store.Runs.Add(runRecord);
					sent.Add(runRecord);
				}
			}
			store.Save();

			List<ServerStore.RunRecord> top = store.Ranked().Take(TOP_COUNT).ToList();
			List<int> placings = new List<int>();
			foreach (ServerStore.RunRecord runRecord in sent)
			{
				int index = top.IndexOf(runRecord);
				if (index >= 0)
					placings.Add(index + 1);
			}

			PlayerData answer = record.ToPlayerData();
			List<LeaderboardAndChallengeData> leaderboard = Leaderboard(top);
			if (success != null) ServerConnection.Answer(() => success(answer, leaderboard, placings));
		}

		/// Answers with the signed-in player's stored data and the top runs, changing nothing sent.
		public static void Fetch(Action<PlayerData, List<LeaderboardAndChallengeData>> success, Action<string> failure)
		{
			ParseUser user = ParseUser.CurrentUser;
			if (user == null)
			{
				if (failure != null) ServerConnection.Answer(() => failure("No user is logged in."));
				return;
			}

			ServerStore store = ServerStore.Load();
			ServerStore.PlayerRecord record = store.FindOrAddPlayer(user, null);
			store.Save();

			List<ServerStore.RunRecord> top = store.Ranked().Take(TOP_COUNT).ToList();
			PlayerData answer = record.ToPlayerData();
			List<LeaderboardAndChallengeData> leaderboard = Leaderboard(top);
			if (success != null) ServerConnection.Answer(() => success(answer, leaderboard));
		}

		private static List<LeaderboardAndChallengeData> Leaderboard(List<ServerStore.RunRecord> runs)
		{
			return runs.Select(r => new LeaderboardAndChallengeData { Challenge = r.ToChallenge() }).ToList();
		}
	}

	public static class GoatChallengeSearchManager
	{
		private const int MAX_RESULTS = 100;

		/// The stored runs whose owner's name contains the text (ignoring case), best first.
		public static void FetchChallengesByName(string name, Action<List<Challenge>> success, Action<string> failure)
		{
			if (string.IsNullOrEmpty(name))
			{
				if (failure != null) ServerConnection.Answer(() => failure("No name to search for."));
				return;
			}
			List<Challenge> results = ServerStore.Load().Ranked()
				.Where(r => r.OwnerName != null && r.OwnerName.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0)
				.Take(MAX_RESULTS).Select(r => r.ToChallenge()).ToList();
			if (success != null) ServerConnection.Answer(() => success(results));
		}

		/// The stored runs with exactly this score, oldest first.
		public static void FetchChallengesByScore(int score, Action<List<Challenge>> success, Action<string> failure)
		{
			List<Challenge> results = ServerStore.Load().Ranked()
				.Where(r => r.Score == score)
				.Take(MAX_RESULTS).Select(r => r.ToChallenge()).ToList();
			if (success != null) ServerConnection.Answer(() => success(results));
		}
	}

	/// Runs each answer LATENCY seconds of game time after its request, from an object that lives
	/// through scene loads.
	internal sealed class ServerConnection : MonoBehaviour
	{
		private const float LATENCY = 0.2f;

		private static ServerConnection _instance;
		private readonly List<KeyValuePair<float, Action>> _answers = new List<KeyValuePair<float, Action>>();

		internal static void Answer(Action answer)
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("ServerConnection");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<ServerConnection>();
			}
			_instance._answers.Add(new KeyValuePair<float, Action>(Time.time + LATENCY, answer));
		}

		private void Update()
		{
			foreach (KeyValuePair<float, Action> answer in _answers.Where(a => a.Key <= Time.time).ToList())
			{
				_answers.Remove(answer);
				answer.Value();
			}
		}
	}

	/// The server's records, read from and written to one file for each request.
	internal class ServerStore
	{
		private const string FILE_NAME = "server_records.json";

		public class PlayerRecord
		{
			public string ObjectId { get; set; }
			public string OwnerId { get; set; }
			public DateTime CreatedAt { get; set; }
			public string Data { get; set; }

			public PlayerData ToPlayerData()
			{
				PlayerData playerData = new PlayerData();
				playerData.ObjectId = ObjectId;
				playerData.CreatedAt = CreatedAt;
				// a record with no data yet answers an empty string, which the game reads as nothing
				playerData.Data = Data ?? string.Empty;
				return playerData;
			}
		}

		public class RunRecord
		{
			public string ObjectId { get; set; }
			public DateTime CreatedAt { get; set; }
			public string OwnerId { get; set; }
			public string OwnerName { get; set; }
			public int Score { get; set; }
			public string Data { get; set; }

			public Challenge ToChallenge()
			{
				Challenge challenge = new Challenge();
				challenge.ObjectId = ObjectId;
				challenge.CreatedAt = CreatedAt;
				challenge.Data = Data;
				return challenge;
			}
		}

		/// A user of the game, known by the name they sign in with.
		public class UserRecord
		{
			public string ObjectId { get; set; }
			public string Username { get; set; }
		}

		public List<UserRecord> Users { get; set; } = new List<UserRecord>();
		public List<PlayerRecord> Players { get; set; } = new List<PlayerRecord>();
		public List<RunRecord> Runs { get; set; } = new List<RunRecord>();

		private static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, FILE_NAME); }
		}

		public static ServerStore Load()
		{
			string path = FilePath;
			ServerStore store = File.Exists(path) ? JsonSerializer.Deserialize<ServerStore>(File.ReadAllText(path)) : null;
			if (store == null) store = new ServerStore();
			if (store.Players == null) store.Players = new List<PlayerRecord>();
			if (store.Runs == null) store.Runs = new List<RunRecord>();
			return store;
		}

		public void Save()
		{
			File.WriteAllText(FilePath, JsonSerializer.Serialize(this, new JsonSerializerOptions { WriteIndented = true }));
		}

		/// The user's player record: the one with the given ID if it is theirs, else their first one,
		/// else a new empty one.
		public PlayerRecord FindOrAddPlayer(ParseUser user, string objectId)
		{
			PlayerRecord record = null;
			if (!string.IsNullOrEmpty(objectId))
				record = Players.FirstOrDefault(p => p.ObjectId == objectId && p.OwnerId == user.ObjectId);
			if (record == null)
				record = Players.FirstOrDefault(p => p.OwnerId == user.ObjectId);
			if (record == null)
			{
				record = new PlayerRecord { ObjectId = ParseObject.NewObjectId(), OwnerId = user.ObjectId, CreatedAt = DateTime.UtcNow };
				Players.Add(record);
			}
			return record;
		}

		/// The ID of the user who signs in with this name, made at their first sign-in.
		public static string UserIdOf(string username)
		{
			ServerStore store = Load();
			UserRecord user = store.Users.FirstOrDefault(u => u.Username == username);
			if (user == null)
			{
				user = new UserRecord { ObjectId = ParseObject.NewObjectId(), Username = username };
				store.Users.Add(user);
				store.Save();
			}
			return user.ObjectId;
		}

		/// The runs younger than 48 hours, highest score first; equal scores keep the order they were sent in.
		public IEnumerable<RunRecord> Ranked()
		{
			return Runs.Where(r => r.CreatedAt > DateTime.UtcNow.AddHours(-48)).OrderByDescending(r => r.Score);
		}

		public static string NameOf(ParseUser user)
		{
			if (user.Fields.ContainsKey("FBName"))
				return user.Get<string>("FBName");
			return user.Username;
		}
	}
}
