/*
 * Syncs rune pieces hero by hero from a rune piece list reply, then triggers
 * RunePieceListUpdatedMessage. A failed reply shows the server error and syncs server time. Only
 * heroes present in the reply are written.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;

public class NetworkHandlerRunePieceList : BaseHandler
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

				//데이타 싱크
				SyncRunePieceList(resRootObj.Data);

				MessagingSystem.Instance.TriggerMessage(new RunePieceListUpdatedMessage());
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

	/// <summary>
	/// Each outer key is passed as the hero index together with its inner dictionary, so {5: {1:
	/// 10}} becomes SyncHeroRunePieces(5, {1: 10}). A null RunePieceList makes the foreach throw,
	/// so the catch block returns false and the updated message is not raised.
	/// </summary>
	void SyncRunePieceList(Data data)
	{
		foreach (KeyValuePair<int, Dictionary<int, int>> pair in data.RunePieceList)
		{
			GamePlayer.Instance.HeroesComponent.SyncHeroRunePieces(pair.Key, pair.Value);
		}
	}
}
