// Stand-in for the Parse SDK (namespace Parse): ParseObject and ParseUser with the members the
// game reads. The signed-in user is cached in a file in Application.persistentDataPath, as the
// SDK caches its current user on the device, so a sign-in lasts between starts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace Parse
{
	public class ParseObject
	{
		private readonly Dictionary<string, string> _fields = new Dictionary<string, string>();

		public string ObjectId { get; set; }
		public DateTime? CreatedAt { get; internal set; }

		public T Get<T>(string key)
		{
			string value;
			if (!_fields.TryGetValue(key, out value))
				throw new KeyNotFoundException("Key " + key + " not found in " + GetType().Name);
			if (value == null)
				return default(T);
			return (T)Convert.ChangeType(value, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
		}

		internal void Set(string key, string value)
		{
			_fields[key] = value;
		}

		internal Dictionary<string, string> Fields
		{
			get { return _fields; }
		}

		internal static string NewObjectId()
		{
			return Guid.NewGuid().ToString("N").Substring(0, 10);
		}
	}

	public class ParseUser : ParseObject
	{
		private const string FILE_NAME = "parse_current_user.json";

		private static ParseUser _current;
		private static string _loadedFrom;

		public string Username { get; internal set; }

		/// The user signed in on this device, or null. Read again when the data folder changes.
		public static ParseUser CurrentUser
		{
			get
			{
				string path = Path.Combine(Application.persistentDataPath, FILE_NAME);
				if (_loadedFrom != path)
				{
					_loadedFrom = path;
					_current = Load(path);
				}
				return _current;
			}
		}

		/// Signs the named user in on this device (the sign-in services call this) and caches it; the
		/// server knows the user by the name they sign in with.
		internal static ParseUser SignIn(string username, Dictionary<string, string> fields)
		{
			ParseUser user = CurrentUser;
			if (user == null || user.Username != username)
			{
				user = new ParseUser();
				user.ObjectId = SkyVuParse.ServerStore.UserIdOf(username);
				user.CreatedAt = DateTime.UtcNow;
				user.Username = username;
			}
			foreach (KeyValuePair<string, string> field in fields)
				user.Set(field.Key, field.Value);
			_current = user;
			Save(_loadedFrom, user);
			return user;
		}

		private class Record
		{
			public string ObjectId { get; set; }
			public DateTime? CreatedAt { get; set; }
			public string Username { get; set; }
			public Dictionary<string, string> Fields { get; set; }
		}

		private static ParseUser Load(string path)
		{
			if (!File.Exists(path))
				return null;
			Record record = JsonSerializer.Deserialize<Record>(File.ReadAllText(path));
			if (record == null)
				return null;
			ParseUser user = new ParseUser();
			user.ObjectId = record.ObjectId;
			user.CreatedAt = record.CreatedAt;
			user.Username = record.Username;
			if (record.Fields != null)
				foreach (KeyValuePair<string, string> field in record.Fields)
					user.Set(field.Key, field.Value);
			return user;
		}

		private static void Save(string path, ParseUser user)
		{
			Record record = new Record { ObjectId = user.ObjectId, CreatedAt = user.CreatedAt, Username = user.Username, Fields = user.Fields };
			File.WriteAllText(path, JsonSerializer.Serialize(record, new JsonSerializerOptions { WriteIndented = true }));
		}
	}
}
