/// <summary>
/// Message type with no fields of its own; only its type sets it apart from other BaseMessage
/// subclasses.
/// </summary>
internal class SendLimitBreakEnchantMessage : BaseMessage
{
}
