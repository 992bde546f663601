/*
 * Describes a rectangle-shaped area skill with width and height lists per level. Its scale
 * relative to level one is computed from the width list alone, so height entries never change
 * GetAreaScalePerLevelOne.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace VALMEBEX.GameLogic.Data
{
    public class ObbAreaSkillData : AreaSkillData
    {
        [JsonIgnore]
        public override ShapeTypes Shape { get { return ShapeTypes.Rectangle; } }

        public IList<float> WidthByLevel { get; private set; }

        public IList<float> HeightByLevel { get; private set; }

        public override float GetAreaScalePerLevelOne(int level)
        {
            return ScaleToLevelOne(WidthByLevel, level);
        }

        public ObbAreaSkillData()
        {
            WidthByLevel = new List<float>();
            HeightByLevel = new List<float>();
        }
    }
}
