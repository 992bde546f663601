using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Newtonsoft.Json;

namespace VALMEBEX.GameLogic.Data
{
    public abstract class AreaSkillData : SkillData
    {
        [JsonIgnore]
        public abstract ShapeTypes Shape { get; }

        [DefaultValue(PositionSourceTypes.Fixed)]
        public PositionSourceTypes PositionSource { get; set; }

        public IList<int> HitFrames { get; private set; }

        public bool ShouldSerializeHitFrames()
        {
            // Explicit frames are written only when no hit interval is set and at least one frame
            // exists, so an interval always wins in the saved JSON.
            return !HitIntervalProperty.HasValue && this.HitFrames != null && this.HitFrames.Count > 0;
        }

        public abstract float GetAreaScalePerLevelOne(int level);

        /// <summary>
        /// Ratio of this level's size to level one's in a by-level list: 0 for an empty list, 1 past its end;
        /// level 0 or below throws, and a zero first size yields infinity or NaN.
        /// </summary>
        protected static float ScaleToLevelOne(IList<float> sizeByLevel, int level)
        {
            if (sizeByLevel == null || sizeByLevel.Count == 0)
                return 0;

            if (level > sizeByLevel.Count)
                return 1.0f;

            return sizeByLevel[level - 1] / sizeByLevel[0];
        }

        /// <summary>
        /// Turns frames like 5,2,5 into 2,5; a null list is left alone.
        /// </summary>
        public void SortAndRemoveDuplicatedHitFrames()
        {
            if (this.HitFrames == null)
                return;
            this.HitFrames = this.HitFrames.OrderBy(frame => frame).Distinct().ToList();
        }

        public AreaHitIntervalProperty? HitIntervalProperty { get; set; }

        public int Duration { get; set; }

        public AreaCollisionProperty? TransformProperty { get; set; }

        /// <summary>
        /// Frames from the skill's start until the area begins to hit (shown in the client's skill text).
        /// </summary>
        public int CastingTime { get; set; }

        /// <summary>
        /// Defaults mirror the DefaultValue attribute so a missing JSON field and a new object
        /// agree.
        /// </summary>
        protected AreaSkillData()
        {
            PositionSource = PositionSourceTypes.Fixed;
            HitFrames = new List<int>();
            HitIntervalProperty = null;
            TransformProperty = null;
        }
    }
}
