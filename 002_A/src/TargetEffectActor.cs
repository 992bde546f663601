/*
 * Effect actor placed on a hit target. Init copies the target's height and position and the
 * option's scale, and OnStart passes them to SetTransform. SetTransform scales the effect by data
 * flags and target size, works out a vertical offset by offset type, and then positions it through
 * ActorFactory. When the target is not a HeroActor, a temporary dummy object stands in for the
 * target. Spawned and Despawned handle the time-scale listener and reset the transform for pooled
 * reuse.
 */
using UnityEngine;

public class TargetEffectActor : TransformEffectActor, IPoolableComponent
{
    [SerializeField]
    private TargetCommonEffectData targetHitData;

    private float height = 1;
    private Vector3 pos = Vector3.zero;
    private float scale = 1;

    #region implement ITransformEffectActor
    /// <summary>
    /// The base class reads this actor's typed hit data through this property.
    /// </summary>
    protected override EffectData data { get { return this.targetHitData; } }

    public void Spawned()
    {
        MessagingSystem.Instance.AttachListener(typeof(TimeScaleChangedMessage), this.HandleTimeScaleChangedMessage);
    }

    public void Despawned()
    {
        MessagingSystem.Instance.DetachListener(typeof(TimeScaleChangedMessage), HandleTimeScaleChangedMessage);

        gameObject.transform.position = Vector3.zero;
        gameObject.transform.rotation = Quaternion.identity;

        gameObject.transform.localPosition = Vector3.zero;
        gameObject.transform.localRotation = Quaternion.identity;
        // SetTransform multiplies localScale, so without this reset the scale would compound each
        // time a pooled instance is reused.
        gameObject.transform.localScale = Vector3.one;
    }

    public override void Init(EffectData ed, EffectSource src, EffectTarget tar, EffectOption opt)
    {
        base.Init(ed, src, tar, opt);

        // The cast yields null for other data types, and CanStart then refuses to start.
        this.targetHitData = ed as TargetCommonEffectData;

        this.height = tar.height;
        this.pos = tar.pos;
        this.scale = opt.Scale;
    }

    public override bool OnStart()
    {
        if (!base.OnStart()) return false;

        SetTransform(height, pos, scale, string.Empty);

        return true;
    }

    public override bool CanStart()
    {
        if (!base.CanStart()) return false;

        if (this.targetHitData == null) return false;

        return true;
    }
    #endregion

    private void SetTransform(float height, Vector3 targetPos, float scale, string skillTag)
    {
        HeroActor heroActor = this.TargetActor as HeroActor;

        float specialScaleRatio = 1f;

        if (targetHitData.ScalableByTargetHeight && heroActor != null && heroActor.EffectRepository != null)
        {
            // Example: a repository height of 2 against a standard of 1.6 gives a ratio of 1.25.
            specialScaleRatio = heroActor.EffectRepository.Height / targetHitData.TargetHeightStandard;
        }

        float saucerScaleRatio = 1f;

        if (targetHitData.ScalableByTargetSaucerSize && heroActor != null && (heroActor != null) && heroActor.Shadow != null)
        {
            // A shadow size of 2 gives 1. For example, shadow size 4 with a ratio of 0.1 gives
            // 1.2.
            saucerScaleRatio = 1f + (heroActor.Shadow.ShadowSize - 2) * targetHitData.TargetSaucerSizeRatio;
        }

        if (targetHitData.IsScalable)
        {
            float _scale = targetHitData.ScalableBySkillLevel ? scale : 1;
            float _specialScaleRatio = saucerScaleRatio * specialScaleRatio;

            float _targetScale = heroActor != null ? heroActor.ScaleLayer.localScale.y : 1f;

            // Example: skill scale 2, CustomScale.y 1, combined ratio 1.25 and target scale 1 give
            // a multiplier of 2.5.
            float _scaleMul = _scale * targetHitData.CustomScale.y * (_specialScaleRatio * _targetScale);
            gameObject.transform.localScale *= _scaleMul;

            //파티클 Custom Scale 강제 보정
            foreach (var item in particleInitialSettings)
            {
                // Sizes come from the start sizes cached on first set-up, so repeated starts do
                // not compound the particle size.
                item.Key.startSize = item.Value * _scaleMul;
            }
        }

        // This runs after the IsScalable block, so when IsScalable is set, both that multiplier
        // and these factors act on the transform.
        gameObject.transform.localScale =
            (ActorFactory.GetScaledValue(gameObject.transform.localScale, targetHitData.CustomScale))
            * saucerScaleRatio
            * specialScaleRatio
            * (targetHitData.ScalableByTargetScale && heroActor != null ? heroActor.ScaleLayer.localScale.y : 1f);

        var customOffset = targetHitData.Offset;

        // 타겟 오프셋 보정
        switch (targetHitData.OffsetType)
        {
            case TargetCommonOffsetType.legacy:
                // Relative legacy offsets scale y by height, and also by the target's scale unless
                // ScalableByTargetScale already applies it.
                if (targetHitData.OffsetRelativeType == EffectOffsetRelativeType.relative && heroActor != null)
                    customOffset.y = customOffset.y * (height * (!targetHitData.ScalableByTargetScale ? heroActor.ScaleLayer.localScale.y : 1));
                break;
            case TargetCommonOffsetType.bottom:
                break;
            case TargetCommonOffsetType.center:
                if (heroActor != null)
                    customOffset.y += (height / 2.0f * (!targetHitData.ScalableByTargetScale ? heroActor.ScaleLayer.localScale.y : 1));
                break;
            case TargetCommonOffsetType.height:
                if (heroActor != null)
                    customOffset.y += (height * (!targetHitData.ScalableByTargetScale ? heroActor.ScaleLayer.localScale.y : 1));
                break;
            case TargetCommonOffsetType.ground:
                break;
            default:
                break;
        }

        if (heroActor != null)
        {
            HeroVisualData.TargetBone nearestBone = null;

            if (SourceActor != null && heroActor != null && heroActor.EffectRepository != null && heroActor.EffectRepository.IsHitBone)
            {
                // get the most nearest bone where I was hit.	
                nearestBone = EffectService.FindNeareastBoneName(heroActor.EffectRepository.TargetBoneNames, SourceActor.transform, heroActor.gameObject.transform);
                // A hit-bone match replaces the whole configured offset with that bone's offset.
                customOffset = nearestBone.offset;
            }

            // Uses the nearest bone's name when one was found, otherwise the configured BoneName.
            ActorFactory.SetTransformProperty(targetHitData, base.gameObject.transform, SourceActor, heroActor, customOffset, targetHitData.RotationDegree, (nearestBone != null) ? nearestBone.name : targetHitData.BoneName);

            if (targetHitData.OffsetType == TargetCommonOffsetType.ground)
            {
                Vector3 fixvec = base.transform.position;
                fixvec.Set(base.transform.position.x, targetHitData.Offset.y, base.transform.position.z);
                // Ground placement overrides the world y with the configured Offset.y and keeps x
                // and z.
                base.transform.position = fixvec;
            }
        }
        else
        {
            // A temporary object carrying an ActorBase stands in for the missing hero, placed at
            // the target position and turned like the source's rotation layer.
            GameObject temp = new GameObject("dummy");
            temp.transform.position = targetPos;
            if (SourceActor != null)
                temp.transform.rotation = SourceActor.RotationLayer.rotation;
            else
                temp.transform.rotation = Quaternion.identity;

            ActorBase actorbase = temp.AddComponent<ActorBase>();	// it'll work as dummy
            ActorFactory.SetTransformProperty(targetHitData, base.transform, SourceActor, actorbase, customOffset, targetHitData.RotationDegree, string.Empty);
            // Deactivated before it is destroyed, since it is only needed for the placement call
            // above.
            temp.SetActive(false);
            GameObject.DestroyObject(temp);
        }

        ShaderRemapper.RemapChildrenShaders(base.transform);
    }
}
