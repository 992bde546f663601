/*
 * Handles the server reply to a shop product purchase. On success it first syncs the granted
 * objects and the purchased-product list into GamePlayer. It then looks the product up in the IAP
 * table to pick a category-specific message, and shows either a reward cutscene or a confirm
 * popup. Finally it reports receipt validation and a purchase event, and queues
 * ShopBuyProductCompleted. On a server error it reports a failed validation and shows the error
 * instead; in both cases the net-loading indicator is hidden before returning true.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Assets.GameClient.Script.Base;

public class NetworkHandlerShopBuyProduct : BaseHandler
{
	public class RootObject : RootObjectBase
	{
		public Data Data { get; set; }
	}
	public class Data
	{
		public string MarketId { get; set; }
		public int ProductId { get; set; }
		public string StampToken { get; set; }
		public List<CommonObjectInfo> NewObjectList { get; set; }
		public List<BuyListData> BuyList { get; set; }
	}

    public override bool HandleMessage(Protocol protocol, string strMessage, byte[] bytes)
    {
		try
		{
			// Null JSON values are skipped, so properties keep their defaults rather than being
			// set to null.
			JsonSerializerSettings jsonSettings = new JsonSerializerSettings()
			{
				NullValueHandling = NullValueHandling.Ignore
			};
			RootObject rootObject = JsonConvert.DeserializeObject<RootObject>(strMessage, jsonSettings);
			// A null parse result, for example a body that is the JSON literal null, returns false
			// before any game state is touched.
			if (rootObject == null)
			{
				return false;
			}
			if (rootObject.IsSuccess())
			{
				rootObject.LogMessage(protocol.ToString());
				GamePlayer.Instance.SyncCommonObjects(rootObject.Data.NewObjectList);
				GamePlayer.Instance.ShopComponent.SyncPurchasedProducts(rootObject.Data.BuyList);
				// The lookup may return null; then no category message is sent and the cutscene
				// keeps the default button index 0.
				IAPInformationTable item = A.IAPInformationRepository.Instance.Find(rootObject.Data.ProductId);
				// Only the Package and Month categories act here; any other category that is not
				// NormalPackage passes through with no message.
				if (item != null && item.TabCategory != IAPInformationTable.IAPCategory.NormalPackage)
				{
					if (item.TabCategory == IAPInformationTable.IAPCategory.Package)
					{
						MessagingSystem.Instance.TriggerMessage(new GrowthPackagePurchasedMessage());
						TapjoyManager.SetCohortVariable(TapjoyManager.CohortVariableIndexType.SHOP, "Purchase");
					}
					else if (item.TabCategory == IAPInformationTable.IAPCategory.Month)
					{
            			MessagingSystem.Instance.TriggerMessage(new DailyBluestonePurchaseResultMessage());
						TapjoyManager.SetCohortVariable(TapjoyManager.CohortVariableIndexType.SHOP_BEGINNER, "Purchase");
					}
				}
				if (rootObject.Data.NewObjectList != null && rootObject.Data.NewObjectList.Count > 0)
				{
					SoundEffectManager.Instance.PlayClip("sfx_reward");
					// Stays 0 unless the product is a Month item, which switches it to 19005.
					int tipCutsceneUiBtnStringIndex = 0;
					if (item != null && item.TabCategory == IAPInformationTable.IAPCategory.Month)
					{
						tipCutsceneUiBtnStringIndex = 19005;
					}
					SceneManager.Instance.ShowReceivedObjectsCutscenes(rootObject.Data.NewObjectList, tipCutsceneUiBtnStringIndex, string.Empty);
				}
				else
				{
					// When the new-object list is null or empty, a confirm popup takes the place
					// of the reward cutscene.
					SceneManager.Instance.ShowConfirmPopup(10902);
				}

				// NPAManager Message Trigger
				NPAManager.Instance.OnReceiptValidationCompleted(true, rootObject.Data.ProductId, rootObject.Data.MarketId, rootObject.Data.StampToken);
				// TapjoyManager Message Trigger
				TapjoyManager.TrackPurchaseEvent(string.Format("C_{0};{1}", rootObject.Data.ProductId.ToString(), TapjoyManager.GetCommonInfoString(false)));

				// Runs last on success, after the purchase event whose label is "C_" plus the
				// product id, a semicolon and the common info string; product 42 gives "C_42;"
				// followed by that info.
				MessagingSystem.Instance.QueueMessage(new ShopBuyProductCompleted());
			}
			else
			{
				// On failure the validation callback still runs, with false, product -1 and empty
				// market and token strings, before the error is shown.
				NPAManager.Instance.OnReceiptValidationCompleted(false, -1, string.Empty, string.Empty);
				NetworkHandler.ErrorObject errorObject = JsonConvert.DeserializeObject<NetworkHandler.ErrorObject>(strMessage);
				NetworkHandler.ShowNetworkErrorMessage(protocol, errorObject.S, errorObject.C);
				GamePlayer.Instance.SyncServerTime(errorObject.T);
			}
			// Reached after both success and server error, so the handler returns true whenever
			// the reply was processed.
			SceneManager.Instance.ShowNetLoading(false, false);
			return true;
		}
		catch (Exception e)
		{
			// An exception while parsing or syncing shows an exception popup, hides the loading
			// indicator and returns false.
			SceneManager.Instance.ShowExceptionPopup(ToString(), e);
			SceneManager.Instance.ShowNetLoading(false, false);
			return false;
		}
    }	
}
