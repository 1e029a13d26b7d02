/// <summary>
/// A track as the server lists it; the ids, rating and version come as integer text.
/// </summary>
public class TrackInfo {
	public string name;
	public string createdBy;
	public string idUserTrack;
	public int downloaded;
	public string content;
	public string ratingAverage;
	public string trackVersion;
	public float bestLap;
}
