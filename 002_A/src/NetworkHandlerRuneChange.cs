/*
 * Applies a rune change reply by writing the changed rune's info into the rune inventory and then
 * triggering a RuneChangeCompleteMessage that carries the whole Data. The owning hero is refreshed
 * in between, but only when the value changed and the rune is in use. Failed replies show the
 * server error and sync server time.
 */
using System;
using Newtonsoft.Json;

public class NetworkHandlerRuneChange : BaseHandler
{
	public class ChangeResult
	{
		public float Old { get; set; } //변경 된 값
		public float New { get; set; } //새로 변경 된 값
	}

	public class Data
	{
		public ChangeResult ChangeResult { get; set; }
		public A.RuneSlotInfo RuneInfo { get; set; } //변경할 룬 정보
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

				gamePlayer.RuneInventoryComponent.ChangeRuneInfo(resRootObj.Data.RuneInfo);

				// Both conditions are needed. Old 3.5 and New 4.0 with Use 1 updates the hero,
				// while equal values or Use 0 skip it. The floats are compared exactly, so any
				// difference counts.
				if (resRootObj.Data.ChangeResult.Old != resRootObj.Data.ChangeResult.New
					&& resRootObj.Data.RuneInfo.Use != 0)
				{
					// The hero is found by RuneInfo.HeroId, not by index. When none matches, only
					// the inventory is updated.
					PlayerHero hero = gamePlayer.HeroesComponent.FindPlayerHeroFromId(resRootObj.Data.RuneInfo.HeroId);
					if (hero != null)
					{
						hero.ChangeRune(resRootObj.Data.RuneInfo.Idx);
					}
				}

				MessagingSystem.Instance.TriggerMessage(new RuneChangeCompleteMessage(resRootObj.Data));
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
