/*
 * Handles the tournament team-detail reply. A success body's Data, holding a ban map and per-team
 * details, is stored through SyncTeamDetail, and then a TournamentTeamDetailMessage built with no
 * arguments is triggered. A failure body is reread as an error object, which is shown and whose T
 * resyncs server time. Both reply paths hide the loading indicator and return true. A null parse
 * result returns false, and an exception shows a popup and returns false.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

public class NetworkHandlerTournamentTeamDetail : BaseHandler
{
	public override bool HandleMessage(Protocol protocol, string strMessage, byte[] bytes)
	{
		bool result;
		try
		{
			JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings();
			jsonSerializerSettings.NullValueHandling = NullValueHandling.Ignore;
			NetworkHandlerTournamentTeamDetail.RootObject rootObject = JsonConvert.DeserializeObject<NetworkHandlerTournamentTeamDetail.RootObject>(strMessage, jsonSerializerSettings);
			if (rootObject == null)
			{
				result = false;
			}
			else if (rootObject.IsSuccess())
			{
				rootObject.LogMessage(protocol.ToString(), true, false);
				GamePlayer.Instance.TournamentComponent.SyncTeamDetail(rootObject.Data);
				MessagingSystem.Instance.TriggerMessage(new TournamentTeamDetailMessage());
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

	/// <summary>
	/// Per-team entry in Data.TeamDetail. IsNPC is an int rather than a bool, so the body's number
	/// is kept as sent. Formation fields come as separate front, rear and common ints.
	/// </summary>
	public class TournamentTeamInfo
	{
		public int PlayerNo
		{
			get;
			set;
		}

		public List<A.HeroSlotInfo> HeroList
		{
			get;
			set;
		}

		public List<int> BanHero
		{
			get;
			set;
		}

		public int BanCount
		{
			get;
			set;
		}

		public int TeamStance
		{
			get;
			set;
		}

		public int TargetHero
		{
			get;
			set;
		}

		public List<int> StrategyCard
		{
			get;
			set;
		}

		public int IsNPC
		{
			get;
			set;
		}

		public int TEAM_POWER
		{
			get;
			set;
		}

		public int FormationId
		{
			get;
			set;
		}

		public int FormationBuffFront
		{
			get;
			set;
		}

		public int FormationBuffRear
		{
			get;
			set;
		}

		public int FormationBuffCommon
		{
			get;
			set;
		}
	}

	public class Data
	{
		/// <summary>
		/// Keys are ints and values are floats; the map reaches SyncTeamDetail untouched inside
		/// Data.
		/// </summary>
		public Dictionary<int, float> BanList
		{
			get;
			set;
		}

		public List<NetworkHandlerTournamentTeamDetail.TournamentTeamInfo> TeamDetail
		{
			get;
			set;
		}
	}

	public class RootObject : RootObjectBase
	{
		public NetworkHandlerTournamentTeamDetail.Data Data
		{
			get;
			set;
		}
	}
}
