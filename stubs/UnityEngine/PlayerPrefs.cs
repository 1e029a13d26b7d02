// Stand-in for the game engine's PlayerPrefs: typed keys kept in a JSON file (the setting
// PLAYERPREFS_FILE, default playerprefs.json), written on every change so saves last.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		static string file;
		static Store store = new Store();

		static PlayerPrefs() { Open(System.Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.json"); }

		internal static void Open(string path)
		{
			file = path;
			store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) : new Store();
		}

		public static bool HasKey(string key) { return store.ints.ContainsKey(key) || store.floats.ContainsKey(key) || store.strings.ContainsKey(key); }
		public static int GetInt(string key, int defaultValue = 0) { return store.ints.TryGetValue(key, out int v) ? v : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0) { return store.floats.TryGetValue(key, out float v) ? v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return store.strings.TryGetValue(key, out string v) ? v : defaultValue; }
		/// <summary>
		/// Every Set, DeleteKey and DeleteAll writes the whole file at once, unlike Unity, which
		/// writes on Save or on quit.
		/// </summary>
		public static void SetInt(string key, int value) { DeleteKey(key); store.ints[key] = value; Save(); }
		public static void SetFloat(string key, float value) { DeleteKey(key); store.floats[key] = value; Save(); }
		public static void SetString(string key, string value) { DeleteKey(key); store.strings[key] = value; Save(); }
		public static void DeleteKey(string key) { store.ints.Remove(key); store.floats.Remove(key); store.strings.Remove(key); Save(); }
		public static void DeleteAll() { store = new Store(); Save(); }
		public static void Save() { File.WriteAllText(file, JsonSerializer.Serialize(store)); }
	}
}
