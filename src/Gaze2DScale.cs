/*
 * Each frame, sets this UI element's width and height to its distance from headObject times
 * scaleFactor, so it gets larger as it moves farther from the head.
 */
using UnityEngine;
using UnityEngine.UI;

public class Gaze2DScale : MonoBehaviour
{
	public GameObject headObject;
	private RectTransform rtransform;
	private float distance;
	private float size;
	private float scaleFactor = 0.06f;
	
	// Use this for initialization
	void Start ()
	{
		rtransform = (RectTransform)transform;
		size = 0;
	}
	
	// Update is called once per frame
	void Update ()
	{
		distance = Vector3.Distance(transform.position, headObject.transform.position);
		// At a distance of 10 units, size is 10 * 0.06 = 0.6 on both axes.
		size = distance * scaleFactor;

		rtransform.sizeDelta = new Vector2(size, size);
	}
}
