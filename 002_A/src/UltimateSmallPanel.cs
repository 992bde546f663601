/*
 * Pooled panel that shows only a skill name over a speech balloon, with the balloon and text
 * gradient chosen by whether the skill is a support skill. Spawned caches the balloon and label
 * and must run before Init. Despawned clears the text for reuse. Create spawns from the pool and,
 * if the prefab lacks the component, adds it and runs Spawned.
 */
using UnityEngine;
using VALMEBEX.GameLogic.Data;

/// <summary>
/// Ultimate small panel.
/// </summary>
internal class UltimateSmallPanel : MonoBehaviour, IPoolableComponent
{
    UISprite balloonSprite;
    UILabel textLabel;

    /// <summary>
    /// Spawned.
    /// </summary>
    public void Spawned()
    {
        // Both child paths must exist in the prefab, as the lookup results are used directly.
        balloonSprite = transform.FindChild("speech_bubble/Back").GetComponent<UISprite>();
        textLabel = transform.FindChild("skill_name").GetComponent<UILabel>();
    }

    /// <summary>
    /// Despawned.
    /// </summary>
    public void Despawned()
    {
        if (textLabel != null)
        {
            textLabel.text = string.Empty;
        }
    }

    /// <summary>
    /// Init the specified skillId.
    /// </summary>
    /// <param name="skillId">Skill identifier.</param>
    public void Init(int skillId)
    {
        SetBalloonSprite(skillId);
        SetSkillName(skillId);
        SetFontColor(skillId);
    }

    /// <param name="skillId">Skill identifier.</param>
    void SetBalloonSprite(int skillId)
    {
        SkillData skillData = SkillDataRepository.Instance.Find(skillId);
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
        // Support skills take the support gradient colors; all others take the standard skill-name
        // colors.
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
        UltimateSmallPanel component = inst.GetComponent<UltimateSmallPanel>();
        if (component == null)
        {
            // Spawned runs at once on an added component so Init finds its widgets; a failed spawn
            // has already returned null above.
            component = inst.AddComponent<UltimateSmallPanel>();
            component.Spawned();
        }
        return inst;
    }
}
