/*
 * Three generic abstract repositories cache rows read from SqliteStore so they are loaded from the
 * database once and then looked up in memory. The one-type variant keeps rows in a list, and the
 * keyed variant stores them in the inherited dataTable under each row's PrimaryKey. The three-type
 * variant reads Tcsv rows, turns each into a TValue through Translate and can write them back out
 * through Encode. In each variant the parameterless OnTheFly loads the whole table at most once,
 * tracked by onTheFlyCompleted, while the other overloads add single rows on demand. Null or
 * invalid rows are never cached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Battle;

namespace VALMEBEX.GameLogic.Data
{
	/// <summary>
	/// Caches valid rows of TValue in a list, not by key. A query gives new objects, so
	/// duplicates are found by the rows' key columns (SqliteStore.SameKey).
	/// </summary>
	public abstract class SQLiteRepository<TValue> : IDataRepository, ISQLiteRepository 
		where TValue : class, ISQLiteData, new()
	{
		protected bool onTheFlyCompleted;
		protected IList<TValue> dataList;

		protected SQLiteRepository()
		{
			// Starts false so the first parameterless OnTheFly runs the full query.
			onTheFlyCompleted = false;
			dataList = new List<TValue>();
		}

		public bool HasData
		{
			get { return dataList != null && dataList.Count > 0; }
		}

		public virtual void OnTheFly()
		{
			// Once a full load has finished, later calls return at once; rows added by the
			// predicate overload do not set this flag.
			if (onTheFlyCompleted)
				return;

			var source = SqliteStore.Instance.Query<TValue>();

			// A null source returns without setting the flag, so the next call queries again.
			if (source == null)
				return;

			foreach (var data in source)
			{
				if (data == null || !data.IsValid)
					continue;

				// 캐싱되어있는지 검사
				if (dataList.Any(row => SqliteStore.SameKey(row, data)))
					continue;

				// Each insert first scans the list with SameKey, so loading n rows costs up to
				// n(n-1)/2 comparisons, e.g. 4,950 for 100 rows.
				dataList.Add(data);
			}

			onTheFlyCompleted = true;
		}

		public virtual void OnTheFly(Expression<Func<TValue,bool>> predicate)
		{
			// Adds at most the first matching row, and only if it is valid and not already cached;
			// this does not mark the full load as done, so a later OnTheFly() still runs and skips
			// this row as a duplicate.
			var data = SqliteStore.Instance.FindFirst( predicate );
			if (null != data && data.IsValid)
			{
				if (!dataList.Any(row => SqliteStore.SameKey(row, data)))
					dataList.Add( data );
			}
		}

		public virtual void CheckValidity()
		{
			throw new NotImplementedException();
		}
	}

	public abstract class SQLiteRepository<TKey, TValue> : KeyedRepository<TKey, TValue>, IDataRepository, ISQLiteRepository 
		where TValue : class, ISQLiteData<TKey>, new()
	{
		protected bool onTheFlyCompleted;

		protected SQLiteRepository()
		{
			onTheFlyCompleted = false;
			dataTable = new Dictionary<TKey, TValue>();
		}

		public bool HasData
		{
			get { return dataTable != null && dataTable.Count > 0; }
		}

		public override void OnTheFly(TKey key)
		{
			// A cached key returns without touching the store.
			if( dataTable.ContainsKey( key ) )
				return;

			var data = SqliteStore.Instance.Find<TValue>( (object)key );
			if( null != data && data.IsValid )
			{
				// The row is stored under its own PrimaryKey, not under the key argument.
				dataTable.Add( data.PrimaryKey, data );
			}
		}

		public override void OnTheFly()
		{
			if (onTheFlyCompleted)
				return;

			var source = SqliteStore.Instance.Query<TValue>();

			if (source == null)
				return;

			foreach (var data in source)
			{
				if (data == null || !data.IsValid)
					continue;

				// 캐싱되어있는지 검사
				if (dataTable.ContainsKey( data.PrimaryKey ))
					continue;

				dataTable.Add(data.PrimaryKey, data);
			}

			onTheFlyCompleted = true;
		}

		public virtual void CheckValidity()
		{
			throw new NotImplementedException();
		}

		public virtual void DumpToFile(string filePath)
		{
			// implement this to use
		}
	}

	/// <summary>
	/// dataTable holds translated TValue objects, while Tcsv is the stored row shape; only Tcsv
	/// carries the row constraints.
	/// </summary>
	public abstract class SQLiteRepository<TKey, Tcsv, TValue> : KeyedRepository<TKey, TValue>, IDataRepository, ISQLiteRepository 
		where Tcsv : class, ISQLiteData<TKey>, new()
	{
		protected bool onTheFlyCompleted;

		protected SQLiteRepository()
		{
			onTheFlyCompleted = false;
			dataTable = new Dictionary<TKey, TValue>();
		}

		public bool HasData
		{
			get { return dataTable != null && dataTable.Count > 0; }
		}

		public override void OnTheFly(TKey key)
		{
			if( dataTable.ContainsKey( key ) )
				return;

			var data = SqliteStore.Instance.Find<Tcsv>( (object)key );
			if( null != data && data.IsValid )
			{
				// Translate runs only for valid rows whose key is not yet cached.
				var val = Translate( data );
				dataTable.Add( data.PrimaryKey, val );
			}
		}

		public override void OnTheFly()
		{
			if (onTheFlyCompleted)
				return;

			var source = SqliteStore.Instance.Query<Tcsv>();

			if (source == null)
				return;

			foreach (var data in source)
			{
				if (data == null || !data.IsValid)
					continue;

				// 캐싱되어있는지 검사
				if (dataTable.ContainsKey( data.PrimaryKey ))
					continue;

				var val = Translate( data );
				dataTable.Add(data.PrimaryKey, val);
			}

			onTheFlyCompleted = true;
		}

		public abstract TValue Translate( Tcsv csv );


		public virtual void CheckValidity()
		{
			throw new NotImplementedException();
		}

		public virtual void DumpToFile(string filePath)
		{
			// Reverses the load path: each cached value goes through Encode, then the list is
			// serialized with CsvParser; row order follows dictionary enumeration.
			List<Tcsv> dataList = new List<Tcsv>();
			// object data convert to json compatible class.
			foreach (var kvp in dataTable)
			{
				Tcsv converted = Encode( kvp.Value );
				dataList.Add( converted );
			}

			// write to file.
			var json = CsvParser.Serialize<Tcsv>( dataList );
			// WriteAllText creates the file or overwrites an existing one.
			System.IO.File.WriteAllText( filePath, json );
		}

		public virtual Tcsv Encode(TValue data)
		{
			throw new NotImplementedException();
		}
	}
}
