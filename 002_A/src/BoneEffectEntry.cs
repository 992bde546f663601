/*
 * Detaches a named bone from its parent while the effect runs and adds it as a mixing transform on
 * the animation state of the actor's default clip. On finish it puts the parent back and removes
 * the mixing transform. Init picks the target actor for target effects and the source actor
 * otherwise, requiring an animation layer, and caches the bone and its original parent.
 */
using UnityEngine;

public class BoneEffectEntry : EffectEntry
{
	private BoneEffectData boneED;
	private Transform transformCached;
	private Transform parent;
	private AnimationState anim;
	private ActorBase actor;
	private bool isTransformMixed;

	public BoneEffectEntry(EffectData ed, EffectSource src, EffectTarget tar, EffectOption opt)
		: base(ed, src, tar, opt)
	{
		boneED = ed as BoneEffectData;
	}

	protected override EffectData data { get { return boneED; } }

	public override void Init() {
		if (IsTargetEffect() && target != null && target.actor != null && target.actor.AnimationLayer != null) {
			actor = target.actor;
		} else if (!IsTargetEffect() && source != null && source.actor != null && source.actor.AnimationLayer != null) {
			actor = source.actor;
		}

		if (actor != null) {
			transformCached = EffectService.FindTransformByName(actor.gameObject.transform, boneED.DisconnectBoneName);
			if (transformCached != null) {
				parent = transformCached.parent;
			}
		}
	}

	public override bool CanStart() {
		if (!base.CanStart() || boneED == null || actor == null || transformCached == null) {
			return false;
		}
		
		return true;
	}

	public override bool OnStart() {
		if (!base.OnStart()) {
            return false;
        }

        {
            var animation = actor.AnimationLayer.gameObject.GetComponent<Animation>();
            anim = animation[animation.clip.name];
        }
        // A null parent moves the bone to the scene root; the parent saved in Init is restored in
        // Finish.
        transformCached.parent = null;
		anim.AddMixingTransform(transformCached);
		isTransformMixed = true;

		return true;
	}

	public override void Finish() {
		if (transformCached != null && anim != null) {
			transformCached.parent = parent;
			// The mixing transform is removed only if OnStart added it.
			if (isTransformMixed) {
				anim.RemoveMixingTransform(transformCached);
			}
			isTransformMixed = false;
		}
		
		base.Finish();
	}
}
