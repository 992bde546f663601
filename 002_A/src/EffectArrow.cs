/*
 * Keeps an arrow object stretched between two transforms every frame and destroys it after
 * fDestroyTime seconds.
 */
using UnityEngine;

public class EffectArrow : MonoBehaviour {

	[HideInInspector]
	public Transform posStart ;
	[HideInInspector]
	public Transform posEnd;
	public float fDestroyTime = 2;

	// Use this for initialization
	void Start () {
		SetTransform ();
		Destroy (gameObject, fDestroyTime);
	}

	
	// Update is called once per frame
	void Update () {
		 
		SetTransform ();
	}

	void SetTransform(){
		// The arrow sits at the midpoint of the two local positions on the XZ plane, at a fixed
		// height of 2.
		transform.position = new Vector3 (((posStart.localPosition +posEnd.localPosition)/2.0f).x,2.0f,((posStart.localPosition +posEnd.localPosition)/2.0f).z);

		// Length scales with distance: endpoints 16 apart give a Z scale of 2.
		transform.localScale = new Vector3 (0.3f, Vector3.Distance (posStart.localPosition, posEnd.localPosition) / 8.0F, 2);
		// The yaw comes from Atan2(x, z) of the start-to-end direction, so an end straight along
		// +Z gives 0 degrees.
		transform.rotation = Quaternion.Euler (-90, Mathf.Rad2Deg * Mathf.Atan2((posEnd .localPosition-posStart .localPosition).normalized.x, (posEnd .localPosition-posStart .localPosition).normalized.z), 0);
	}
}
