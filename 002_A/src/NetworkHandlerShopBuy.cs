/*
 * Applies a shop purchase reply. The new objects are synced into the player, the root-level
 * UserInfo is synced, a ShopBuyMessage with the new object list is triggered, and a placement
 * request may follow. Failed replies show the server error and sync server time, and the loading
 * indicator is hidden either way.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

public class NetworkHandlerShopBuy : BaseHandler
{
	public class Data
	{
		public List<CommonObjectInfo> NewObjectList { get; set; }
		public int PriceCurrencyType { get; set; }
		public int PriceAmount { get; set; }
	}

	public class RootObject : RootObjectBase
	{
		public Data Data { get; set; }
		/// <summary>
		/// UserInfo sits beside Data on the root object, not inside it, so the handler reads it as
		/// resRootObj.UserInfo.
		/// </summary>
		public TcpJson.UserInfo UserInfo { get; set; }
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

				//데이타 싱크
				GamePlayer.Instance.SyncCommonObjects(resRootObj.Data.NewObjectList, 1);
				// the inventory slots bought (kinds 11 and 12) are in the reply's UserInfo, which the listeners below read
				GamePlayer.Instance.SyncUserInfo(protocol.ToString(), resRootObj.UserInfo, true);

				MessagingSystem.Instance.TriggerMessage(new ShopBuyMessage(resRootObj.Data.NewObjectList));

				//캐릭 택조이
				foreach (CommonObjectInfo commonObject in resRootObj.Data.NewObjectList)
				{
					// The break limits this to one placement request per reply. Objects of kinds
					// 3, 1, 1 send exactly one request, and a list with no Kind 1 sends none.
					if (commonObject.Kind == 1)
					{
						TapjoyManager.Instance.RequestPlacement(TapjoyManager.PlacementEnum.PurchaseCharacter);
						break;
					}
				}
			}
			else
			{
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
