using System.Collections.Generic;
using VALMEBEX.GameLogic.Character;

namespace VALMEBEX.GameLogic.Data
{
	/// <summary>
	/// Builds the team setting of a team the client knows only by its fields and heroes (league and
	/// tournament opponents, the player's own teams).
	/// </summary>
	public static class TeamSettingFactory
	{
		/// <summary>
		/// Hero i goes to slot i; a null hero leaves its slot empty, so the others keep their
		/// positions. The title id has no place in a team setting.
		/// </summary>
		public static TeamSetting Create(int accountId, string teamName, int teamId, IList<HeroSetting> heroes, IList<int> cards, HeroOrder order, int titleId, FormationTypes formation, int formationBuffFront, int formationBuffRear, int formationBuffCommon)
		{
			TeamSetting setting = new TeamSetting();
			setting.AccountId = accountId;
			setting.TeamName = teamName;
			setting.TeamId = teamId;
			setting.InitialOrder = order;
			setting.Formation = formation;
			setting.FormationBuffFront = formationBuffFront;
			setting.FormationBuffRear = formationBuffRear;
			setting.FormationBuffCommon = formationBuffCommon;
			if (heroes != null)
			{
				for (int i = 0; i < heroes.Count; ++i)
				{
					setting.DeployHeroSetting(i, heroes[i]);
				}
			}
			if (cards != null)
			{
				foreach (int card in cards)
				{
					setting.StrategyCards.Add(card);
				}
			}
			return setting;
		}

		/// <summary>
		/// An arena team as its hero slots list it (hero i in slot i), with no cards and the
		/// default formation.
		/// </summary>
		public static TeamSetting CreateArenaTeam(int accountId, string teamName, int teamId, IEnumerable<A.HeroSlotInfo> heroes)
		{
			List<HeroSetting> heroSettings = new List<HeroSetting>();
			foreach (A.HeroSlotInfo hero in heroes)
			{
				heroSettings.Add(HeroSettingFactory.ToHeroSetting(hero.HeroData, hero.RuneData));
			}
			return Create(accountId, teamName, teamId, heroSettings, null, HeroOrder.None, 0, default(FormationTypes), 0, 0, 0);
		}

		/// <summary>
		/// A friend's team from the team info the server sends (heroes in list order, formation and
		/// its buffs); the team id is 0.
		/// </summary>
		public static TeamSetting CreateFriendTeamSetting(int accountId, string teamName, A.TeamInfo teamInfo, IList<int> cards, HeroOrder order, int titleId)
		{
			List<HeroSetting> heroes = new List<HeroSetting>();
			if (teamInfo.HERO_LIST != null)
			{
				foreach (A.HeroSlotInfo heroInfo in teamInfo.HERO_LIST)
				{
					heroes.Add(HeroSettingFactory.ToHeroSetting(heroInfo.HeroData, heroInfo.RuneData));
				}
			}
			return Create(accountId, teamName, 0, heroes, cards, order, titleId, (FormationTypes)teamInfo.FormationId, teamInfo.FormationBuffFront, teamInfo.FormationBuffRear, teamInfo.FormationBuffCommon);
		}
	}
}
