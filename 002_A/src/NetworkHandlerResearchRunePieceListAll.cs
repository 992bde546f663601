/*
 * Syncs the rune pieces of all heroes from one server reply. On success the whole hero-to-pieces
 * dictionary goes to the heroes component in one call. When the reply has no list, a separate
 * reset call is made instead. On failure the server error is shown and server time synced, and the
 * loading indicator is hidden afterwards.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;

public class NetworkHandlerResearchRunePieceListAll : BaseHandler
{

	public class Data
	{
		public Dictionary<int, Dictionary<int, int>> RunePieceList { get; set; }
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

				SyncRunePieceList(resRootObj.Data);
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

	void SyncRunePieceList(Data data)
	{
		// With NullValueHandling.Ignore, a null or missing RunePieceList stays null and takes the
		// SyncHeroesRunePieceNull branch rather than throwing.
		if (data.RunePieceList != null)
		{
			GamePlayer.Instance.HeroesComponent.SyncHeroRunePieceAll(data.RunePieceList);
		}
		else
		{
			GamePlayer.Instance.HeroesComponent.SyncHeroesRunePieceNull();
		}
	}
}
