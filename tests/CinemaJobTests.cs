/*
 * Opens the Cine level on a folder of generated videos and photos, then drives it as a viewer
 * would, through Player.Command clicks and waits. Each check reads the resulting object state
 * through helpers inherited from LevelTest. Every clicking command also runs one simulated second,
 * so times and media positions in the assertions include those seconds. Settings and the seat are
 * checked across a second Player.Open, which clears every object of the level, so they must
 * persist outside it.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CinemaJobTests : LevelTest
{
	/// <summary>
	/// Videos are named v0, v1, …, and photos p0, p1, …, as three-byte files. The 30 given to
	/// WriteMp4 matches the 00:00:30 duration expected later.
	/// </summary>
	void OpenCinema(int videos, int photos = 0)
	{
		Directory.CreateDirectory("c:/vv360");
		for (int i = 0; i < videos; i++)
			WriteMp4("c:/vv360/v" + i + ".mp4", 30);
		for (int i = 0; i < photos; i++)
			File.WriteAllBytes("c:/vv360/p" + i + ".jpg", new byte[] { 1, 2, 3 });
		Player.Open("Cine");
		// Open already ran one second; this adds 60 more frames.
		Player.Command("wait 1");
	}

	static string Text(string path) { return Find(path).GetComponent<Text>().text; }
	/// <summary>
	/// The name is looked up as a root object.
	/// </summary>
	static MediaPlayerCtrl Media(string name) { return Find(name).GetComponent<MediaPlayerCtrl>(); }

	[Fact]
	public void MenusSetTheirAnimators()
	{
		OpenCinema(0);
		var menus = new[] {
			("Settings", "settingsAnimator", "isVisible"), ("MediaSelector", "mediaSelectorAnimator", "isVisible"),
			("YoutubeTypeSelector", "chooseYoutubeTypeAnimator", "isVisible"), ("Controls", "controlsAnimator", "isVisible"),
			("ExitDialog", "exitDialogAnimator", "isVisible") };
		foreach (var (name, animator, parameter) in menus)
		{
			Player.Command("Show" + name);
			// Each Show or Hide click sets or clears one bool on that menu's animator.
			Assert.True(Bool(animator, parameter), name);
			Player.Command("Hide" + name);
			Assert.False(Bool(animator, parameter), name);
		}
		foreach (var (on, off, animator) in new[] { ("TurnOnTablet", "TurnOffTablet", "tabletAnimator"),
			("TurnOn360Controls", "TurnOff360Controls", "controls360Animator"), ("TurnOn360PhotoControls", "TurnOff360PhotoControls", "controls360PhotoAnimator") })
		{
			Player.Command(on);
			Assert.True(Bool(animator, "isOn"), on);
			Player.Command(off);
			Assert.False(Bool(animator, "isOn"), off);
		}
		// The exit dialog turns off the ScreenCanvas's Canvas component, not its object.
		Player.Command("ShowExitDialog");
		Assert.False(Find("ScreenCanvas").GetComponent<Canvas>().enabled);
		Player.Command("HideExitDialog");
		Assert.True(Find("ScreenCanvas").GetComponent<Canvas>().enabled);
	}

	[Fact]
	public void VideoGalleryPagesAndNamesFiles()
	{
		OpenCinema(10);
		Player.Command("ShowMediaSelector");
		Player.Command("ShowVideoGallery");
		Assert.True(Bool("videoGalleryAnimator") && Active("nextPageButton") && !Active("prevPageButton"));
		// With eight buttons a page, ten videos give 8 on the first page and 10 − 8 = 2 on the
		// second. Prev is hidden on the first page and Next on the last.
		Assert.Equal(8, Shown("videoGalleryGrid").Length);

		Player.Command("NextPage");
		Assert.Equal(2, Shown("videoGalleryGrid").Length);
		Assert.True(!Active("nextPageButton") && Active("prevPageButton"));
		Player.Command("PrevPage");
		Assert.Equal(8, Shown("videoGalleryGrid").Length);
		Assert.True(Active("nextPageButton") && !Active("prevPageButton"));

		// The argument is a path. Player.Parse finds the object and passes its first Text
		// component.
		Player.Command("ShowFileName videoGalleryGrid/1/Filename");
		Assert.Equal(Text("videoGalleryGrid/1/Filename"), Text("selectedVideoName"));
		// This is set by hand so that ClearFileName is seen to empty a label that the click never
		// filled.
		Find("selectedYoutube360Name").GetComponent<Text>().text = "last";
		Player.Command("ClearFileName");
		Assert.All(new[] { "selectedVideoName", "selectedImageName", "selectedYoutubeName", "selectedYoutube360Name" }, n => Assert.Equal("", Text(n)));

		Player.Command("HideVideoGallery");
		Assert.True(Bool("mediaSelectorAnimator") && !Active("nextPageButton"));
	}

	[Fact]
	public void ImageGalleryPagesAndNamesFiles()
	{
		OpenCinema(0, 9);
		Player.Command("ShowImageGallery");
		Assert.True(Bool("imageGalleryAnimator") && Active("nextPageButton"));
		Player.Command("NextPage");
		// Nine photos leave 9 − 8 = 1 on page two.
		Assert.Single(Shown("imageGalleryGrid"));
		Player.Command("ShowFileName imageGalleryGrid/0/Filename");
		Assert.Equal(Text("imageGalleryGrid/0/Filename"), Text("selectedImageName"));
		Player.Command("HideImageGallery");
		Assert.False(Bool("imageGalleryAnimator") || Active("prevPageButton"));
	}

	[Theory]
	[InlineData(8, false)]
	[InlineData(9, true)]
	[InlineData(16, true)]
	public void NextShowsOnlyWhileALaterPageHasFiles(int files, bool nextOnFirstPage)
	{
		OpenCinema(files);
		Player.Command("ShowVideoGallery");
		Assert.Equal(nextOnFirstPage, Active("nextPageButton"));
		if (!nextOnFirstPage)
			return;
		Player.Command("NextPage");
		Assert.Equal(files - 8, Shown("videoGalleryGrid").Length);
		Assert.False(Active("nextPageButton"));
	}

	[Fact]
	public void FlatVideoPlaysSeeksAndReturnsToGallery()
	{
		OpenCinema(1);
		Player.Command("ShowVideoGallery");
		Player.Command("ShowVideoTypeSelector videoGalleryGrid/0/Path");
		Player.Command("Load2DVideo");
		Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING, Media("MediaPlayer").GetCurrentState());
		Assert.False(Active("ScreenCanvas"));
		Assert.Equal("v0", Find("Screen").GetComponent<MeshRenderer>().material.mainTexture.name);
		Player.Command("wait 2");
		// The clock reads one second from the Load2DVideo click plus two of waiting, 3 s. The bar
		// reads 3/30 = 0.1.
		Assert.Equal("00:00:03", Text("selectedVideoPositionIpad"));
		Assert.Equal("00:00:30", Text("selectedVideoDurationUnified"));
		Assert.Equal(0.1f, Find("progressBarUnified").GetComponent<Image>().fillAmount, 2);

		Player.Command("ForwardVideo");
		// The ranges fit a 15-second jump each way plus the second after each click: 3 + 15 + 1 =
		// 19 s, then 19 − 15 + 1 = 5 s. The extra 100 ms absorbs frame rounding.
		Assert.InRange(Media("MediaPlayer").GetSeekPosition(), 19000, 19100);
		Player.Command("RewindVideo");
		Assert.InRange(Media("MediaPlayer").GetSeekPosition(), 5000, 5100);
		Player.Command("PauseVideo");
		Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.PAUSED, Media("MediaPlayer").GetCurrentState());

		Player.Command("StopVideo");
		Assert.True(!Active("MediaPlayer") && Active("ScreenCanvas") && Bool("videoGalleryAnimator"));

		Player.Command("HideVideoGallery");
		Player.Command("ShowVideoTypeSelector videoGalleryGrid/0/Path");
		Player.Command("Load2DVideo");
		// Thirty seconds reach the end of the 30-second video, after which the level returns to
		// the gallery without a Stop click.
		Player.Command("wait 30");
		Assert.True(!Active("MediaPlayer") && Bool("videoGalleryAnimator"));
	}

	[Fact]
	public void SphereVideoHidesCinemaUntilStopped()
	{
		OpenCinema(1);
		Player.Command("ShowVideoTypeSelector videoGalleryGrid/0/Path");
		Player.Command("Load360Video");
		Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING, Media("mediaPlayer360").GetCurrentState());
		Assert.False(Active("completeCinema") || Active("floor") || Active("tablet") || Active("ScreenCanvas"));
		// Levels set this point's x to 0.25, so 0.75 shows that loading the 360 video changed it.
		Assert.Equal(0.75f, Find("mediaPlayer360").GetComponent<MeshFilter>().mesh.uv[0].x);

		Player.Command("StopVideo");
		Assert.True(Active("completeCinema") && Active("floor") && Active("tablet") && Active("ScreenCanvas"));

		Player.Command("TurnOnInteractiveEnvironment false");
		Player.Command("Load360Video");
		Player.Command("StopVideo");
		// With the interactive environment off, stopping restores the cinema but leaves the tablet
		// hidden.
		Assert.True(Active("completeCinema") && !Active("tablet"));
	}

	[Fact]
	public void PhotosShowFlatOrAroundAndReturnToGallery()
	{
		OpenCinema(0, 2);
		Player.Command("ShowImageGallery");
		Player.Command("ShowImageTypeSelector imageGalleryGrid/0/Path");
		Player.Command("Load2DPhoto");
		Assert.True(Active("photoScreen") && !Active("ScreenCanvas"));
		var flat = Find("photoScreen").GetComponent<MeshRenderer>().material.mainTexture;
		// The texture is named after the file without its extension.
		Assert.Equal(Text("imageGalleryGrid/0/Filename"), flat.name + ".jpg");
		Player.Command("StopVideo");
		Assert.True(!Active("photoScreen") && Active("ScreenCanvas") && Bool("imageGalleryAnimator"));

		Player.Command("Load360Photo");
		Assert.True(Active("photo360Screen") && !Active("completeCinema"));
		var around = Find("photo360Screen").GetComponent<MeshRenderer>().material.mainTexture;
		Assert.Equal(flat.name, around.name);
		Player.Command("StopVideo");
		Assert.True(!Active("photo360Screen") && Active("completeCinema") && Bool("imageGalleryAnimator"));

		// The next photo's texture replaces the last one's, which is released.
		Player.Command("ShowImageTypeSelector imageGalleryGrid/1/Path");
		Player.Command("Load2DPhoto");
		Player.Command("StopVideo");
		Player.Command("Load360Photo");
		// The stub's == makes a destroyed object equal null, so this proves both earlier textures
		// were destroyed. Their names stay readable on the next line because Destroy only marks
		// them.
		Assert.True(flat == null && around == null);
		Assert.NotEqual(flat.name, Find("photoScreen").GetComponent<MeshRenderer>().material.mainTexture.name);
	}

	[Fact]
	public void VolumeMovesAllSlidersWithinRangeAndMutes()
	{
		OpenCinema(0);
		var sliders = new[] { "volumeSliderL1", "volumeSliderL2", "volumeSliderR1", "volumeSliderR2", "volumeSliderUnificados" }
			.Select(n => Find(n).GetComponent<Slider>()).ToArray();
		Player.Command("VolumeSet 0.5");
		Player.Command("VolumeUp");
		// All five sliders move together in steps of 0.1. Three digits of precision absorb float
		// error.
		Assert.All(sliders, s => Assert.Equal(0.6f, s.value, 3));
		Player.Command("VolumeDown");
		Player.Command("VolumeDown");
		Assert.All(sliders, s => Assert.Equal(0.4f, s.value, 3));
		Player.Command("VolumeSet 0.95");
		Player.Command("VolumeUp");
		// 0.95 + 0.1 stops at 1, and below, 0.05 − 0.1 stops at 0.
		Assert.Equal(1f, sliders[4].value);
		Player.Command("VolumeSet 0.05");
		Player.Command("VolumeDown");
		Assert.Equal(0f, sliders[0].value);

		Player.Command("VolumeMute");
		Assert.True(AudioListener.pause);
		// Mute pauses all audio and disables every slider; a second Mute undoes both.
		Assert.All(sliders, s => Assert.False(s.enabled));
		Player.Command("VolumeMute");
		Assert.False(AudioListener.pause);
		Assert.All(sliders, s => Assert.True(s.enabled));
	}

	[Fact]
	public void SeatsMoveWithinRangeAndAreRestored()
	{
		OpenCinema(0);
		Player.Command("JumpToChair 8");
		Player.Command("NextChair");
		Player.Command("NextChair");
		// From seat 8, two steps forward stay at the last seat, Chair9. From seat 1, two steps
		// back stay at Chair0.
		Assert.Equal(Find("Chair9").transform.position, Find("cardboardMain").transform.position);
		Player.Command("JumpToChair 1");
		Player.Command("PrevChair");
		Player.Command("PrevChair");
		Assert.Equal(Find("Chair0").transform.position, Find("cardboardMain").transform.position);
		Player.Command("NextChair");

		Player.Open("Cine");
		// The last move, to seat 1, survives reopening the level.
		Assert.Equal(Find("Chair1").transform.position, Find("cardboardMain").transform.position);
	}

	[Fact]
	public void SettingsAreSavedAndRestored()
	{
		OpenCinema(0);
		// The Label's text here is "1080", made from the toggle's name in Levels.
		Player.Command("SetYoutubeResolution youtube1080/Label");
		Player.Command("TurnOnInteractiveEnvironment false");
		Assert.True(Active("unifiedControls") && !Active("tablet"));
		Player.Command("TurnOnEnvironment false");
		// Turning the environment off hides it and also clears the interactive toggle.
		Assert.False(Active("cinemaEnvironment") || Find("environmentInteractiveToggle").GetComponent<Toggle>().isOn);

		Player.Open("Cine");
		Assert.True(Find("youtube1080").GetComponent<Toggle>().isOn);
		Assert.False(Find("environmentToggle").GetComponent<Toggle>().isOn || Active("cinemaEnvironment"));
		Assert.False(Find("environmentInteractiveToggle").GetComponent<Toggle>().isOn || Active("tablet"));
	}

	[Fact]
	public void SpeakerAndDoorPromptsOnlyInInteractiveMode()
	{
		OpenCinema(0);
		Player.Command("ShowVolumeControls cinemaEnvironment/Speaker");
		Player.Command("ShowExit cinemaEnvironment/Door");
		Assert.True(Bool("cinemaEnvironment/Speaker") && Bool("cinemaEnvironment/Door"));
		Player.Command("HideVolumeControls cinemaEnvironment/Speaker");
		Player.Command("HideExit cinemaEnvironment/Door");
		Assert.False(Bool("cinemaEnvironment/Speaker") || Bool("cinemaEnvironment/Door"));

		Player.Command("TurnOnInteractiveEnvironment false");
		Player.Command("ShowVolumeControls cinemaEnvironment/Speaker");
		Player.Command("ShowExit cinemaEnvironment/Door");
		// With the interactive environment off, the same clicks leave both animators unset.
		Assert.False(Bool("cinemaEnvironment/Speaker") || Bool("cinemaEnvironment/Door"));
	}

	[Fact]
	public void ShowTutorialClearsTheFlagAndLoadsTheTutorial()
	{
		// This writes the file PlayerPrefs.txt in the working folder, which the level reads when
		// it opens.
		PlayerPrefs.SetInt("TutorialSuperado", 1);
		OpenCinema(0);
		Player.Command("ShowTutorial");
		Assert.Equal(0, PlayerPrefs.GetInt("TutorialSuperado"));
		// Scripts now points at the object that BuildTutorial creates, so the level has switched.
		Assert.NotNull(Player.Scripts.GetComponent<Tutorial>());
	}

	[Fact]
	public void GazeCursorGrowsWithDistance()
	{
		OpenCinema(0);
		// gaze2D is placed ten units straight ahead of the head; 0.1 s runs six frames of
		// Gaze2DScale's Update.
		Find("gaze2D").transform.position = Find("cardboardMain").transform.position + new Vector3(0, 0, 10);
		Player.Command("wait 0.1");
		// The cast holds only because gaze2D's object carries a UI component, which gives it a
		// RectTransform.
		var size = ((RectTransform)Find("gaze2D").transform).sizeDelta;
		Assert.Equal(0.6f, size.x, 4);
		Assert.Equal(0.6f, size.y, 4);
	}
}
