/*
 * Applies an equipment elevation result from the server. The whole equipment inventory is replaced
 * from the reply, the elevated item is looked up in that refreshed inventory, and the hero wearing
 * it equips it again. EquipmentElevationCompleteMessage is then broadcast. Failures go through the
 * shared error path, and the loading indicator is hidden after either branch.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// Marker message with no members; listeners react to its type alone.
/// </summary>
public class EquipmentElevationCompleteMessage : BaseMessage
{ }

public class NetworkHandlerEquipmentElevation : BaseHandler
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
				// The sync must come first, because the lookup below reads the item from the
				// inventory this call has just rebuilt.
				GamePlayer.Instance.InvenEquipComponent.SyncEquipInven(objRoot.Data.EquipmentInventory);
                PlayerEquipItem _playerEquipItem = null;
                GamePlayer.Instance.InvenEquipComponent.TryGetPlayerEquipItem(objRoot.Data.EquipmentIdx , out _playerEquipItem);
                // If the index is not found, _playerEquipItem stays null and no hero is touched.
                if (_playerEquipItem != null)
                {
                    PlayerHero _playerHero = GamePlayer.Instance.HeroesComponent.FindPlayerHero(_playerEquipItem.EquipedHeroIndex);
                    if (_playerHero != null)
                    {
                        // If EquipedHeroIndex does not resolve to a hero, this call is skipped.
                        _playerHero.EquipItem(_playerEquipItem.ItemIndex);
                    }
                }

				MessagingSystem.Instance.TriggerMessage(new EquipmentElevationCompleteMessage());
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
		public int EquipmentIdx { get; set; }
		public List<GameData.EquipmentData> EquipmentInventory { get; set; }
		public RepairCost CostInfo { get; set; }
		public List<GameData.InventoryItem> Inventory { get; set; }
	}

	public class RootObject : RootObjectBase
	{
		public Data Data { get; set; }
	}
}
