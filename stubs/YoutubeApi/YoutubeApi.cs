// Stand-in for the online video service: not its code. It serves search pages, thumbnails, stream lists
// and media from a catalog folder laid out as CATALOG/<channelId>/<videoId>/<height>.mp4, with an
// optional thumbnail.jpg beside them; a video's title is its id.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;
using System.Threading.Tasks;

public static class YoutubeApi
{
	static readonly JsonSerializerOptions json = new JsonSerializerOptions { DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull };

	/// <summary>dotnet run --project stubs/YoutubeApi -- CATALOG http://127.0.0.1:PORT/</summary>
	public static void Main(string[] args)
	{
		Serve(args[0], args[1]);
		Console.WriteLine("Serving " + args[0] + " at " + args[1]);
		Thread.Sleep(Timeout.Infinite);
	}

	/// <summary>Answers at prefix until the returned listener is stopped.</summary>
	public static HttpListener Serve(string catalog, string prefix)
	{
		var listener = new HttpListener();
		listener.Prefixes.Add(prefix);
		listener.Start();
		Task.Run(() =>
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try { context = listener.GetContext(); }
				catch (Exception) { return; }
				using (context.Response)
					Answer(context.Request, context.Response, catalog, prefix);
			}
		});
		return listener;
	}

	static void Answer(HttpListenerRequest request, HttpListenerResponse response, string catalog, string prefix)
	{
		var query = request.QueryString;
		var parts = request.Url.AbsolutePath.Trim('/').Split('/');
		var videos = Directory.GetDirectories(catalog).SelectMany(Directory.GetDirectories)
			.Select(folder => new { id = Path.GetFileName(folder), channel = Path.GetFileName(Path.GetDirectoryName(folder)), folder })
			.OrderBy(v => v.id, StringComparer.Ordinal).ToList();
		// Watch is answered below with a JSON list of streams, unlike the real service's HTML
		// page.
		var video = videos.FirstOrDefault(v => v.id == (parts[0] == "watch" ? query["v"] : parts.Length == 3 ? parts[1] : null));
		object body = null;
		string file = null;

		if (request.Url.AbsolutePath == "/youtube/v3/search")
		{
			var found = videos.Where(v => (query["channelId"] == null || v.channel == query["channelId"])
				&& (query["q"] == null || v.id.Contains(query["q"], StringComparison.OrdinalIgnoreCase))).ToList();
			int size = int.TryParse(query["maxResults"], out size) ? size : 5;
			// Page tokens here are plain item offsets, unlike the real service's opaque tokens.
			int first = int.TryParse(query["pageToken"], out first) ? first : 0;
			body = new
			{
				nextPageToken = first + size < found.Count ? (first + size).ToString() : null,
				prevPageToken = first > 0 ? Math.Max(0, first - size).ToString() : null,
				pageInfo = new { totalResults = found.Count, resultsPerPage = size },
				items = found.Skip(first).Take(size).Select(v => new
				{
					id = new { kind = "youtube#video", videoId = v.id },
					snippet = new { channelId = v.channel, title = v.id, thumbnails = new { medium = new { url = prefix + "vi/" + v.id + "/mqdefault.jpg" } } }
				})
			};
		}
		else if (video != null && parts[0] == "watch")
			body = Directory.GetFiles(video.folder, "*.mp4").Select(f => new
			{
				VideoExtension = ".mp4",
				Resolution = int.Parse(Path.GetFileNameWithoutExtension(f)),
				DownloadUrl = prefix + "media/" + video.id + "/" + Path.GetFileName(f)
			});
		else if (video != null && parts[0] == "vi" && parts[2] == "mqdefault.jpg")
			file = Path.Combine(video.folder, "thumbnail.jpg");
		else if (video != null && parts[0] == "media")
			file = Directory.GetFiles(video.folder, "*.mp4").FirstOrDefault(f => Path.GetFileName(f) == parts[2]);

		if (body != null)
		{
			response.ContentType = "application/json";
			response.OutputStream.Write(JsonSerializer.SerializeToUtf8Bytes(body, json));
		}
		else if (file != null && File.Exists(file))
			response.OutputStream.Write(File.ReadAllBytes(file));
		else
			response.StatusCode = 404;
	}
}
