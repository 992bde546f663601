/*
 * Receives a full league state reply and passes the whole parsed RootObject to
 * LeagueComponent.SyncData. It then triggers GetLeagueMessage only while CommunicationManager
 * reports a login. The nested classes mirror the reply's JSON: grade and league number, teams with
 * profile images, per-day standings, schedule, rewards, next match, tournament and raid data, and
 * chat server info. A failed reply shows the server error and syncs server time; both paths hide
 * the loading indicator.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Assets.GameClient.Script.Network.Handlers;

public class NetworkHandlerLeague : BaseHandler
{
    public class LeagueInfo
    {
        public int GRADE { get; set; }
        public int LEAGUE_NO { get; set; }

    }
    public class ProfileImage
    {
        public string ProfileImageURL { get; set; }
        public int ThumbnailHeroId { get; set; }
    }

	public class LeagueTeam
    {
		public int TEAM_NO { get; set; }
		public string TEAM_NAME { get; set; }
		public int ACCOUNT_NO { get; set; }
		public int NPC_NO { get; set; }
		public ProfileImage PROFILE_IMAGE { get; set; }
        public int RANKING { get; set; }
    }

    /// <summary>
    /// Standing results are held per day in six separate lists, DAY1 through DAY6, each matched to
    /// the JSON by its property name.
    /// </summary>
    public class StandingHistory
    {
        public List<StandingEachResult> DAY1 { get; set; }
        public List<StandingEachResult> DAY2 { get; set; }
        public List<StandingEachResult> DAY3 { get; set; }
        public List<StandingEachResult> DAY4 { get; set; }
        public List<StandingEachResult> DAY5 { get; set; }
        public List<StandingEachResult> DAY6 { get; set; }
    }

	public class Data
    {
		public int MyTeamNo { get; set; }
		public int SeasonId { get; set; }
        public LeagueInfo LeagueInfo { get; set; }
		/// <summary>
		/// IsPromoted and IsStanded are read from the reply as int, whereas TournamentReward and
		/// bTournamentBettable are bool.
		/// </summary>
		public int IsPromoted { get; set; }
        public int IsStanded { get; set; }
		public List<LeagueTeam> LeagueTeam { get; set; }
		public StandingHistory StandingHistory { get; set; }
        public List<StandingTeam> LastStanding { get; set; }
        public GameData.LeagueSchedule Schedule { get; set; }
        public List<A.LeagueRewardInfo> LeagueReward { get; set; }
        public LeagueMatchTeam NextMatchTeam { get; set; }
        public int TournamentNo { get; set; }
        public bool TournamentReward { get; set; }
        public bool bTournamentBettable { get; set; }
        public int PlayerIdx { get; set; }
        public LeagueRaidInfo RaidInfo { get; set; }
        public float SeasonMaxPower { get; set; }
        public A.ChatServerInfo LeagueIRCInfo { get; set; }
        public int LeagueStartTime { get; set; }
}



    public class RootObject : RootObjectBase
    {
        public Data Data { get; set; }
    }

    public override bool HandleMessage(Protocol protocol, string strMessage, byte[] bytes)
    {
        try
        {
            JsonSerializerSettings jss = new JsonSerializerSettings();
            jss.NullValueHandling = NullValueHandling.Ignore;
            RootObject dummy = JsonConvert.DeserializeObject<RootObject>(strMessage, jss);
            if (null == dummy)
                return false;            
            
			if (true == dummy.IsSuccess())
			{
				dummy.LogMessage (protocol.ToString ());

                // SyncData receives the whole reply object rather than only Data, so every field
                // declared above reaches the league component in one call.
                GamePlayer.Instance.LeagueComponent.SyncData(dummy);
                // When the player is not logged in, the data is still synced but no
                // GetLeagueMessage is triggered.
                if (CommunicationManager.Instance.IsLogin == true)
                    MessagingSystem.Instance.TriggerMessage(new GetLeagueMessage());
			}
			else
			{
				ErrorObject err = JsonConvert.DeserializeObject<ErrorObject>(strMessage);

				NetworkHandler.ShowNetworkErrorMessage(protocol, err.S, err.C);
                GamePlayer.Instance.SyncServerTime(err.T);
			}
            SceneManager.Instance.ShowNetLoading(false);
            return true;
        }        
        catch (Exception e)
        {
            SceneManager.Instance.ShowExceptionPopup(ToString(), e);
            SceneManager.Instance.ShowNetLoading(false);
            return false;
        }
    }
};
