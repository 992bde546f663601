/*
 * Stores a source-to-target entity table with string keys, built from each source id's ToString,
 * plus a duration. ToEntityTargets rebuilds an EntityId-keyed table with EntityId.Parse, so the
 * round trip depends on Parse accepting what ToString produces.
 */
namespace VALMEBEX.GameLogic.Replay
{
	using VALMEBEX.GameLogic.Logic;
	using System;
	using System.Collections.Generic;

	[Serializable]
	public class SetTargetSnapshot
	{
		public SetTargetSnapshot ()
		{
			this.SourceTargetTable = new Dictionary<string, EntityId> ();
		}

		public SetTargetSnapshot (IDictionary<EntityId, EntityId> sourceTargetTable, int duration)
		{
			this.LoadTargets (sourceTargetTable);
			this.Duration = duration;
		}

		public Dictionary<string, EntityId> SourceTargetTable { get; set; }

		public int Duration { get; set; }

		public void LoadTargets (IDictionary<EntityId, EntityId> targets)
		{
			this.SourceTargetTable = new Dictionary<string, EntityId> ();
			// A null table throws here, and two sources with the same string form make Add throw
			// ArgumentException.
			foreach (KeyValuePair<EntityId, EntityId> item in targets) {
				this.SourceTargetTable.Add (item.Key.ToString (), item.Value);
			}
		}

		public Dictionary<EntityId, EntityId> ToEntityTargets ()
		{
			Dictionary<EntityId, EntityId> dictionary = new Dictionary<EntityId, EntityId> ();
			foreach (KeyValuePair<string, EntityId> item in this.SourceTargetTable) {
				dictionary.Add (EntityId.Parse (item.Key), item.Value);
			}
			return dictionary;
		}
	}

}
