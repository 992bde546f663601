/// <summary>
/// Handles the tutorial-update reply. On success it marks the complete packet as received and
/// notifies TutorialManager. On error S -3 it hides the tutorial screen and restarts the tutorial;
/// on any other error it shows the error popup and syncs server time. The loading indicator is
/// hidden on every path, and an exception shows a popup and returns false.
/// </summary>
public class NetworkHandlerTutorialUpdate : BaseHandler
{
	public class Data
	{
	}

	public class RootObject : RootObjectBase
	{
		public Data Data { get; set; }
	}

	public override bool HandleMessage(Protocol protocol, string strMessage, byte[] bytes)
	{
		try
		{
			var SerializerSettings = new Newtonsoft.Json.JsonSerializerSettings();
			SerializerSettings.NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore;
			NetworkHandlerTutorialUpdate.RootObject sCurrentMessage = Newtonsoft.Json.JsonConvert.DeserializeObject<NetworkHandlerTutorialUpdate.RootObject>(strMessage);
			if (sCurrentMessage.IsSuccess())
			{
				sCurrentMessage.LogMessage(protocol.ToString());
				TutorialManager.Instance.IsCompletePacketReceived = true;
				TutorialManager.Instance.OnCompletePacketReceived();
			}
			else
			{
				var SResult = Newtonsoft.Json.JsonConvert.DeserializeObject<NetworkHandler.ErrorObject>(strMessage);
				// Code -3 never reaches ShowNetworkErrorMessage, so no error popup appears for it.
				if (SResult.S == -3)
				{
					//튜토리얼 에러
					CommonUIManager.Instance.SetTutorialScreen(false);
					TutorialManager.Instance.OnStartTutorial();
				}
				else
				{
					NetworkHandler.ShowNetworkErrorMessage(protocol, SResult.S, SResult.C);
					GamePlayer.Instance.SyncServerTime(SResult.T);
				}
			}

			SceneManager.Instance.ShowNetLoading(false);
			return true;
		}
		catch (System.Exception exception)
		{
			SceneManager.Instance.ShowExceptionPopup(this.ToString(), exception);
			SceneManager.Instance.ShowNetLoading(false);
			return false;
		}
	}
}
