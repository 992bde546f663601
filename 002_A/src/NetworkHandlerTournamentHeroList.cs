/*
 * Handles the tournament hero-list reply by forwarding the decoded HeroList directly to listeners
 * in a TournamentBannedHeroMessage. Unlike the bet and schedule handlers here, it stores nothing
 * in the tournament component. A failure body is reread as an error object, which is shown and
 * used to resync server time. Both reply paths clear the loading indicator and return true. A null
 * parse result returns false, and an exception shows a popup and returns false.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

public class NetworkHandlerTournamentHeroList : BaseHandler
{
	public override bool HandleMessage(Protocol protocol, string strMessage, byte[] bytes)
	{
		bool result;
		try
		{
			JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings();
			jsonSerializerSettings.NullValueHandling = NullValueHandling.Ignore;
			NetworkHandlerTournamentHeroList.RootObject rootObject = JsonConvert.DeserializeObject<NetworkHandlerTournamentHeroList.RootObject>(strMessage, jsonSerializerSettings);
			if (rootObject == null)
			{
				result = false;
			}
			else if (rootObject.IsSuccess())
			{
				rootObject.LogMessage(protocol.ToString(), true, false);
				MessagingSystem.Instance.TriggerMessage(new TournamentBannedHeroMessage(rootObject.Data.HeroList));
				SceneManager.Instance.ShowNetLoading(false, false, string.Empty);
				result = true;
			}
			else
			{
				NetworkHandler.ErrorObject errorObject = JsonConvert.DeserializeObject<NetworkHandler.ErrorObject>(strMessage);
				NetworkHandler.ShowNetworkErrorMessage(protocol, errorObject.S, errorObject.C);
				GamePlayer.Instance.SyncServerTime(errorObject.T);
				SceneManager.Instance.ShowNetLoading(false, false, string.Empty);
				result = true;
			}
		}
		catch (Exception innerException)
		{
			SceneManager.Instance.ShowExceptionPopup(base.ToString(), innerException);
			SceneManager.Instance.ShowNetLoading(false, false, string.Empty);
			result = false;
		}
		return result;
	}

	public class Data
	{
		/// <summary>
		/// Hero data records, passed as they are to the banned-hero message.
		/// </summary>
		public List<GameData.HeroData> HeroList
		{
			get;
			set;
		}
	}

	public class RootObject : RootObjectBase
	{
		public NetworkHandlerTournamentHeroList.Data Data
		{
			get;
			set;
		}
	}
}
