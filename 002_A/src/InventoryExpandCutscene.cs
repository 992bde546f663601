/*
 * Each time it is enabled, plays its sound and, after a configured number of seconds, finishes the
 * cutscene and deactivates itself.
 */
using UnityEngine;
using System.Collections;

public class InventoryExpandCutscene : CutsceneBase
{
	[SerializeField]
	private float AnimationLength; 
	
	[SerializeField]
	private string SoundName = string.Empty;

	protected override void OnEnable()
	{
		base.OnEnable();
		
		// Play Sound When Enable
		SoundEffectManager.Instance.PlayClip(SoundName, true);
		
		// Start Timer
		StartCoroutine(StartAnimationEndTimer());
	}

	IEnumerator StartAnimationEndTimer()
	{
		// AnimationLength is set in the inspector and is not read from any animation.
		yield return new WaitForSeconds(AnimationLength);
		
		OnCutsceneFinished();
	}
	
	public override void OnCutsceneFinished()
	{
		base.OnCutsceneFinished();
		
		gameObject.SetActive(false);
	}
}
