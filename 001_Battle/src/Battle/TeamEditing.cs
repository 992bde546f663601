namespace Battle
{
    using System.Collections.Generic;
    using System.Linq;
    using VALMEBEX.GameLogic.Data;

    /// <summary>
    /// The player's line-up edited outside a battle (the client's team screens): heroes by slot,
    /// the formation and its buff levels.
    /// </summary>
    public partial class Team
    {
        /// <summary>
        /// Hero i goes to slot i; a null hero leaves its slot as it was.
        /// </summary>
        public void AddList(IEnumerable<Hero2> heroes)
        {
            int slot = 0;
            foreach (Hero2 hero in heroes)
            {
                if (hero != null)
                {
                    this.allHeroes[slot] = hero;
                }
                ++slot;
            }
        }

        public void SwapHeroes(int firstSlot, int secondSlot)
        {
            Hero2 first = this.GetHero(firstSlot);
            Hero2 second = this.GetHero(secondSlot);
            this.allHeroes.Remove(firstSlot);
            this.allHeroes.Remove(secondSlot);
            if (second != null)
            {
                this.allHeroes[firstSlot] = second;
            }
            if (first != null)
            {
                this.allHeroes[secondSlot] = first;
            }
        }

        /// <summary>
        /// The buff levels stay with the team when its formation changes.
        /// </summary>
        public void ChangeFormation(FormationTypes type)
        {
            this.AddFormation(type, this.GetFormationBuff(FormationBuffPositionType.Front), this.GetFormationBuff(FormationBuffPositionType.Rear), this.GetFormationBuff(FormationBuffPositionType.Common));
        }

        public void UpdateFormationBuff(int buffFront, int buffRear, int buffCommon)
        {
            this.AddFormation(this.Formation.Type, buffFront, buffRear, buffCommon);
        }

        /// <summary>
        /// Rates every member's power again, after its level, grade or equipment changed.
        /// </summary>
        public void UpdateTotalBattlePower()
        {
            foreach (Hero2 hero in this.Members.Where(h => h != null))
            {
                hero.RatePower();
            }
        }

        public bool Contains(int heroIndex)
        {
            return this.Members.Any(h => h != null && h.HeroIndex == heroIndex);
        }

        public bool ContainsHeroId(int heroId)
        {
            return this.Members.Any(h => h != null && h.HeroId == heroId);
        }

        /// <summary>
        /// The team's power: its members' ratings summed.
        /// </summary>
        public AggregatePower RatePower()
        {
            return new AggregatePower(this.Members.Where(h => h != null).Select(h => h.PowerStats));
        }
    }

    public partial class Hero2
    {
        internal PowerStats PowerStats
        {
            get { return this.powerStats; }
        }
    }
}
