/*
 * Pooled panel that shows a hero portrait, a skill name and a speech balloon for a skill, styled
 * differently for support skills. Spawned caches the child widgets and must run before Init, which
 * fills them from the skin and skill repositories. Despawned clears the portrait and text so a
 * reused instance starts blank. Create takes an instance from the pool and adds the component if
 * the prefab lacks it.
 */
using UnityEngine;
using VALMEBEX.GameLogic.Data;

/// <summary>
/// Ultimate big panel.
/// </summary>
internal class UltimateBigPanel : MonoBehaviour, IPoolableComponent
{
    TweenPosition tween;
    UITexture portrait;
    UISprite balloonSprite;
    UILabel textLabel;

    /// <summary>
    /// Spawned.
    /// </summary>
    public void Spawned()
    {
        // These child paths must exist in the prefab, since each lookup result is used directly.
        balloonSprite = transform.FindChild("speech_bubble/Back").GetComponent<UISprite>();
        textLabel = transform.FindChild("skill_name").GetComponent<UILabel>();
        portrait = transform.FindChild("potrait").GetComponent<UITexture>();
        tween = GetComponent<TweenPosition>();
    }

    /// <summary>
    /// Despawned.
    /// </summary>
    public void Despawned()
    {
        if (portrait != null)
        {
            portrait.mainTexture = null;
        }
        if (textLabel != null)
        {
            textLabel.text = string.Empty;
        }
    }

    /// <summary>
    /// Init the specified skinId and skillId.
    /// </summary>
    /// <param name="skinId">Skin identifier.</param>
    /// <param name="skillId">Skill identifier.</param>
    public void Init(int skinId, int skillId)
    {
        SetPortrait(skinId);
        SetBalloonSprite(skillId);
        SetSkillName(skillId);
        SetFontColor(skillId);
    }

    /// <summary>
    /// Tweens the position.
    /// </summary>
    /// <param name="y">The y coordinate.</param>
    public void TweenPosition(int y)
    {
        // Slides up by 100 from the given y; e.g. y = 50 moves from (0,50) to (0,150), restarting
        // from the beginning on each call.
        tween.enabled = true;
        tween.from = new Vector3(0f, (float)y, 0f);
        tween.to = new Vector3(0f, (float)(y + 100), 0f);
        tween.ResetToBeginning();
        tween.PlayForward();
    }

    /// <param name="skillId">Skill identifier.</param>
    void SetBalloonSprite(int skillId)
    {
        SkillData skillData = SkillDataRepository.Instance.Find(skillId);
        // Support skills get their own balloon background; any other skill gets the standard one.
        if (skillData.IsSupportSkill())
        {
            NGUIService.SetUISprite(Constants.CBT_AtlasPath, Constants.CBT_SupportSkillNameBG, balloonSprite);
        }
        else
        {
            NGUIService.SetUISprite(Constants.CBT_AtlasPath, Constants.CBT_SkillNameBG, balloonSprite);
        }
    }

    /// <param name="skillId">Skill identifier.</param>
    void SetSkillName(int skillId)
    {
        var SkillInfoCSV = SkillInfoRepository.Instance.Find(skillId);
        // A skill with no info entry shows an empty name.
        textLabel.text = (SkillInfoCSV != null) ? SkillInfoCSV.LocalName : string.Empty;
    }

    /// <param name="skillId">Skill identifier.</param>
    void SetFontColor(int skillId)
    {
        SkillData skillData = SkillDataRepository.Instance.Find(skillId);
        if (skillData.IsSupportSkill())
        {
            textLabel.gradientTop = Constants.SupportSkillNameTopColor;
            textLabel.gradientBottom = Constants.SupportSkillNameBottomColor;
        }
        else
        {
            textLabel.gradientTop = Constants.SkillNameTopColor;
            textLabel.gradientBottom = Constants.SkillNameBottomColor;
        }
    }

    /// <param name="skinId">Skin identifier.</param>
    void SetPortrait(int skinId)
    {
        var SkinClientCSV = SkinClientRepository.Instance.Find(skinId);
        if (SkinClientCSV != null)
        {
            // E.g. a textureDir of X loads Textures/HeroUI/X/ult_thumb; with no skin entry, the
            // portrait is left as it is.
            string texturePath = "Textures/HeroUI/" + SkinClientCSV.textureDir + "/ult_thumb";
            portrait.mainTexture = ResourceWrapper.Load(texturePath, typeof(Texture)) as Texture;
        }
    }

    /// <summary>
    /// Create the specified prefab.
    /// </summary>
    /// <param name="prefab">Prefab.</param>
    public static GameObject Create(GameObject prefab)
    {
        GameObject inst = PrefabPoolingSingletonComponent.Instance.Spawn(prefab, GameObjectLifecycle.Scene);
        if (inst == null)
        {
            return null;
        }
        UltimateBigPanel component = inst.GetComponent<UltimateBigPanel>();
        // A component added here runs Spawned right away so its widgets are cached before Init; if
        // the pool gives no instance, null is returned above.
        if (component == null)
        {
            component = inst.AddComponent<UltimateBigPanel>();
            component.Spawned();
        }
        return inst;
    }
}
