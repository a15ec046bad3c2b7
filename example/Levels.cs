// The levels Launcher, Tutorial and Cine, built as their scenes hold them: every unset public reference
// field of a script gets an object named after the field, carrying a component of the field's type.
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

static class Levels
{
	public static void Register()
	{
		// Dictionary assignment overwrites, so Register can run again on every open without
		// failing on duplicate keys. Launcher gets a single LoadScene object, which becomes the
		// target of clicks.
		Engine.Levels["Launcher"] = () => Player.Scripts = Make<LoadScene>("Launcher").gameObject;
		Engine.Levels["Tutorial"] = BuildTutorial;
		Engine.Levels["Cine"] = BuildCine;
	}

	/// <summary>
	/// Each call makes a new root object with no parent, named as given.
	/// </summary>
	static T Make<T>(string name) where T : Component, new()
	{
		return new GameObject(name).AddComponent<T>();
	}

	/// <summary>
	/// Fill does not recurse, so the new components' own fields stay null. Fields of other types,
	/// such as arrays, strings or numbers, are left untouched.
	/// </summary>
	static void Fill(object script)
	{
		// A field set before Fill is kept, so whatever a builder assigns before calling Fill takes
		// precedence over the generated objects.
		foreach (var field in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => f.GetValue(script) == null))
		{
			// A UI component type also turns the new object's transform into a RectTransform,
			// through the stub's AddComponent.
			if (field.FieldType == typeof(GameObject))
				field.SetValue(script, new GameObject(field.Name));
			else if (typeof(Component).IsAssignableFrom(field.FieldType))
				field.SetValue(script, new GameObject(field.Name).AddComponent(field.FieldType));
		}
	}

	static void BuildTutorial()
	{
		var tutorial = Make<Tutorial>("Tutorial");
		Player.Scripts = tutorial.gameObject;
		Fill(tutorial);
		// The canvases are components, reached through gameObject; loadingCanvas, tablet and
		// speaker are GameObjects.
		foreach (var canvas in new[] { tutorial.cursorCanvas, tutorial.clickCanvas, tutorial.interactivityCanvas, tutorial.closeCanvas })
			canvas.gameObject.SetActive(false);
		foreach (var o in new[] { tutorial.loadingCanvas, tutorial.tablet, tutorial.speaker })
			o.SetActive(false);
	}

	static void BuildCine()
	{
		var ui = Make<UIManagerScript>("UIManager");
		// Both scripts share the object that receives clicks, and Click takes the first script
		// with a matching method. UIManagerScript was added first, so a name defined on both
		// scripts reaches it.
		var youtube = ui.gameObject.AddComponent<YoutubeController>();
		Player.Scripts = ui.gameObject;
		// Both fields are set before Fill, so the Canvas and screenCanvas are one object rather
		// than two separate ones.
		ui.ScreenCanvas = Make<Canvas>("ScreenCanvas");
		ui.screenCanvas = ui.ScreenCanvas.gameObject;
		// Fill skips arrays, so the chairs are built here. Chair i stands at (i − 5, 0, i), for
		// example Chair0 at (−5, 0, 0) and Chair9 at (4, 0, 9), so every seat has a distinct
		// position.
		ui.chairPositions = Enumerable.Range(0, 10).Select(i => new GameObject("Chair" + i).transform).ToArray();
		for (int i = 0; i < 10; i++)
			ui.chairPositions[i].position = new Vector3(i - 5, 0, i);
		Fill(ui);
		// This must come after Fill, which is what creates ui.MediaPlayer. YoutubeController
		// itself is never filled.
		youtube.mediaPlayer = ui.MediaPlayer;

		// Each grid gets eight buttons, each with children in the order Path, Filename, Thumbnail.
		// A path such as videoGalleryGrid/0/Path therefore works by index or by name.
		foreach (var grid in new[] { ui.videoGalleryGrid, ui.imageGalleryGrid, ui.youtube2DGalleryGrid, ui.youtube360GalleryGrid })
		{
			grid.gameObject.AddComponent<CanvasGroup>();
			for (int i = 0; i < 8; i++)
			{
				var button = Make<Button>("Button" + i);
				button.transform.SetParent(grid.transform);
				Make<Text>("Path").transform.SetParent(button.transform);
				Make<Text>("Filename").transform.SetParent(button.transform);
				Make<Image>("Thumbnail").transform.SetParent(button.transform);
				button.gameObject.SetActive(false);
			}
		}
		foreach (var screen in new[] { ui.photoScreen, ui.photo360Screen })
		{
			screen.AddComponent<MeshRenderer>();
			screen.SetActive(false);
		}
		foreach (var sphere in new[] { ui.mediaPlayer360.gameObject, ui.photo360Screen })
		{
			// Both spheres start with two UV points, the first at x 0.25.
			sphere.AddComponent<MeshFilter>().mesh.uv = new[] { new Vector2(0.25f, 0), new Vector2(1, 1) };
			sphere.AddComponent<SphereMirror>();
		}
		// The players, and the paging buttons that only a gallery shows, start hidden.
		foreach (var hidden in new Component[] { ui.MediaPlayer, ui.mediaPlayer360, ui.nextPageButton, ui.prevPageButton })
			hidden.gameObject.SetActive(false);
		// This is a separate root object named Screen, not held by any ui field. It is found only
		// by name.
		Make<MeshRenderer>("Screen").gameObject.AddComponent<VideoCopyTexture>().m_srcVideo = ui.MediaPlayer;

		foreach (var toggle in new[] { ui.youtube1440, ui.youtube1080, ui.youtube720, ui.youtube480, ui.youtube360 })
		{
			var label = Make<Text>("Label");
			// The label is the toggle's name after "youtube": youtube1080 gives "1080".
			label.text = toggle.gameObject.name.Substring("youtube".Length);
			label.transform.SetParent(toggle.transform);
		}
		// These are reached as cinemaEnvironment/Speaker and cinemaEnvironment/Door.
		foreach (var name in new[] { "Speaker", "Door" })
			Make<Animator>(name).transform.SetParent(ui.cinemaEnvironment.transform);
		// gaze2D's transform is a RectTransform only when Fill gave its object a UI component.
		ui.gaze2D.gameObject.AddComponent<Gaze2DScale>().headObject = ui.cardboardMain;
	}
}
