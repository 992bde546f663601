/*
 * Handles an equipment sale reply. The server returns the remaining equipment inventory, which
 * replaces the local one, plus the gold and magic stone points gained, which reach listeners in an
 * EquipmentSellMessage. Failures go through the shared error path, and the loading indicator is
 * hidden after either branch.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

public class NetworkHandlerEquipmentSell : BaseHandler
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
				
				// The inventory is synced before the message is sent, so listeners already see the
				// synced inventory.
				GamePlayer.Instance.InvenEquipComponent.SyncEquipInven(objRoot.Data.EquipmentInventory);

				MessagingSystem.Instance.TriggerMessage(new EquipmentSellMessage(objRoot.Data.GainGold, objRoot.Data.GainMagicStonePoint));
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
		catch(Exception exception)
		{
			SceneManager.Instance.ShowExceptionPopup(ToString(), exception);
			SceneManager.Instance.ShowNetLoading(false);
			
			return false;
		}
	}

	public class Data
	{
		public int GainGold { get; set; }
		public int GainMagicStonePoint { get; set; }
		public List<GameData.EquipmentData> EquipmentInventory { get; set; }
	}

	public class RootObject : RootObjectBase
	{
		public Data Data { get; set; }
	}
}
