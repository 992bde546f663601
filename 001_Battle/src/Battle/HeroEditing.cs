/*
 * Rebuilds a hero's stats whenever its level, grade, equipment, runes or skin change. Each public
 * edit first updates the inventory or picks the target grade and level, then calls RebuildStats.
 * RebuildStats loads the table row for the hero's id, grade and level, resets the stat tracker
 * with a clone of it, re-sums the inventory's bonuses and adds each one on top. The inventory
 * keeps items and runes in slot-keyed dictionaries, and its summed bonuses are read both by
 * RebuildStats and by EquipmentSumOf. Skill levels are the one edit that leaves stats untouched.
 */
namespace Battle
{
    using System.Collections.Generic;
    using System.Linq;
    using VALMEBEX.Core.NMath;
    using VALMEBEX.GameLogic.Character;
    using VALMEBEX.GameLogic.Data;
    using VALMEBEX.GameLogic.Items;

    /// <summary>
    /// Changes made to a hero outside battle (level, grade, items, runes, skills, skin); each change
    /// rebuilds the stats from the hero's table row plus the equipment bonuses.
    /// </summary>
    public partial class Hero2
    {
        /// <summary>
        /// Reads the sums built by the last RebuildBonuses call; a stat that no active option or
        /// rune touches reads 0.
        /// </summary>
        public float EquipmentSumOf(ItemStatType stat)
        {
            float value;
            return this.equipment.StatBonuses.TryGetValue(stat, out value) ? value : 0f;
        }

        public void SetLevel(int level)
        {
            // If the table has no row for the current grade at this level, RebuildStats returns
            // early and nothing changes.
            this.RebuildStats(this.Grade, level);
        }

        public void ApplyGradeUp()
        {
            // The grade rises only when a row exists for grade + 1 at the current level; otherwise
            // Grade keeps its value, so a call at the top grade changes nothing.
            this.RebuildStats(this.Grade + 1, this.Level);
        }

        public void EquipItem(ItemInstance item)
        {
            // Null items and instances without an item are ignored: no slot is cleared and stats
            // are not rebuilt.
            if (item == null || !item.HasItem)
            {
                return;
            }
            // The item goes into the slot its own ItemSlot names and replaces whatever was there.
            this.equipment.SetItem(item.ItemSlot, item);
            this.RebuildStats(this.Grade, this.Level);
        }

        public void UnequipItem(ItemSlot slot)
        {
            // Passing null makes SetItem remove the slot's entry; an already empty slot stays
            // empty, but stats are still rebuilt.
            this.equipment.SetItem(slot, null);
            this.RebuildStats(this.Grade, this.Level);
        }

        public void EquipRune(RuneSlot slot, RuneStat rune)
        {
            // A null rune removes the slot's entry, the same as UnequipRune.
            this.equipment.SetRune(slot, rune);
            this.RebuildStats(this.Grade, this.Level);
        }

        public void UnequipRune(RuneSlot slot)
        {
            this.equipment.SetRune(slot, null);
            this.RebuildStats(this.Grade, this.Level);
        }

        /// <summary>
        /// RuneSlot.None when no slot holds the rune.
        /// </summary>
        public RuneSlot FindRuneSlotBy(int runeIndex)
        {
            return this.equipment.FindRuneSlot(runeIndex);
        }

        public int ActivatedPassiveRuneCount(RuneType type)
        {
            // A rune without a stat is skipped even if its type matches.
            return this.equipment.Runes.Count(rune => rune.HasStat && rune.RuneType == type);
        }

        /// <summary>
        /// Sets the level of a learnt skill; a slot the hero has no skill in is ignored.
        /// </summary>
        public void UpgradeSkill(SkillSlots slot, int level, MersenneTwister random)
        {
            SkillState skill;
            if (this.skillBook.Skills.TryGetValue(slot, out skill))
            {
                // Out-of-range levels are clamped, e.g. a level above SkillState.MaxLevel becomes
                // MaxLevel; stats are not rebuilt for a skill change.
                skill.Level = MathHelper.Clamp(level, SkillState.MinLevel, SkillState.MaxLevel);
            }
        }

        /// <summary>
        /// Drops the stat changes added for a team (formation buffs etc.), keeping the equipment bonuses.
        /// </summary>
        public void ClearTeamBasedOptions()
        {
            // RebuildStats resets the tracker from the table row, which discards every bonus added
            // since, and then re-adds only the equipment bonuses.
            this.RebuildStats(this.Grade, this.Level);
        }

        public void SetPrivateSkin(SkinLoadout skin)
        {
            // The skin is equipped before the rebuild, so the rebuild sees the new skin.
            this.EquipSkin(skin);
            this.RebuildStats(this.Grade, this.Level);
        }

        private void RebuildStats(int grade, int level)
        {
            HeroStats stats = HeroStatRepository.Instance.Find(this.HeroId, grade, level);
            if (stats == null)
            {
                return;
            }
            this.Grade = grade;
            // Checked before the reset because the bonuses can change MaxHitPoint: at 500 of 500
            // with the max rising to 600, hp becomes 600; at 300 of 500 with the max falling to
            // 250, hp becomes 250; at 300 with the max rising, hp stays 300.
            bool full = this.hitPoint >= this.MaxHitPoint;
            // The tracker is reset from a clone, so the bonuses added next do not alter the row
            // the repository returned.
            this.statTracker.Reset(stats);
            // Bonuses are re-summed from scratch, so removed items and runes stop counting.
            this.equipment.RebuildBonuses();
            foreach (var bonus in this.equipment.StatBonuses)
            {
                this.AddStatBonus(bonus.Key, bonus.Value, 0);
            }
            // Speed is copied to the moving entity only after the bonuses are in, so speed bonuses
            // take effect.
            this.MovingEntity.MaxSpeed = this.CurrentStat.MaxSpeed;
            this.hitPoint = full ? this.MaxHitPoint : System.Math.Min(this.hitPoint, this.MaxHitPoint);
            // The power rating is refreshed last, from the rebuilt stats.
            this.RatePower();
        }
    }

    public partial class Inventory
    {
        internal void SetItem(ItemSlot slot, ItemInstance item)
        {
            // A dictionary keyed by slot holds at most one item per slot; null clears the slot.
            if (item == null)
            {
                this.items.Remove(slot);
            }
            else
            {
                this.items[slot] = item;
            }
        }

        internal void SetRune(RuneSlot slot, RuneStat rune)
        {
            if (rune == null)
            {
                this.runes.Remove(slot);
            }
            else
            {
                this.runes[slot] = rune;
            }
        }

        internal RuneSlot FindRuneSlot(int runeIndex)
        {
            // If two slots hold the same rune index, which slot comes back depends on the
            // dictionary's enumeration order.
            foreach (var rune in this.runes)
            {
                if (rune.Value.RuneIndex == runeIndex)
                {
                    return rune.Key;
                }
            }
            return RuneSlot.None;
        }

        /// <summary>
        /// Sums the active options of the items (their data's stats, the default one at the item's enchant count, as the client's
        /// item info shows them), item sets and skin, and the rune stats, by stat type.
        /// </summary>
        internal void RebuildBonuses()
        {
            // Cleared first, so every call builds the sums from nothing.
            this.statBonuses.Clear();
            var options = new List<ItemOption>();
            foreach (ItemInstance item in this.Items)
            {
                ItemData data = ItemDataRepository.Instance.Find(item.ItemId);
                // Items whose id has no data row add no options.
                if (data != null)
                {
                    // The default stat's value comes from the item's enchant count; then every
                    // ItemStats entry after the first is added as stored, so the first entry is
                    // left out and the default stat stands in its place.
                    options.Add(new ItemOption(data.DefaultStatType, EnchantStatPerCount.CalcValue(data, item.EnchantCount)));
                    options.AddRange(data.ItemStats.Skip(1));
                }
            }
            if (this.SetOptions != null)
            {
                options.AddRange(this.SetOptions);
            }
            if (this.SkinOptions != null)
            {
                options.AddRange(this.SkinOptions);
            }
            // Set and skin options pass the same IsActive filter as item options.
            foreach (ItemOption option in options.Where(o => o.IsActive))
            {
                this.AddBonus(option.StatType, option.Value);
            }
            // Runes are not filtered by IsActive; HasStat alone decides.
            foreach (RuneStat rune in this.Runes.Where(r => r.HasStat))
            {
                this.AddBonus(rune.StatType, rune.Value);
            }
        }

        private void AddBonus(ItemStatType type, float value)
        {
            float sum;
            // TryGetValue leaves sum at 0 for a new type, so two bonuses of 10 and 5 to the same
            // stat sum to 15.
            this.statBonuses.TryGetValue(type, out sum);
            this.statBonuses[type] = sum + value;
        }
    }

    internal partial class StatTracker
    {
        internal void Reset(HeroStats stat)
        {
            this.DefaultStat = (HeroStats)stat.Clone();
            this._relatedSkillIds.Clear();
            this.Recalculate();
        }
    }
}
