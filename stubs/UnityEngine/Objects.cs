// Stand-in for Unity's objects, components and transforms: not Unity's code. Holds what the scripts
// read and set; ToString gives the state that the example's `show` prints.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		bool destroyed;

		/// <summary>
		/// The mark takes effect at once and covers only this object, unlike Unity, which destroys
		/// at the end of the frame along with components and children. A destroyed object's scripts
		/// here still get Start and Update.
		/// </summary>
		public static void Destroy(Object obj) { if (!(obj is null)) obj.destroyed = true; }
		// As in Unity, a destroyed object compares equal to null, and two distinct objects never equal.
		public static bool operator ==(Object a, Object b) { return ReferenceEquals(a, b) || (a is null ? b.destroyed : b is null && a.destroyed); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return base.Equals(o); }
		public override int GetHashCode() { return base.GetHashCode(); }
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		bool self = true;

		public GameObject(string name)
		{
			this.name = name;
			AddComponent<Transform>();
			Engine.Objects.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public IEnumerable<Component> Components { get { return components; } }
		public bool activeSelf { get { return self; } }
		public bool activeInHierarchy { get { return self && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public bool active { get { return activeSelf; } set { SetActive(value); } }
		public void SetActive(bool value) { self = value; }

		public T GetComponent<T>() where T : Component
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public T AddComponent<T>() where T : Component, new()
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			// UI objects are laid out by a RectTransform, which takes the new object's plain transform's place.
			if (c is UIBehaviour && !(transform is RectTransform))
				components[0] = new RectTransform { gameObject = this };
			components.Add(c);
			return c;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public override string ToString() { return GetType().Name; }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.Start(routine);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			var m = GetType().GetMethod(methodName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
			var c = StartCoroutine((IEnumerator)m.Invoke(this, null));
			c.name = methodName;
			return c;
		}

		public void StopCoroutine(IEnumerator routine)
		{
			Engine.Stop(routine);
		}

		/// <summary>Stops the coroutines started under that method's name.</summary>
		public void StopCoroutine(string methodName)
		{
			Engine.Stop(methodName);
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		public Transform parent { get; private set; }
		public Vector3 position;
		public Vector3 eulerAngles;

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public Transform FindChild(string name) { return children.FirstOrDefault(c => c.gameObject.name == name); }
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

		/// <summary>
		/// worldPositionStays is ignored, and position is a plain field that no parent changes,
		/// unlike Unity, where position is world space derived through the parent.
		/// </summary>
		public void SetParent(Transform newParent, bool worldPositionStays = true)
		{
			if (newParent == parent)
				return;
			if (parent != null)
				parent.children.Remove(this);
			parent = newParent;
			if (parent != null)
				parent.children.Add(this);
		}

		public void Rotate(Vector3 axis, float angle)
		{
			eulerAngles += axis * angle;
		}

		public override string ToString()
		{
			return position.Equals(default(Vector3)) && eulerAngles.Equals(default(Vector3)) ? "" : "position=" + position + " angles=" + eulerAngles;
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta;
		public override string ToString()
		{
			return sizeDelta.Equals(default(Vector2)) ? base.ToString() : (base.ToString() + " size=" + sizeDelta).Trim();
		}
	}

	public class Animator : Behaviour
	{
		readonly SortedDictionary<string, bool> bools = new SortedDictionary<string, bool>();
		public void SetBool(string name, bool value) { bools[name] = value; }
		public bool GetBool(string name) { bool value; return bools.TryGetValue(name, out value) && value; }
		public override string ToString() { return "Animator{" + string.Join(" ", bools.Select(b => b.Key + "=" + b.Value)) + "}"; }
	}

	public class ParticleSystem : Component
	{
		public int plays;
		public void Play() { plays++; }
		public override string ToString() { return "ParticleSystem plays=" + plays; }
	}

	public class Canvas : Behaviour
	{
		public override string ToString() { return "Canvas enabled=" + enabled; }
	}

	public class CanvasGroup : Component
	{
		public float alpha = 1;
		public override string ToString() { return "CanvasGroup alpha=" + alpha; }
	}

	public class Renderer : Component
	{
		Material shared;
		public Material material { get { return shared ?? (shared = new Material()); } }
		public override string ToString()
		{
			var texture = material.mainTexture;
			return GetType().Name + " texture=" + (texture == null ? "none" : texture.name);
		}
	}

	public class MeshRenderer : Renderer { }

	public class MeshFilter : Component
	{
		public Mesh mesh = new Mesh();
	}

	public class Mesh : Object
	{
		public Vector2[] uv = new Vector2[0];
	}

	public class Material : Object
	{
		public Texture mainTexture;
	}

	public class Texture : Object
	{
		public int width;
		public int height;
	}

	public class Texture2D : Texture
	{
		public byte[] bytes;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		/// <summary>
		/// The bytes are stored without decoding, and width and height stay as constructed, unlike
		/// Unity, which decodes the image and resizes the texture.
		/// </summary>
		public bool LoadImage(byte[] data) { bytes = data; return true; }
	}

	public class Sprite : Object
	{
		public Texture2D texture;
		/// <summary>
		/// rect, pivot and pixelsPerUnit are ignored.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			return new Sprite { texture = texture };
		}
	}

	public class AndroidJavaObject { }
	public class AndroidJavaClass : AndroidJavaObject { }
}
