/*
 * Handles the server's reply to an equipment lock request. On success it plays the equip sound
 * clip, replaces the equipment inventory with the list sent back, and broadcasts
 * ItemEquipPopupRefreshMessage. Failures go through the shared error path, and the loading
 * indicator is hidden after either branch.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

public class NetworkHandlerEquipmentLock : BaseHandler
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
				
				// The sound plays before the sync, so it is heard even when Data is missing and
				// the sync is skipped.
				SoundEffectManager.Instance.PlayClip("sfx_equip", true);
				
				SyncEquipInven(objRoot.Data);
				MessagingSystem.Instance.TriggerMessage(new ItemEquipPopupRefreshMessage());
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
	/// A null Data skips only the sync; the refresh message is still sent.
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
