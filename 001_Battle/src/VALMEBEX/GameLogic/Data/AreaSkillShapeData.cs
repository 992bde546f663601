using System.Collections.Generic;
using Newtonsoft.Json;

namespace VALMEBEX.GameLogic.Data
{
	/// <summary>
	/// An area that hits Count times, every Interval frames, after StartDelay frames.
	/// </summary>
	public struct AreaHitIntervalProperty
	{
		public int Count { get; set; }

		public int Interval { get; set; }

		public int StartDelay { get; set; }
	}

	/// <summary>
	/// How an area that overlaps its targets changes while it lasts.
	/// </summary>
	public struct AreaCollisionProperty
	{
		public AreaTransformTypes TransformType { get; set; }
	}

	public class CircleAreaSkillData : AreaSkillData
	{
		[JsonIgnore]
		public override ShapeTypes Shape { get { return ShapeTypes.Circle; } }

		public IList<float> RadiusByLevel { get; private set; }

		/// <summary>
		/// Ratio of this level's radius to level one; levels past the list give 1.
		/// </summary>
		public override float GetAreaScalePerLevelOne(int level)
		{
			return ScaleToLevelOne(RadiusByLevel, level);
		}

		public CircleAreaSkillData()
		{
			RadiusByLevel = new List<float>();
		}
	}

	public class FanAreaSkillData : AreaSkillData
	{
		[JsonIgnore]
		public override ShapeTypes Shape { get { return ShapeTypes.Fan; } }

		public IList<float> RadiusByLevel { get; private set; }

		/// <summary>
		/// The angle between one arm of the fan and its middle, in degrees.
		/// </summary>
		public IList<float> AngleByLevel { get; private set; }

		public override float GetAreaScalePerLevelOne(int level)
		{
			return ScaleToLevelOne(RadiusByLevel, level);
		}

		public FanAreaSkillData()
		{
			RadiusByLevel = new List<float>();
			AngleByLevel = new List<float>();
		}
	}

	/// <summary>
	/// An area covering the whole battleground; its size does not change with the level.
	/// </summary>
	public class EntireAreaSkillData : AreaSkillData
	{
		[JsonIgnore]
		public override ShapeTypes Shape { get { return ShapeTypes.EntireMap; } }

		public override float GetAreaScalePerLevelOne(int level)
		{
			return 1.0f;
		}
	}
}
