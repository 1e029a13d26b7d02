// Replacement for the third-party PlayerPrefsX helper, written from its callers: arrays kept in
// PlayerPrefs as JSON text, and the track design format ("1,2,10") read into ints.
using System.Linq;
using System.Text.Json;
using UnityEngine;

public static class PlayerPrefsX
{
	static void Set<T>(string key, T[] array) { PlayerPrefs.SetString(key, JsonSerializer.Serialize(array)); }
	static T[] Get<T>(string key, T defaultValue, int size)
	{
		return PlayerPrefs.HasKey(key) ? JsonSerializer.Deserialize<T[]>(PlayerPrefs.GetString(key)) : Enumerable.Repeat(defaultValue, size).ToArray();
	}

	public static void SetIntArray(string key, int[] array) { Set(key, array); }
	public static void SetFloatArray(string key, float[] array) { Set(key, array); }
	public static void SetBoolArray(string key, bool[] array) { Set(key, array); }
	public static void SetStringArray(string key, string[] array) { Set(key, array); }
	public static int[] GetIntArray(string key) { return Get(key, 0, 0); }
	public static float[] GetFloatArray(string key) { return Get(key, 0f, 0); }
	public static bool[] GetBoolArray(string key) { return Get(key, false, 0); }
	public static bool[] GetBoolArray(string key, bool defaultValue, int size) { return Get(key, defaultValue, size); }
	public static string[] GetStringArray(string key) { return Get(key, "", 0); }
	public static string[] GetStringArray(string key, string defaultValue) { return Get(key, defaultValue, 0); }
	public static string[] GetStringArray(string key, string defaultValue, int size) { return Get(key, defaultValue, size); }

	/// <summary>Reads a track design, piece ids separated by commas, as HTRUtils.IntArrayToString writes it.</summary>
	public static int[] ConvertStringtoIntArray(string design)
	{
		return design.Split(',', System.StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();
	}
}
