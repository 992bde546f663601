/*
 * Loads each card's common effect data once, keeps it per card id, and plays it through an
 * EffectComponent. Area effects (areaHit trigger aimed at an area) spawn at a point. Target
 * effects (passive trigger aimed at a target) spawn once per target or source, optionally
 * staggered by IntervalFrame. In raids every camera-type effect is left out, and GetPlayCardFrame
 * reports how long a play lasts, stagger included.
 */
using UnityEngine;
using System.Collections.Generic;
using VALMEBEX.GameLogic.Logic;

public class CardEffectComponent
{
    Dictionary<int, CardCommonEffectData> cache;
    EffectComponent effectComponent;

    private bool isRaid;

    public CardEffectComponent(EffectComponent component, bool isRaid)
    {
        cache = new Dictionary<int, CardCommonEffectData>();
        this.effectComponent = component;
        this.isRaid = isRaid;
    }

    /// <summary>
    /// Only reads the cache, so a card not loaded yet gives null unless reloadForce loads it first.
    /// </summary>
    public CardCommonEffectData GetCardEffectData(int cardId, bool reloadForce = false)
    {
        if (reloadForce) { LoadCardEffectData(cardId, true); }

        if (cache.ContainsKey(cardId) == true) { return cache[cardId]; }

        return null;
    }

    public void LoadCardEffectData(int cardId, bool reloadForce = false)
    {
        CardCommonEffectData cardED = null;

        // A failed load caches nothing, so later calls try again.
        if (cache.ContainsKey(cardId) == true && reloadForce == false)
        {
            return;
        }

        cardED = VisualDataManager.LoadCardEffectPrefab(cardId);
        if (cardED == null)
        {
            return;
        }

        // AfterLoad runs once per load, before the data can be returned from the cache.
        cardED.AfterLoad();
        cache[cardId] = cardED;
    }

    public void PlayCardEffects(int cardId, HeroActor source, List<HeroActor> targets, Vector3 targetPosition, int startFrame = 0, bool reloadForce = false)
    {
        CardCommonEffectData cardED = GetCardEffectData(cardId, reloadForce);
        if(cardED != null)
        {
            int respFrame = startFrame;

            Vector3 pos = targetPosition;
            // With AreaEffectToCenter the area effect sits at the average position of the targets;
            // target effects still use targetPosition.
            if (cardED.AreaEffectToCenter == true && targets.Count > 0)
            {
                pos = Vector3.zero;
                targets.ForEach(t => pos += t.PositionLayer.position);
                pos /= (float)targets.Count;
            }

            PlayCardAreaEffects(cardED, source, pos, startFrame);

            foreach (var target in targets)
            {
                PlayCardTargetEffects(cardED, source, target, targetPosition, respFrame);

                // Example of staggering: startFrame 5 and IntervalFrame 10 over three targets
                // start them at frames 5, 15 and 25.
                if (cardED.WillPlayEffectsRespectively)
                {
                    respFrame += cardED.IntervalFrame;
                }
            }
        }
    }

    public void PlayCardEffects(int cardId, List<HeroActor> sources, HeroActor target, Vector3 targetPosition, int startFrame = 0, bool reloadForce = false)
    {
        CardCommonEffectData cardED = GetCardEffectData(cardId, reloadForce);
        if(cardED != null)
        {
            int respFrame = startFrame;

            var pos = targetPosition;
            // In this overload the area effect plays only when centred on the sources, and it is
            // credited to the first source.
            if (cardED.AreaEffectToCenter == true && sources.Count > 0)
            {
                pos = Vector3.zero;
                sources.ForEach(t => pos += t.PositionLayer.position);
                pos /= (float)sources.Count;

                PlayCardAreaEffects(cardED, sources[0], pos, startFrame);
            }

            foreach (var source in sources)
            {
                // With no target, each source's effects land on itself.
                PlayCardTargetEffects(cardED, source, target == null ? source : target, targetPosition, respFrame);

                if (cardED.WillPlayEffectsRespectively)
                {
                    respFrame += cardED.IntervalFrame;
                }
            }
        }
    }

    private void PlayCardAreaEffects(CardCommonEffectData cardED, HeroActor source, Vector3 targetPosition, int startFrame)
    {
        foreach (EffectData data in cardED.Holder.FindAll(e => e.EffectTriggerType == EffectTriggerTypes.areaHit && e.EffectTarget == EffectTargets.Area))
        {
            if(isRaid && data.EffectType == EffectTypes.camera) { continue; }

            var spawnPoint = new EffectTarget(null, targetPosition, 0f);
            effectComponent.AddEffect(data, new EffectSource(source, -1),  spawnPoint, new BehaviorEffectOption(startFrame + data.StartFrame, 1f, 1f * TimeManager.Instance.PlaybackSpeed));
        }
    }

    private void PlayCardTargetEffects(CardCommonEffectData cardED, HeroActor source, ActorBase target, Vector3 targetPosition, int startFrame)
    {
        var heroTarget = (target as HeroActor);

        foreach (var data in cardED.Holder.FindAll(e => e.IsPassiveTriggeredEffect() && e.EffectTarget == EffectTargets.Target))
        {
            if(isRaid && data.EffectType == EffectTypes.camera) { continue; }

            // Target effects spawn at the hero's effect height; non-hero targets use 0.
            var height = heroTarget != null ? heroTarget.EffectRepository.Height : 0;
            var spawnPoint = new EffectTarget(target, targetPosition, height);
            effectComponent.AddEffect(data, new EffectSource(source, -1), spawnPoint, new BehaviorEffectOption(startFrame + data.StartFrame, 1f, 1f * TimeManager.Instance.PlaybackSpeed));
        }
    }

    public int GetPlayCardFrame(int cardId, int numTargets)
    {
        CardCommonEffectData cardED = GetCardEffectData(cardId, false);
        if(cardED != null)
        {
            // Example: CardEffectFrame 30, IntervalFrame 10 and 3 targets give 30 + 2*10 = 50; a
            // card with no loaded data gives 0.
            if (cardED.WillPlayEffectsRespectively && cardED.LengthenCardEffectFrame && numTargets > 1)
            {
                return cardED.CardEffectFrame + (numTargets - 1) * cardED.IntervalFrame;
            }

            return cardED.CardEffectFrame;
        }

        return 0;
    }
}
