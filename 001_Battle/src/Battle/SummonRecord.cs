/*
 * Immutable internal record linking a summoner to the hero it summoned, with a source id and an
 * independence flag. The summon tracker keeps these wrapped in TimedEffect entries inside a
 * HashSet.
 */
namespace Battle
{
	using VALMEBEX.GameLogic.Logic;

	internal class SummonRecord
	{
		private EntityId summonerId;
		private EntityId summonedHeroId;
		private int sourceId;
		private bool isIndependent;

		/// <summary>
		/// Nothing is validated; the values are stored as given and never change.
		/// </summary>
		public SummonRecord (EntityId summonerId, EntityId summonedHeroId, int sourceId, bool isIndependent)
		{
			this.SummonerId = summonerId;
			this.SummonedHeroId = summonedHeroId;
			this.SourceId = sourceId;
			this.IsIndependent = isIndependent;
		}

		public EntityId SummonerId {
			get {
				return this.summonerId;
			}
			private set {
				this.summonerId = value;
			}
		}

		public EntityId SummonedHeroId {
			get {
				return this.summonedHeroId;
			}
			private set {
				this.summonedHeroId = value;
			}
		}

		public int SourceId {
			get {
				return this.sourceId;
			}
			private set {
				this.sourceId = value;
			}
		}

		public bool IsIndependent {
			get {
				return this.isIndependent;
			}
			private set {
				this.isIndependent = value;
			}
		}
	}

}
