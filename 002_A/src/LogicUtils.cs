using System.Linq;
using Battle;
using VALMEBEX.GameLogic.Logic;

namespace VALMEBEX.GameLogic
{
	public static class LogicUtils
	{
		/// <summary>
		/// The skill of the battle's hero with the given id; null when the hero or the skill is not there.
		/// </summary>
		public static SkillState GetSkillById(BattleBase battle, EntityId heroId, int skillId)
		{
			Hero2 hero = battle.FindHero(heroId);
			return hero == null ? null : hero.SkillSlots.Values.FirstOrDefault(s => s != null && s.SkillId == skillId);
		}
	}
}
