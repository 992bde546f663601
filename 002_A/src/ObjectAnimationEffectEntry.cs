    /*
     * Starts an animation on a named scene object by triggering a BackgroundPlayAnimationMessage
     * that carries the object and animation names. CanStart requires typed data and a non-empty
     * object name, and OnStart returns whatever TriggerMessage reports.
     */
    using VALMEBEX.Core.Diagnostics;
    using UnityEngine;

public class ObjectAnimationEffectEntry : EffectEntry
{
	private ObjectAnimationEffectData animED;

	public ObjectAnimationEffectEntry(EffectData ed, EffectSource src, EffectTarget tar, EffectOption opt)
		: base(ed, src, tar, opt)
	{
		animED = ed as ObjectAnimationEffectData;
	}

	protected override EffectData data
	{
		get
		{
			return animED;
		}
	}

	public override bool CanStart()
	{
		if (base.CanStart() == false)
			return false;

		if (animED == null)
			return false;

		if (string.IsNullOrEmpty(animED.ObjectName) == true)
			return false;

		return true;
	}

	public override bool OnStart()
	{
		if (base.OnStart() == false)
			return false;

		return MessagingSystem.Instance.TriggerMessage(new BackgroundPlayAnimationMessage(animED.ObjectName, animED.AnimationName));
	}
}
