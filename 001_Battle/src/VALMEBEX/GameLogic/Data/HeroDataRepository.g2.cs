using VALMEBEX.GameLogic.Character;

namespace VALMEBEX.GameLogic.Data
{
    public partial class HeroDataRepository
    {
        /// <summary>
        /// The hero's skill action in this slot (its skill id and action frames), or null for an
        /// unknown hero or an empty slot.
        /// </summary>
        public HeroSkillActionData GetActiveSkillSpawnData(int heroId, SkillSlots slot)
        {
            HeroData heroData;
            return TryGetValue(heroId, out heroData) ? GetActiveSkillSpawnData(heroData, slot) : null;
        }

        public HeroSkillActionData GetActiveSkillSpawnData(HeroData heroData, SkillSlots slot)
        {
            HeroSkillActionData action;
            return heroData.SkillTable.TryGetValue(slot, out action) ? action : null;
        }
    }
}
