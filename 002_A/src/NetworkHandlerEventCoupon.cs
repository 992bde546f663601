/*
 * Handles a coupon redemption reply. On success it shows a confirm popup that includes the coupon
 * title returned by the server. On failure the reply is parsed again as an error object for the
 * network error display and a server time sync.
 */
using System;
using Newtonsoft.Json;

public class NetworkHandlerEventCoupon : BaseHandler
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

                // Only CouponTitle is read from Data. A reply without Data throws here and ends in
                // the exception popup, which returns false.
                SceneManager.Instance.ShowConfirmPopup(22003, objRoot.Data.CouponTitle, string.Empty, null, null);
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
        public int UseCount { get; set; }
        public int StartDate { get; set; }
        public int EndDate { get; set; }
        public string CouponTitle { get; set; }
        public string CouponComment { get; set; }
	}

	public class RootObject : RootObjectBase
	{
		public Data Data { get; set; }
	}
}
