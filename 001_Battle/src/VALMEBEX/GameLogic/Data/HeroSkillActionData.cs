/*
 * Holds one hero skill action: the skill id, an action type that Json.NET reads and writes by enum
 * name, and named frame numbers, such as the "End" frame that HeroDataRepository checks the others
 * against.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;
using System.Linq;

namespace VALMEBEX.GameLogic.Data
{
    public class HeroSkillActionData
    {
        public HeroSkillActionData()
        {
            ActionFrames = new Dictionary<string, int>();
        }

        public HeroSkillActionData(int skillId, SkillActionTypes actionType)
        {
            SkillId = skillId;
            ActionType = actionType;
            ActionFrames = new Dictionary<string, int>();
        }

        public int SkillId
        {
            get;
            set;
        }

        [JsonConverter(typeof(StringEnumConverter))]
        public SkillActionTypes ActionType
        {
            get;
            set;
        }

        public IDictionary<string, int> ActionFrames
        {
            get;
            private set;
        }

        public void SortActionFrames()
        {
            // Rebuilds ActionFrames as a new dictionary from the pairs ordered by frame number,
            // with ties kept in their current order; anyone holding the old dictionary keeps the
            // unsorted one.
            var sortedFrames = ActionFrames.OrderBy(keyValue => keyValue.Value);
            ActionFrames = sortedFrames.ToDictionary(keyItem => keyItem.Key, valueItem => valueItem.Value);
        }
    }
}
