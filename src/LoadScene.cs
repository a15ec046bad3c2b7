/*
 * Loads a scene asynchronously: Cine if the TutorialSuperado preference is above zero, otherwise
 * Tutorial, which is what happens when the key is unset and GetInt returns 0.
 */
using UnityEngine;
using System.Collections;

public class LoadScene : MonoBehaviour 
{
	
	public void Load ()
	{
		if (PlayerPrefs.GetInt ("TutorialSuperado")>0)
		{
			StartCoroutine(LoadAsync("Cine"));

		}
		else
		{
			StartCoroutine(LoadAsync("Tutorial"));

		}
	}

	IEnumerator LoadAsync(string scene)
	{
			AsyncOperation async = Application.LoadLevelAsync (scene);
			// Resumes only after the scene has finished loading, then logs.
			yield return async;
			Debug.Log("Loading complete");
		
	}
	
	
	
}
