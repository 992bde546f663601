/*
 * Scales a hero, or one of its named bones, between the hero's default scale and a configured
 * scale while the effect eases. Init picks the hero from EffectTarget and records
 * EffectRepository.DefaultScale and the transform to scale. Ease blends between the two scales,
 * and Finish restores a uniform default scale. The target actor's ScaleLayer is changed through
 * UpdateScale, and any other transform through localScale.
 */
using UnityEngine;

public class ScaleEffectEntry : EffectEntry
{
    private ScaleEffectData scaleED;
    private Transform scaleTarget;
    /// <summary>
    /// This stays 1 when Init finds no hero, but CanStart then refuses because scaleTarget is null.
    /// </summary>
    private float defaultScale = 1.0f;

    public ScaleEffectEntry(EffectData ed, EffectSource src, EffectTarget tar, EffectOption opt)
        : base(ed, src, tar, opt)
    {
        scaleED = ed as ScaleEffectData;
    }

    protected override EffectData data
    {
        get { return scaleED; }
    }

    public override void Init()
    {
        if (scaleED != null)
        {
            HeroActor scaleTargetHero = null;

            if (scaleED.EffectTarget == EffectTargets.Self && source != null)
                scaleTargetHero = source.actor;
            else if (scaleED.EffectTarget == EffectTargets.Target && target != null)
                scaleTargetHero = target.actor as HeroActor;

            if (scaleTargetHero != null)
            {
                defaultScale = scaleTargetHero.EffectRepository.DefaultScale;
                scaleTarget  = scaleTargetHero.ScaleLayer;

                // If the named bone is not found, the hero's ScaleLayer remains the target.
                if (scaleED.ApplyTargetBone == true)
                {
                    Transform bone = EffectService.FindTransformByName(scaleTargetHero.gameObject.transform, scaleED.BoneName);
                    if (bone != null)
                        scaleTarget = bone;
                }
            }
        }
    }

    public override bool CanStart()
    {
        if (base.CanStart() == false)
            return false;

        if (scaleED == null || scaleTarget == null)
            return false;

        return true;
    }

    public override void Ease(bool isEaseIn, int frames, int totalFrames, float interpolationFactor)
    {
        if (scaleTarget == null)
            return;

        float value = GetEaseValue(isEaseIn, frames, totalFrames, interpolationFactor);
        // Blend between ScaleSize and a uniform default. For value 0.5, ScaleSize (2,2,2) and
        // defaultScale 1, the scale is (1.5,1.5,1.5).
        Vector3 scale = (value * scaleED.ScaleSize) + ((1f - value) * Vector3.one * defaultScale);

        // The actor's own layer goes through UpdateScale; a bone is scaled directly. target and
        // target.actor are checked before use.
        if (target != null && target.actor != null && scaleTarget == target.actor.ScaleLayer)
        {
            if (target.actor != null)
                target.actor.UpdateScale(scale);
        }
        else
        {
            scaleTarget.localScale = scale;
        }
    }

    public override void Finish()
    {
        Vector3 originScale = Vector3.one * defaultScale;

        // The same branch as in Ease, so the restore uses the same path that applied the scale.
        if (target != null && target.actor != null && scaleTarget == target.actor.ScaleLayer)
            target.actor.UpdateScale(originScale);
        else
            scaleTarget.localScale = originScale;

        base.Finish();
    }
}
