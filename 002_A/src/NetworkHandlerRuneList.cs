/*
 * Replaces the player's rune inventory from a rune list reply by passing the string-keyed rune
 * lists to SyncRuneList in one call. A failed reply instead shows the server error and syncs
 * server time, and the loading indicator is hidden afterwards.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;
using UnityEngine;

public class NetworkHandlerRuneList : BaseHandler
{
	public class Data
	{
		public Dictionary<string, List<A.RuneSlotInfo>> RuneList { get; set; } //룬 타입별 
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
				// The dictionary is handed over as received. A success reply without Data throws
				// at this access and is reported through the catch block, which returns false.
				gamePlayer.RuneInventoryComponent.SyncRuneList(resRootObj.Data.RuneList);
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
