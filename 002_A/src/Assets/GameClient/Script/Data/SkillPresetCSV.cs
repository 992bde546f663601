/*
 * Holds a skill preset as a SQLite row and as a read-only object built from that row. Each preset
 * is a staged battle for one caster hero's UI skill slot: a battleground, two formations, up to
 * four allies and five enemies with placements, the skill slot actually used, a target hero and a
 * reset delay. SkillPresetCSV is the flat row, with plain ints for slots and formations.
 * SkillPreset copies a row field by field and casts those ints to the SkillSlots and
 * FormationTypes enums. It also builds the numeric preset id that the repository uses as its key.
 */
using UnityEngine;
using SQLite;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.Core;
using VALMEBEX.GameLogic.Character;
using Assets.GameClient.Script.Data;

namespace Assets.GameClient.Script.Data
{
    [SerializationType(SerializationTypes.UseAttribute)]
    public class SkillPresetCSV : ISQLiteData
    {
        public SkillPresetCSV() { }

        /// <summary>
        /// CasterHeroId and UISkillSlot together form the row's key, so each caster/slot pair can
        /// have only one row.
        /// </summary>
        [CompositePrimaryKey]
        public int CasterHeroId { set; get; }
        [CompositePrimaryKey]
        public int UISkillSlot { set; get; }
        /// <summary>
        /// IsValid is computed and not stored. A row with either key part at 0 is invalid, and the
        /// repository drops such rows before building presets.
        /// </summary>
        [Battle.Computed]
        [SQLite.Ignore]
        public bool IsValid { get { return CasterHeroId != 0 && UISkillSlot != 0; } }

        public string BattleGroundName { set; get; }
        /// <summary>
        /// Formation values are cast straight to FormationTypes in SkillPreset. An int outside the
        /// enum still casts without error.
        /// </summary>
        public int CasterFormation { set; get; }
        public int EnemyFormation { set; get; }
        public int CasterPlacement { set; get; }

        /// <summary>
        /// An ally or enemy slot with hero id 0 counts as empty, because IsAllyHero and IsEnemyHero
        /// reject 0 before comparing.
        /// </summary>
        public int Ally01HeroId { set; get; }
        public int Ally01Placement { set; get; }
        public int Ally02HeroId { set; get; }
        public int Ally02Placement { set; get; }
        public int Ally03HeroId { set; get; }
        public int Ally03Placement { set; get; }
        public int Ally04HeroId { set; get; }
        public int Ally04Placement { set; get; }

        public int Enemy01HeroId { set; get; }
        public int Enemy01Placement { set; get; }
        public int Enemy02HeroId { set; get; }
        public int Enemy02Placement { set; get; }
        public int Enemy03HeroId { set; get; }
        public int Enemy03Placement { set; get; }
        public int Enemy04HeroId { set; get; }
        public int Enemy04Placement { set; get; }
        public int Enemy05HeroId { set; get; }
        public int Enemy05Placement { set; get; }

        /// <summary>
        /// ActualSkillSlot is kept apart from UISkillSlot, so the slot used in battle can differ
        /// from the slot the preset is filed under.
        /// </summary>
        public int ActualSkillSlot { set; get; }
        public int TargetHeroId { set; get; }
        public int ResetDelay { set; get; }

    }

    public class SkillPreset
    {
        /// <summary>
        /// Copies every column from the row. The row must not be null, or the first property read
        /// throws NullReferenceException.
        /// </summary>
        public SkillPreset(SkillPresetCSV csv)
        {
            CasterHeroId = csv.CasterHeroId;
            CasterPlacement = csv.CasterPlacement;
            UISkillSlot = (SkillSlots)csv.UISkillSlot;
            ActualSkillSlot = (SkillSlots)csv.ActualSkillSlot;
            TargetHeroId = csv.TargetHeroId;
            ResetDelay = csv.ResetDelay;

            BattleGroundName = csv.BattleGroundName;
            CasterFormation = (FormationTypes)csv.CasterFormation;
            EnemyFormation = (FormationTypes)csv.EnemyFormation;

            Ally01HeroId = csv.Ally01HeroId;
            Ally01Placement = csv.Ally01Placement;
            Ally02HeroId = csv.Ally02HeroId;
            Ally02Placement = csv.Ally02Placement;
            Ally03HeroId = csv.Ally03HeroId;
            Ally03Placement = csv.Ally03Placement;
            Ally04HeroId = csv.Ally04HeroId;
            Ally04Placement = csv.Ally04Placement;

            Enemy01HeroId = csv.Enemy01HeroId;
            Enemy01Placement = csv.Enemy01Placement;
            Enemy02HeroId = csv.Enemy02HeroId;
            Enemy02Placement = csv.Enemy02Placement;
            Enemy03HeroId = csv.Enemy03HeroId;
            Enemy03Placement = csv.Enemy03Placement;
            Enemy04HeroId = csv.Enemy04HeroId;
            Enemy04Placement = csv.Enemy04Placement;
            Enemy05HeroId = csv.Enemy05HeroId;
            Enemy05Placement = csv.Enemy05Placement;
        }

        public int CasterHeroId { get; private set; }
        public int CasterPlacement { get; private set; }
        public SkillSlots UISkillSlot { get; private set; }
        public SkillSlots ActualSkillSlot { get; private set; }
        public int TargetHeroId { get; private set; }
        public int ResetDelay { get; private set; }

        public string BattleGroundName { get; private set; }
        public FormationTypes CasterFormation { get; private set; }
        public FormationTypes EnemyFormation { get; private set; }
        public int Ally01HeroId { get; private set; }
        public int Ally01Placement { get; private set; }
        public int Ally02HeroId { get; private set; }
        public int Ally02Placement { get; private set; }
        public int Ally03HeroId { get; private set; }
        public int Ally03Placement { get; private set; }
        public int Ally04HeroId { get; private set; }
        public int Ally04Placement { get; private set; }

        public int Enemy01HeroId { get; private set; }
        public int Enemy01Placement { get; private set; }
        public int Enemy02HeroId { get; private set; }
        public int Enemy02Placement { get; private set; }
        public int Enemy03HeroId { get; private set; }
        public int Enemy03Placement { get; private set; }
        public int Enemy04HeroId { get; private set; }
        public int Enemy04Placement { get; private set; }
        public int Enemy05HeroId { get; private set; }
        public int Enemy05Placement { get; private set; }

        /// <summary>
        /// Packs a hero and a slot into one key as heroId * 100 + slot. For example, hero 1203 with
        /// slot value 2 gives 120302. Keys stay distinct only while slot values lie between 0 and
        /// 99.
        /// </summary>
        static public int GetPresetId(int heroId, SkillSlots skillSlot)
        {
            return heroId * 100 + (int)skillSlot;
        }

        /// <summary>
        /// The instance's key is built from its caster and UI slot, the same pair that keys the
        /// table row.
        /// </summary>
        public int GetPresetId()
        {
            return GetPresetId(CasterHeroId, UISkillSlot);
        }

        /// <summary>
        /// Returns false for 0 first, so empty ally slots never match. The caster's own id matches
        /// only if it also appears in an ally field.
        /// </summary>
        public bool IsAllyHero(int heroId)
        {
            if (heroId == 0)
                return false;

            if (heroId == Ally01HeroId)
                return true;
            if (heroId == Ally02HeroId)
                return true;
            if (heroId == Ally03HeroId)
                return true;
            if (heroId == Ally04HeroId)
                return true;

            return false;
        }

        /// <summary>
        /// Works like IsAllyHero but checks all five enemy slots, and 0 is again never a match.
        /// </summary>
        public bool IsEnemyHero(int heroId)
        {
            if (heroId == 0)
                return false;

            if (heroId == Enemy01HeroId)
                return true;
            if (heroId == Enemy02HeroId)
                return true;
            if (heroId == Enemy03HeroId)
                return true;
            if (heroId == Enemy04HeroId)
                return true;
            if (heroId == Enemy05HeroId)
                return true;

            return false;
        }
    }
}
