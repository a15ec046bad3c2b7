/*
 * Flips the mesh texture horizontally once at start by replacing each UV u with 1 - u, so 0.25
 * becomes 0.75.
 */
using UnityEngine;

public class SphereMirror : MonoBehaviour {

	void Start () {
			Vector2[] uVs = transform.GetComponent<MeshFilter>().mesh.uv;
			for(int i = 0; i < uVs.Length; i++)
			{
				uVs[i] = new Vector2(1-uVs[i].x, uVs[i].y);
			}
			transform.GetComponent<MeshFilter>().mesh.uv = uVs;

	}
	void Update () {
	}
}
