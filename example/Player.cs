// The Unity player's part: loads a level, runs its frames, and delivers the viewer's clicks as typed
// commands read from standard input, a command a line.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Player
{
	/// <summary>The object whose scripts receive the clicks of the loaded level.</summary>
	public static GameObject Scripts;

	public static void Main(string[] args)
	{
		Open(args.Length > 0 ? args[0] : "Launcher");
		string line;
		while ((line = Console.ReadLine()) != null)
			Command(line);
	}

	public static void Open(string level)
	{
		Levels.Register();
		Engine.Load(level);
		Engine.Run(1);
	}

	/// <summary>`Method [argument]` clicks and runs a second; `wait S` runs S seconds; `show [part]`.</summary>
	public static void Command(string line)
	{
		var words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return;
		string argument = words.Length > 1 ? words[1].Trim() : null;
		if (words[0] == "wait")
			Engine.Run(double.Parse(argument, CultureInfo.InvariantCulture));
		else if (words[0] == "show")
			Show(argument ?? "");
		else
		{
			Click(words[0], argument);
			Engine.Run(1);
		}
	}

	static void Click(string method, string argument)
	{
		foreach (var script in Scripts.Components.OfType<MonoBehaviour>())
		{
			var m = script.GetType().GetMethods().FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (argument == null ? 0 : 1));
			if (m == null)
				continue;
			try
			{
				m.Invoke(script, argument == null ? null : new[] { Parse(argument, m.GetParameters()[0].ParameterType) });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			return;
		}
		Console.WriteLine("No method " + method + (argument == null ? "" : " taking an argument") + " on this level's scripts");
	}

	static object Parse(string argument, Type type)
	{
		if (type == typeof(GameObject))
			return Find(argument);
		if (typeof(Component).IsAssignableFrom(type))
			return Find(argument).Components.First(type.IsInstanceOfType);
		return Convert.ChangeType(argument, type, CultureInfo.InvariantCulture);
	}

	/// <summary>A root object's name, then child indexes or names: `videoGalleryGrid/0/Path`.</summary>
	public static GameObject Find(string path)
	{
		var parts = path.Split('/');
		var found = Engine.Objects.First(o => o.transform.parent == null && o.name == parts[0]).transform;
		foreach (var part in parts.Skip(1))
		{
			int index;
			found = int.TryParse(part, out index) ? found.GetChild(index) : found.FindChild(part);
		}
		return found.gameObject;
	}

	static void Show(string part)
	{
		foreach (var o in Engine.Objects.Where(o => o.name.Contains(part)))
		{
			string path = o.name;
			for (var t = o.transform.parent; t != null; t = t.parent)
				path = t.gameObject.name + "/" + path;
			Console.WriteLine(path + (o.activeSelf ? " active: " : " inactive: ") + string.Join("; ", o.Components.Select(c => c.ToString()).Where(c => c != "")));
		}
	}
}
