using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Text.Json.Nodes;

namespace Game.Tests
{
	/// <summary>
	/// One start of the game, as `dotnet run` would make it: the game and its stand-ins are loaded
	/// afresh in their own load context, so nothing static is left from another start. Commands go
	/// through the host's own Program.Run.
	/// </summary>
	public sealed class GameSession : IDisposable
	{
		private static readonly string Folder = Path.GetDirectoryName(typeof(GameSession).Assembly.Location);
		private readonly AssemblyLoadContext _context;
		private readonly Assembly _game;
		private readonly Assembly _stubs;
		public readonly string DataDir;

		public GameSession(string dataDir = null, int seed = 1)
		{
			DataDir = dataDir ?? Directory.CreateTempSubdirectory("game-test").FullName;
			EarlierStart(DataDir);
			Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
			Environment.SetEnvironmentVariable("GAME_SEED", seed.ToString());
			_context = new IsolatedContext();
			_game = _context.LoadFromAssemblyPath(Path.Combine(Folder, "Game.dll"));
			_stubs = _context.LoadFromAssemblyPath(Path.Combine(Folder, "Stubs.dll"));
			Program("Start");
		}

		/// <summary>Unless the saved prefs say otherwise, an earlier start today took the daily reward and finished the shopping and leaderboard tutorials, so other jobs' tests meet none of them.</summary>
		private static void EarlierStart(string dir)
		{
			string path = Path.Combine(dir, "prefs.json");
			JsonObject prefs = File.Exists(path) ? (JsonObject)JsonNode.Parse(File.ReadAllText(path)) : new JsonObject();
			if (!prefs.ContainsKey("Today"))
			{
				prefs["Today"] = DateTime.Today.DayOfYear;
				prefs["CollectedDailyReward"] = 1;
			}
			foreach (string done in new[] { "CompletedShoppingTutorial", "LBTStatus" })
			{
				if (!prefs.ContainsKey(done))
				{
					prefs[done] = 1;
				}
			}
			File.WriteAllText(path, prefs.ToJsonString());
		}

		/// <summary>A start whose earlier runs are done, so its run is a whole run; prefs as an earlier start left them.</summary>
		public static GameSession AfterRuns(string prefs = "", int seed = 1, string dir = null)
		{
			dir = dir ?? Directory.CreateTempSubdirectory("game-test").FullName;
			File.WriteAllText(Path.Combine(dir, "prefs.json"), "{\"totalRuns\": 1" + prefs + "}");
			return new GameSession(dir, seed);
		}

		private object Program(string method, params object[] args)
		{
			return _game.GetType("Program").GetMethod(method).Invoke(null, args);
		}

		/// <summary>Runs the command lines and returns what the last one printed.</summary>
		public string Run(params string[] lines)
		{
			string output = string.Empty;
			foreach (string line in lines)
			{
				output = (string)Program("Run", line);
			}
			return output;
		}

		public string Look() { return Run("look"); }

		public bool Quit { get { return (bool)_stubs.GetType("UnityEngine.Engine").GetField("QuitRequested").GetValue(null); } }

		/// <summary>The active objects of a game class, as the player sees them on the screen.</summary>
		public IEnumerable<dynamic> Find(string type)
		{
			MethodInfo find = _stubs.GetType("UnityEngine.Object").GetMethod("FindObjectsOfType", new[] { typeof(Type) });
			return ((Array)find.Invoke(null, new object[] { _game.GetType(type) ?? _stubs.GetType(type) })).Cast<dynamic>();
		}

		public bool IsActive(string name)
		{
			return _stubs.GetType("UnityEngine.GameObject").GetMethod("Find").Invoke(null, new object[] { name }) != null;
		}

		public dynamic Static(string type, string property)
		{
			Type t = _game.GetType(type) ?? _stubs.GetType(type);
			PropertyInfo p = t.GetProperty(property);
			return p != null ? p.GetValue(null) : t.GetField(property).GetValue(null);
		}

		/// <summary>Calls a static method of a game or stand-in type.</summary>
		public dynamic Call(string type, string method, params object[] args)
		{
			Type t = _game.GetType(type) ?? _stubs.GetType(type);
			return t.GetMethod(method).Invoke(null, args);
		}

		/// <summary>The device's network: reachable over the local network, or not at all.</summary>
		public void Online(bool online)
		{
			Type reachability = _stubs.GetType("UnityEngine.NetworkReachability");
			_stubs.GetType("UnityEngine.Application").GetProperty("internetReachability").SetValue(null, Enum.Parse(reachability, online ? "ReachableViaLocalAreaNetwork" : "NotReachable"));
		}

		/// <summary>Collects the game's log lines from now on.</summary>
		public StringWriter Log()
		{
			StringWriter log = new StringWriter();
			Type debug = _stubs.GetType("UnityEngine.Debug");
			debug.GetField("Output").SetValue(null, log);
			debug.GetField("Verbose").SetValue(null, true);
			return log;
		}

		public dynamic Interface { get { return Static("Interface", "Instance"); } }
		public dynamic Goat { get { return Static("LocalPlayer", "Instance"); } }
		public float GoatX { get { return (float)Goat.transform.position.x; } }
		public string State { get { return Interface.CurrentGameState.ToString(); } }

		/// <summary>Plays like a player who watches the ground ahead: jumps before spikes (unless told not to) and gaps until the goat dies or the time is up.</summary>
		public void Play(float seconds, bool jumpSpikes = true)
		{
			for (float t = 0; t < seconds && !(bool)Goat.IsDead; t += 0.05f)
			{
				float x = GoatX;
				float hazard = Hazards(jumpSpikes).Where(h => h > x).DefaultIfEmpty(float.MaxValue).Min();
				Run(hazard - x < 2.6f ? "tap" : "wait 0.05");
			}
		}

		// the left edges of spikes, and the right ends of blocks that are not followed by ground as high
		public IEnumerable<float> Hazards(bool spikes = true)
		{
			foreach (dynamic spike in spikes ? Find("DeadlyObstacle") : Enumerable.Empty<dynamic>())
			{
				yield return (float)spike.transform.position.x - 0.4f;
			}
			List<dynamic> blocks = Find("PlatformBlocks").OrderBy(b => (float)b.transform.position.x).ToList();
			for (int i = 0; i + 1 < blocks.Count; i++)
			{
				float end = (float)blocks[i].transform.position.x + (float)blocks[i].GetComponent(_stubs.GetType("UnityEngine.BoxCollider2D")).size.x;
				if ((float)blocks[i + 1].transform.position.x > end + 0.01f || (float)blocks[i + 1].transform.position.y > (float)blocks[i].transform.position.y)
				{
					yield return end;
				}
			}
		}

		public void Dispose()
		{
			Program("Stop");
			_context.Unload();
		}

		private sealed class IsolatedContext : AssemblyLoadContext
		{
			public IsolatedContext() : base(isCollectible: true) { }

			protected override Assembly Load(AssemblyName name)
			{
				string path = Path.Combine(Folder, name.Name + ".dll");
				return name.Name != "System.Runtime" && File.Exists(path) && (name.Name == "Game" || name.Name == "Stubs" || name.Name == "LitJson") ? LoadFromAssemblyPath(path) : null;
			}
		}
	}
}
