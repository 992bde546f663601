/*
 * Describes one hero for JSON, covering id, name, type, gender, initial statuses, skills by slot
 * and tags. The type and gender are written as enum names rather than numbers. The constructor
 * starts the three collections empty, so a new hero never has null collections. SortDictionary
 * puts each skill's action frames in order and rebuilds the skill table in ascending slot order.
 */
using VALMEBEX.GameLogic.Character;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VALMEBEX.GameLogic.Data
{
    [Serializable]
    public class HeroData
    {
        public HeroData()
        {
            this.SkillTable = new Dictionary<SkillSlots, HeroSkillActionData>();
            this.InitialStatus = new List<HeroStatus>();
            this.Tags = new List<int>();
        }

        public int HeroId { get; set; }
        public string Name { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public HeroTypes HeroType { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public Gender Gender { get; set; }

        [System.ComponentModel.DefaultValue(false)]
        public bool HasNormalAttackVariation { get; set; }

        [System.ComponentModel.DefaultValue(0)]
        public int HeroProtypeId { get; set; }

        public IList<HeroStatus> InitialStatus { get; private set; }

        public IDictionary<SkillSlots, HeroSkillActionData> SkillTable { get; private set; }


        public IList<int> Tags { get; private set; }

        /// <summary>
        /// Each skill's frames are sorted first, and then SkillTable is replaced by a new
        /// dictionary filled in ascending key order. For example, slots added in the order B then A
        /// are added back as A then B. Code holding the old dictionary keeps the unsorted one.
        /// </summary>
        public void SortDictionary() {
            foreach (var keyValue in this.SkillTable)
            {
                keyValue.Value.SortActionFrames();
            }
            var sortedDict = from keyValue in this.SkillTable orderby keyValue.Key ascending select keyValue;
            this.SkillTable = sortedDict.ToDictionary((keyItem) => { return keyItem.Key; }, (valueItem)=> {return valueItem.Value;});
        }

    }
    

    public class HeroDataJson : JsonSQLiteData<int>
    {
    }

}
