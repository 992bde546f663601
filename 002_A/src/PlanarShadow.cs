/*
 * Sends planeHeight to the renderer's material shader once, at Start.
 */
using UnityEngine;

public class PlanarShadow : MonoBehaviour {
	public float planeHeight = 0f;
	void Start () {
		if(GetComponent<Renderer>()){
			GetComponent<Renderer>().material.SetFloat("planeHeight", planeHeight);
		}
	}
}
