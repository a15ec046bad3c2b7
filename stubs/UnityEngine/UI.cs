// Stand-in for Unity's UI components: not Unity's code. They keep the values the scripts set and draw
// nothing; ToString gives the state that the example's `show` prints.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.UI
{
	public class Text : UIBehaviour
	{
		public string text = "";
		public override string ToString() { return "Text=\"" + text + "\""; }
	}

	public class Image : UIBehaviour
	{
		float fill = 1;
		public Sprite sprite;
		public float fillAmount { get { return fill; } set { fill = Math.Clamp(value, 0f, 1f); } }
		public override string ToString()
		{
			return "Image fill=" + fill + " sprite=" + (sprite == null ? "none" : sprite.texture.bytes.Length + " bytes");
		}
	}

	public class RawImage : UIBehaviour
	{
		public override string ToString() { return "RawImage enabled=" + enabled; }
	}

	public class Button : UIBehaviour { }

	public class Toggle : UIBehaviour
	{
		public bool isOn;
		public override string ToString() { return "Toggle isOn=" + isOn; }
	}

	public class Slider : UIBehaviour
	{
		public float value;
		public override string ToString() { return "Slider value=" + value + " enabled=" + enabled; }
	}

	public class GridLayoutGroup : UIBehaviour { }
}
