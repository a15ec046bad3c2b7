/*
 * Runs the Cine scene against a local HTTP service that serves a catalog of generated mp4 files,
 * with WEB_BASE_URL pointing the scene at it. OpenCinemaOnline builds the catalog, starts the
 * service on a free loopback port unless told not to, opens the scene and shows the type selector.
 * Each test then drives the flat or 360 gallery through player commands. Dispose clears the
 * variable and stops the service before the base class removes the working folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class OnlineTests : LevelTest
{
	/// <summary>
	/// Stays null when a test opens the scene with no running service, which is why Dispose stops
	/// it only if set.
	/// </summary>
	HttpListener service;

	static int FreePort()
	{
		// Port 0 lets the system pick an unused loopback port, which is read back and released so
		// the service can bind it.
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	/// <summary>The online-video stand-in over a catalog: 10 films of the cinema's channel, others elsewhere.</summary>
	void OpenCinemaOnline(bool serviceRunning = true)
	{
		string catalog = Path.Combine(folder, "catalog");
		// Each channel film gets three streams whose length grows with height: 10, 20 and 40
		// seconds. The duration that plays therefore shows which stream was chosen.
		for (int i = 0; i < 10; i++)
			foreach (var (height, seconds) in new[] { (1080, 40), (720, 20), (360, 10) })
				WriteMp4(catalog + "/YOUR_CHANNEL_ID/film" + i + "/" + height + ".mp4", seconds);
		// Only film0 has a thumbnail, three bytes long; the gallery test checks that length and
		// that film1 shows no sprite.
		File.WriteAllBytes(catalog + "/YOUR_CHANNEL_ID/film0/thumbnail.jpg", new byte[] { 1, 2, 3 });
		// These two lie outside the channel folder. The flat gallery leaves them out, and only
		// Dive360Video shows in the 360 gallery.
		WriteMp4(catalog + "/other/Dive360Video/480.mp4", 15);
		WriteMp4(catalog + "/other/filmOther/480.mp4", 15);
		string address = "http://127.0.0.1:" + FreePort() + "/";
		if (serviceRunning)
			service = YoutubeApi.Serve(catalog, address);
		Environment.SetEnvironmentVariable("WEB_BASE_URL", address);
		Directory.CreateDirectory("c:/vv360");
		Player.Open("Cine");
		Player.Command("ShowYoutubeTypeSelector");
	}

	public override void Dispose()
	{
		Environment.SetEnvironmentVariable("WEB_BASE_URL", null);
		service?.Stop();
		base.Dispose();
	}

	[Fact]
	public void FlatGallerySearchesTheChannelAndPages()
	{
		OpenCinemaOnline();
		Player.Command("ShowYoutube2DGallery");
		Assert.True(Bool("youtubeGalleryAnimator") && Active("nextPageButton") && !Active("prevPageButton"));
		// Pages hold eight results, one per grid button, so ten films give film0 to film7 here and
		// film8 and film9 after NextPage.
		Assert.Equal(Enumerable.Range(0, 8).Select(i => "film" + i), Shown("youtube2DGalleryGrid"));
		Assert.Equal("film3", Find("youtube2DGalleryGrid/3/Path").GetComponent<Text>().text);
		Assert.Equal(3, Find("youtube2DGalleryGrid/0/Thumbnail").GetComponent<Image>().sprite.texture.bytes.Length);
		Assert.Null(Find("youtube2DGalleryGrid/1/Thumbnail").GetComponent<Image>().sprite);

		Player.Command("NextPage");
		Assert.Equal(new[] { "film8", "film9" }, Shown("youtube2DGalleryGrid"));
		Assert.True(!Active("nextPageButton") && Active("prevPageButton"));
		Player.Command("PrevPage");
		Assert.Equal(8, Shown("youtube2DGalleryGrid").Length);

		Player.Command("HideYoutube2DGallery");
		Player.Command("ShowYoutube2DGallery");
		Assert.True(Bool("youtubeGalleryAnimator") && Active("nextPageButton"));
		Assert.Equal(8, Shown("youtube2DGalleryGrid").Length);
		Player.Command("ShowFileName youtube2DGalleryGrid/2/Filename");
		Assert.Equal("film2", Find("selectedYoutubeName").GetComponent<Text>().text);
	}

	[Fact]
	public void FlatVideoPlaysHighestStreamAtOrBelowResolution()
	{
		OpenCinemaOnline();
		Player.Command("ShowYoutube2DGallery");
		Player.Command("LoadYoutube2DVideo youtube2DGalleryGrid/1/Path");
		var player = Find("MediaPlayer").GetComponent<MediaPlayerCtrl>();
		Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING, player.GetCurrentState());
		// At the default 720 resolution, film1 plays its 720 stream. It is written as 20 seconds
		// in a 1000 timescale, so GetDuration reports 20000.
		Assert.Equal(20000, player.GetDuration());
		Player.Command("StopVideo");
		Assert.True(!Active("MediaPlayer") && Bool("youtubeGalleryAnimator"));
	}

	[Fact]
	public void SphereGalleryAndVideoPlayAroundTheViewer()
	{
		OpenCinemaOnline();
		Player.Command("ShowYoutube360Gallery");
		Assert.True(Bool("youtube360GalleryAnimator"));
		Assert.Equal(new[] { "Dive360Video" }, Shown("youtube360GalleryGrid"));
		Player.Command("LoadYoutube360Video youtube360GalleryGrid/0/Path");
		Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING, Find("mediaPlayer360").GetComponent<MediaPlayerCtrl>().GetCurrentState());
		Assert.False(Active("completeCinema"));
		Player.Command("StopVideo");
		Assert.True(Active("completeCinema") && Bool("youtube360GalleryAnimator"));
	}

	[Fact]
	public void VideoWithNoPlayableStreamReopensItsGallery()
	{
		OpenCinemaOnline();
		// At 360, the only 360 video has just a 480 stream, which is above the limit. Loading
		// fails and the gallery comes back without the player.
		Player.Command("SetYoutubeResolution youtube360/Label");
		Player.Command("ShowYoutube360Gallery");
		Player.Command("LoadYoutube360Video youtube360GalleryGrid/0/Path");
		Assert.True(Bool("youtube360GalleryAnimator") && Active("completeCinema") && !Active("mediaPlayer360") && !Active("loadingSprite"));

		Player.Command("HideYoutube360Gallery");
		Player.Command("SetYoutubeResolution youtube720/Label");
		Player.Command("ShowYoutube2DGallery");
		// Removing film1's folder after the gallery is listed leaves that entry with no stream at
		// any height.
		Directory.Delete(Path.Combine(folder, "catalog/YOUR_CHANNEL_ID/film1"), true);
		Player.Command("LoadYoutube2DVideo youtube2DGalleryGrid/1/Path");
		Assert.True(Bool("youtubeGalleryAnimator") && Active("nextPageButton") && !Active("MediaPlayer") && !Active("loadingSprite"));
	}

	[Fact]
	public void UnreachableServiceOpensGalleryEmpty()
	{
		OpenCinemaOnline(serviceRunning: false);
		Player.Command("ShowYoutube2DGallery");
		Assert.True(Bool("youtubeGalleryAnimator"));
		Assert.Empty(Shown("youtube2DGalleryGrid"));
		Assert.False(Active("loadingSprite"));
	}

	[Fact]
	public void SearchLeavesOutDefaultsAndCertificatesNeedNoErrors()
	{
		var request = new YoutubeController.YoutubeRequest { type = "video" };
		// Unset maxResults and pageToken are left out of the query; once set, they come between
		// part and type.
		Assert.Equal("?part=snippet&type=video", request.GetUriParams());
		request.maxResults = 8;
		request.pageToken = "8";
		Assert.Equal("?part=snippet&maxResults=8&pageToken=8&type=video", request.GetUriParams());

		// The validator accepts a certificate with no policy errors and rejects a name mismatch.
		Assert.True(YoutubeController.UnsafeSecurityPolicy.Validator(null, null, null, SslPolicyErrors.None));
		Assert.False(YoutubeController.UnsafeSecurityPolicy.Validator(null, null, null, SslPolicyErrors.RemoteCertificateNameMismatch));
	}
}
