namespace Battle
{
    using VALMEBEX.GameLogic.Character;
    using VALMEBEX.GameLogic.Data;

    public partial class Hero2
    {
        /// <summary>
        /// The hero a setting makes, outside any battle: its grade and level's stats, skills and
        /// statuses, its power rated (the client shows and compares heroes and teams with it).
        /// </summary>
        public static Hero2 FromSetting(HeroSetting setting)
        {
            return FromSetting(setting, MatchTypes.None);
        }

        /// <summary>
        /// As FromSetting; skills disabled for the match type are left out.
        /// </summary>
        internal static Hero2 FromSetting(HeroSetting setting, MatchTypes matchType)
        {
            HeroStats stats = HeroStatRepository.Instance.Find(setting.HeroId, setting.Grade, setting.Level);
            HeroData data = HeroDataRepository.Instance.Find(setting.HeroId);
            Hero2 hero = Create(setting.HeroId, stats, data);
            hero.HeroIndex = setting.HeroIndex;
            hero.Condition = setting.Condition;
            if (setting.AttackModifier > 0)
            {
                hero.AttackModifier = setting.AttackModifier;
            }
            if (setting.HitPoint > 0 && setting.HitPoint < hero.MaxHitPoint)
            {
                hero.HitPoint = setting.HitPoint;
            }
            foreach (ItemSetting item in setting.ItemTable.Values)
            {
                ItemData itemData = ItemDataRepository.Instance.Find(item.ItemId);
                if (itemData != null)
                {
                    hero.equipment.SetItem(itemData.ItemSlot, new ItemInstance(item.ItemIndex, itemData, item.EnchantCount));
                }
            }
            foreach (var rune in setting.RuneTable)
            {
                hero.equipment.SetRune(rune.Key, rune.Value);
            }
            SkinData skinData = setting.Skin != null ? SkinDataRepository.Instance.Find(setting.HeroId, setting.Skin.Id) : null;
            if (skinData != null)
            {
                hero.EquipSkin(new SkinLoadout(skinData, setting.Skin));
            }
            hero.RebuildStats(setting.Grade, setting.Level);
            if (data != null)
            {
                foreach (var slot in data.SkillTable)
                {
                    SkillData skillData = SkillDataRepository.Instance.Find(slot.Value.SkillId);
                    if (skillData == null || skillData.DisabledMatchType != MatchTypes.None && matchType.HasType(skillData.DisabledMatchType))
                    {
                        continue;
                    }
                    int level;
                    if (!setting.SkillLevelTable.TryGetValue(slot.Key, out level))
                    {
                        level = SkillState.MinLevel;
                    }
                    hero.LearnSkill(slot.Key, SkillState.Create(skillData, level), slot.Value);
                }
                foreach (HeroStatus status in data.InitialStatus)
                {
                    hero.AddStatus(status, int.MaxValue);
                }
            }
            foreach (HeroStatus status in setting.InitialStatus)
            {
                hero.AddStatus(status, int.MaxValue);
            }
            hero.RatePower();
            return hero;
        }
    }

    public partial class Team
    {
        /// <summary>
        /// The team a setting makes, outside any battle: its heroes by slot, the formation buffs on them.
        /// </summary>
        public static Team FromSetting(TeamSetting setting)
        {
            Team team = new Team(setting);
            // The team's invoker (who casts its cards) keeps the setting's id, as a battle's team would.
            team.TeamInvoker = new Hero2();
            team.TeamInvoker.EntityId = setting.InvokerId;
            foreach (var slot in setting.SquadWithFormationSlot)
            {
                if (slot.Value != null)
                {
                    team.MemberMap[slot.Key] = Hero2.FromSetting(slot.Value);
                }
            }
            team.ApplyFormationBuffs();
            return team;
        }
    }
}
