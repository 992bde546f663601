using Newtonsoft.Json;

/// <summary>
/// The one root of the game server's JSON replies: S is the status (0 on success, else the error code, see
/// NetworkHandler.ErrorObject), T the server time, LoginKey the key the next replies are encrypted with.
/// </summary>
public class RootObjectBase
{
	public int S { get; set; }
	public int T { get; set; }
	public string LoginKey { get; set; }
	public MissionNode Mission { get; set; }

	public bool IsSuccess()
	{
		return S == 0;
	}

	public void LogMessage(string protocol, bool success = true, bool detail = false)
	{
		DebugTools.Log(string.Format("[{0}] {1}{2}", protocol, success ? "success" : "received", detail ? " " + JsonConvert.SerializeObject(this) : string.Empty));
	}
}
