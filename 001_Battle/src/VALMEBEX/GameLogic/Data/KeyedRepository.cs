using System.Collections.Generic;

namespace VALMEBEX.GameLogic.Data
{
	/// <summary>
	/// The keyed table the repository bases share, and the lookups the game calls on all of them:
	/// each loads what it needs on demand first.
	/// </summary>
	public abstract class KeyedRepository<TKey, TValue>
	{
		protected IDictionary<TKey, TValue> dataTable;

		public abstract void OnTheFly(TKey key);

		public abstract void OnTheFly();

		/// <summary>
		/// Null (the default) when the key is missing.
		/// </summary>
		public TValue Find(TKey key)
		{
			TValue data;
			TryGetValue(key, out data);
			return data;
		}

		public bool TryGetValue(TKey key, out TValue data)
		{
			OnTheFly(key);
			return dataTable.TryGetValue(key, out data);
		}

		public IEnumerable<TKey> Ids
		{
			get
			{
				OnTheFly();
				return dataTable.Keys;
			}
		}
	}
}
