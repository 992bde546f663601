/*
 * Drives a material change on a hero's skinned renderers for the lifetime of an effect. Init
 * chooses the actor and CanStart rejects a missing actor or target. OnStart may disable the
 * animator, swaps a material and builds the lists of property changes. Ease and UpdateProperties
 * then blend float and Vector4 shader properties from their start to end values through
 * MaterialPropertyBlocks. Finish may reset the properties and reverts the material. OnStart must
 * run before Ease or Finish because InitProperties fills the lists that UpdateProperties reads.
 */
using VALMEBEX.Core.Diagnostics;
using UnityEngine;

using System.Collections.Generic;

public class MaterialEffectEntry : EffectEntry
{
    /// <summary>
    /// One named shader property with its value at blend factor 0 (start) and 1 (end).
    /// </summary>
    public class MaterialChange<T>
    {
        public string PropName;
        public T start;
        public T end;
    }

    private MaterialEffectData matED;
    private HeroActor targetActor;

    /// <summary>
    /// Both lists are created lazily in InitProperties and stay null when no property of that type
    /// exists. UpdateProperties checks for null before reading them.
    /// </summary>
    private List<MaterialChange<float>> FloatChanges;
    private List<MaterialChange<Vector4>> Vector4Changes;

    public MaterialEffectEntry(EffectData ed, EffectSource src, EffectTarget tar, EffectOption opt)
        : base(ed, src, tar, opt)
    {
        // The as cast gives null for any other data type, and CanStart then returns false.
        matED = ed as MaterialEffectData;
    }

    protected override EffectData data { get { return matED; } }

    /// <summary>
    /// A target effect uses the target actor only if it is a HeroActor, else targetActor stays null
    /// and CanStart refuses it; other effects use the source actor.
    /// </summary>
    public override void Init()
    {
        if (IsTargetEffect() == true)
        {
            if (target != null && target.actor != null && target.actor.gameObject != null)
                targetActor = target.actor as HeroActor;
        }
        else
        {
            if (source != null)
                targetActor = source.actor;
        }
    }

    public override bool CanStart()
    {
        if (base.CanStart() == false)
            return false;

        if (matED == null || targetActor == null)
            return false;

        // A target actor with a GameObject is required even for a source effect, whose targetActor
        // comes from source.
        if (target == null || target.actor == null || target.actor.gameObject == null)
            return false;

        return true;
    }

    public override bool OnStart()
    {
        if (base.OnStart() == false)
            return false;

        if (matED._DisableConditionAnimator == true)
            targetActor.Appearance.EnableAnimator(false, true, !matED.MainObjectOnly);

        ReplaceMaterial();
        InitProperties();

        // Without easing, the properties take their start values at once and Ease never changes
        // them.
        if (matED.EasingProperties == false)
            UpdateProperties(0f);

        return true;
    }

    public override void Finish()
    {
        // Properties go back to their start values (t = 0) before the material itself is reverted.
        if (matED.RevertMaterial == true)
            UpdateProperties(0f);

        RevertMaterial();

        base.Finish();
    }

    public override void Ease(bool isEaseIn, int frames, int totalFrames, float interpolationFactor)
    {
        if (matED.EasingProperties == true)
        {
            // During ease-out the properties are animated only when RemoveMaterial is false.
            // Otherwise they keep their last eased-in values.
            if (isEaseIn == true || matED.RemoveMaterial == false)
            {
                // Fraction of the phase elapsed. For frames 3, interpolationFactor 0.5 and
                // totalFrames 10 this is 0.35, giving a = 0.35 when easing in and 0.65 when easing
                // out.
                float tmp = (frames + interpolationFactor) / (float)totalFrames;
                float a = 0.0f;

                if (isEaseIn == true)
                    a = tmp;
                else
                    a = 1f - tmp;

                UpdateProperties(a);
            }
        }
    }

    private void ReplaceMaterial()
    {
        if (matED.ReplaceMaterial == true)
        {
            Material newMat = null;

            // With NullMaterial set, newMat stays null on purpose and the flag is passed on. An
            // empty asset path is logged, and ReplaceMaterial is still called with null.
            if (matED.NullMaterial == false)
            {
                if (string.IsNullOrEmpty(matED.MaterialAssetPath) == true)
                {
                    FMLogger.Error("메테리얼 변경을 시도하는 MaterialEffectData 에서 변경할 메테리얼 어셋 경로 [{1}]가 없습니다."
                        , matED.Comment, matED.MaterialAssetPath);
                }
                else
                {
                    newMat = ResourceWrapper.Load<Material>(matED.MaterialAssetPath);
                }
            }

            targetActor.Appearance.ReplaceMaterial(newMat, matED.MaterialIndex, matED.NullMaterial, true, !matED.MainObjectOnly);
        }
    }

    private void RevertMaterial()
    {
        if (matED.RevertMaterial == true)
            targetActor.Appearance.RevertMaterial(matED.MaterialIndex, true, !matED.MainObjectOnly);
    }

    private void InitProperties()
    {
        // Entries are appended each time this runs, so a second call would duplicate them.
        // Property types other than Float and Vector4 are ignored.
        foreach (MaterialEffectData.MaterialProperty property in matED.Properties)
        {
            switch (property.PropType)
            {
                case MaterialEffectData.PropertyTypes.Float:
                    if (FloatChanges == null)
                        FloatChanges = new List<MaterialChange<float>>();
                    FloatChanges.Add(new MaterialChange<float>() { PropName = property.PropName, start = property.FloatStart, end = property.FloatEnd });
                    break;
                case MaterialEffectData.PropertyTypes.Vector4:
                    if (Vector4Changes == null)
                        Vector4Changes = new List<MaterialChange<Vector4>>();
                    Vector4Changes.Add(new MaterialChange<Vector4>() { PropName = property.PropName, start = property.Vector4Start, end = property.Vector4End });
                    break;
            }
        }
    }

    /// <summary>
    /// For each skinned renderer, the existing property block is read first so that values set
    /// elsewhere survive. Each listed property is then overwritten with start*(1-t)+end*t, and the
    /// block is written back. Example: start 0, end 2, t 0.25 gives 0.5.
    /// </summary>
    private void UpdateProperties(float t)
    {
        targetActor.Appearance.ForEachSkinnedMeshRenderer((SkinnedMeshRenderer r) =>
          {
              MaterialPropertyBlock blk = new MaterialPropertyBlock();
              r.GetPropertyBlock(blk);

              if (FloatChanges != null && FloatChanges.Count > 0)
              {
                  foreach (var bundle in FloatChanges)
                  {
                      blk.SetFloat(bundle.PropName, bundle.start * (1f - t) + bundle.end * t);
                  }
              }

              if (Vector4Changes != null && Vector4Changes.Count > 0)
              {
                  foreach (var bundle in Vector4Changes)
                  {
                      blk.SetVector(bundle.PropName, bundle.start * (1f - t) + bundle.end * t);
                  }
              }

              r.SetPropertyBlock(blk);
          }, true, (!matED.MainObjectOnly));
    }
}
