/*
 * Parses a track-list reply. Fill reads the shared fields first, then one TrackInfo is made for
 * each element of "tracks" and added to listTracks in the same order.
 */
using System.Globalization;
using System.Text.Json;

public class RequestListTrackParseJSON : ParseJSON
{
	protected override MessageJSON Read(JsonElement root)
	{
		ListTrackMessageJSON message = (ListTrackMessageJSON)Fill(new ListTrackMessageJSON(), root);
		JsonElement tracks;
		// With no "tracks" field the list stays empty. A missing downloaded or bestLap reads as 0.
		// A number that cannot be parsed throws, and Parse turns that into a null reply.
		if (root.TryGetProperty("tracks", out tracks))
		{
			foreach (JsonElement t in tracks.EnumerateArray())
			{
				TrackInfo info = new TrackInfo();
				info.name = Text(t, "name");
				info.createdBy = Text(t, "createdBy");
				info.idUserTrack = Text(t, "idUserTrack");
				info.downloaded = int.Parse(Text(t, "downloaded") ?? "0");
				info.content = Text(t, "content");
				info.ratingAverage = Text(t, "ratingAverage");
				info.trackVersion = Text(t, "trackVersion");
				info.bestLap = float.Parse(Text(t, "bestLap") ?? "0", CultureInfo.InvariantCulture);
				message.listTracks.Add(info);
			}
		}
		return message;
	}
}
