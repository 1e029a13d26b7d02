using UnityEngine;
using System.Globalization;

public class HTRUtils {
	
	/// <summary>
	/// Formats seconds as m:ss.cc with truncation, as TrackLoad.formata does; 83.456 gives 1:23.45.
	/// </summary>
	public static string FmtTime(float f) {
		int seconds = Mathf.FloorToInt(f);
		int d = Mathf.FloorToInt((f - seconds) * 100);
		return (seconds / 60) + ":" + (seconds % 60).ToString("00") + "." + d.ToString("00");
	}
	
	/// <summary>
	/// Reads m:ss.cc back into seconds.
	/// </summary>
	public static float GetFromFmtTime(string time) {
		string[] partes = time.Split(':');
		return int.Parse(partes[0]) * 60 + float.Parse(partes[1], CultureInfo.InvariantCulture);
	}
	
	public static string Md5Sum(string str) {
		byte[] hash = System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(str));
		return System.Convert.ToHexString(hash).ToLowerInvariant();
	}
	
	/// <summary>
	/// The cosine of a random angle as text, the nonce the server requests hash.
	/// </summary>
	public static string GetRandomCoseno() {
		return System.Math.Cos(Random.Range(0f, 360f) * Mathf.Deg2Rad).ToString(CultureInfo.InvariantCulture);
	}
	
	public static string IntArrayToString(int[] array) {
		return string.Join(",", array);
	}
}
