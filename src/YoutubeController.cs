/*
 * Fetches one page of video results from the YouTube Data API v3 search endpoint and hands the
 * parsed result to a caller's callback. The search is either a text search for "360video" or a
 * listing of one channel's videos. MediaScan fills a YoutubeRequest, turns it into a query string
 * with GetUriParams, adds the key, and then waits on WaitForRequest. WaitForRequest deserializes
 * the JSON body into the nested response classes, which Newtonsoft.Json fills by matching field
 * names. Start installs a process-wide certificate validation callback, so requests made after it
 * use that check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Text.RegularExpressions;
using System.IO;

using UnityEngine;
using Newtonsoft.Json;
using YoutubeExtractor;

using UnityEngine.UI;

public class YoutubeController : MonoBehaviour
{
	/// <summary>
	/// GetUriParams output is appended straight onto this, which is why that output begins with
	/// "?".
	/// </summary>
	public const string YOUTUBE_URL = "https://www.googleapis.com/youtube/v3/search";
	private const string ANDROID_API_KEY = "YOUR_ANDROID_API_KEY";
	private const string EDITOR_API_KEY = "YOUR_EDITOR_API_KEY";

	public const string YOUTUBE_VIDEO_URL = "http://www.youtube.com/watch?v=";

	public MediaPlayerCtrl mediaPlayer;

	/// <summary>
	/// MediaScan takes its page token as a parameter and does not read these fields itself.
	/// </summary>
	public string next2DPage;
	public string prev2DPage;
	public string next360Page;
	public string prev360Page;

	private void Start()
	{
		// Assigning the callback replaces any earlier one for the whole process.
		YoutubeController.UnsafeSecurityPolicy.Instate ();
	}

	/// <summary>
	/// Must be run through StartCoroutine because it yields StartCoroutine. The callback gets
	/// either a response or null.
	/// </summary>
	public IEnumerator MediaScan(string pageToken, bool is360, Action<YoutubeResponse> responseCallBack)
	{
		YoutubeRequest youtubeRequest = new YoutubeRequest();
		youtubeRequest.part = "snippet";
		youtubeRequest.type = "video";

		if (is360) {
			youtubeRequest.q = "360video";
		} else {
			youtubeRequest.channelId = "YOUR_CHANNEL_ID";
		}

		// GetUriParams omits maxResults when it equals 5, so 8 is emitted as "&maxResults=8".
		youtubeRequest.maxResults = 8;

		// An empty token means the first page. A null token also gets past this check, but
		// GetUriParams then leaves it out anyway.
		if (pageToken != string.Empty) {
			youtubeRequest.pageToken = pageToken;
		}

		Debug.Log ("[YOUTUBE] GET: " + YOUTUBE_URL + youtubeRequest.GetUriParams());

		YoutubeResponse youtubeResponse = new YoutubeResponse ();

		// The key is added here rather than in GetUriParams, so the URL logged above never
		// contains it.
		WWW www = new WWW(YOUTUBE_URL + youtubeRequest.GetUriParams() + "&key=" + YoutubeController.ANDROID_API_KEY);

		// Coroutines cannot return values, so the lambda captures the result. The outer yield
		// waits until the inner coroutine has finished.
		yield return StartCoroutine(WaitForRequest(www, (YoutubeResponse value) => { 
			youtubeResponse = value; 
		}));

		Debug.Log ("[YOUTUBE] RESPONSE: " + JsonConvert.SerializeObject (youtubeResponse));

		// The response is null when the request failed or when the body deserialized to null.
		if (youtubeResponse != null) {
			responseCallBack.Invoke (youtubeResponse);
		} else {
			responseCallBack.Invoke (null);
		}
	}

	private IEnumerator WaitForRequest(WWW www, System.Action<YoutubeResponse> responseCallBack)
	{		
		// Suspends until the download completes or fails.
		yield return www;

		if (www.error == null)
		{
			responseCallBack.Invoke (JsonConvert.DeserializeObject<YoutubeResponse> (www.text));
		}
		else
		{
			// The callback runs before the error is logged.
			responseCallBack.Invoke (null);
			Debug.Log ("[YOUTUBE] " + www.error);
		}
	}

	/// <summary>
	/// Builds a regex character class from the running platform's invalid file-name and path
	/// characters and deletes every match.
	/// </summary>
	private string RemoveIllegalPathCharacters(string path)
	{
		string regexSearch = new string(Path.GetInvalidFileNameChars()) + new string(Path.GetInvalidPathChars());

		Regex r = new Regex(string.Format("[{0}]", Regex.Escape(regexSearch)));

		return r.Replace(path, string.Empty);
	}

	public class YoutubeRequest
	{
		public string part;
		public bool forContentOwner;
		public bool forMine;
		public string relatedToVideoId;
		public string channelId;
		public string channelType;
		public string eventType;
		/// <summary>
		/// GetUriParams treats 5 as "unset" and leaves the parameter out of the query.
		/// </summary>
		public int maxResults = 5;
		public string onBehalfOfContentOwner;
		public string order;
		public string pageToken;
		public DateTime publishedAfter;
		public DateTime publishedBefore;
		public string q;
		public string regionCode;
		public string safeSearch;
		public string topicId;
		public string type;
		public string videoCaption;
		public string videoCategoryId;
		public string videoDefinition;
		public string videoDimension;
		public string videoDuration;
		public string videoEmbeddable;
		public string videoLicense;
		public string videoSyndicated;
		public string videoType;

		/// <summary>
		/// Emits each field only when it differs from its default (null, false, 5 or
		/// DateTime.MinValue). "part" is always present and falls back to snippet. Values are not
		/// URL-encoded. For example, part=snippet, type=video, q=360video and maxResults=8 give
		/// "?part=snippet&amp;maxResults=8&amp;q=360video&amp;type=video".
		/// </summary>
		public string GetUriParams()
		{
			string UriParams = "?";

			UriParams += part != null ? "part=" + part : "part=snippet";
			UriParams += (forContentOwner) != false ? "&forContentOwner=" + forContentOwner : "";
			UriParams += (forMine) != false ? "&forMine=" + forMine : "";
			UriParams += (relatedToVideoId != null) ? "&relatedToVideoId=" + relatedToVideoId : "";
			UriParams += (channelId != null) ? "&channelId=" + channelId : "";
			UriParams += (channelType != null) ? "&channelType=" + channelType : "";
			UriParams += (eventType != null) ? "&eventType=" + eventType : "";
			UriParams += (maxResults != 5) ? "&maxResults=" + maxResults : "";
			UriParams += (onBehalfOfContentOwner != null) ? "&onBehalfOfContentOwner=" + onBehalfOfContentOwner : "";
			UriParams += (order != null) ? "&order=" + order : "";
			UriParams += (pageToken != null) ? "&pageToken=" + pageToken : "";
			// DateTime concatenation formats with the current culture's ToString.
			UriParams += (publishedAfter != DateTime.MinValue) ? "&publishedAfter=" + publishedAfter : "";
			UriParams += (publishedBefore != DateTime.MinValue) ? "&publishedBefore=" + publishedBefore : "";
			UriParams += (q != null) ? "&q=" + q : "";
			UriParams += (regionCode != null) ? "&regionCode=" + regionCode : "";
			UriParams += (safeSearch != null) ? "&safeSearch=" + safeSearch : "";
			UriParams += (topicId != null) ? "&topicId=" + topicId : "";
			UriParams += (type != null) ? "&type=" + type : "";
			UriParams += (videoCaption != null) ? "&videoCaption=" + videoCaption : "";
			UriParams += (videoCategoryId != null) ? "&videoCategoryId=" + videoCategoryId : "";
			UriParams += (videoDefinition != null) ? "&videoDefinition=" + videoDefinition : "";
			UriParams += (videoDimension != null) ? "&videoDimension=" + videoDimension : "";
			UriParams += (videoDuration != null) ? "&videoDuration=" + videoDuration : "";
			UriParams += (videoEmbeddable != null) ? "&videoEmbeddable=" + videoEmbeddable : "";
			UriParams += (videoLicense != null) ? "&videoLicense=" + videoLicense : "";
			UriParams += (videoSyndicated != null) ? "&videoSyndicated=" + videoSyndicated : "";
			UriParams += (videoType != null) ? "&videoType=" + videoType : "";

			return UriParams;
		}
	}

	/// <summary>
	/// The page tokens point to the neighbouring result pages and can be passed back into
	/// MediaScan.
	/// </summary>
	public class YoutubeResponse
	{
		public string kind;
		public string etag;
		public string nextPageToken;
		public string prevPageToken;
		public PageInfo pageInfo;
		public YoutubeResource[] items;

		public class PageInfo
		{
			public int totalResults;
			public int resultsPerPage;
		}
	}

	public class YoutubeResource
	{
		public string kind;
		public string etag;
		public ResourceId id;
		public Snippet snippet;

		public class ResourceId
		{
			public string kind;
			public string videoId;
			public string channelId;
			public string playlistId;
		}

		public class Snippet
		{
			public DateTime publishedAt;
			public string channelId;
			public string title;
			public string description;
			public Thumbnails thumbnails;
			public string channelTitle;

			public class Thumbnails
			{
				/// <summary>
				/// The @ prefix lets the C# keyword serve as a field name, so it binds to the JSON
				/// key "default".
				/// </summary>
				public Thumbnail @default;
				public Thumbnail medium;
				public Thumbnail high;

				public class Thumbnail
				{
					public string url;
					public int width;
					public int height;
				}
			}
		}
	}

	public class UnsafeSecurityPolicy
	{
		/// <summary>
		/// Accepts the certificate only when there are no SSL policy errors, and logs the outcome
		/// either way.
		/// </summary>
		public static bool Validator(
			object sender,
			X509Certificate certificate,
			X509Chain chain,
			SslPolicyErrors policyErrors)
		{
			bool valid = policyErrors == SslPolicyErrors.None;
			Debug.Log(valid ? "Validation successful!" : "Validation failed: " + policyErrors);
			return valid;
		}

		public static void Instate()
		{
			System.Net.ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(Validator);
		}
	}
}
