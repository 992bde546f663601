/*
 * Applies a rune assemble reply. The returned runes are added to the rune inventory, and each one
 * is written back as rune info. When the hero from HeroInfo is found, each rune is also equipped
 * into or removed from the reply's RuneSlot. A rune slot refresh message and an assemble
 * completion message naming the hero and slot follow. Failed replies show the server error and
 * sync server time.
 */
using System;
using Newtonsoft.Json;
using System.Collections.Generic;

public class NetworkHandlerRuneAssemble : BaseHandler
{
	public class Data
	{
		public Dictionary<string, A.RuneSlotInfo> RuneInfo { get; set; }
		public int RuneSlot { get; set; } //장착시킬 룬 슬롯 ID
		public GameData.HeroData HeroInfo { get; set; } //장착할 히어로 정보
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

				GamePlayer gamePlayer = GamePlayer.Instance;
				gamePlayer.RuneInventoryComponent.AddRune(resRootObj.Data.RuneInfo);


				// The hero is looked up once. When it is null, the inventory is still updated and
				// both messages still fire; only the equip step is skipped.
				PlayerHero hero = gamePlayer.HeroesComponent.FindPlayerHero(resRootObj.Data.HeroInfo.Idx);

				foreach (KeyValuePair<string, A.RuneSlotInfo> kv in resRootObj.Data.RuneInfo)
				{
					gamePlayer.RuneInventoryComponent.ChangeRuneInfo(kv.Value);

					if (hero != null)
					{
						// Every entry targets the same RuneSlot, so with several entries the last
						// one decides the slot. For example, Idx 7 followed by Idx 0 leaves the
						// slot unequipped.
						if (kv.Value.Idx == 0)
						{
							hero.UnequipRune(resRootObj.Data.RuneSlot);
						}
						else
						{
							hero.EquipRune(resRootObj.Data.RuneSlot, kv.Value.Idx);
						}
					}
				}

				MessagingSystem.Instance.TriggerMessage(new RuneSlotsRefreshMessage());
				MessagingSystem.Instance.TriggerMessage(new RuneAssembleCompleteMessage(resRootObj.Data.HeroInfo.Idx, resRootObj.Data.RuneSlot));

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
