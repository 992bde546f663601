/// <summary>
/// A message carrying a single UI animation event type, fixed at construction.
/// </summary>
class ShowUIAnimationEventMessage : BaseMessage
{
    public ShowUIAnimationEventMessage(UIEffectData.UIAnimationEventTypes eventType)
    {
        EventType = eventType;
    }

    public UIEffectData.UIAnimationEventTypes EventType { get; private set; }
}
