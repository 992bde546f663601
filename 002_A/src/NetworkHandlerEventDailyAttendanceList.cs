/*
 * Loads the daily attendance state from the server. On success the reply's payload, typed directly
 * as DailyAttendances rather than a nested Data class, goes to the player's attendance component
 * through SyncData. Failed replies show the network error and sync server time. The loading
 * indicator is hidden after either branch.
 */
using System;
using Newtonsoft.Json;

public class NetworkHandlerEventDailyAttendanceList : BaseHandler
{
    public override bool HandleMessage(Protocol protocol, string strMessage, byte[] bytes)
    {
        try
        {
            JsonSerializerSettings _jsonSettings = new JsonSerializerSettings();
            _jsonSettings.NullValueHandling = NullValueHandling.Include;

            RootObject objRoot = JsonConvert.DeserializeObject<RootObject>(strMessage, _jsonSettings);
            if (objRoot == null)
                return false;

            if (objRoot.IsSuccess())
            {
                objRoot.LogMessage(protocol.ToString());

                GamePlayer.Instance.DailyAttendanceComponent.SyncData(objRoot.Data.DailyAttendance);
            }
            else
            {
                NetworkHandler.ErrorObject objError = JsonConvert.DeserializeObject<NetworkHandler.ErrorObject>(strMessage);
                NetworkHandler.ShowNetworkErrorMessage(protocol, objError.S, objError.C);
                GamePlayer.Instance.SyncServerTime(objError.T);
            }

            SceneManager.Instance.ShowNetLoading(false);

            return true;
        }
        catch (Exception exception)
        {
            SceneManager.Instance.ShowExceptionPopup(ToString(), exception);
            return false;
        }
    }

    public class RootObject : RootObjectBase
    {
		/// <summary>
		/// Data is the DailyAttendances object itself, so the JSON Data field is read into that
		/// type's shape with no wrapper class.
		/// </summary>
		public DailyAttendances Data { get; set; }
    }
}
