/*
 * Handles the shop gacha reply. On success it syncs the drawn objects into GamePlayer and
 * broadcasts them in a ShopGachaResultMessage. When the mileage flag is set it also triggers
 * ShopShowReceivedMileageMessage. On a server error it shows the error and syncs server time.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System;

public class NetworkHandlerShopGacha : BaseHandler
{
	public class RootObject : RootObjectBase
	{
		public Data Data { get; set; }
	}
	public class Data
	{
		public List<CommonObjectInfo> NewObjectList { get; set; }
		public int PriceCurrencyType { get; set; }
		public int PriceAmount { get; set; }
		/// <summary>
		/// Integer flag; HandleMessage treats any nonzero value as set.
		/// </summary>
		public int IsMileageItem { get; set; }
	}
	
    public override bool HandleMessage(Protocol protocol, string strMessage, byte[] bytes)
    {
		try
		{
			JsonSerializerSettings jsonSettings = new JsonSerializerSettings()
			{
				NullValueHandling = NullValueHandling.Ignore
			};
			RootObject rootObject = JsonConvert.DeserializeObject<RootObject>(strMessage, jsonSettings);
			if (rootObject == null)
			{
				return false;
			}
			if (rootObject.IsSuccess())
			{
				rootObject.LogMessage(protocol.ToString());
				// Syncs with an extra argument of 1, unlike the one-argument call in the purchase
				// and reward handlers, and before the result message so listeners get the same
				// list.
				GamePlayer.Instance.SyncCommonObjects(rootObject.Data.NewObjectList, 1);
				MessagingSystem.Instance.TriggerMessage(new ShopGachaResultMessage(rootObject.Data.NewObjectList));
				if (rootObject.Data.IsMileageItem != 0)
				{
					MessagingSystem.Instance.TriggerMessage(new ShopShowReceivedMileageMessage());
				}
			}
			else
			{
				NetworkHandler.ErrorObject errorObject = JsonConvert.DeserializeObject<NetworkHandler.ErrorObject>(strMessage);
				NetworkHandler.ShowNetworkErrorMessage(protocol, errorObject.S, errorObject.C);
				GamePlayer.Instance.SyncServerTime(errorObject.T);
			}
			SceneManager.Instance.ShowNetLoading(false, false);
			return true;
		}
		catch (Exception e)
		{
			// Exceptions show a popup, hide the loading indicator and return false.
			SceneManager.Instance.ShowExceptionPopup(ToString(), e);
			SceneManager.Instance.ShowNetLoading(false, false);
			return false;
		}
    }	
}
