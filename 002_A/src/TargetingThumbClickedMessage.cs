/// <summary>
/// Targeting thumb clicked message.
/// </summary>
internal class TargetingThumbClickedMessage : BaseMessage
{
    /// <summary>
    /// Initializes a new instance of the <see cref="TargetingThumbClickedMessage"/> class.
    /// </summary>
    /// <param name="thumbName">Thumb name.</param>
    public TargetingThumbClickedMessage(string thumbName)
    {
        ThumbName = thumbName;
    }

    /// <summary>
    /// Gets or sets the name of the thumb.
    /// </summary>
    public string ThumbName { get; private set; }
}
