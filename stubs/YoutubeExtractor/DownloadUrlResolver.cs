// Replacement for the YoutubeExtractor library, which no registry here serves: not its code. It asks
// the watch page for the video's streams as the JSON list that the online-video stand-in serves.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace YoutubeExtractor
{
	public class VideoInfo
	{
		public string VideoExtension { get; set; }
		public int Resolution { get; set; }
		public string DownloadUrl { get; set; }
	}

	public static class DownloadUrlResolver
	{
		/// <summary>Fetched through WWW, so WEB_BASE_URL applies; a failed fetch throws.</summary>
		public static IEnumerable<VideoInfo> GetDownloadUrls(string videoUrl, bool decryptSignature = true)
		{
			WWW www = new WWW(videoUrl);
			if (www.error != null)
				throw new InvalidOperationException("Cannot read the streams of " + videoUrl + ": " + www.error);
			return JsonConvert.DeserializeObject<List<VideoInfo>>(www.text);
		}
	}
}
