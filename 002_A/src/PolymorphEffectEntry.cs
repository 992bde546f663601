/*
 * Turns a hero into another model for the lifetime of an effect. OnStart loads and instantiates a
 * visual-data prefab and a model prefab, creates a shadow, and bundles them in a PolymorphInfo
 * tagged with the source skill id. It then hides the hero's PolymorphAnimationLayer and points the
 * hero's rotation, animation, scale and offset layers at the new model. Finish asks the hero to
 * remove that PolymorphInfo and destroys its objects. It restores the layers only when this info
 * was the hero's current polymorph, so ending an older polymorph leaves a newer one in place.
 */
using UnityEngine;
using FMLogger = VALMEBEX.Core.Diagnostics.FMLogger;

/// <summary>
/// Holds the objects created for one polymorph. AnimationPrefix is computed once, at construction,
/// from the model's Animation component.
/// </summary>
public class PolymorphInfo
{
    public PolymorphInfo(int sourceId, HeroVisualData visualData, GameObject gameObj, HeroShadow shadow)
    {
        SourceId            = sourceId;
        PolymorphVisualData = visualData;
        PolymorphGameObject = gameObj;
        PolymorphShadow     = shadow;
        // This must come after PolymorphGameObject is assigned, because GetAnimationPrefix reads
        // it.
        AnimationPrefix     = GetAnimationPrefix();
    }

    public int SourceId { get; private set; }
    public HeroVisualData PolymorphVisualData { get; private set; }
    public GameObject PolymorphGameObject { get; private set; }
    public HeroShadow PolymorphShadow { get; private set; }

    /// <summary>
    /// 기본 애니메이션 이름의 Prefix
    /// </summary>
    public string AnimationPrefix { get; private set; }

    private string GetAnimationPrefix()
    {
        string defaultClipName = string.Empty;
        Animation anim = PolymorphGameObject.GetComponent<Animation>();
        if (anim != null && anim.GetClipCount() > 0)
        {
            // Only the first enumerated clip is used, through AnimNameFactory.GetAnimationOwner.
            // With no Animation component or no clips the result is empty, and OnStart treats that
            // as a failure.
            foreach (AnimationState state in anim)
            {
                defaultClipName = AnimNameFactory.GetAnimationOwner(state.name);
                break;
            }
        }
        return defaultClipName;
    }
}

public class PolymorphEffectEntry : EffectEntry
{
    private PolymorphEffectData polyED;
    private PolymorphInfo polymorphInfo;
    private HeroActor targetHero;

    public PolymorphEffectEntry(EffectData ed, EffectSource src, EffectTarget tar, EffectOption opt)
        : base(ed, src, tar, opt)
    {
        polyED = ed as PolymorphEffectData;
    }

    protected override EffectData data { get { return polyED; } }

    public override void Init()
    {
        // Any EffectTarget other than Self or Target, or a missing actor, leaves targetHero null,
        // and CanStart then refuses the effect.
        if (polyED.EffectTarget == EffectTargets.Self && source != null)
            targetHero = source.actor;
        else if (polyED.EffectTarget == EffectTargets.Target && target.actor != null)
            targetHero = target.actor as HeroActor;
    }

    public override bool CanStart()
    {
        if (base.CanStart() == false)
            return false;

        if (polyED == null || targetHero == null || string.IsNullOrEmpty(polyED.PrefabPath) == true)
            return false;

        return true;
    }

    public override bool OnStart()
    {
        if (base.OnStart() == false)
            return false;

        polymorphInfo = CreatePolymorphInfo();
        if (polymorphInfo == null)
        {
            FMLogger.Error("CreatePolymorphInfo fail {0} {1}", source.actor, source.skillId);
            return false;
        }

        if (string.IsNullOrEmpty(polymorphInfo.AnimationPrefix) == true)
        {
            FMLogger.Error("CreatePolymorphInfo has no AnimationPrefix");
            return false;
        }

        // The layers are redirected to the new model first, then the hero records the info, and
        // then the current animation name is played again with the layers pointing at the model.
        Polymorph(polymorphInfo);
        targetHero.ApplyPolymorph(polymorphInfo);
        targetHero.PlayAnimation(targetHero.CurrentAnimationName);

        return true;
    }

    public override void Finish()
    {
        if (targetHero == null)
            return;

        if (targetHero.CurrentPolymorphInfo == null)
            return;

        if (polymorphInfo == null)
            return;

        // The comparison is taken before RemovePolymorph so that it reflects which polymorph was
        // current at the moment of finishing.
        bool isCurrentPolymorph = (targetHero.CurrentPolymorphInfo.SourceId == polymorphInfo.SourceId);

        // If the hero refuses the removal, nothing is destroyed and base.Finish is skipped, as
        // with the early returns above.
        if (targetHero.RemovePolymorph(polymorphInfo) == false)
            return;

        DestroyPolymorphObjects(polymorphInfo);
        polymorphInfo = null;

        if (isCurrentPolymorph == true)
        {
            RestoreTargetHeroOriginLayer();
            targetHero.PlayAnimation(targetHero.CurrentAnimationName);
        }

        base.Finish();
    }

    private PolymorphInfo CreatePolymorphInfo()
    {
        HeroVisualData visualData = null;
        GameObject polymorphGameObj = null;
        HeroShadow polymorphShadow = null;

        // The visual-data prefab is instantiated at the hero's position and rotation, and only its
        // HeroVisualData component is kept.
        var EffectDataprefab = ResourceWrapper.Load(polyED.EffectDataPath);
        if (EffectDataprefab != null)
        {
            GameObject EffectData = (GameObject)GameObject.Instantiate(EffectDataprefab, targetHero.PositionLayer.position, targetHero.RotationLayer.rotation);
            if (EffectData != null)
            {
                visualData = EffectData.GetComponent<HeroVisualData>(); 
            }
        }

        if (visualData == null)
        {
            FMLogger.Error("No effect data {0}", polyED.EffectDataPath);
            return null;
        }

        visualData.AfterLoad();
        Object prefab = ResourceWrapper.Load(polyED.PrefabPath);
        if (prefab == null)
        {
            FMLogger.Error("No prefab {0}", polyED.PrefabPath);
            return null;
        }

        polymorphGameObj = (GameObject)GameObject.Instantiate(prefab, targetHero.PositionLayer.position, targetHero.RotationLayer.rotation);
        if (polymorphGameObj == null)
        {
            FMLogger.Error("cannot Instantiate PolymorphGameObject");
            return null;
        }

        polymorphShadow = HeroShadow.Create(targetHero, false, targetHero.Team, polyED.ShadowSize);
        if (polymorphShadow == null)
        {
            FMLogger.Error("cannot Instantiate polymorphShadow");
            return null;
        }

        polymorphShadow.HideAlways = visualData.HideSaucerAlways;
        // SourceId is the source skill id, which Finish compares against the hero's current
        // polymorph.
        return new PolymorphInfo(source.skillId, visualData, polymorphGameObj, polymorphShadow);
    }

    private void Polymorph(PolymorphInfo info)
    {
        // The hero's own animation layer is deactivated here and reactivated in
        // RestoreTargetHeroOriginLayer. The model takes the hero's name and becomes its child.
        Transform anim = targetHero.PolymorphAnimationLayer;
        anim.gameObject.SetActive(false);

        info.PolymorphGameObject.name = targetHero.gameObject.name;
        info.PolymorphGameObject.transform.parent = targetHero.transform;

        // All four layers are set to one transform, so rotation, animation, scale and offset all
        // act on the model's root.
        targetHero.RotationLayer  = info.PolymorphGameObject.transform;
        targetHero.AnimationLayer = info.PolymorphGameObject.transform;
        targetHero.ScaleLayer     = info.PolymorphGameObject.transform;
        targetHero.OffsetLayer    = info.PolymorphGameObject.transform;
    }

    private void RestoreTargetHeroOriginLayer()
    {
        var anim = targetHero.PolymorphAnimationLayer;

        targetHero.RotationLayer  = anim;
        targetHero.AnimationLayer = anim;
        targetHero.ScaleLayer     = anim;
        targetHero.OffsetLayer    = anim;

        anim.gameObject.SetActive(true);
    }

    /// <summary>
    /// Each object is destroyed separately. A missing one is logged and does not stop the others
    /// from being cleaned up.
    /// </summary>
    private void DestroyPolymorphObjects(PolymorphInfo info)
    {
        if (info == null)
            return;

        if (info.PolymorphGameObject != null && info.PolymorphGameObject.gameObject != null)
        {
            info.PolymorphGameObject.gameObject.SetActive(false);
            GameObject.DestroyObject(info.PolymorphGameObject.gameObject);
        }
        else
        {
            FMLogger.Error("polymorphGameObject clear fail");
        }

        if (info.PolymorphShadow != null && info.PolymorphShadow.gameObject != null)
        {
            info.PolymorphShadow.gameObject.SetActive(false);
            GameObject.DestroyObject(info.PolymorphShadow.gameObject);
        }
        else
        {
            FMLogger.Error("polymorphShadow clear fail");
        }

        if (info.PolymorphVisualData != null && info.PolymorphVisualData.gameObject != null)
        {
            GameObject.DestroyObject(info.PolymorphVisualData.gameObject);
        }
        else
        {
            FMLogger.Error("polyHeroED clear fail");
        }
    }
}
