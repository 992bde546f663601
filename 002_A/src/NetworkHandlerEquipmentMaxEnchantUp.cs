/*
 * Applies a max-enchant increase. The base item's enchant, XP and max enchant are overwritten with
 * the server's values, and then each item consumed for it is removed from the equipment inventory.
 * No message is broadcast here. Failures go through the shared error path, and the loading
 * indicator is hidden after either branch.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

public class NetworkHandlerEquipmentMaxEnchantUp : BaseHandler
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

            if (objRoot.IsSuccess())
            {
				objRoot.LogMessage(protocol.ToString());
				
                // The base item is updated before the fed items are removed. For example, a reply
                // with MaxEnchant 6 and FeedEquipmentIdxList [12, 15] sets the max to 6 and then
                // removes items 12 and 15.
                GamePlayer.Instance.InvenEquipComponent.UpdateEquipmentEnchant(objRoot.Data.BaseEquipment.Idx, objRoot.Data.BaseEquipment.Enchant, objRoot.Data.BaseEquipment.XP, objRoot.Data.BaseEquipment.MaxEnchant);

                // A null FeedEquipmentIdxList throws here, after the base update has already been
                // applied, and ends in the exception popup.
                foreach (var feedEquipmentIdx in objRoot.Data.FeedEquipmentIdxList)
                {
                    GamePlayer.Instance.InvenEquipComponent.RemoveEquipment(feedEquipmentIdx);
                }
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
    public class BaseEquipment
    {
        public int Idx { get; set; }
        public int EquipmentId { get; set; }
        public int Enchant { get; set; }
        public int XP { get; set; }
        public int MaxEnchant { get; set; }
    }
    public class Data
    {
        public BaseEquipment BaseEquipment { get; set; }
        public List<int> FeedEquipmentIdxList { get; set; }
    }

	public class RootObject : RootObjectBase
	{
		public Data Data { get; set; }
	}
}
