/*
 * Applies an enchant result. Before changing any state it records the base item's old enchant
 * count, XP and max enchant, and the ItemId of each item fed into it. It then removes the fed
 * items, writes the new enchant values, equips the item again on its hero if it has one, and
 * broadcasts a RefreshInventoryMessage. The recorded old values go to the enchant cutscene. Failed
 * replies use the shared error path.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

public class NetworkHandlerEquipmentEnchant : BaseHandler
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
				
				// All three old values stay 0 when the base item is not in the inventory.
				PlayerEquipItem oldEquipItem;
                int enchantCount = 0;
                int enchantXP = 0;
                int enchantCountMax = 0;
                if (GamePlayer.Instance.InvenEquipComponent.TryGetPlayerEquipItem(objRoot.Data.BaseEquipment.Idx, out oldEquipItem))
                {
                    enchantCount = oldEquipItem.EnchantCount;
                    enchantXP = oldEquipItem.EnchantXP;
                    enchantCountMax = oldEquipItem.EnchantCountMax;
                }

                // ItemIds must be read before RemoveEquipment, because a removed item can no
                // longer be found. RemoveEquipment is still called for an index whose lookup
                // failed.
                List<int> feedEquipmentItemIdList = new List<int>();
                foreach(var feedEquipmentIdx in objRoot.Data.FeedEquipmentIdxList)
                {
                    PlayerEquipItem feedEquipmentItem;
                    if(GamePlayer.Instance.InvenEquipComponent.TryGetPlayerEquipItem(feedEquipmentIdx, out feedEquipmentItem))
                    {
                        feedEquipmentItemIdList.Add(feedEquipmentItem.ItemId);
                    }
                    GamePlayer.Instance.InvenEquipComponent.RemoveEquipment(feedEquipmentIdx);
                }
                // This overwrites the base item's enchant, XP and max with the server's values,
                // which is why the old ones were copied above.
                GamePlayer.Instance.InvenEquipComponent.UpdateEquipmentEnchant(objRoot.Data.BaseEquipment.Idx, objRoot.Data.BaseEquipment.Enchant, objRoot.Data.BaseEquipment.XP, objRoot.Data.BaseEquipment.MaxEnchant);
                int equipedHeroIndex;
                PlayerHero playerHero;
                // Both lookups must succeed: the item must be recorded as equipped, and that hero
                // index must resolve to a PlayerHero.
                if (GamePlayer.Instance.InvenEquipComponent.TryGetEquippedHero(objRoot.Data.BaseEquipment.Idx, out equipedHeroIndex) && GamePlayer.Instance.HeroesComponent.TryGetPlayerHero(equipedHeroIndex, out playerHero))
                {
                    playerHero.EquipItem(objRoot.Data.BaseEquipment.Idx);
                }
                TapjoyManager.TrackTapjoyCustomEventEnchant(objRoot.Data.BaseEquipment.Enchant);
				MessagingSystem.Instance.TriggerMessage(new RefreshInventoryMessage());
                // The loading indicator is hidden before the cutscene opens, and the call after
                // the branch hides it again.
                SceneManager.Instance.ShowNetLoading(false);
                // The last argument is how much the max enchant rose. An old max of 5 and a new
                // MaxEnchant of 6 gives 1, while a base item that was not found above gives the
                // full new max, 6.
                SceneManager.Instance.ShowEnchantCutscene(objRoot.Data.BaseEquipment.Idx, enchantCount, enchantXP, feedEquipmentItemIdList, objRoot.Data.ResultTypeId, objRoot.Data.BaseEquipment.MaxEnchant - enchantCountMax);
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
        public int ResultTypeId { get; set; }
    }

	public class RootObject : RootObjectBase
	{
		public Data Data { get; set; }
	}
}
