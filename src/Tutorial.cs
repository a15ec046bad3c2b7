/*
 * Runs a step-by-step tutorial using animated canvases that are shown and hidden through their
 * isVisible or isOn parameters. The lens dialog is replaced by the cursor dialog after seven
 * seconds. CloseCursorDialog and then CloseClickDialog move the tutorial forward, and each acts
 * only while the previous canvas is visible. The interactivity step closes only after both
 * VolumeUp and PlayControl have been called. LoadCinema records in PlayerPrefs that the tutorial
 * is done and loads Cine asynchronously.
 */
using UnityEngine;
using System.Collections;

public class Tutorial : MonoBehaviour
{
	
	public Animator		lensAdjustCanvas;
	public Animator		cursorCanvas;
	public Animator 	clickCanvas;
	public Animator 	volumeCanvas;
	public Animator 	tabletCanvas;
	public Animator 	interactivityCanvas;
	public Animator 	closeCanvas;
	public Animator 	hideSalirDialog;
	public GameObject	loadingCanvas;
	public GameObject mCamera;
	public ParticleSystem palomitasParticles;
	public GameObject cupWithLid;
	public GameObject popcornBucket;
	public GameObject ticket;
	public GameObject speaker;
	public GameObject tablet;
	
	bool cupRotating = false;
	bool volup;
	bool play;
	/// <summary>
	/// Set by LoadCinema so that a lens timeout still running does not bring the cursor dialog back
	/// after the player leaves.
	/// </summary>
	bool quitting;

	void Start ()
	{
		lensAdjustCanvas.SetBool("isVisible",true);
		StartCoroutine(LensDistanceTimeOut());
	}

	IEnumerator LensDistanceTimeOut()
	{
		yield return new WaitForSeconds(7);
		lensAdjustCanvas.SetBool("isVisible",false);
		if (!quitting)
		{
			cursorCanvas.gameObject.SetActive(true);
			cursorCanvas.SetBool("isVisible",true);
		}
	}
	
	public void CloseCursorDialog()
	{
		Debug.Log("CloseCursorDialog: " + cursorCanvas.GetBool("isVisible"));
		if (cursorCanvas.GetBool("isVisible"))
		{
			cursorCanvas.SetBool("isVisible",false);
			cursorCanvas.gameObject.SetActive(false);
			clickCanvas.gameObject.SetActive(true);
			clickCanvas.SetBool("isVisible",true);
		}
	}
	
	public void CloseClickDialog()
	{
		palomitasParticles.Play();
		// The particles play on every call, even when the click dialog is no longer visible.
		if (clickCanvas.GetBool("isVisible"))
		{
			clickCanvas.SetBool("isVisible",false);
			clickCanvas.gameObject.SetActive(false);
			interactivityCanvas.gameObject.SetActive(true);
			interactivityCanvas.SetBool("isVisible",true);
			tablet.SetActive(true);
			speaker.SetActive(true);

		}
	}
	
	public void StartRotateCup()
	{
		// Calls made while a spin is running are ignored, so rotations never overlap.
		if (!cupRotating)
		{
			StartCoroutine(RotateCup());
		}
	}
	
	IEnumerator RotateCup()
	{
		cupRotating = true;
		// Turns one degree per frame around the local z axis, so a full turn takes 360 frames.
		for (int i=0; i<360; i++)
		{
			cupWithLid.transform.Rotate(Vector3.forward, 1);
			yield return null;
		}
		cupRotating = false;
	}
	
	public void ShowVolume()
	{
		volumeCanvas.SetBool("isVisible",true);
	}
	
	public void HideVolume()
	{
		volumeCanvas.SetBool("isVisible",false);
	}
	
	public void ShowControls()
	{
		tabletCanvas.SetBool("isOn",true);
	}
	
	public void HideControls()
	{
		tabletCanvas.SetBool("isOn",false);
	}

	public void VolumeUp()
	{
		volup = true;
		// Both this method and PlayControl must have been called, in either order. After that,
		// every further call closes the dialog again.
		if (volup && play)
		{
			CloseInteractivityDialog();
		}
	}
	
	public void PlayControl()
	{
		play = true;
		if (volup && play)
		{
			CloseInteractivityDialog();
		}
	}
	
	public void CloseInteractivityDialog()
	{
		interactivityCanvas.SetBool ("isVisible",false);
		interactivityCanvas.gameObject.SetActive (false);
		tablet.SetActive(false);
		speaker.SetActive(false);
		closeCanvas.gameObject.SetActive (true);
		closeCanvas.SetBool("isVisible",true);
	}
	
	public void ShowSalirDialog()
	{
		hideSalirDialog.SetBool("isVisible",true);
	}
	
	public void HideSalirDialog()
	{
		hideSalirDialog.SetBool("isVisible",false);
	}
	
	public void LoadCinema()
	{
		quitting = true;
		cursorCanvas.gameObject.SetActive(false);
		StopCoroutine(LensDistanceTimeOut());
		hideSalirDialog.SetBool("isVisible",false);
		closeCanvas.gameObject.SetActive(false);
		lensAdjustCanvas.gameObject.SetActive(false);
		clickCanvas.gameObject.SetActive(false);
		interactivityCanvas.gameObject.SetActive(false);
		cupWithLid.SetActive(false);
		popcornBucket.SetActive(false);
		ticket.SetActive(false);
		loadingCanvas.SetActive(true);
		// LoadScene reads this value and goes straight to Cine when it is above zero.
		PlayerPrefs.SetInt ("TutorialSuperado",1);

		StartCoroutine(LoadAsync("Cine"));
	}
	
	IEnumerator LoadAsync(string scene)
	{
		AsyncOperation async = Application.LoadLevelAsync (scene);
		yield return async;
		Debug.Log("Loading complete");
		
	}
	
	
	
}
