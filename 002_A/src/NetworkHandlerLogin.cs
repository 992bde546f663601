/*
 * Declares only the shape of the login reply: a RootObject whose Data holds the nickname, tutorial
 * progress, hero and attendance lists, last season, login mail, chat server info and a special
 * attendance event. The class has no HandleMessage and does not derive from BaseHandler.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

public class NetworkHandlerLogin
{
	public class Data
	{
		public string Nickname { get; set; }

		public List<int> TutorialIdList { get; set; }

		public long LeagueStartTutorialDoneTime { get; set; }

		public List<UpturnHero> UpturnHeroList { get; set; }

		public List<DailyAttendance> DailyAttendance { get; set; }

		public A.LeagueSeasonInfo LastSeason { get; set; }

		public List<Mail> PostBoxLoginOpen { get; set; }

		/// <summary>
		/// Kept as a raw JObject, so its keys are not bound to a fixed type.
		/// </summary>
		public Newtonsoft.Json.Linq.JObject DenyFeatureList { get; set; }

		public A.ChatServerInfo IRCInfo { get; set; }

		public AttendEvent SpecialAttend { get; set; }
	}

	public class RootObject : RootObjectBase
	{
		public Data Data { get; set; }
	}
}
