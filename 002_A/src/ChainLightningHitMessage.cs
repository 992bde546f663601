/**
 * @file ChainLightningHitMessage.cs
 * @brief Message used to notify part that chained from the chain lightning has been hit.
 *  See <b>ChainLightningActor</b> class.
 */

/**
 * Part that chained from the chain lightning would receive and handle this message.
 * After handling, send <b>TargetCommonEffectEndMessage</b> to the chain lightning ender.  
 */
public class ChainLightningHitMessage : BaseMessage
{
    /// <summary>
    /// Carries the hero that the chain lightning reached.
    /// </summary>
    public ChainLightningHitMessage(HeroActor actor)
    {
        Target = actor;
    }

    public HeroActor Target { get; private set; }
}
