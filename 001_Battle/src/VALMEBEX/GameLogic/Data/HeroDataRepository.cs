/*
 * Holds the hero definitions, keyed by hero id and loaded from a JSON file, and answers lookups by
 * id or by name through one shared instance. Load replaces the whole table. Id lookups and Ids
 * call the base class's OnTheFly before reading it, while name lookups, SetValue and the
 * HeroData-based skill helper read the table directly. CheckValidity runs four passes that only
 * log warnings through FMLogger. Its skill pass resolves ids through SkillDataRepository, so that
 * repository must already hold the skills or every one is reported.
 */
using VALMEBEX.Core.Diagnostics;
using VALMEBEX.Core.IO;
using VALMEBEX.GameLogic.Character;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using System;

namespace VALMEBEX.GameLogic.Data
{
    public class HeroDataRepository : JSONSQLiteRepository<int, HeroDataJson, HeroData>
    {
        /// <summary>
        /// Private so that the only instance is the one created in Nested and exposed by Instance.
        /// </summary>
        private HeroDataRepository()
        {
        }

        public void Load(string filePath)
        {
            // The old dictionary is emptied before being replaced, so anything still holding it
            // sees it empty afterwards.
            if (dataTable != null)
            {
                dataTable.Clear();
            }

            // If reading or parsing throws, the old table has already been cleared and
            // onTheFlyCompleted is left as it was; the flag is set only after the new table is in
            // place.
            string json = TextFileHelper.Load(filePath, System.Text.Encoding.UTF8);

            dataTable = JsonConvert.DeserializeObject<IDictionary<int, HeroData>>(json);

            onTheFlyCompleted = true;
        }

        public bool TryGetValue(int heroId, out HeroData data)
        {
            // Find by id and GetActiveSkillSpawnData by id both go through here, so OnTheFly runs
            // before the dictionary is read.
            OnTheFly(heroId);

            return dataTable.TryGetValue(heroId, out data);
        }

        public HeroData Find(int heroId)
        {
            // Stays null for an unknown id, because TryGetValue then writes the default value.
            HeroData data = null;
            TryGetValue(heroId, out data);
            return data;
        }

        public IEnumerable<int> Ids
        {
            get
            {
                // Called without an id, unlike TryGetValue; the keys come straight from the table,
                // not from a copy.
                OnTheFly();
                return dataTable.Keys;
            }
        }

        public static HeroDataRepository Instance
        {
            get { return Nested.instance; }
        }

        public void SetValue(int heroId, HeroData data)
        {
            // Remove-then-Add makes this an insert-or-replace, where a plain Add would throw on an
            // existing id. No OnTheFly call is made, so it writes to whatever is already loaded.
            if (dataTable.ContainsKey(heroId))
            {
                dataTable.Remove(heroId);
            }

            dataTable.Add(heroId, data);
        }

        public int FindId(string uniqueName)
        {
            HeroData data = Find(uniqueName);

            // An unknown name yields HeroSetting.InvalidHeroId (-1).
            if (data != null) return data.HeroId;

            return HeroSetting.InvalidHeroId;
        }

        public HeroData Find(string uniqueName)
        {
            // A linear scan with an ordinal, case-insensitive compare, so "Knight" and "KNIGHT"
            // find the same hero. If several heroes share a name, the first in the dictionary's
            // enumeration order wins. The deferred query is evaluated twice, once by Any and once
            // by First.
            var data = dataTable.Where(v => string.Compare(v.Value.Name, uniqueName, StringComparison.OrdinalIgnoreCase) == 0).Select(v => v.Value);

            if (data.Any() == false) return null;
            return data.First();
        }

        public override void CheckValidity()
        {
            // Each pass logs and moves on; none stops at the first problem or changes the data.
            CheckHeroType();
            CheckProtoType();
            CheckInitialStatus();
            CheckSkillTable();
        }

        private void CheckHeroType()
        {
            // Any HeroType other than these five is reported, including values outside the enum's
            // named members.
            var heroDatas = dataTable.Where(heroData => heroData.Value.HeroType != HeroTypes.Tanker
                && heroData.Value.HeroType != HeroTypes.Supporter
                && heroData.Value.HeroType != HeroTypes.RangeDealer
                && heroData.Value.HeroType != HeroTypes.MeleeDealer
                && heroData.Value.HeroType != HeroTypes.MagicDealer);

            if (heroDatas == null) return;

            foreach (var heroData in heroDatas)
            {
                FMLogger.Warning("[HeroDataRepository] [{0}/{1}] has invalid heroType [{2}]",
                    heroData.Value.Name,
                    heroData.Value.HeroId,
                    heroData.Value.HeroType);
            }
        }

        private void CheckProtoType()
        {
            // Only one level of inheritance is allowed: a hero's prototype must exist and must not
            // have a prototype of its own. For hero 5 with prototype 3, whose prototype is 1, the
            // warning reads "1 -> 3 -> 5".
            var heroes = dataTable.Where(hero => hero.Value.HeroProtypeId != Constants.InvalidId);

            foreach (var hero in heroes)
            {
                if (dataTable.ContainsKey(hero.Value.HeroProtypeId))
                {
                    if (dataTable[hero.Value.HeroProtypeId].HeroProtypeId == Constants.InvalidId) continue;

                    FMLogger.Warning("[HeroDataRepository] Deep Inheritance found {0} -> {1} -> {2}",
                        dataTable[hero.Value.HeroProtypeId].HeroProtypeId,
                        hero.Value.HeroProtypeId,
                        hero.Value.HeroId);
                    continue;
                }

                FMLogger.Warning("[HeroDataRepository] {0} inherites not existing parent {1}",
                    hero.Value.HeroId,
                    hero.Value.HeroProtypeId);
            }
        }

        private void CheckInitialStatus()
        {
            foreach (var data in dataTable)
            {
                // Heroes with no initial statuses need no check.
                if (data.Value.InitialStatus == null || data.Value.InitialStatus.Count == 0) continue;

                // Immunities from ImmuneMelee to ImmuneBlind inclusive are accepted, plus
                // Metamorph and Rage below.
                var invalidInitStatus = data.Value.InitialStatus.Where(status => (status < HeroStatus.ImmuneMelee)
                        || (status > HeroStatus.ImmuneBlind));

                if (invalidInitStatus != null)
                {
                    foreach (var status in invalidInitStatus)
                    {
                        if (status == HeroStatus.Metamorph || status == HeroStatus.Rage)
                        {
                            continue;
                        }

                        FMLogger.Warning("[HeroDataRepository] {0} has invalid initial status {1}", data.Value.HeroId, status);
                    }
                }
            }
        }

        private void CheckSkillTable()
        {
            foreach (var data in dataTable)
            {
                // SkillTable is enumerated without a null check, so a hero with a null table
                // throws a NullReferenceException here.
                foreach(var skill in data.Value.SkillTable)
                {
                    // The id is checked before the Obsolete slot test. An unknown skill id is
                    // therefore reported even in an Obsolete slot, while the remaining checks are
                    // skipped for that slot.
                    var skillData = SkillDataRepository.Instance.Find(skill.Value.SkillId);

                    if (skillData == null)
                    {
                        FMLogger.Warning("[HeroDataRepository] {0} has invalid skill. skillId {1} not exists in skilldataRepository.",
                            data.Value.HeroId, skill.Value.SkillId);
                        continue;
                    }

                    if (skill.Key == SkillSlots.Obsolete)
                    {
                        continue;
                    }

                    if (skill.Value.ActionType == SkillActionTypes.None)
                    {
                        FMLogger.Warning("[HeroDataRepository] {0} has invalid skill {1}. ActionType undifined.",
                            data.Value.HeroId, skill.Value.SkillId);
                        continue;
                    }

                    int endFrame = 0;
                    // Every non-obsolete skill needs a frame named exactly "End", and the other
                    // frames are measured against it.
                    if (!skill.Value.ActionFrames.TryGetValue("End", out endFrame))
                    {
                        FMLogger.Warning("[HeroDataRepository] {0} has invalid skill {1}. EndFrame undifined.",
                            data.Value.HeroId, skill.Value.SkillId);
                        continue;
                    }

                    // Any other frame must come strictly before End. With End at 30, a frame "Hit"
                    // at 30 is reported and one at 29 is not. Keys that merely contain "End", such
                    // as "LoopEnd", are exempt.
                    var invalidFrames = skill.Value.ActionFrames.Where(actionFrame => actionFrame.Value >= endFrame &&
                        !actionFrame.Key.Contains("End"));

                    if (invalidFrames == null) continue;

                    foreach (var actionFrame in invalidFrames)
                    {
                        FMLogger.Warning("[HeroDataRepository] {0} has invalid action frame in skill {1}. {2}/{3} is greater or equal to Endframe.",
                            data.Value.HeroId, skill.Value.SkillId, actionFrame.Key, actionFrame.Value);
                    }
                }
            }
        }

        private class Nested
        {
            /// <summary>
            /// The one shared instance, built by the nested class's static initializer.
            /// </summary>
            internal static readonly HeroDataRepository instance = new HeroDataRepository();
        }

        /// <summary>
        /// The hero's skill action in this slot (its skill id and action frames), or null for an
        /// unknown hero or an empty slot.
        /// </summary>
        public HeroSkillActionData GetActiveSkillSpawnData(int heroId, SkillSlots slot)
        {
            HeroData heroData;
            // Goes through TryGetValue, so OnTheFly runs; an unknown hero gives null without
            // touching any skill table.
            return TryGetValue(heroId, out heroData) ? GetActiveSkillSpawnData(heroData, slot) : null;
        }

        public HeroSkillActionData GetActiveSkillSpawnData(HeroData heroData, SkillSlots slot)
        {
            HeroSkillActionData action;
            // Reads heroData.SkillTable directly with no OnTheFly call, so heroData must not be
            // null.
            return heroData.SkillTable.TryGetValue(slot, out action) ? action : null;
        }
    }
}
