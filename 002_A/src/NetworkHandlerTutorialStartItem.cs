/*
 * Handles the reply to the tutorial start-item request. Success hides the tutorial screen and
 * starts the tutorial. Error status -3 takes the same two steps without showing an error, while
 * any other status shows the error and resyncs server time. Both paths hide the loading indicator
 * and return true, and exceptions show a popup and return false.
 */
using System;
using Newtonsoft.Json;

public class NetworkHandlerTutorialStartItem : BaseHandler
{
	public override bool HandleMessage(Protocol protocol, string strMessage, byte[] bytes)
	{
		bool result;
		try
		{
			NetworkHandlerTutorialStartItem.RootObject rootObject = JsonConvert.DeserializeObject<NetworkHandlerTutorialStartItem.RootObject>(strMessage);
			if (rootObject.IsSuccess())
			{
				CommonUIManager.Instance.SetTutorialScreen(false);
				rootObject.LogMessage(protocol.ToString(), true, false);
				TutorialManager.Instance.OnStartTutorial();
			}
			else
			{
				NetworkHandler.ErrorObject errorObject = JsonConvert.DeserializeObject<NetworkHandler.ErrorObject>(strMessage);
				if (errorObject.S == -3)
				{
					CommonUIManager.Instance.SetTutorialScreen(false);
					TutorialManager.Instance.OnStartTutorial();
				}
				else
				{
					NetworkHandler.ShowNetworkErrorMessage(protocol, errorObject.S, errorObject.C);
					GamePlayer.Instance.SyncServerTime(errorObject.T);
				}
			}
			SceneManager.Instance.ShowNetLoading(false, false, string.Empty);
			result = true;
		}
		catch (Exception innerException)
		{
			SceneManager.Instance.ShowExceptionPopup(base.ToString(), innerException);
			SceneManager.Instance.ShowNetLoading(false, false, string.Empty);
			result = false;
		}
		return result;
	}

	/// <summary>
	/// Empty, since the handler reads no payload from a success reply.
	/// </summary>
	public class Data
	{
	}

	public class RootObject : RootObjectBase
	{
		public NetworkHandlerTutorialStartItem.Data Data
		{
			get;
			set;
		}
	}
}
