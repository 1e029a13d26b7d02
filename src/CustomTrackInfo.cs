using System.Globalization;

/// <summary>
/// A custom track as the player's saves and the server know it. A new one is the player's own.
/// </summary>
public class CustomTrackInfo {
	public string TrackName;
	public string Username;
	public int TrackID;
	public int TotalDownloads;
	public string TrackDesign;
	public int RateAverage;
	public int TrackVersion;
	public float BestLap;
	public bool IsPlayer = true;
	public bool IsShared;
	public bool IsClosed;
	
	public CustomTrackInfo() {
	}
	
	/// <summary>
	/// Reads the array ToStringArray writes.
	/// </summary>
	public CustomTrackInfo(string[] info) {
		TrackName = info[0];
		Username = info[1];
		TrackID = int.Parse(info[2]);
		TotalDownloads = int.Parse(info[3]);
		TrackDesign = info[4];
		RateAverage = int.Parse(info[5]);
		TrackVersion = int.Parse(info[6]);
		BestLap = float.Parse(info[7], CultureInfo.InvariantCulture);
		IsPlayer = bool.Parse(info[8]);
		IsShared = bool.Parse(info[9]);
		IsClosed = bool.Parse(info[10]);
	}
	
	public string[] ToStringArray() {
		return new string[]{TrackName, Username, TrackID.ToString(), TotalDownloads.ToString(), TrackDesign, RateAverage.ToString(),
			TrackVersion.ToString(), BestLap.ToString(CultureInfo.InvariantCulture), IsPlayer.ToString(), IsShared.ToString(), IsClosed.ToString()};
	}
}
