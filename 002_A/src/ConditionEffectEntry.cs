/*
 * Plays a named condition on a hero's appearance for the life of an effect, with an optional
 * material swap and a paused animator, and undoes those changes in Finish. Init picks the hero:
 * the target actor for target-triggered effects, otherwise the source actor. CanStart returns
 * false until Init has found that hero and it has an appearance. OnStart applies the condition,
 * and Finish reverses it before handing control back to the base class.
 */
using UnityEngine;

public class ConditionEffectEntry : EffectEntry
{
	ConditionEffectData condED;
	HeroActor targetActor;
	bool makeMaterialNull;
	Material mat;

	public ConditionEffectEntry(EffectData ed, EffectSource src, EffectTarget tar, EffectOption opt)
		: base(ed, src, tar, opt)
	{
		condED = ed as ConditionEffectData;
	}

	protected override EffectData data
	{
		get
		{
			return condED;
		}
	}

	public override void Init()
	{
		if (IsTargetEffect())
		{
			if (target != null && target.actor != null && target.actor.gameObject != null)
			{
				// The cast leaves targetActor null when the target is not a HeroActor, so CanStart
				// then refuses to start.
				targetActor = target.actor as HeroActor;
			}
		}
		else if (source != null)
		{
			targetActor = source.actor;
		}
	}

	public override bool CanStart()
	{
		if( false == base.CanStart() || condED == null || targetActor == null || targetActor.Appearance == null )
			return false;

		// A Body condition flagged CancelIfNotDefaultCondition does not start while the hero's
		// appearance is playing anything other than its default body state.
		if (ConditionEffectTypes.Body == condED.ConditionEffectType &&
			condED.CancelIfNotDefaultCondition &&
			false == targetActor.Appearance.IsPlaying(targetActor.Appearance.DefaultBodyState.ToString()))
		{
			return false;
		}

		return true;
	}

	public override bool OnStart()
	{
		if (false == base.OnStart())
			return false;
		
		// Each appearance call here and below passes the negation of MainObjectOnly as its last
		// argument.
		targetActor.Appearance.Play(condED.ConditionName, true, !condED.MainObjectOnly);
		
		ReplaceMaterial();
		
		if (condED.DisableConditionAnimator)
		{
			targetActor.Appearance.EnableAnimator(false, true, !condED.MainObjectOnly);
		}

		return true;
	}

	public override void Finish()
	{
		// This re-enables the animator that OnStart disabled under the same flag.
		if (condED.DisableConditionAnimator)
		{
			targetActor.Appearance.EnableAnimator(true, true, !condED.MainObjectOnly);
		}
		
		RevertMaterial();
		
		// The default body state is restored only for non-outline conditions that are still
		// playing, so a condition started later is not overwritten, and only when ResetAfterEffect
		// is set.
		if (false == ConditionEffectData.IsOutline(condED.ConditionName) && targetActor.Appearance.IsPlaying(condED.ConditionName) && condED.ResetAfterEffect)
		{
		    targetActor.Appearance.Play(targetActor.Appearance.DefaultBodyState.ToString(), true, true);
		}

		base.Finish();
	}

	private void ReplaceMaterial()
	{
		if (condED.ReplaceMaterial)
		{
			if (false == makeMaterialNull)
			{
				// With an empty path the error is logged and mat keeps its previous value, which
				// is null after a revert, and that value is still passed to ReplaceMaterial.
				if (string.IsNullOrEmpty(condED.MaterialAssetPath))
				{
					VALMEBEX.Core.Diagnostics.FMLogger.Error("메테리얼 변경을 시도하는 ConditionEffectData [{0}] 에서 변경할 메테리얼 어셋 경로 [{1}]가 없습니다.", condED.ConditionName, condED.MaterialAssetPath);
				}
				else
				{
					mat = ResourceWrapper.Load<Material>(condED.MaterialAssetPath);
				}
			}

			targetActor.Appearance.ReplaceMaterial(mat, condED.MaterialIndex, condED.MakeMaterialNull, true, !condED.MainObjectOnly);
		}
	}

	private void RevertMaterial()
	{
		// Finish calls this whether or not ReplaceMaterial swapped anything, and it clears the
		// loaded material reference.
		targetActor.Appearance.RevertMaterial(condED.MaterialIndex, true, !condED.MainObjectOnly);
		mat = null;
	}
}
