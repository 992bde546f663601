/*
 * Refreshes the client's equipment inventory from a server list reply. On success the parsed Data
 * goes to SyncEquipInven, which replaces the inventory through the player's equipment component.
 * Failures are parsed again as an error object for the error popup and a server time sync. The
 * loading indicator is hidden after either branch.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

public class NetworkHandlerEquipmentList : BaseHandler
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
				
				SyncEquipInven(objRoot.Data);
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
	
	/// <summary>
	/// Returns without syncing when the reply had no Data, so a success with no payload leaves the
	/// inventory unchanged instead of throwing.
	/// </summary>
	void SyncEquipInven(Data data)
	{
		if( data == null )
			return;
		
		GamePlayer.Instance.InvenEquipComponent.SyncEquipInven(data.EquipmentInventory);
	}
	
	public class Data
	{
		public List<GameData.EquipmentData> EquipmentInventory { get; set; }
	}

	public class RootObject : RootObjectBase
	{
		public Data Data { get; set; }
	}
}
