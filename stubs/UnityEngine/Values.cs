// Stand-in for Unity's value types, settings, sound, levels, log and web requests: not Unity's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public override string ToString() { return string.Format("({0}, {1})", x, y); }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static float Distance(Vector3 a, Vector3 b)
		{
			return (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));
		}
		public override string ToString() { return string.Format("({0}, {1}, {2})", x, y, z); }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		/// <summary>
		/// Only the type and message are printed, unlike Unity, which also logs the stack trace.
		/// </summary>
		public static void LogException(Exception exception) { Console.WriteLine(exception.GetType().Name + ": " + exception.Message); }
	}

	/// <summary>Ints kept in the file PlayerPrefs.txt in the working folder, one "key=value" a line.</summary>
	public static class PlayerPrefs
	{
		const string FILE = "PlayerPrefs.txt";

		static Dictionary<string, int> Read()
		{
			if (!File.Exists(FILE))
				return new Dictionary<string, int>();
			return File.ReadAllLines(FILE).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]));
		}

		public static bool HasKey(string key) { return Read().ContainsKey(key); }

		public static int GetInt(string key)
		{
			int value;
			return Read().TryGetValue(key, out value) ? value : 0;
		}

		public static void SetInt(string key, int value)
		{
			var prefs = Read();
			prefs[key] = value;
			File.WriteAllLines(FILE, prefs.Select(p => p.Key + "=" + p.Value));
		}
	}

	public static class AudioListener
	{
		static float level = 1;
		public static float volume { get { return level; } set { level = Math.Clamp(value, 0f, 1f); } }
		public static bool pause;
	}

	public static class Application
	{
		/// <summary>Switches to the level at the end of the frame.</summary>
		public static AsyncOperation LoadLevelAsync(string name)
		{
			// The switch happens at the end of the current frame rather than loading over several
			// frames as in Unity.
			Engine.pendingLevel = name;
			return new AsyncOperation();
		}

		public static void Quit() { Environment.Exit(0); }
	}

	/// <summary>
	/// Completes at once. file:// reads the file; http(s) GETs it, sent to WEB_BASE_URL with the URL's
	/// own path and query when that is set.
	/// </summary>
	public class WWW
	{
		static readonly HttpClient client = new HttpClient();
		public string error;
		public byte[] bytes = new byte[0];

		/// <summary>
		/// The request finishes inside the constructor, unlike Unity's WWW, which downloads in the
		/// background and reports progress through isDone.
		/// </summary>
		public WWW(string url)
		{
			try
			{
				var uri = new Uri(url);
				if (uri.IsFile)
				{
					bytes = File.ReadAllBytes(uri.LocalPath);
					return;
				}
				var webBase = Environment.GetEnvironmentVariable("WEB_BASE_URL");
				if (!string.IsNullOrEmpty(webBase))
					uri = new Uri(webBase.TrimEnd('/') + uri.PathAndQuery);
				var response = client.GetAsync(uri).GetAwaiter().GetResult();
				bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
				if (!response.IsSuccessStatusCode)
					error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e)
			{
				error = e.Message;
			}
		}

		public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }

		public void LoadImageIntoTexture(Texture2D texture) { texture.LoadImage(bytes); }
	}
}
