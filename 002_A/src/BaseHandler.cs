using MessageHandling;

/// <summary>
/// The one base of the NetworkHandler&lt;Protocol&gt; reply handlers, which NetworkHandler.HandleMessage creates by name.
/// It derives from NetworkHandler for ErrorObject and ShowNetworkErrorMessage; the static dispatcher stays there.
/// </summary>
public abstract class BaseHandler : NetworkHandler, IMessageHandler
{
	public new abstract bool HandleMessage(Protocol protocol, string strMessage, byte[] bytes);
}
