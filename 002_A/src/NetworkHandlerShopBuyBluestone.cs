/*
 * Reports a bluestone purchase reply to NPAManager.OnReceiptValidationCompleted. On success it
 * passes true with the reply's product id, market id and stamp token. On failure it passes false,
 * -1 and empty strings, then shows the server error and syncs server time. The loading indicator
 * is hidden on both paths.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

public class NetworkHandlerShopBuyBluestone : BaseHandler
{
    public class Data
    {
		public int ProductId { get; set; }
		public string MarketId { get; set; }
		public string StampToken { get; set; }
		public List<CommonObjectInfo> NewObjectList { get; set; }
    }

    public class RootObject : RootObjectBase
    {
        public Data Data { get; set; }
    }

    public override bool HandleMessage(Protocol protocol, string strMessage, byte[] bytes)
    {
        try
        {
			JsonSerializerSettings jsonSettings = new JsonSerializerSettings();
			jsonSettings.NullValueHandling = NullValueHandling.Ignore;

			RootObject resRootObj = JsonConvert.DeserializeObject<RootObject>(strMessage, jsonSettings);
            if (resRootObj == null)
                return false;

            if (resRootObj.IsSuccess() == true)
            {
                resRootObj.LogMessage(protocol.ToString(), true, false);

				// The callback is the only action on success; no player state is synced here.
				NPAManager.Instance.OnReceiptValidationCompleted(true, resRootObj.Data.ProductId, resRootObj.Data.MarketId, resRootObj.Data.StampToken);
            }
            else
            {
                // The failure callback runs before the error is parsed, so it still fires even if
                // parsing ErrorObject then throws. When the first deserialization throws or
                // returns null, neither callback is made.
                NPAManager.Instance.OnReceiptValidationCompleted(false, -1, string.Empty, string.Empty);
                NetworkHandler.ErrorObject errObj = JsonConvert.DeserializeObject<NetworkHandler.ErrorObject>(strMessage);
                NetworkHandler.ShowNetworkErrorMessage(protocol, errObj.S, errObj.C);

                GamePlayer.Instance.SyncServerTime(errObj.T);
            }

            SceneManager.Instance.ShowNetLoading(false, false, string.Empty);
            return true;

        }
        catch (Exception e)
        {
            SceneManager.Instance.ShowExceptionPopup(ToString(), e);
            SceneManager.Instance.ShowNetLoading(false, false, string.Empty);
            return false;
        }
    }	
}
