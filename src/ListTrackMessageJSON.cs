/*
 * A MessageJSON whose ArrayList RequestListTrackParseJSON fills with TrackInfo entries.
 */
using System.Collections;

public class ListTrackMessageJSON : MessageJSON {
	public ArrayList listTracks = new ArrayList();
}
