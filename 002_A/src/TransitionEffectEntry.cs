/*
 * Moves a hero during the effect's ease phases and can also rotate it. OnStart selects either the
 * PositionLayer, moving toward the absolute Position, or the OffsetLayer, moving toward the
 * Movement offset, and records the start and return positions. Ease blends the position and
 * rotation. EaseInBegin and EaseOutEnd pause and resume the hero's placement updates unless
 * KeepLogicPlacement is set.
 */
using UnityEngine;

public class TransitionEffectEntry : EffectEntry
{
    private TransitionEffectData transitionED;
    private HeroActor targetHero;

    private Transform moveTarget;

    private Vector3 startPos;
    private Vector3 destinationPos;
    private Vector3 endPos;

    private Quaternion originAngle;

    public TransitionEffectEntry(EffectData ed, EffectSource src, EffectTarget tar, EffectOption opt)
        : base(ed, src, tar, opt)
    {
        transitionED = ed as TransitionEffectData;
    }

    protected override EffectData data { get { return transitionED; } }

    public override void Init()
    {
        // The target hero is used when either the base class marks the effect as a target effect
        // or the data names Target. Otherwise the source actor is used.
        if (IsTargetEffect() == true || transitionED.EffectTarget == EffectTargets.Target)
        {
            if (target != null && target.actor != null)
                targetHero = target.actor as HeroActor;
        }
        else
        {
            if (source != null && source.actor != null)
                targetHero = source.actor;
        }
    }

    public override bool CanStart()
    {
        if (base.CanStart() == false)
            return false;

        if (transitionED == null || targetHero == null)
            return false;

        return true;
    }

    public override bool OnStart()
    {
        if (base.OnStart() == false)
            return false;

        if (transitionED.MoveToPosition == true)
        {
            moveTarget = targetHero.PositionLayer;
            destinationPos = transitionED.Position;
            startPos = moveTarget.localPosition;
            // By default, ease-out returns the layer to where it started.
            endPos = startPos;
        }
        else
        {
            moveTarget = targetHero.OffsetLayer;
            destinationPos = transitionED.Movement;
            startPos = moveTarget.localPosition;
            endPos = startPos;

            // With an AirbornEffectOption, ease-out ends at a zero offset instead of the starting
            // offset.
            if (option is AirbornEffectOption)
                endPos = Vector2.zero;
        }

        // The starting rotation is captured here so that every Ease call blends from the same
        // origin.
        originAngle = targetHero.RotationLayer.localRotation;
        return true;
    }

    public override void EaseInBegin()
    {
        if (transitionED.KeepLogicPlacement == false)
            targetHero.DisablePlacementUpdate();
    }

    public override void Ease(bool isEaseIn, int frames, int totalFrames, float interpolationFactor)
    {
        float value = GetEaseValue(isEaseIn, frames, totalFrames, interpolationFactor);
        // Example: value 0.25, start (0,0,0) and destination (0,2,0) give (0,0.5,0). Ease-out
        // blends between endPos and the destination instead.
        if (isEaseIn == true)
        {
            if (moveTarget != null)
                moveTarget.localPosition = (value * destinationPos) + ((1f - value) * startPos);
        }
        else
        {
            if (moveTarget != null)
                moveTarget.localPosition = (value * destinationPos) + ((1f - value) * endPos);
        }

        if (transitionED.WillRotate == true)
        {
            Quaternion angle = Quaternion.Euler(transitionED.Angle);
            // The rotation uses the same value as the movement, so turning and moving stay in
            // step.
            targetHero.RotationLayer.localRotation = Quaternion.Lerp(originAngle, Quaternion.Euler(transitionED.Angle),
                value);
        }
    }

    public override void EaseInEnd()
    {
    }

    /// <summary>
    /// This re-enables the placement updates that EaseInBegin disabled, under the same condition.
    /// </summary>
    public override void EaseOutEnd()
    {
        if (transitionED.KeepLogicPlacement == false)
            targetHero.EnablePlacementUpdate();
    }
}
