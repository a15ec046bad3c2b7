using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test runs in a fresh working folder, where PlayerPrefs.txt and c:/vv360 live.</summary>
public abstract class LevelTest : IDisposable
{
	readonly string home = Directory.GetCurrentDirectory();
	protected readonly string folder = Directory.CreateTempSubdirectory("cinema").FullName;

	protected LevelTest()
	{
		Directory.SetCurrentDirectory(folder);
	}

	public virtual void Dispose()
	{
		Directory.SetCurrentDirectory(home);
		Directory.Delete(folder, true);
	}

	protected static GameObject Find(string path) { return Player.Find(path); }
	protected static bool Active(string path) { return Find(path).activeSelf; }

	/// <summary>The file names on a gallery grid's active buttons, sorted.</summary>
	protected static string[] Shown(string grid)
	{
		return Enumerable.Range(0, 8).Select(i => Find(grid + "/" + i)).Where(b => b.activeSelf)
			.Select(b => b.transform.FindChild("Filename").GetComponent<Text>().text).OrderBy(n => n).ToArray();
	}

	protected static bool Bool(string path, string parameter = "isVisible")
	{
		return Find(path).GetComponent<Animator>().GetBool(parameter);
	}

	/// <summary>A file holding just the boxes the player reads: ftyp, then moov with an mvhd.</summary>
	protected static void WriteMp4(string path, int seconds)
	{
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		var mvhd = new byte[108];
		Put(mvhd, 0, 108);
		"mvhd"u8.CopyTo(mvhd.AsSpan(4));
		Put(mvhd, 20, 1000);
		Put(mvhd, 24, seconds * 1000);
		var moov = new byte[8];
		Put(moov, 0, 8 + mvhd.Length);
		"moov"u8.CopyTo(moov.AsSpan(4));
		using var file = File.Create(path);
		file.Write(new byte[] { 0, 0, 0, 8, (byte)'f', (byte)'r', (byte)'e', (byte)'e' });
		file.Write(moov);
		file.Write(mvhd);
	}

	static void Put(byte[] data, int at, int value)
	{
		for (int i = 0; i < 4; i++)
			data[at + i] = (byte)(value >> (24 - 8 * i));
	}
}
