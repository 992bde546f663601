/*
 * Keeps this object's Animator speed equal to TimeManager's time scale. It reads the scale once in
 * Start, then writes the speed only on frames where the scale has changed.
 */
using UnityEngine;

public class AnimatorTimescaleSync : MonoBehaviour {

	float currentTimescale;
	Animator animator;
	
	// Use this for initialization
	void Start () 
	{
		currentTimescale = TimeManager.Instance.TimeScale;
		animator = gameObject.GetComponent<Animator>();
		if (animator != null)
			animator.speed = currentTimescale;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (animator != null && TimeManager.Instance.TimeScale != currentTimescale)
		{
			currentTimescale = TimeManager.Instance.TimeScale;
			animator.speed = currentTimescale;
		}
	}
}
