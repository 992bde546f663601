/*
 * Reports a grow package purchase reply to NPAManager.OnReceiptValidationCompleted in the same way
 * as the bluestone handler. On success it passes true with the reply's product id, market id and
 * stamp token. On failure it passes false with -1 and empty strings, followed by the server error
 * popup and server time sync.
 */
using System;
using Newtonsoft.Json;

public class NetworkHandlerShopBuyGrowPackage : BaseHandler
{
    public class Data
    {
		public int ProductId { get; set; }
		public string MarketId { get; set; }
		public string StampToken { get; set; }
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

				// A success reply without Data throws here before the callback, so the catch block
				// returns false and the callback is not made.
				NPAManager.Instance.OnReceiptValidationCompleted(true, resRootObj.Data.ProductId, resRootObj.Data.MarketId, resRootObj.Data.StampToken);

            }
            else
            {
                // This path passes -1 and empty strings in place of the product id, market id and
                // token, because the failed reply is not read for them.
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
