/*
 * Drives the Cine scene from a clean working folder and checks what start-up does. With no saved
 * PlayerPrefs it turns both environment toggles on, picks 720 for online video, seats the viewer
 * at Chair6 and fills the galleries from c:/vv360. With saved values it restores each toggle, the
 * resolution and the seat instead.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CinemaStartTests : LevelTest
{
	[Fact]
	public void FirstStartDefaultsSettingsAndListsLocalMedia()
	{
		// Videos are picked up both from the media root and from a subfolder, while the jpg under
		// .thumbnails must stay out of the image gallery.
		WriteMp4("c:/vv360/a.mp4", 5);
		WriteMp4("c:/vv360/films/b.mp4", 5);
		File.WriteAllBytes("c:/vv360/p.jpg", new byte[] { 1 });
		Directory.CreateDirectory("c:/vv360/.thumbnails");
		File.WriteAllBytes("c:/vv360/.thumbnails/t.jpg", new byte[] { 1 });

		Player.Open("Cine");
		// One second of play passes before the galleries and toggles are read.
		Player.Command("wait 1");

		Assert.True(Find("environmentToggle").GetComponent<Toggle>().isOn);
		Assert.True(Find("environmentInteractiveToggle").GetComponent<Toggle>().isOn);
		Assert.Equal(new[] { true, false, false }, new[] { "youtube720", "youtube1080", "youtube360" }.Select(t => Find(t).GetComponent<Toggle>().isOn));
		Assert.Equal(720, PlayerPrefs.GetInt("YoutubeResolution"));
		Assert.Equal(Find("Chair6").transform.position, Find("cardboardMain").transform.position);
		Assert.Equal(new[] { "a.mp4", "b.mp4" }, Shown("videoGalleryGrid"));
		Assert.Equal(new[] { "p.jpg" }, Shown("imageGalleryGrid"));
		Assert.True(Bool("mainMenuAnimator"));
	}

	[Fact]
	public void MissingMediaFolderOpensMenuWithEmptyGalleries()
	{
		Player.Open("Cine");
		Assert.True(Bool("mainMenuAnimator") && !Find("loadingSprite").activeSelf);
		Assert.Empty(Shown("videoGalleryGrid"));
		Assert.Empty(Shown("imageGalleryGrid"));
	}

	[Fact]
	public void StartRestoresSavedSettings()
	{
		Directory.CreateDirectory("c:/vv360");
		// Environment=0 hides cinemaEnvironment, InteractiveEnvironment=0 swaps the tablet for
		// unifiedControls, and Butaca=3 places the camera at Chair3.
		File.WriteAllLines("PlayerPrefs.txt", new[] { "Environment=0", "InteractiveEnvironment=0", "YoutubeResolution=1080", "Butaca=3" });

		Player.Open("Cine");

		Assert.False(Find("environmentToggle").GetComponent<Toggle>().isOn);
		Assert.False(Find("cinemaEnvironment").activeSelf);
		Assert.False(Find("environmentInteractiveToggle").GetComponent<Toggle>().isOn);
		Assert.True(Find("unifiedControls").activeSelf && !Find("tablet").activeSelf);
		Assert.True(Find("youtube1080").GetComponent<Toggle>().isOn && !Find("youtube720").GetComponent<Toggle>().isOn);
		Assert.Equal(Find("Chair3").transform.position, Find("cardboardMain").transform.position);
	}
}
