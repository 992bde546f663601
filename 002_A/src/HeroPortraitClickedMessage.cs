using VALMEBEX.GameLogic.Logic;

/// <summary>
/// A hero's portrait was tapped while a card looks for its target: the hero it shows.
/// </summary>
internal class HeroPortraitClickedMessage : BaseMessage
{
    public HeroPortraitClickedMessage(EntityId entityId) : base()
    {
        EntityId = entityId;
    }

    public EntityId EntityId { get; private set; }
}
