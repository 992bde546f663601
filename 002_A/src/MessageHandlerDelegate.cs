/// <summary>
/// Handler signature taking a BaseMessage and returning a bool.
/// </summary>
public delegate bool MessageHandlerDelegate(BaseMessage message);
