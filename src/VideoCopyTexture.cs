/*
 * While m_srcVideo is playing or paused, copies its video texture to this object's material each
 * frame, but only when that texture exists and differs from the current one.
 */
using UnityEngine;

public class VideoCopyTexture : MonoBehaviour
{
	public MediaPlayerCtrl m_srcVideo;
	
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update () {
		if(m_srcVideo != null)
		{
			if(m_srcVideo.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PAUSED ||
			   m_srcVideo.GetCurrentState() ==	MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING)
			{
				// Comparing first avoids assigning the same texture again on every frame.
				if(m_srcVideo.GetVideoTexture()!= null&&
				   transform.GetComponent<MeshRenderer>().material.mainTexture != m_srcVideo.GetVideoTexture())
				{
					transform.GetComponent<MeshRenderer>().material.mainTexture = m_srcVideo.GetVideoTexture();
					
				}
			}
			
		}
	}
}
