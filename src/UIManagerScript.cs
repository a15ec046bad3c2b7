/*
 * Runs the menus, galleries and playback of a cinema scene. Start restores the saved settings from
 * PlayerPrefs (environment, interactivity, YouTube resolution and seat) and then starts a scan of
 * one folder for local videos and images, which fill paged gallery grids. Menus change by setting
 * an "isVisible" or "isOn" bool on Animators. One pair of next/prev buttons serves all four
 * galleries, and whichever gallery's animator is visible decides what a page change does. Picking
 * an item stores its path in selectedMediaPath, and a Load method then plays it on the flat or 360
 * player or puts a photo on a screen. Each Load method also sets OnStop, so StopVideo returns to
 * the gallery the item came from.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine.UI;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class UIManagerScript : MonoBehaviour {
	private const string YOUTUBE_URL = "";
	/// <summary>
	/// Added to or taken from the player's seek position, which the progress coroutines treat as
	/// milliseconds by dividing it by 1000. One step therefore moves 15 s.
	/// </summary>
	private const int SEEK_SECONDS = 15000;
	/// <summary>
	/// Buttons per local gallery page, so page p starts at index p * 8. It is also the denominator
	/// of every gallery loading-bar fraction, including the YouTube ones.
	/// </summary>
	private const int GALLERY_ITEMS= 8;

    private bool isEnvironmentVisible = true;
    private bool isEnvironmentInteractive = true;

    /// <summary>
    /// Both progress coroutines write this field; it holds whichever fraction was computed last.
    /// </summary>
    private float videoProgress;

    private AndroidJavaObject unityAndroidJavaObject;
    private AndroidJavaClass galleryJavaClass;

    private Material photoScreenMaterial;
    private Material photo360Material;
    private YoutubeController youtubeController;

    /// <summary>
    /// True from Start until LoadImageGalleryPage ends its first load. While it is true, the video
    /// and image page loads share one loading bar: video fills 0 to 0.5 and image fills 0.5 to 1.
    /// </summary>
    private bool initializingGalleries;

    private DirectoryInfo galleryPath;
    private DirectoryInfo moviesGalleryPath;

    private FileInfo[] userVideos = new FileInfo[0];
    private FileInfo[] userMovies = new FileInfo[0];
    private FileInfo[] userPhotos = new FileInfo[0];

    /// <summary>
    /// These arrays start empty, so if the scan folder is missing, videos and images become empty
    /// arrays rather than null.
    /// </summary>
    private FileInfo[] debugVideos = new FileInfo[0];
    private FileInfo[] debugImages = new FileInfo[0];

    /// <summary>
    /// The lists the local galleries page through, filled once by MediaScan.
    /// </summary>
    public FileInfo[] images = new FileInfo[0];
    public FileInfo[] videos = new FileInfo[0];

    /// <summary>
    /// Index into chairPositions, saved under "Butaca" by JumpToChair.
    /// </summary>
    private int currentChair;

    public RawImage gaze2D;

    /// <summary>
    /// Zero-based page indices. NextPage and PrevPage change them, and the Load...GalleryPage
    /// coroutines read them.
    /// </summary>
    public int video_gallery_page;
    public int image_gallery_page;

    public Animator mainMenuAnimator;
    public Animator settingsAnimator;
    public Animator videoGalleryAnimator;
    public Animator imageGalleryAnimator;
    public Animator youtubeGalleryAnimator;
    public Animator youtube360GalleryAnimator;
    public Animator chooseYoutubeTypeAnimator;
    public Animator chooseVideoTypeAnimator;
    public Animator chooseImageTypeAnimator;
    public Animator tabletAnimator;
    public Animator controlsAnimator;
    public Animator mediaSelectorAnimator;
    public Animator controls360Animator;
    public Animator controls360PhotoAnimator;
    public Animator exitDialogAnimator;

    public GameObject cinemaEnvironment;
    public GameObject unifiedControls;
    public GameObject tablet;
    public GameObject floor;

    public Slider volumeSliderL1;
    public Slider volumeSliderL2;
    public Slider volumeSliderR1;
    public Slider volumeSliderR2;
    public Slider volumeSliderUnificados;
    public Toggle environmentToggle;
	public Toggle environmentInteractiveToggle;
	public Toggle youtube1440;
	public Toggle youtube1080;
	public Toggle youtube720;
	public Toggle youtube480;
	public Toggle youtube360;

    public GameObject cardboardMain;

    /// <summary>
    /// Indexed by chair number. NextChair stops at 9, PrevChair stops at 0, and Start falls back to
    /// 6.
    /// </summary>
    public Transform[] chairPositions;

    public MediaPlayerCtrl MediaPlayer;
    public Image progressBarUnified;
    public Image progressBarIpad;
    public Image progressBufferUnified;
    public Image progressBufferIpad;
    public Image progressBar360;
    public Image progressBuffer360;
    public Canvas ScreenCanvas;

    public GridLayoutGroup videoGalleryGrid;
    public GridLayoutGroup imageGalleryGrid;
    public GridLayoutGroup youtube2DGalleryGrid;
    public GridLayoutGroup youtube360GalleryGrid;

    public Text selectedVideoName;
    public Text selectedImageName;
    public Text selectedYoutubeName;
    public Text selectedYoutube360Name;

    public Text selectedVideoDurationUnified;
    public Text selectedVideoDurationIpad;
    public Text selectedVideoDuration360;

    public Text selectedVideoPositionUnified;
    public Text selectedVideoPositionIpad;
    public Text selectedVideoPosition360;

    public Button nextPageButton;
    public Button prevPageButton;

    public GameObject loadingSprite;
    public Image loadingBar;

    public GameObject photoScreen;
    public GameObject photo360Screen;
    public MediaPlayerCtrl mediaPlayer360;
    public GameObject completeCinema;
    public GameObject screenCanvas;

    /// <summary>
    /// Set from a gallery button's "Path" text by the type selectors and cleared when they close.
    /// Load2DVideo, Load360Video and both photo loaders read it.
    /// </summary>
    public string selectedMediaPath;

    public Sprite noThumbnailSprite;

    /// <summary>
    /// Each Load method sets this to the Show method of the gallery it came from. StopVideo calls
    /// it last, so both a stop press and the end of playback (through OnEnd) reopen that gallery.
    /// </summary>
    private System.Action OnStop;

    /// <summary>
    /// Runs in this order: cache components and materials, sync the sliders, restore the prefs,
    /// apply them to the scene, and finally start the media scan. The materials must be cached
    /// first because the photo loaders write textures into them.
    /// </summary>
    public void Start() {
        youtubeController = GetComponent<YoutubeController>();

        photoScreenMaterial = photoScreen.GetComponent<Renderer>().material;
        photo360Material = photo360Screen.GetComponent<Renderer>().material;

        // Sets every volume slider to the current AudioListener.volume.
        RefreshVolumeBars();

        // When a key is missing the default is true and is also written back. TurnOn360Environment
        // reads "InteractiveEnvironment" directly, so the key must exist from now on.
        if(PlayerPrefs.HasKey("Environment"))
			isEnvironmentVisible = PlayerPrefs.GetInt("Environment") > 0;
        else {
			isEnvironmentVisible = true;
            PlayerPrefs.SetInt("Environment", 1);
        }

        if (PlayerPrefs.HasKey("InteractiveEnvironment"))
			isEnvironmentInteractive = PlayerPrefs.GetInt("InteractiveEnvironment") > 0;
        else {
			isEnvironmentInteractive = true;
            PlayerPrefs.SetInt("InteractiveEnvironment", 1);
        }

        // GetInt returns 0 for a missing key, so on first run the resolution is stored as 720.
        if (PlayerPrefs.GetInt("YoutubeResolution") == 0) {
            PlayerPrefs.SetInt("YoutubeResolution", 720);
        }

        int resolution = PlayerPrefs.GetInt("YoutubeResolution");

        environmentToggle.isOn = isEnvironmentVisible;
		environmentInteractiveToggle.isOn = isEnvironmentInteractive;
        // A toggle turns on only on an exact match. A stored value that is not one of these five
        // leaves every resolution toggle off.
        youtube1440.isOn = resolution == 1440;
        youtube1080.isOn = resolution == 1080;
        youtube720.isOn = resolution == 720;
        youtube480.isOn = resolution == 480;
        youtube360.isOn = resolution == 360;

        // These calls store the prefs again and apply them to the scene objects. Hiding the
        // environment also turns the interactive toggle off.
        TurnOnEnvironment(isEnvironmentVisible);
		TurnOnInteractiveEnvironment(isEnvironmentInteractive);

		progressBarIpad.fillAmount = 0;
		progressBarUnified.fillAmount = 0;

        progressBufferIpad.fillAmount = 0;
        progressBufferUnified.fillAmount = 0;

        // Must be set before MediaScan starts, so that the first two gallery loads use the split
        // loading bar.
        initializingGalleries = true;

		// A stored 0 reads the same as a missing key, so both start at chair 6.
		currentChair = PlayerPrefs.GetInt("Butaca");
        if (currentChair == 0)
        {
            currentChair = 6;
        }

		JumpToChair(currentChair);

        // The scan runs over several frames. The main menu is shown again at the end of
        // LoadImageGalleryPage.
        StartCoroutine(MediaScan());
    }

   

    /// <summary>
    /// Polls the flat player once per second while its GameObject is active. PlayVideo starts it by
    /// name, so PauseVideo can stop it with StopCoroutine(string); deactivating the player in
    /// StopVideo ends the loop.
    /// </summary>
    IEnumerator Update2DVideoProgress()
    {
        while (MediaPlayer.gameObject.activeSelf)
        {
            // Skipped until the player reports a duration, which keeps position / duration from
            // dividing by zero. Example: 90000 ms of 360000 ms gives 90 / 360 = 0.25, shown as
            // "00:01:30" of "00:06:00".
            if (MediaPlayer.GetDuration() > 0) {
				float position = MediaPlayer.GetSeekPosition() / 1000;
				float duration = MediaPlayer.GetDuration() / 1000;

                videoProgress = position / duration;
                progressBarUnified.fillAmount = videoProgress;
                progressBarIpad.fillAmount = videoProgress;

                System.TimeSpan t = System.TimeSpan.FromSeconds(duration);
                selectedVideoDurationIpad.text = string.Format("{0:D2}:{1:D2}:{2:D2}", t.Hours, t.Minutes, t.Seconds);
                selectedVideoDurationUnified.text = selectedVideoDurationIpad.text;

                t = System.TimeSpan.FromSeconds(position);
                selectedVideoPositionIpad.text = string.Format("{0:D2}:{1:D2}:{2:D2}", t.Hours, t.Minutes, t.Seconds);
                selectedVideoPositionUnified.text = selectedVideoPositionIpad.text;
            }

			// The buffer bar is updated every pass, even before a duration is known.
			progressBufferUnified.fillAmount = MediaPlayer.GetCurrentSeekPercent();
            progressBufferIpad.fillAmount = MediaPlayer.GetCurrentSeekPercent();

            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// Same polling as Update2DVideoProgress, for the 360 player, which has one set of bars and
    /// labels.
    /// </summary>
    IEnumerator Update360VideoProgress()
    {
        while (mediaPlayer360.gameObject.activeSelf)
        {
            if (mediaPlayer360.GetDuration() > 0)
            {
                float position = mediaPlayer360.GetSeekPosition() / 1000;
                float duration = mediaPlayer360.GetDuration() / 1000;

                videoProgress = position / duration;
                progressBar360.fillAmount = videoProgress;


                System.TimeSpan t = System.TimeSpan.FromSeconds(duration);
                selectedVideoDuration360.text = string.Format("{0:D2}:{1:D2}:{2:D2}", t.Hours, t.Minutes, t.Seconds);

                t = System.TimeSpan.FromSeconds(position);
                selectedVideoPosition360.text = string.Format("{0:D2}:{1:D2}:{2:D2}", t.Hours, t.Minutes, t.Seconds);
            }

            progressBuffer360.fillAmount = mediaPlayer360.GetCurrentSeekPercent();

            yield return new WaitForSeconds(1);
        }
    }

    public void ShowSettings() {
        mainMenuAnimator.SetBool("isVisible", false);
        settingsAnimator.SetBool("isVisible", true);
    }

    public void HideSettings() {
        mainMenuAnimator.SetBool("isVisible", true);
        settingsAnimator.SetBool("isVisible", false);
    }

    /// <summary>
    /// Page indices start at 0, so the last index is (Length - 1) / 8 with integer division. For
    /// example, 20 videos give pages 0, 1 and 2, and "next" shows on pages 0 and 1; 16 give pages 0 and 1.
    /// </summary>
    public void ShowVideoGallery() {
        mediaSelectorAnimator.SetBool("isVisible", false);
        videoGalleryAnimator.SetBool("isVisible", true);

        if (video_gallery_page < (videos.Length - 1) / GALLERY_ITEMS)
            nextPageButton.gameObject.SetActive(true);
        // This method only turns the buttons on. The Hide methods and the page loaders turn them
        // off.
        if (video_gallery_page > 0)
            prevPageButton.gameObject.SetActive(true);
    }

    public void HideVideoGallery() {
        mediaSelectorAnimator.SetBool("isVisible", true);
        videoGalleryAnimator.SetBool("isVisible", false);
        nextPageButton.gameObject.SetActive(false);
        prevPageButton.gameObject.SetActive(false);
    }

    public void ShowImageGallery() {
        mediaSelectorAnimator.SetBool("isVisible", false);
        imageGalleryAnimator.SetBool("isVisible", true);

        // Same last-page rule as the video gallery, applied to images.
        if (image_gallery_page < (images.Length - 1) / GALLERY_ITEMS)
            nextPageButton.gameObject.SetActive(true);
        if (image_gallery_page > 0)
            prevPageButton.gameObject.SetActive(true);
    }

    public void HideImageGallery() {
        mediaSelectorAnimator.SetBool("isVisible", true);
        imageGalleryAnimator.SetBool("isVisible", false);
        nextPageButton.gameObject.SetActive(false);
        prevPageButton.gameObject.SetActive(false);
    }

    public void ShowYoutube2DGallery() {
        Debug.Log(youtube2DGalleryGrid.transform.GetChild(0).gameObject.activeSelf);
        Debug.Log(youtubeController.next2DPage == string.Empty);
        Debug.Log(youtubeController.prev2DPage == string.Empty);

        // With the first grid child inactive and neither page token set, no page has been loaded
        // yet. In that case the first page is fetched with an empty token, and
        // LoadYoutube2DGalleryPage, given isFirstTime, shows the gallery once it is filled.
        // Otherwise the filled gallery is shown at once.
        if (!youtube2DGalleryGrid.transform.GetChild(0).gameObject.activeSelf && ((youtubeController.next2DPage == null || youtubeController.next2DPage == string.Empty) && 
            (youtubeController.prev2DPage == null || youtubeController.prev2DPage == string.Empty))) {
            chooseYoutubeTypeAnimator.SetBool("isVisible", false);
            // YoutubeController calls this back with the response for the requested page.
            StartCoroutine(youtubeController.MediaScan(string.Empty, false, (value) => 
              {
                  StartCoroutine(LoadYoutube2DGalleryPage(value, true));
              }));
        }
        else {
            chooseYoutubeTypeAnimator.SetBool("isVisible", false);
            youtubeGalleryAnimator.SetBool("isVisible", true);

          

            // Each paging button shows whenever its token is non-null.
            nextPageButton.gameObject.SetActive(youtubeController.next2DPage != null);
            prevPageButton.gameObject.SetActive(youtubeController.prev2DPage != null);
        }
    }

    public void HideYoutube2DGallery() {
        chooseYoutubeTypeAnimator.SetBool("isVisible", true);
        youtubeGalleryAnimator.SetBool("isVisible", false);

        nextPageButton.gameObject.SetActive(false);
        prevPageButton.gameObject.SetActive(false);
    }

    public void ShowYoutube360Gallery() {
        // Same first-visit test as the 2D gallery, using the 360 tokens and grid. MediaScan gets
        // true as its second argument, where the 2D path passes false.
        if (!youtube360GalleryGrid.transform.GetChild(0).gameObject.activeSelf && ((youtubeController.next360Page == null || youtubeController.next360Page == string.Empty) &&
            (youtubeController.prev360Page == null || youtubeController.prev360Page == string.Empty))) {
            chooseYoutubeTypeAnimator.SetBool("isVisible", false);
            StartCoroutine(youtubeController.MediaScan(string.Empty, true, (value) => {
                StartCoroutine(LoadYoutube360GalleryPage(value, true));
            }));
        }
        else {
            chooseYoutubeTypeAnimator.SetBool("isVisible", false);
            youtube360GalleryAnimator.SetBool("isVisible", true);

          

            nextPageButton.gameObject.SetActive(youtubeController.next360Page != null);
            prevPageButton.gameObject.SetActive(youtubeController.prev360Page != null);
        }
    }

    public void HideYoutube360Gallery() {
        chooseYoutubeTypeAnimator.SetBool("isVisible", true);
        youtube360GalleryAnimator.SetBool("isVisible", false);

       
        nextPageButton.gameObject.SetActive(false);
        prevPageButton.gameObject.SetActive(false);
    }

    public void ShowMediaSelector() {
        mediaSelectorAnimator.SetBool("isVisible", true);
        mainMenuAnimator.SetBool("isVisible", false);
    }

    public void HideMediaSelector() {
        mediaSelectorAnimator.SetBool("isVisible", false);
        mainMenuAnimator.SetBool("isVisible", true);
    }

    public void ShowYoutubeTypeSelector() {
        chooseYoutubeTypeAnimator.SetBool("isVisible", true);
        mediaSelectorAnimator.SetBool("isVisible", false);
    }

    public void HideYoutubeTypeSelector() {
        chooseYoutubeTypeAnimator.SetBool("isVisible", false);
        mediaSelectorAnimator.SetBool("isVisible", true);
    }

    public void ShowVideoTypeSelector(Text path) {
        // path is the hidden "Path" label of the pressed gallery button, which holds the file's
        // full name.
        selectedMediaPath = path.text;
        chooseVideoTypeAnimator.SetBool("isVisible", true);
        videoGalleryAnimator.SetBool("isVisible", false);
    }

    public void HideVideoTypeSelector() {
        // Cleared so a later Load call cannot pick up a file that was backed out of.
        selectedMediaPath = string.Empty;
        chooseVideoTypeAnimator.SetBool("isVisible", false);
        videoGalleryAnimator.SetBool("isVisible", true);
    }

    public void ShowImageTypeSelector(Text path) {
        selectedMediaPath = path.text;
        chooseImageTypeAnimator.SetBool("isVisible", true);
        imageGalleryAnimator.SetBool("isVisible", false);
    }

    public void HideImageTypeSelector() {
        selectedMediaPath = string.Empty;
        chooseImageTypeAnimator.SetBool("isVisible", false);
        imageGalleryAnimator.SetBool("isVisible", true);
    }

    public void TurnOn360Controls() {
        controls360Animator.SetBool("isOn", true);
    }

    public void TurnOff360Controls() {
        controls360Animator.SetBool("isOn", false);
    }

    public void TurnOn360PhotoControls() {
        controls360PhotoAnimator.SetBool("isOn", true);
    }

    public void TurnOff360PhotoControls() {
        controls360PhotoAnimator.SetBool("isOn", false);
    }

    public void TurnOnTablet() {
        tabletAnimator.SetBool("isOn", true);
    }

    public void TurnOffTablet() {
        tabletAnimator.SetBool("isOn", false);
    }

    public void ShowVolumeControls(GameObject speaker) {
        // Speaker volume pop-ups only appear in interactive mode; otherwise the unified controls
        // are used.
        if (isEnvironmentInteractive)
            speaker.GetComponent<Animator>().SetBool("isVisible", true);
    }

    public void HideVolumeControls(GameObject speaker) {
        if (isEnvironmentInteractive)
            speaker.GetComponent<Animator>().SetBool("isVisible", false);
    }

    public void ShowExit(GameObject door) {
        if (isEnvironmentInteractive)
            door.GetComponent<Animator>().SetBool("isVisible", true);
    }

    public void HideExit(GameObject door) {
        if (isEnvironmentInteractive)
            door.GetComponent<Animator>().SetBool("isVisible", false);
    }

    public void ShowExitDialog() {
        // The screen canvas is turned off while the exit dialog shows and turned back on when it
        // hides.
        screenCanvas.GetComponent<Canvas>().enabled = false;
        exitDialogAnimator.SetBool("isVisible", true);
    }

    public void HideExitDialog() {
        screenCanvas.GetComponent<Canvas>().enabled = true;
        exitDialogAnimator.SetBool("isVisible", false);
    }

    public void ShowTutorial() {
        // Clears the tutorial-passed flag so the scene shows the tutorial again, then loads it in
        // the background behind the loading sprite.
        PlayerPrefs.SetInt("TutorialSuperado", 0);
        loadingSprite.gameObject.SetActive(true);
        mainMenuAnimator.SetBool("isVisible", false);
        StartCoroutine(LoadAsync("Tutorial"));
    }

    IEnumerator LoadAsync(string scene) {
        var async = Application.LoadLevelAsync(scene);
        yield return async;
        Debug.Log("Loading complete");
    }

    /// <summary>
    /// Moves the global volume by 0.1 per press and copies the result to every slider.
    /// </summary>
    public void VolumeUp() {
        AudioListener.volume += 0.1f;
        RefreshVolumeBars();
    }

    public void VolumeDown() {
        AudioListener.volume -= 0.1f;
        RefreshVolumeBars();
    }

    public void VolumeMute() {
        // Toggles pausing of all audio. The sliders keep their values but are disabled while
        // paused.
        AudioListener.pause = !AudioListener.pause;
        volumeSliderL1.enabled = !AudioListener.pause;
        volumeSliderL2.enabled = !AudioListener.pause;
        volumeSliderR1.enabled = !AudioListener.pause;
        volumeSliderR2.enabled = !AudioListener.pause;
        volumeSliderUnificados.enabled = !AudioListener.pause;
    }

    public void VolumeSet(float volume) {
        AudioListener.volume = volume;
        RefreshVolumeBars();
    }

    private void RefreshVolumeBars() {
        volumeSliderL1.value = AudioListener.volume;
        volumeSliderL2.value = AudioListener.volume;
        volumeSliderR1.value = AudioListener.volume;
        volumeSliderR2.value = AudioListener.volume;
        volumeSliderUnificados.value = AudioListener.volume;
    }

    public void Quit() {
        Application.Quit();
    }

    public void ShowControls() {
        controlsAnimator.SetBool("isVisible", true);
    }

    public void HideControls() {
        controlsAnimator.SetBool("isVisible", false);
    }

    /// <summary>
    /// true hides the cinema, floor, tablet and screen canvas so only the 360 sphere remains. false
    /// restores them, and restores the tablet only when the interactive pref is set.
    /// TurnOnInteractiveEnvironment keeps that pref equal to isEnvironmentInteractive.
    /// </summary>
    public void TurnOn360Environment(bool isActive) {
        if (isActive) {
            completeCinema.SetActive(false);
            floor.SetActive(false);
            tablet.SetActive(false);
            screenCanvas.SetActive(false);
        }
        else {
            completeCinema.SetActive(true);
            floor.SetActive(true);
            screenCanvas.SetActive(true);
            if (PlayerPrefs.GetInt("InteractiveEnvironment") > 0)
                tablet.SetActive(true);
        }
    }

    public void TurnOnEnvironment(bool isActive) {
        // Stores the choice and applies it. Hiding the environment also turns the interactive
        // toggle off.
        PlayerPrefs.SetInt("Environment", isActive ? 1 : 0);
        isEnvironmentVisible = isActive;
        cinemaEnvironment.active = isActive;

        if(!isActive)
			environmentInteractiveToggle.isOn = false;
    }

    public void TurnOnInteractiveEnvironment(bool isInteractive) {
        PlayerPrefs.SetInt("InteractiveEnvironment", isInteractive ? 1 : 0);
        isEnvironmentInteractive = isInteractive;
        // The tablet and the unified controls take turns: exactly one of the two is active.
        unifiedControls.active = !isInteractive;
        tablet.active = isInteractive;
    }

	public void SetYoutubeResolution(Text resolution) {
		// The label text is parsed as the resolution, so "1080" stores 1080. Text that is not an
		// integer makes int.Parse throw a FormatException.
		PlayerPrefs.SetInt("YoutubeResolution", int.Parse(resolution.text));
	}

    /// <summary>
    /// Moves the camera rig to the seat's transform and saves the seat. chairNumber must be a valid
    /// index into chairPositions.
    /// </summary>
    public void JumpToChair(int chairNumber) {
        currentChair = chairNumber;
        cardboardMain.transform.position = chairPositions[chairNumber].position;
        PlayerPrefs.SetInt("Butaca", currentChair);
    }

    public void NextChair() {
        // At 9 the seat stays the same, but the rig is still moved there again.
        if(currentChair < 9)
            currentChair++;

        JumpToChair(currentChair);
    }

    public void PrevChair() {
        // At 0 the seat stays at 0 and the rig is moved there again.
        if (currentChair > 0)
            currentChair--;

        JumpToChair(currentChair);
    }

    /// <summary>
    /// Each player is checked separately, and whichever GameObject is active plays. The screen
    /// canvas is hidden so it does not cover the video.
    /// </summary>
    public void PlayVideo() {
        if (MediaPlayer.gameObject.activeSelf) {
            ScreenCanvas.gameObject.SetActive(false);
            MediaPlayer.Play();
            StartCoroutine("Update2DVideoProgress");
        }

        if (mediaPlayer360.gameObject.activeSelf) {
            ScreenCanvas.gameObject.SetActive(false);
            mediaPlayer360.Play();
            StartCoroutine("Update360VideoProgress");
        }
    }
    public void ShowPhoto() {
        photoScreen.SetActive(true);
        ScreenCanvas.gameObject.SetActive(false);
    }

    public void StopVideo() {
         // Each kind of media is checked separately. Whichever kind is showing is stopped and
         // unloaded, and its bars and labels are reset.
         if (MediaPlayer.gameObject.activeSelf) {
            MediaPlayer.Stop();
            MediaPlayer.UnLoad();
            MediaPlayer.gameObject.SetActive(false);
            ScreenCanvas.gameObject.SetActive(true);

            progressBarIpad.fillAmount = 0f;
	        progressBarUnified.fillAmount = 0f;

            progressBufferIpad.fillAmount = 0f;
            progressBufferUnified.fillAmount = 0f;

            selectedVideoDurationIpad.text = "0:00:00";
            selectedVideoDurationUnified.text = "0:00:00";

            selectedVideoPositionIpad.text = "0:00:00";
            selectedVideoPositionUnified.text = "0:00:00";
        }

        if(photoScreen.activeSelf) {
            photoScreen.SetActive(false);
            ScreenCanvas.gameObject.SetActive(true);
        }

	    if(photo360Screen.activeSelf) {
            ScreenCanvas.gameObject.SetActive(true);
            photo360Screen.SetActive(false);
            // Leaving a 360 photo brings the cinema back.
            TurnOn360Environment(false);
        }

        if (mediaPlayer360.gameObject.activeSelf) {
            ScreenCanvas.gameObject.SetActive(true);
            mediaPlayer360.Stop();
            mediaPlayer360.UnLoad();
            mediaPlayer360.gameObject.SetActive(false);

            selectedVideoDuration360.text = "0:00:00";

            selectedVideoPosition360.text = "0:00:00";
            TurnOn360Environment(false);
        }
		// gaze2D is enabled again whenever a stop happens.
		if(!gaze2D.enabled) {
			gaze2D.enabled = true;
		}

        // Runs last, after the players are deactivated and the canvas is back, so the reopened
        // gallery shows on a clear screen.
        if (OnStop != null)
            OnStop();
    }

    /// <summary>
    /// Stopping the progress coroutine freezes the bars at their current values. PlayVideo restarts
    /// it.
    /// </summary>
    public void PauseVideo() {
         if (MediaPlayer.gameObject.activeSelf) {
            MediaPlayer.Pause();
            StopCoroutine("Update2DVideoProgress");
        }

        if (mediaPlayer360.gameObject.activeSelf) {
            mediaPlayer360.Pause();
            StopCoroutine("Update360VideoProgress");
        }
    }

    public void ForwardVideo() {
         if (MediaPlayer.gameObject.activeSelf) {
            // Example: at position 40000 this seeks to 55000, 15 s later.
            MediaPlayer.SeekTo(MediaPlayer.GetSeekPosition() + SEEK_SECONDS);
        }

        if (mediaPlayer360.gameObject.activeSelf) {
            mediaPlayer360.SeekTo(mediaPlayer360.GetSeekPosition() + SEEK_SECONDS);
        }
    }

    /// <summary>
    /// Subtracts the same 15000 from each active player's position.
    /// </summary>
    public void RewindVideo() {
         if (MediaPlayer.gameObject.activeSelf) {
            MediaPlayer.SeekTo(MediaPlayer.GetSeekPosition() - SEEK_SECONDS);
        }

        if (mediaPlayer360.gameObject.activeSelf) {
            mediaPlayer360.SeekTo(mediaPlayer360.GetSeekPosition() - SEEK_SECONDS);
        }
    }

    public void Load2DVideo() {
        // Stopping this video reopens the local video gallery.
        OnStop = ShowVideoGallery;

		nextPageButton.gameObject.SetActive(false);
        prevPageButton.gameObject.SetActive(false);

        // The absolute path from the gallery becomes a file URI for the player.
        MediaPlayer.Load("file://" + selectedMediaPath);
        MediaPlayer.gameObject.SetActive(true);
        // With OnEnd set to StopVideo, the end of playback runs the same cleanup as pressing stop.
        MediaPlayer.OnEnd = StopVideo;
        PlayVideo();
    }

    /// <summary>
    /// Same flow as Load2DVideo, on the 360 player. The cinema is also hidden so that only the
    /// sphere shows.
    /// </summary>
    public void Load360Video() {
        OnStop = ShowVideoGallery;

		nextPageButton.gameObject.SetActive(false);
        prevPageButton.gameObject.SetActive(false);

        mediaPlayer360.Load("file://" + selectedMediaPath);
        mediaPlayer360.gameObject.SetActive(true);
        mediaPlayer360.OnEnd = StopVideo;
        TurnOn360Environment(true);

        loadingSprite.SetActive(false);
        PlayVideo();
    }

    /// <summary>
    /// Reads and decodes the whole file in this call without yielding. The 0.3, 0.7 and 1 bar
    /// values are all set within one frame.
    /// </summary>
    public void Load2DPhoto() {
        OnStop = ShowImageGallery;

        loadingBar.fillAmount = 0;
        loadingSprite.gameObject.SetActive(true);

        nextPageButton.gameObject.SetActive(false);
        prevPageButton.gameObject.SetActive(false);
        byte[] bytes = File.ReadAllBytes(selectedMediaPath);
        loadingBar.fillAmount = 0.3f;

        // The 2x2 size is only a starting size. LoadImage resizes the texture to the decoded
        // image.
        Texture2D texture = new Texture2D(2, 2);
        texture.LoadImage(bytes);
        loadingBar.fillAmount = 0.7f;

        // The texture is named after the file without its extension.
        texture.name = Path.GetFileNameWithoutExtension(selectedMediaPath);

        // The previous photo's texture is released before the new one takes its place.
        Destroy(photoScreenMaterial.mainTexture);
        photoScreenMaterial.mainTexture = texture;
        loadingBar.fillAmount = 1;

        ShowPhoto();
        loadingSprite.gameObject.SetActive(false);
    }

    /// <summary>
    /// Same steps as Load2DPhoto, but the texture goes on the 360 sphere and the cinema is hidden.
    /// </summary>
    public void Load360Photo() {
        OnStop = ShowImageGallery;

        loadingBar.fillAmount = 0;
        loadingSprite.gameObject.SetActive(true);

        nextPageButton.gameObject.SetActive(false);
        prevPageButton.gameObject.SetActive(false);

        byte[] bytes = File.ReadAllBytes(selectedMediaPath);
        loadingBar.fillAmount = 0.3f;

        Texture2D texture = new Texture2D(2, 2);
        texture.LoadImage(bytes);
        loadingBar.fillAmount = 0.7f;
        texture.name = Path.GetFileNameWithoutExtension(selectedMediaPath);
        Destroy(photo360Material.mainTexture);
        photo360Material.mainTexture = texture;
        loadingBar.fillAmount = 1;

        loadingSprite.gameObject.SetActive(false);
        photo360Screen.SetActive(true);
        TurnOn360Environment(true);
    }

    public void LoadYoutube2DVideo(Text path) {
        youtubeGalleryAnimator.SetBool("isVisible", false);

        loadingBar.fillAmount = 0;
        loadingSprite.gameObject.SetActive(true);

        nextPageButton.gameObject.SetActive(false);
        prevPageButton.gameObject.SetActive(false);

        string id = path.text;
        // Stream URLs are resolved synchronously from the video id held in the button's "Path"
        // text. A video whose streams can't be read counts as one with no stream.
        IEnumerable<YoutubeExtractor.VideoInfo> videoInfos;
        try {
            videoInfos = YoutubeExtractor.DownloadUrlResolver.GetDownloadUrls(YoutubeController.YOUTUBE_VIDEO_URL + id, false);
        }
        catch (System.Exception) {
            videoInfos = new YoutubeExtractor.VideoInfo[0];
        }
        // Only mp4 streams at or below the saved resolution are kept, highest first. Example: with
        // a preference of 720 and mp4 streams at 1080, 720 and 360, the 720 stream plays. With a
        // preference of 1440, the highest stream up to 1440 plays.
        var preferedResolution = PlayerPrefs.GetInt("YoutubeResolution");
        IEnumerable<YoutubeExtractor.VideoInfo> videoInfoSorted = videoInfos.Where(vi => vi.VideoExtension == ".mp4" &&
        vi.Resolution <= preferedResolution).OrderByDescending(vi => vi.Resolution);


        // Set before the early return, so a video with no matching stream also leads back to the
        // 2D gallery.
        OnStop = ShowYoutube2DGallery;

        loadingSprite.SetActive(false);

        // With no mp4 stream at or below the chosen resolution, nothing plays and the gallery
        // comes back.
        if (!videoInfoSorted.Any()) {
            ShowYoutube2DGallery();
            return;
        }
		
        // First() is the highest resolution that passed the filter.
        MediaPlayer.Load(videoInfoSorted.First().DownloadUrl);

        MediaPlayer.gameObject.SetActive(true);
        MediaPlayer.OnEnd = StopVideo;
        PlayVideo();
    }

    public void LoadYoutube360Video(Text path) {
        youtube360GalleryAnimator.SetBool("isVisible", false);

        loadingBar.fillAmount = 0;
        loadingSprite.gameObject.SetActive(true);

		nextPageButton.gameObject.SetActive(false);
        prevPageButton.gameObject.SetActive(false);

        string id = path.text;
        // A video whose streams can't be read counts as one with no stream.
        IEnumerable<YoutubeExtractor.VideoInfo> videoInfos;
        try {
            videoInfos = YoutubeExtractor.DownloadUrlResolver.GetDownloadUrls(YoutubeController.YOUTUBE_VIDEO_URL + id, false);
        }
        catch (System.Exception) {
            videoInfos = new YoutubeExtractor.VideoInfo[0];
        }
        // Same filter as the 2D path, and the same example applies.
        var preferedResolution = PlayerPrefs.GetInt("YoutubeResolution");
        IEnumerable<YoutubeExtractor.VideoInfo> videoInfoSorted = videoInfos.Where(vi => vi.VideoExtension == ".mp4" &&
        vi.Resolution <= preferedResolution).OrderByDescending(vi => vi.Resolution);

        OnStop = ShowYoutube360Gallery;

        if (!videoInfoSorted.Any()) {
            loadingSprite.SetActive(false);
            ShowYoutube360Gallery();
            return;
        }

        mediaPlayer360.Load(videoInfoSorted.First().DownloadUrl);
        // The 360 environment is switched on only after a stream is found; when none is found the
        // cinema stays as it is.
        TurnOn360Environment(true);

        loadingSprite.SetActive(false);

        mediaPlayer360.gameObject.SetActive(true);
        mediaPlayer360.OnEnd = StopVideo;
        PlayVideo();
    }

    /// <summary>
    /// Shows the given texture on the flat photo screen and hides the loading sprite.
    /// </summary>
    public void AssignTextureToScreen(Texture2D texture) {
        photoScreenMaterial.mainTexture = texture;
        ShowPhoto();
        loadingSprite.gameObject.SetActive(false);
    }

    public void ShowFileName(Text filename) {
        // Writes the hovered file name into the label of every gallery whose animator is visible.
        if (videoGalleryAnimator.GetBool("isVisible"))
            selectedVideoName.text = filename.text;
        if (imageGalleryAnimator.GetBool("isVisible"))
            selectedImageName.text = filename.text;
        if (youtubeGalleryAnimator.GetBool("isVisible"))
            selectedYoutubeName.text = filename.text;
        if (youtube360GalleryAnimator.GetBool("isVisible"))
            selectedYoutube360Name.text = filename.text;
    }

    public void ClearFileName() {
        selectedVideoName.text = string.Empty;
        selectedImageName.text = string.Empty;
        selectedYoutubeName.text = string.Empty;
        selectedYoutube360Name.text = string.Empty;
    }

	/// <summary>
	/// Lists .mp4 and .jpg files under one fixed folder tree. Files under a ".thumbnails" folder
	/// are left out of the images. A frame is yielded between the directory scans. Where the folder
	/// is missing, both galleries stay empty.
	/// </summary>
	IEnumerator MediaScan() {
        var directoryInfo = new DirectoryInfo("c:/vv360");
        if (directoryInfo.Exists)
            debugVideos = directoryInfo.GetFiles("*.mp4", SearchOption.AllDirectories);
        yield return null;
        // The folder is checked again after the frame yield, before images are listed.
        directoryInfo = new DirectoryInfo("c:/vv360");
        if (directoryInfo.Exists)
            debugImages = directoryInfo.GetFiles("*.jpg", SearchOption.AllDirectories);
        yield return null;

        videos = debugVideos;
        images = debugImages;


        // Contains tests for a substring, so any directory whose path includes ".thumbnails" is
        // left out.
        images = debugImages.Where(fi => !Path.GetDirectoryName(fi.FullName).Contains(".thumbnails")).ToArray();
        // The video page loads first and the image page second. The image page's loader ends the
        // start-up phase and shows the main menu.
        yield return StartCoroutine(LoadVideoGalleryPage());
        yield return StartCoroutine(LoadImageGalleryPage());
    }

    public void NextPage() {
        // Moving forward always leaves an earlier page, so prev is shown.
        if (!prevPageButton.gameObject.activeSelf)
            prevPageButton.gameObject.SetActive(true);

        if (videoGalleryAnimator.GetBool("isVisible")) {
            video_gallery_page++;
            // Started by name after the page index is incremented, so the loader reads the new
            // page.
            StartCoroutine("LoadVideoGalleryPage");

            // Example: 20 videos give a last index of 2, so going from page 1 to page 2 hides
            // next.
            if (video_gallery_page >= (videos.Length - 1) / GALLERY_ITEMS)
                nextPageButton.gameObject.SetActive(false);
        }

        if (imageGalleryAnimator.GetBool("isVisible")) {
            image_gallery_page++;
            StartCoroutine("LoadImageGalleryPage");

            if (image_gallery_page >= (images.Length - 1) / GALLERY_ITEMS)
                nextPageButton.gameObject.SetActive(false);
        }

        if (youtubeGalleryAnimator.GetBool("isVisible")) {
            // YouTube paging passes the stored next token. The page loader then stores the new
            // tokens and sets both buttons.
            StartCoroutine(youtubeController.MediaScan(youtubeController.next2DPage, false, (value) => {
                StartCoroutine(LoadYoutube2DGalleryPage(value, false));
            }));
        }

        if (youtube360GalleryAnimator.GetBool("isVisible")) {
            StartCoroutine(youtubeController.MediaScan(youtubeController.next360Page, true, (value) => {
                StartCoroutine(LoadYoutube360GalleryPage(value, false));
            }));
        }
    }

    public void PrevPage() {
        // Moving back always leaves a later page, so next is shown. The page loader hides prev
        // when it reaches page 0.
        if (!nextPageButton.gameObject.activeSelf)
            nextPageButton.gameObject.SetActive(true);

        if (videoGalleryAnimator.GetBool("isVisible")) {
            video_gallery_page--;
            StartCoroutine("LoadVideoGalleryPage");
        }

        if (imageGalleryAnimator.GetBool("isVisible")) {
            image_gallery_page--;
            StartCoroutine("LoadImageGalleryPage");
        }

        if (youtubeGalleryAnimator.GetBool("isVisible")) {
            StartCoroutine(youtubeController.MediaScan(youtubeController.prev2DPage, false, (value) => {
                StartCoroutine(LoadYoutube2DGalleryPage(value, false));
            }));
        }

        if (youtube360GalleryAnimator.GetBool("isVisible")) {
            StartCoroutine(youtubeController.MediaScan(youtubeController.prev360Page, true, (value) => {
                StartCoroutine(LoadYoutube360GalleryPage(value, false));
            }));
        }
    }

    /// <summary>
    /// Rebuilds the visible page while the grid is transparent. Every child is deactivated, one per
    /// frame, and then up to 8 existing buttons are refilled starting at index page * 8. No buttons
    /// are created, so the loop stops at the grid's child count.
    /// </summary>
    IEnumerator LoadVideoGalleryPage() {
        videoGalleryGrid.GetComponent<CanvasGroup>().alpha = 0;

        loadingBar.fillAmount = 0;
        loadingSprite.SetActive(true);

        foreach(Transform child in videoGalleryGrid.transform) {
            child.gameObject.SetActive(false);
            yield return null;
        }

        // Example: page 2 starts at index 16.
        int i = video_gallery_page * GALLERY_ITEMS;
        int x = 0;
        while (x < GALLERY_ITEMS && i < videos.Length) {
            if (videoGalleryGrid.transform.childCount > x) {
				Button button = videoGalleryGrid.transform.GetChild(x).GetComponent<Button>();
				// The full name goes into the hidden "Path" label that the type selector later
				// stores as selectedMediaPath.
				button.transform.FindChild("Path").GetComponent<Text>().text = videos[i].FullName;
				button.transform.FindChild("Filename").GetComponent<Text>().text = videos[i].Name;
                button.transform.SetParent(videoGalleryGrid.transform, false);
                button.gameObject.SetActive(true);
            }
            else {
                break;
            }

            // Example with x = 4: during start-up the bar reads 0.25, and afterwards it reads 0.5.
            if (initializingGalleries)
                loadingBar.fillAmount = ((x / (float)GALLERY_ITEMS) / 2);
            else
                loadingBar.fillAmount = (x / (float)GALLERY_ITEMS);

            yield return null;
            i++;
            x++;
        }

        // During start-up the sprite stays up at half, and LoadImageGalleryPage continues from
        // there.
        if (initializingGalleries)
            loadingBar.fillAmount = 0.5f;
        else {
            loadingBar.fillAmount = 1;
            loadingSprite.SetActive(false);
        }

        // On the first page there is nothing to go back to.
        if (video_gallery_page == 0)
            prevPageButton.gameObject.SetActive(false);

        videoGalleryGrid.GetComponent<CanvasGroup>().alpha = 1;
    }

    /// <summary>
    /// Same refill as LoadVideoGalleryPage, for images. During start-up it leaves the loading bar
    /// as the video page left it.
    /// </summary>
    IEnumerator LoadImageGalleryPage() {
        imageGalleryGrid.GetComponent<CanvasGroup>().alpha = 0;

        if (!initializingGalleries) {
            loadingBar.fillAmount = 0;
            loadingSprite.SetActive(true);
        }

        foreach (Transform child in imageGalleryGrid.transform) {
            child.gameObject.SetActive(false);
            yield return null;
        }

        int i = image_gallery_page * GALLERY_ITEMS;
        int x = 0;
        while (x < GALLERY_ITEMS && i < images.Length) {
            if (imageGalleryGrid.transform.childCount > x) {
				Button button = imageGalleryGrid.transform.GetChild(x).GetComponent<Button>();
				button.transform.FindChild("Path").GetComponent<Text>().text = images[i].FullName;
				button.transform.FindChild("Filename").GetComponent<Text>().text = images[i].Name;
                button.transform.SetParent(imageGalleryGrid.transform, false);
                button.gameObject.SetActive(true);
            }
            else {
                break;
            }

            // The bar runs from 0.5 to 1 on every call, not just during start-up. Example: x = 4
            // gives 0.75.
            loadingBar.fillAmount = (0.5f + (x / (float)GALLERY_ITEMS / 2));
            yield return null;
            i++;
            x++;
        }

        loadingBar.fillAmount = 1;
        loadingSprite.SetActive(false);

        if (image_gallery_page == 0)
            prevPageButton.gameObject.SetActive(false);

        imageGalleryGrid.GetComponent<CanvasGroup>().alpha = 1;

        // If neither this gallery nor the main menu is showing, the main menu is shown and the
        // start-up flag is cleared. This is the only place the flag becomes false.
        if (!imageGalleryAnimator.GetBool("isVisible") && !mainMenuAnimator.GetBool("isVisible")) {
            mainMenuAnimator.SetBool("isVisible", true);            
            initializingGalleries = false;
        }
    }

    /// <summary>
    /// Fills the YouTube 2D grid from one API response. A null response leaves the grid empty and
    /// the tokens unchanged.
    /// </summary>
    IEnumerator LoadYoutube2DGalleryPage(YoutubeController.YoutubeResponse youtubeResponse, bool isFirstTime) {
        youtube2DGalleryGrid.GetComponent<CanvasGroup>().alpha = 0;

        loadingBar.fillAmount = 0;
        loadingSprite.SetActive(true);


        foreach (Transform child in youtube2DGalleryGrid.transform) {
            child.gameObject.SetActive(false);
            yield return null;
        }

        int i = 0;
        if (youtubeResponse != null) {
            // The tokens are stored first so that the paging buttons and later NextPage/PrevPage
            // calls use this page's neighbours.
            youtubeController.next2DPage = youtubeResponse.nextPageToken;
            youtubeController.prev2DPage = youtubeResponse.prevPageToken;

            // The buttons are set here only when the gallery is visible. On a first load the
            // isFirstTime branch sets them after showing it.
            if(youtubeGalleryAnimator.GetBool("isVisible")) {
                nextPageButton.gameObject.SetActive(youtubeController.next2DPage != null);
                prevPageButton.gameObject.SetActive(youtubeController.prev2DPage != null);
            }
            foreach (var youtubeResource in youtubeResponse.items) {
                if (youtube2DGalleryGrid.transform.childCount > i) {
                    Button button = youtube2DGalleryGrid.transform.GetChild(i).GetComponent<Button>();
                    button.transform.FindChild("Path").GetComponent<Text>().text = youtubeResource.id.videoId;
                    button.transform.FindChild("Filename").GetComponent<Text>().text = youtubeResource.snippet.title;
                    button.transform.SetParent(youtube2DGalleryGrid.transform, false);
                    // Each thumbnail is awaited before the next item. The callback puts the sprite
                    // on the button, or null when the download fails.
                    yield return StartCoroutine(LoadThumbnailAsset(youtubeResource.snippet.thumbnails.medium.url, (value) => {
                        button.transform.FindChild("Thumbnail").GetComponent<Image>().sprite = value;
                    }));
                    button.gameObject.SetActive(true);
                }
                // i counts every item, including those with no matching child. Example: 4 items
                // give a bar of 4 / 8 = 0.5.
                i++;
                
                loadingBar.fillAmount = ((float)i / GALLERY_ITEMS);
                yield return null;
            }
        }
        loadingBar.fillAmount = 1;
        loadingSprite.SetActive(false);
		
        youtube2DGalleryGrid.GetComponent<CanvasGroup>().alpha = 1;
        if(isFirstTime) {
            chooseYoutubeTypeAnimator.SetBool("isVisible", false);
            youtubeGalleryAnimator.SetBool("isVisible", true);
            nextPageButton.gameObject.SetActive(youtubeController.next2DPage != null);
            prevPageButton.gameObject.SetActive(youtubeController.prev2DPage != null);
        }
    }

    /// <summary>
    /// Same steps as LoadYoutube2DGalleryPage, using the 360 grid, animator and tokens.
    /// </summary>
    IEnumerator LoadYoutube360GalleryPage(YoutubeController.YoutubeResponse youtubeResponse, bool isFirstTime) {
        youtube360GalleryGrid.GetComponent<CanvasGroup>().alpha = 0;

        loadingBar.fillAmount = 0;
        loadingSprite.SetActive(true);

        foreach (Transform child in youtube360GalleryGrid.transform) {
            child.gameObject.SetActive(false);
            yield return null;
        }

        int i = 0;
        if (youtubeResponse != null) {
            youtubeController.next360Page = youtubeResponse.nextPageToken;
            youtubeController.prev360Page = youtubeResponse.prevPageToken;
            if (youtube360GalleryAnimator.GetBool("isVisible")) {
                nextPageButton.gameObject.SetActive(youtubeController.next360Page != null);
                prevPageButton.gameObject.SetActive(youtubeController.prev360Page != null);
            }
            foreach (var youtubeResource in youtubeResponse.items) {
                if (youtube360GalleryGrid.transform.childCount > i) {
                    Button button = youtube360GalleryGrid.transform.GetChild(i).GetComponent<Button>();
                    button.transform.FindChild("Path").GetComponent<Text>().text = youtubeResource.id.videoId;
                    button.transform.FindChild("Filename").GetComponent<Text>().text = youtubeResource.snippet.title;
                    button.transform.SetParent(youtube360GalleryGrid.transform, false);
                    yield return StartCoroutine(LoadThumbnailAsset(youtubeResource.snippet.thumbnails.medium.url, (value) => {
                        button.transform.FindChild("Thumbnail").GetComponent<Image>().sprite = value;
                    }));
                    button.gameObject.SetActive(true);
                }
                i++;

                loadingBar.fillAmount = ((float)i / GALLERY_ITEMS);
                yield return null;
            }
        }
        loadingBar.fillAmount = 1;
        loadingSprite.SetActive(false);

        
        youtube360GalleryGrid.GetComponent<CanvasGroup>().alpha = 1;
        if (isFirstTime) {
            chooseYoutubeTypeAnimator.SetBool("isVisible", false);
            youtube360GalleryAnimator.SetBool("isVisible", true);
            nextPageButton.gameObject.SetActive(youtubeController.next360Page != null);
            prevPageButton.gameObject.SetActive(youtubeController.prev360Page != null);
        }
    }

    /// <summary>
    /// Downloads an image with WWW and calls result exactly once. On success the image is decoded
    /// into a texture (LoadImageIntoTexture resizes it from the 128x128 start), and a sprite
    /// covering the whole texture is passed on, with a centre pivot and 1000 pixels per unit. On
    /// error result gets null.
    /// </summary>
    IEnumerator LoadThumbnailAsset(string url, System.Action<Sprite> result) {
        WWW www = new WWW(url);
        yield return www;

        if (www.error == null) {
            Texture2D texTmp = new Texture2D(128, 128);
            www.LoadImageIntoTexture(texTmp);
            yield return null;
            Sprite sprTmp = Sprite.Create(texTmp, new Rect(0, 0, texTmp.width, texTmp.height), new Vector2(0.5f, 0.5f), 1000.0f);
            result(sprTmp);
        }
        else {
            result(null);
        }
    }
}
