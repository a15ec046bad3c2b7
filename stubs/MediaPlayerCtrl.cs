// Stand-in for the video-player plug-in that the scripts drive: not the plug-in's code. It decodes no
// frames: Load reads the media through WWW and takes its length from the MP4 movie header box (mvhd);
// while playing, each frame moves the position on by the frame's time, and the end fires OnEnd once.
using System;
using System.IO;
using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour
{
	public enum MEDIAPLAYER_STATE { NOT_READY, READY, END, PLAYING, PAUSED, STOPPED, ERROR }

	public delegate void VideoEnd();
	public VideoEnd OnEnd;

	MEDIAPLAYER_STATE state = MEDIAPLAYER_STATE.NOT_READY;
	double position;
	int duration;
	float loaded;
	Texture2D videoTexture;

	public void Load(string url)
	{
		UnLoad();
		WWW www = new WWW(url);
		if (www.error != null)
		{
			Debug.Log("[MediaPlayerCtrl] " + url + ": " + www.error);
			state = MEDIAPLAYER_STATE.ERROR;
			return;
		}
		duration = MovieLength(www.bytes, 0, www.bytes.Length);
		loaded = 1;
		videoTexture = new Texture2D(2, 2);
		videoTexture.name = Path.GetFileNameWithoutExtension(new Uri(url).AbsolutePath);
		state = MEDIAPLAYER_STATE.READY;
	}

	/// <summary>Milliseconds from the mvhd box inside moov: timescale and duration, version 0 or 1.</summary>
	static int MovieLength(byte[] data, int start, int end)
	{
		for (int at = start; at + 8 <= end; )
		{
			long size = ReadBig(data, at, 4);
			string type = System.Text.Encoding.ASCII.GetString(data, at + 4, 4);
			int header = 8;
			if (size == 1 && at + 16 <= end)
			{
				size = ReadBig(data, at + 8, 8);
				header = 16;
			}
			else if (size == 0)
				size = end - at;
			if (size < header || at + size > end)
				return 0;
			if (type == "moov")
				return MovieLength(data, at + header, (int)(at + size));
			if (type == "mvhd" && size >= header + 32)
			{
				int body = at + header;
				bool wide = data[body] == 1;
				long timescale = ReadBig(data, body + (wide ? 20 : 12), 4);
				long length = ReadBig(data, body + (wide ? 24 : 16), wide ? 8 : 4);
				return timescale > 0 ? (int)(length * 1000 / timescale) : 0;
			}
			at += (int)size;
		}
		return 0;
	}

	static long ReadBig(byte[] data, int at, int count)
	{
		long value = 0;
		for (int i = 0; i < count; i++)
			value = (value << 8) | data[at + i];
		return value;
	}

	public void Play()
	{
		if (state != MEDIAPLAYER_STATE.NOT_READY && state != MEDIAPLAYER_STATE.ERROR)
			state = MEDIAPLAYER_STATE.PLAYING;
	}

	public void Pause()
	{
		if (state == MEDIAPLAYER_STATE.PLAYING)
			state = MEDIAPLAYER_STATE.PAUSED;
	}

	public void Stop()
	{
		if (state != MEDIAPLAYER_STATE.NOT_READY && state != MEDIAPLAYER_STATE.ERROR)
			state = MEDIAPLAYER_STATE.STOPPED;
		position = 0;
	}

	public void UnLoad()
	{
		state = MEDIAPLAYER_STATE.NOT_READY;
		position = 0;
		duration = 0;
		loaded = 0;
		videoTexture = null;
	}

	public void SeekTo(int ms)
	{
		position = Math.Clamp(ms, 0, duration);
	}

	void Update()
	{
		if (state != MEDIAPLAYER_STATE.PLAYING)
			return;
		position = Math.Min(position + Time.deltaTime * 1000.0, duration);
		if (position >= duration)
		{
			state = MEDIAPLAYER_STATE.END;
			if (OnEnd != null)
				OnEnd();
		}
	}

	public MEDIAPLAYER_STATE GetCurrentState() { return state; }
	public int GetSeekPosition() { return (int)position; }
	public int GetDuration() { return duration; }
	public float GetCurrentSeekPercent() { return loaded; }
	public Texture GetVideoTexture() { return videoTexture; }

	public override string ToString()
	{
		return "MediaPlayerCtrl state=" + state + " position=" + GetSeekPosition() + " length=" + duration;
	}
}
