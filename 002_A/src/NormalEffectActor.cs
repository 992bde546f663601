/*
 * Plays one normal effect on an actor. Init stores the effect data; for beams it also creates a
 * helper object at the target's height and collects texture scalers. OnStart places and scales the
 * object through SetTransform. Ease (during ease-in) and Keep stretch a beam toward the helper,
 * and Finish destroys the helper. Spawned and Despawned pair the time-scale listener with the
 * pool's lifecycle, and Despawned resets the transform so a reused instance starts from identity.
 */
using VALMEBEX.GameLogic.Logic;
using UnityEngine;
using System;

public class NormalEffectActor : TransformEffectActor, IPoolableComponent
{
    [SerializeField]
    NormalEffectData normalED;

    /// <summary>
    /// Filled only for beams that have a trail target and BeamTextureScaling set; while null, Ease
    /// and Keep skip scaling.
    /// </summary>
    MaterialTextureScaler[] textureScalers;

    /// <summary>
    /// Child of the target actor placed at (0, Height, 0); its world position marks where the beam
    /// ends.
    /// </summary>
    GameObject trailTarget;

    protected override EffectData data
    {
        get
        {
            return normalED;
        }
    }

    public void Spawned()
    {
        // Paired with the detach in Despawned, using the same handler, so each spawn cycle
        // registers exactly once.
        MessagingSystem.Instance.AttachListener(typeof(TimeScaleChangedMessage), HandleTimeScaleChangedMessage);
    }

    public void Despawned()
    {
        // The detach here matches the attach in Spawned; the transform resets below return the
        // pooled instance to identity with unit scale.
        MessagingSystem.Instance.DetachListener(typeof(TimeScaleChangedMessage), HandleTimeScaleChangedMessage);

        // 기본 값
        gameObject.transform.position = Vector3.zero;
        gameObject.transform.rotation = Quaternion.identity;
        gameObject.transform.localPosition = Vector3.zero;
        gameObject.transform.localRotation = Quaternion.identity;
        gameObject.transform.localScale = Vector3.one;
    }

    public override void Init(EffectData ed, EffectSource src, EffectTarget tar, EffectOption opt)
    {
        base.Init(ed, src, tar, opt);
        // normalED is read on the next line, so Init expects a NormalEffectData.
        normalED = ed as NormalEffectData;

        if (normalED.IsBeam)
        {
            if (TargetActor != null)
            {
                // A new helper is created on each Init that has a target, and Finish destroys it.
                trailTarget = new GameObject();
                trailTarget.transform.SetParent(TargetActor.transform);

                float targetHeight = 0;
                var targetHero = TargetActor as HeroActor;
                if (targetHero != null)
                {
                    // Targets that are not HeroActor keep a height of 0, so the beam ends at the
                    // target's pivot.
                    targetHeight = targetHero.Height;
                }
                trailTarget.transform.localPosition = new Vector3(0, targetHeight, 0);
            }

            /// 타겟팅 길이 조절을 위해...
            if (trailTarget != null && normalED.BeamTextureScaling)
            {
                textureScalers = gameObject.GetComponentsInChildren<MaterialTextureScaler>();
            }
        }
    }

    public override bool CanStart()
    {
        if (base.CanStart() == false)
            return false;

        // Start is refused when Init received data that is not a NormalEffectData.
        if (normalED == null)
            return false;

        return true;
    }

    public override bool OnStart()
    {
        if (base.OnStart() == false)
            return false;

        SetTransform();

        return true;
    }

    public override void Ease(bool isEaseIn, int frames, int totalFrames, float interpolationFactor)
    {
        // Beams stretch only while easing in; during ease-out they keep their last scale.
        if (normalED.IsBeam && trailTarget != null && isEaseIn == true)
        {
            var lambda = GetEaseValue(isEaseIn, frames, totalFrames, interpolationFactor);
            if (textureScalers != null)
            {
                foreach (MaterialTextureScaler scaler in textureScalers)
                {
                    if (scaler != null && scaler.willScale == true)
                    {
                        UpdateBeamScaling(scaler, lambda);
                    }
                }
            }

        }
    }

    public override void Keep(int frames, int totalFrames, float interpolationFactor)
    {
        if (normalED.IsBeam && trailTarget != null)
        {
            if (textureScalers != null)
            {
                foreach (MaterialTextureScaler scaler in textureScalers)
                {
                    if (scaler != null && scaler.willScale == true)
                    {
                        // During keep the beam spans the full current distance (t = 1).
                        UpdateBeamScaling(scaler, 1.0f);
                    }
                }
            }

        }
    }

    public override void Finish()
    {
        // The helper is destroyed before base.Finish runs.
        if(trailTarget!=null)
            Destroy(trailTarget);

        base.Finish();
    }

	///////////////////////////////////////////////////////////////////////////////////////////////

    private void UpdateBeamScaling(MaterialTextureScaler textureScaler, float t)
    {
        // 목표물은 고정일 수도 있지만, 이펙트끼리의 목표물은 움직일 수도 있음.
        float currentDistance = t * Vector3.Distance(transform.position, trailTarget.transform.position);
        // BeamLength is clamped to at least 1, which rules out a division by zero. For example, t
        // = 0.5, distance 8 and BeamLength 4 give currentDistance 4 and scalar 1.
        float originDist = Math.Max(1f, normalED.BeamLength);
        float scalar = currentDistance / originDist;

        Vector3 scale = new Vector3(1f, 1f, scalar);
        // Only z is stretched, and x and y are reset to 1 on each call. LookAt then turns +z
        // toward the helper, so the stretch points at the target.
        transform.localScale = scale;
        transform.LookAt(trailTarget.transform);

        // The texture scale follows the same scalar as the geometry.
        textureScaler.scaleFactor = scalar;
    }

    private void SetTransform()
    {
        // Each particle size is recomputed from its stored value, not from its current startSize,
        // so repeated starts do not compound.
        foreach (var pair in particleInitialSettings)
        {
            if (normalED.IgnoreActorsScale)
            {
                // An initial size of 2 with CustomScale.y 1.5 gives 3; without IgnoreActorsScale
                // and with an actor y scale of 2, it gives 6.
                pair.Key.startSize = pair.Value * normalED.CustomScale.y;
            }
            else
            {
                pair.Key.startSize = pair.Value * TargetActor.ScaleLayer.localScale.y * normalED.CustomScale.y;
            }
        }

        if (normalED.TransformType == EffectTransformTypes.local)
        {
            if (normalED.IgnoreActorsScale)
            {
                gameObject.transform.localScale = normalED.CustomScale;
            }
            else if(TargetActor.ScaleLayer.localScale.y != 0)//첫 로딩시에 크기값이 0인 경우가 있어서..ugh
            {
                // The current local scale is divided by the actor's y scale: 1 with a ScaleLayer y
                // of 2 becomes 0.5. A y of 0 skips this step.
                gameObject.transform.localScale /= TargetActor.ScaleLayer.localScale.y;
            }
        }
        else
        {
            if (normalED.IgnoreActorsScale)
            {
                gameObject.transform.localScale = ActorFactory.GetScaledValue(gameObject.transform.localScale, normalED.CustomScale);
            }
            else
            {
                gameObject.transform.localScale = ActorFactory.GetScaledValue(gameObject.transform.localScale, TargetActor.ScaleLayer.localScale);
            }
        }

        Vector3 offset;
        if (normalED.ApplyRandomVariation)
        {
            offset = ActorFactory.GetRandomOffset(normalED.Offset, normalED.OffsetVariation);
        }
        else
        {
            offset = normalED.Offset;
        }
        Vector3 nOffset = offset;

        // For these transform types the offset is multiplied per axis by the actor's scale: (0, 1,
        // 2) with scale (2, 2, 2) becomes (0, 2, 4). The local type keeps the raw offset.
        if (normalED.TransformType == EffectTransformTypes.attached || normalED.TransformType == EffectTransformTypes.worldLink || normalED.TransformType == EffectTransformTypes.worldStatic)
        {
            nOffset.x *= TargetActor.ScaleLayer.localScale.x;
            nOffset.y *= TargetActor.ScaleLayer.localScale.y;
            nOffset.z *= TargetActor.ScaleLayer.localScale.z;
        }

        Vector3 rotationDegree;
        if (normalED.ApplyRandomVariation)
        {
            rotationDegree = ActorFactory.GetRandomRotationDegree(normalED.RotationDegree, normalED.RotationDegreeVariation);
        }
        else
        {
            rotationDegree = normalED.RotationDegree;
        }

        ActorBase aimingTarget = TargetActor;
        // A beam is placed and aimed from the source side, and its far end follows the helper on
        // the target.
        if (normalED.IsBeam)
            aimingTarget = SourceActor;

        ActorFactory.SetTransformProperty(normalED, gameObject.transform, SourceActor, aimingTarget, nOffset, rotationDegree, normalED.BoneName);

        // FixedHeight replaces the world y after placement and ignores the offset's y.
        if (normalED.UseFixedHeight == true)
        {
            Vector3 pos = gameObject.transform.position;
            pos.y = normalED.FixedHeight;
            gameObject.transform.position = pos;
        }

        ShaderRemapper.RemapChildrenShaders(transform);
    }
}
