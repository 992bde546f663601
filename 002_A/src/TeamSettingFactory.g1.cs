using System.Collections.Generic;
using VALMEBEX.GameLogic.Character;

namespace VALMEBEX.GameLogic.Data
{
	public static partial class TeamSettingFactory
	{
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
