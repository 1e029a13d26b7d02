// Stand-in for the game's server: answers the paths of the game's URL constants with JSON, on
// 127.0.0.1 only. Tracks live in memory; offers and redeem codes come from server-data.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;

public class GameServer : IDisposable
{
	class Track
	{
		public int id, version, downloads;
		public string name, createdBy, content;
		public List<int> ratings = new List<int>();
	}

	class Request
	{
		public readonly Dictionary<string, List<string>> fields = new Dictionary<string, List<string>>();
		public readonly Dictionary<string, (string fileName, byte[] data)> files = new Dictionary<string, (string, byte[])>();
		public string this[string name] { get { return fields.TryGetValue(name, out var v) ? v[0] : null; } }
	}

	readonly HttpListener listener = new HttpListener();
	readonly Dictionary<int, Track> tracks = new Dictionary<int, Track>();
	readonly Dictionary<string, byte[]> images = new Dictionary<string, byte[]>();
	readonly JsonElement offers;
	readonly Dictionary<string, JsonElement> codes;
	readonly HashSet<string> usedCodes = new HashSet<string>();
	public readonly Dictionary<string, int> statistics = new Dictionary<string, int>();
	int lastId;

	public static void Main(string[] args)
	{
		int port = args.Length > 0 ? int.Parse(args[0]) : 8090;
		using (new GameServer(port, Path.Combine(AppContext.BaseDirectory, "server-data.json")))
		{
			Console.WriteLine("game server stand-in on http://127.0.0.1:" + port + "/");
			Thread.Sleep(Timeout.Infinite);
		}
	}

	public GameServer(int port, string dataFile)
	{
		JsonElement data = JsonDocument.Parse(File.ReadAllText(dataFile)).RootElement;
		offers = data.GetProperty("offers");
		codes = data.GetProperty("redeemCodes").EnumerateArray().ToDictionary(c => c.GetProperty("code").GetString());
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}

	public void Dispose() { listener.Close(); }

	void Serve()
	{
		while (listener.IsListening)
		{
			HttpListenerContext context;
			try { context = listener.GetContext(); }
			catch (Exception) { return; }
			try
			{
				lock (tracks) Answer(context);
			}
			catch (Exception e) { Send(context, 500, Encoding.UTF8.GetBytes(e.Message), "text/plain"); }
		}
	}

	void Answer(HttpListenerContext context)
	{
		string path = context.Request.Url.AbsolutePath;
		Request r = Read(context.Request);
		if (path.Contains("/user_tracks/upload/"))
		{
			string name = Uri.UnescapeDataString(path.Substring(path.LastIndexOf('/') + 1));
			if (images.TryGetValue(name, out byte[] png)) Send(context, 200, png, "image/png");
			else Send(context, 404, Encoding.UTF8.GetBytes("not found"), "text/plain");
			return;
		}
		object reply;
		switch (path.Substring(path.LastIndexOf('/') + 1))
		{
			case "add_track.php": reply = AddTrack(r); break;
			case "list_track.php": reply = ListTracks(r); break;
			case "rate_track.php": reply = WithTrack(r, t => { int rate = int.Parse(r["rate"] ?? "0"); if (rate < 1 || rate > 5) return Error("Rate must be 1 to 5"); t.ratings.Add(rate); return Ok(t); }); break;
			case "download_track.php": reply = WithTrack(r, t => { t.downloads++; return Ok(t); }); break;
			case "get_track.php": reply = WithTrack(r, t => Tracks(new[] { t })); break;
			case "check_update_track.php": reply = CheckUpdates(r); break;
			case "special_offers.php": reply = new Dictionary<string, object> { ["error"] = 0, ["offers"] = offers }; break;
			case "redeem.php": reply = Redeem(r, false); break;
			case "redeem_done.php": reply = Redeem(r, true); break;
			case "statistics.php":
				string item = r["scene_item"] ?? "";
				statistics[item] = statistics.GetValueOrDefault(item) + 1;
				reply = new Dictionary<string, object> { ["error"] = 0 };
				break;
			default: Send(context, 404, Encoding.UTF8.GetBytes("not found"), "text/plain"); return;
		}
		Send(context, 200, JsonSerializer.SerializeToUtf8Bytes(reply), "application/json");
	}

	/// <summary>Action 0 saves a new track, 1 updates one (its version + 1), 2 deletes one.</summary>
	object AddTrack(Request r)
	{
		int action = int.Parse(r["action"] ?? "0");
		if (action == 2) return WithTrack(r, t => { tracks.Remove(t.id); return Ok(t); });
		if (string.IsNullOrEmpty(r["name"]) || string.IsNullOrEmpty(r["content"])) return Error("The track needs a name and a content");
		Track track;
		if (action == 0) tracks[++lastId] = track = new Track { id = lastId, createdBy = r["createdBy"] };
		else if (!tracks.TryGetValue(int.Parse(r["id"] ?? "0"), out track)) return Error("Unknown track");
		track.name = r["name"];
		track.content = r["content"];
		track.version++;
		if (r.files.TryGetValue("fileUpload", out var image)) images[image.fileName] = image.data;
		return Ok(track);
	}

	/// <summary>Page nextPage (from 0) of viewPage tracks, by downloads, rating or newest first.</summary>
	object ListTracks(Request r)
	{
		int size = int.Parse(r["viewPage"] ?? "10"), page = int.Parse(r["nextPage"] ?? "0");
		IEnumerable<Track> ordered = (r["type"] ?? "").ToLowerInvariant() switch
		{
			"downloads" => tracks.Values.OrderByDescending(t => t.downloads),
			"rating" => tracks.Values.OrderByDescending(Rating),
			_ => tracks.Values.OrderByDescending(t => t.id),
		};
		return Tracks(ordered.Skip(page * size).Take(size));
	}

	/// <summary>Each "id-version" sent: the tracks whose version is newer.</summary>
	object CheckUpdates(Request r)
	{
		var newer = new List<Track>();
		foreach (string entry in r.fields.GetValueOrDefault("trackVersion[]") ?? new List<string>())
		{
			string[] parts = entry.Split('-');
			if (tracks.TryGetValue(int.Parse(parts[0]), out Track t) && t.version > int.Parse(parts[1])) newer.Add(t);
		}
		return Tracks(newer);
	}

	/// <summary>A known unused code gives its email and product; done uses it up.</summary>
	object Redeem(Request r, bool done)
	{
		string code = r["code"] ?? "";
		if (!codes.TryGetValue(code, out JsonElement c) || usedCodes.Contains(code)) return Error("Invalid redeem code");
		if (done) usedCodes.Add(code);
		return new Dictionary<string, object> { ["error"] = 0, ["userName"] = c.GetProperty("email").GetString(), ["product"] = c.GetProperty("product").GetString() };
	}

	object WithTrack(Request r, Func<Track, object> action)
	{
		return int.TryParse(r["id"], out int id) && tracks.TryGetValue(id, out Track t) ? action(t) : Error("Unknown track");
	}

	static int Rating(Track t) { return t.ratings.Count == 0 ? 0 : (int)Math.Round(t.ratings.Average()); }
	static object Ok(Track t) { return new Dictionary<string, object> { ["error"] = 0, ["id"] = t.id.ToString(), ["trackVersion"] = t.version }; }
	static object Error(string message) { return new Dictionary<string, object> { ["error"] = 1, ["msgError"] = message }; }

	static object Tracks(IEnumerable<Track> list)
	{
		return new Dictionary<string, object>
		{
			["error"] = 0,
			["tracks"] = list.Select(t => new Dictionary<string, object>
			{
				["name"] = t.name, ["createdBy"] = t.createdBy, ["idUserTrack"] = t.id.ToString(), ["downloaded"] = t.downloads,
				["content"] = t.content, ["ratingAverage"] = Rating(t).ToString(), ["trackVersion"] = t.version.ToString(), ["bestLap"] = 0,
			}).ToList(),
		};
	}

	/// <summary>The form's fields and the query's.</summary>
	static Request Read(HttpListenerRequest http)
	{
		var r = new Request();
		byte[] body;
		using (var ms = new MemoryStream()) { http.InputStream.CopyTo(ms); body = ms.ToArray(); }
		string type = http.ContentType ?? "";
		if (type.StartsWith("multipart/form-data"))
		{
			string boundary = type.Substring(type.IndexOf("boundary=") + 9).Trim('"');
			foreach (string part in Encoding.Latin1.GetString(body).Split("--" + boundary))
			{
				int split = part.IndexOf("\r\n\r\n");
				if (split < 0) continue;
				string headers = part.Substring(0, split), data = part.Substring(split + 4);
				if (data.EndsWith("\r\n")) data = data.Substring(0, data.Length - 2);
				string name = Regex.Match(headers, "\\bname=\"?([^\";\r\n]+)").Groups[1].Value;
				Match file = Regex.Match(headers, "filename=\"?([^\";\r\n]+)");
				if (file.Success) r.files[name] = (file.Groups[1].Value, Encoding.Latin1.GetBytes(data));
				else Add(r, name, Encoding.UTF8.GetString(Encoding.Latin1.GetBytes(data)));
			}
		}
		else
		{
			string form = Encoding.UTF8.GetString(body) + "&" + http.Url.Query.TrimStart('?');
			foreach (string pair in form.Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				string[] kv = pair.Split('=', 2);
				Add(r, WebUtility.UrlDecode(kv[0]), WebUtility.UrlDecode(kv.Length > 1 ? kv[1] : ""));
			}
		}
		return r;
	}

	static void Add(Request r, string name, string value)
	{
		if (!r.fields.ContainsKey(name)) r.fields[name] = new List<string>();
		r.fields[name].Add(value);
	}

	static void Send(HttpListenerContext context, int status, byte[] body, string type)
	{
		context.Response.StatusCode = status;
		context.Response.ContentType = type;
		context.Response.OutputStream.Write(body);
		context.Response.Close();
	}
}
