/*
 * Tracks the visual effects shown for each hero's status conditions. AddEffect builds a list of
 * effects from the hero's own data, from the shared monster data for monsters and, unless that is
 * turned off, from the shared hero data. It registers each effect with the EffectComponent and
 * records the id it returns. RemoveEffect, RemoveAll and Clear move recorded effects to their
 * ease-out phase and then drop them from the record.
 */
using VALMEBEX.GameLogic.Character;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This class takes care of adding, removing everything to be related to animation of character.
/// </summary>
public class StatusEffectManager
{
    /// <summary>
    /// One entry per registered effect, so a status with several effects, or one added twice, has
    /// several entries.
    /// </summary>
    private List<StatusEffectEntry> _statusEntries;

    class StatusEffectEntry
    {
        public HeroActor heroActor;
        public HeroStatus status;
        public int EffectId;
    }

    private EffectComponent effectComponent;

    public StatusEffectManager(EffectComponent effectComponent)
    {
        _statusEntries = new List<StatusEffectEntry>();

        this.effectComponent = effectComponent;
    }

    /// <summary>
    /// Effects are switched to ease-out rather than cut off, and then the whole list is emptied.
    /// </summary>
    public void Clear()
    {
        foreach (StatusEffectEntry entry in _statusEntries)
        {
            effectComponent.ChangeEffectPhase(entry.EffectId, EffectPhases.easeOut);
        }

        _statusEntries.Clear();
    }

    public void AddEffect(HeroActor actor, HeroStatus status, int sourceId, int duration)
    {
        StatusVisualData effectGroup = actor.EffectRepository.GetStatusEffectData(status);
        StatusVisualData commonHeroEffectGroup = VisualDataManager.HeroCommonEffectData.GetStatusEffectData(status);
        StatusVisualData commonMonsterEffectGroup = HeroVisualDataCategory.IsMonster(actor.HeroId) ?
                                                    VisualDataManager.MonsterCommonEffectData.GetStatusEffectData(status) : null;
        // 상태이상 리스트
        List<EffectData> statusEffectList = new List<EffectData>();

        // commonEffects 상속 안받을 수 있으므로
        bool bGetCommon = true;

        // 영웅 .properties에서 상태이상 이펙트 리스트 상속
        if (effectGroup != null)
        {
            statusEffectList.AddRange(effectGroup.EffectDataList);
            bGetCommon = effectGroup.InheritCommon;
        }

        // 몬스터 .properties에서 상태이상 이펙트 리스트 상속
        if (commonMonsterEffectGroup != null)
        {
            statusEffectList.AddRange(commonMonsterEffectGroup.EffectDataList);
            // When both groups exist, the monster group's InheritCommon overrides the hero
            // group's, because it is assigned last.
            bGetCommon = commonMonsterEffectGroup.InheritCommon;
        }

        // BattleScene의 모든 Hero에게 공통
        if (bGetCommon && commonHeroEffectGroup != null)
        {
            statusEffectList.AddRange(commonHeroEffectGroup.EffectDataList);
        }

        foreach (EffectData statusEffect in statusEffectList)
        {
            StatusEffectEntry entry = new StatusEffectEntry();

            entry.heroActor = actor;
            entry.status = status;
            // Airborne transition effects get an option built only from the actor's speed and time
            // scale; every other effect starts at its own StartFrame.
            if (status == HeroStatus.Airborn && statusEffect is TransitionEffectData)
            {
                AirbornEffectOption option = new AirbornEffectOption(actor.ActorSpeed, actor.LocalTimeScale);
                entry.EffectId = effectComponent.AddEffect(statusEffect, new EffectSource(actor, sourceId),
                    new EffectTarget(actor, Vector3.zero, actor.EffectRepository.Height), option);
            }
            else
            {
                BehaviorEffectOption option = new BehaviorEffectOption(statusEffect.StartFrame, actor.ActorSpeed, actor.LocalTimeScale);
                entry.EffectId = effectComponent.AddEffect(statusEffect, new EffectSource(actor, sourceId),
                                                    new EffectTarget(actor, Vector3.zero, actor.EffectRepository.Height), option);
            }
            // An id of -1 means the component did not add the effect, so nothing is tracked for
            // it.
            if (entry.EffectId == -1)
            {
                entry = null;
            }
            else
            {
                _statusEntries.Add(entry);
            }
        }
    }

    public void RemoveEffect(HeroActor actor, HeroStatus status)
    {
        if (status != HeroStatus.None)
        {
            // FindAll returns a separate list, so entries can be removed from _statusEntries
            // inside the loop. Every match goes, duplicates included, and HeroStatus.None removes
            // nothing.
            List<StatusEffectEntry> entries = _statusEntries.FindAll(e => e.status == status && e.heroActor == actor);

            foreach (StatusEffectEntry entry in entries)
            {
                effectComponent.ChangeEffectPhase(entry.EffectId, EffectPhases.easeOut);
                _statusEntries.Remove(entry);
            }
        }
    }

    public void RemoveAll(HeroActor actor)
    {
        // Matches the actor's entries for every status at once.
        List<StatusEffectEntry> entries = _statusEntries.FindAll(e => e.heroActor == actor);

        foreach (StatusEffectEntry entry in entries)
        {
            effectComponent.ChangeEffectPhase(entry.EffectId, EffectPhases.easeOut);
            _statusEntries.Remove(entry);
        }
    }
}
