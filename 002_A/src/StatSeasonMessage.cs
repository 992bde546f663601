
/// <summary>
/// An empty BaseMessage subtype; listeners can learn only from its type.
/// </summary>
internal class StatSeasonMessage : BaseMessage { };
