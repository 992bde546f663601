/*
 * Represents a prop placed by a hero's skill. Initialize stores the skill id, data and source
 * hero, then plays the prop's projectileStart effects at its position. After SetExpired, Update
 * adds up elapsed frames, scaled by the global time scale unless the data ignores it. Once
 * HoldFrame frames have passed, it queues a removal message.
 */
using VALMEBEX.GameLogic.Logic;
using UnityEngine;

public class PropActor : ActorBase
{
    /// <summary>
    /// Counts frames only after SetExpired, in fractional render frames.
    /// </summary>
    float expireElapsed = 0;

    public int SkillId { get; set; }
    public bool Expired { get; private set; }

    PropVisualData propED;
    PropBaseEffectData baseED;

    HeroActor source;
    public HeroActor SourceHeroActor
    {
        get { return source; }
    }

    public void Initialize(int skillId, PropVisualData propED, HeroActor source)
    {
        SkillId = skillId;
        this.propED = propED;
        this.baseED = propED.BaseED;
        this.source = source;

        PlayStartEffects();
    }

    void Update()
    {
        float deltaTime = UnityEngine.Time.deltaTime;
        if (baseED.IgnoreTimeScale == false)
        {
            deltaTime *= TimeManager.Instance.TimeScale;
        }
        // Seconds become render frames: 0.02 s at time scale 0.5 with a RenderFPS of 30 gives 0.3
        // frames.
        float frameDelta = deltaTime * GlobalConstants.RenderFPS;
        UpdateForExpire(frameDelta);
    }

    void UpdateForExpire(float frameDelta)
    {
        if (Expired == true)
            expireElapsed += frameDelta;

        if (Expired == true && expireElapsed >= baseED.HoldFrame)
        {
            // Removal is queued as a message rather than done directly here.
            MessagingSystem.Instance.QueueMessage(new PropActorRemoveMessage(this));
        }
    }

    public void SetExpired()
    {
        Expired = true;
    }

    void PlayStartEffects()
    {
        var startEffects = propED.GetEffectDataListAll(
            delegate(EffectData e)
            {
                return e.EffectTriggerType == EffectTriggerTypes.projectileStart;
            });

        foreach (EffectData effect in startEffects)
        {
            // The ids returned for these effects are not kept, so the prop does not track them
            // afterward.
            TempEffect.AddEffect(effect,
                new EffectSource(source, SkillId),
                new EffectTarget(this, gameObject.transform.position),
                new BehaviorEffectOption(effect.StartFrame, ActorSpeed, LocalTimeScale));
        }
    }
}
