/*
 * Records a claimed daily attendance reward. On success the returned day is marked as received in
 * the player's attendance component and is then passed to DailyAttendancePopup.RefreshReceived.
 * Failed replies show the network error and sync server time.
 */
using System;
using Newtonsoft.Json;

public class NetworkHandlerEventDailyAttendanceReward : BaseHandler
{
	public override bool HandleMessage(Protocol protocol, string strMessage, byte[] bytes)
	{
		try 
		{
			JsonSerializerSettings _jsonSettings = new JsonSerializerSettings();
			_jsonSettings.NullValueHandling = NullValueHandling.Include;
			
			RootObject objRoot = JsonConvert.DeserializeObject<RootObject>(strMessage, _jsonSettings);
			if(objRoot == null)
				return false;

			if( objRoot.IsSuccess() )
			{
				objRoot.LogMessage(protocol.ToString());

				// The component is updated before the popup refresh, so a refresh that reads the
				// component already sees the day as received.
				GamePlayer.Instance.DailyAttendanceComponent.SetReceived(objRoot.Data.Day);
				DailyAttendancePopup.RefreshReceived(objRoot.Data.Day);
			}
			else
			{
				NetworkHandler.ErrorObject objError = JsonConvert.DeserializeObject<NetworkHandler.ErrorObject>(strMessage);
				NetworkHandler.ShowNetworkErrorMessage(protocol, objError.S, objError.C);
				GamePlayer.Instance.SyncServerTime(objError.T);
			}
			
			return true;
		}
		catch(Exception exception)
		{
			SceneManager.Instance.ShowExceptionPopup(ToString(), exception);
			return false;
		}
	}

	public class Data
	{
        public int Day { get; set; }
	}

	public class RootObject : RootObjectBase
	{
		public Data Data { get; set; }
	}
}
