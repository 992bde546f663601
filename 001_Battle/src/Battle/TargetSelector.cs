/*
 * Describes how targets are picked: which side, hero type and status qualify, an optional priority
 * with its order and value, and how many to select. The constructor assigns the same defaults that
 * the DefaultValue attributes declare, and enums are written by Json.NET as their names.
 */
namespace Battle
{
	using VALMEBEX.GameLogic.Character;
	using VALMEBEX.GameLogic.Logic;
	using Newtonsoft.Json;
	using Newtonsoft.Json.Converters;
	using System.ComponentModel;

	public partial class TargetSelector
	{
		/// <summary>
		/// SelectCount's setter stores any value as given; this constant is not consulted by the
		/// members here.
		/// </summary>
		public const int MaxSelectLimit = 99;
		private TargetSide side;
		private PriorityOrder priorityOrder;
		private TargetPriority priority;
		private int? priorityValue;
		private HeroTypes targetType;
		private HeroStatus targetStatus;
		private int selectCount;

		public TargetSelector ()
		{
			// Side defaults to All but carries no DefaultValue attribute, so Json.NET
			// default-value handling treats default(TargetSide) as its default, which need not be
			// All.
			this.Side = TargetSide.All;
			this.TargetStatus = HeroStatus.None;
			this.TargetType = HeroTypes.All;
			this.Priority = TargetPriority.None;
			this.PriorityOrder = PriorityOrder.None;
			// A null PriorityValue means no value is given, distinct from zero.
			this.PriorityValue = default(int?);
			this.SelectCount = 1;
		}

		[JsonConverter(typeof(StringEnumConverter))]
		public TargetSide Side {
			get {
				return this.side;
			}
			set {
				this.side = value;
			}
		}

		[DefaultValue(VALMEBEX.GameLogic.Logic.PriorityOrder.None)]
		[JsonConverter(typeof(StringEnumConverter))]
		public PriorityOrder PriorityOrder {
			get {
				return this.priorityOrder;
			}
			set {
				this.priorityOrder = value;
			}
		}

		[JsonConverter(typeof(StringEnumConverter))]
		[DefaultValue(VALMEBEX.GameLogic.Logic.TargetPriority.None)]
		public TargetPriority Priority {
			get {
				return this.priority;
			}
			set {
				this.priority = value;
			}
		}

		public int? PriorityValue {
			get {
				return this.priorityValue;
			}
			set {
				this.priorityValue = value;
			}
		}

		[DefaultValue(VALMEBEX.GameLogic.Character.HeroTypes.All)]
		[JsonConverter(typeof(StringEnumConverter))]
		public HeroTypes TargetType {
			get {
				return this.targetType;
			}
			set {
				this.targetType = value;
			}
		}

		[JsonConverter(typeof(StringEnumConverter))]
		[DefaultValue(VALMEBEX.GameLogic.Character.HeroStatus.None)]
		public HeroStatus TargetStatus {
			get {
				return this.targetStatus;
			}
			set {
				this.targetStatus = value;
			}
		}

		[DefaultValue(1)]
		public int SelectCount {
			get {
				return this.selectCount;
			}
			set {
				this.selectCount = value;
			}
		}
	}

}
