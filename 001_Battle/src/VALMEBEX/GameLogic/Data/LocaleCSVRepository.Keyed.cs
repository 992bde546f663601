/*
 * Loads SQLite-backed CSV records into an in-memory dictionary on demand and replaces their
 * locale-text columns with values from a locale table before caching them. The first class caches
 * the records themselves. The second passes each localized record through Translate and caches the
 * result. In both classes SetLocaleInfo has to run before loading for localization to happen,
 * because ApplyLocale returns at once while localeTable is still the empty string the constructor
 * sets. OnTheFly(key) fills single entries and OnTheFly() fills the rest in one pass; neither
 * replaces an entry that is already cached.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;

using Newtonsoft.Json;

namespace VALMEBEX.GameLogic.Data
{
	public abstract partial class LocaleCSVRepository<TKey, TValue> : KeyedRepository<TKey, TValue>, IDataRepository, ISQLiteRepository, ILocaleCSVRepository<TValue>
		where TValue : LocaleCSVData, ISQLiteData<TKey>, new()
	{
		protected bool onTheFlyCompleted;
		protected string localeTable;
		protected string localeSuffix;
		protected List<string> localeColumns;


		#region constructors

		public LocaleCSVRepository()
		{
			onTheFlyCompleted = false;
			localeTable = string.Empty;
			localeSuffix = string.Empty;
			localeColumns = null;

			dataTable = new Dictionary<TKey, TValue>();
		}
		#endregion constructors

		public bool HasData
		{
			get
			{
				return dataTable != null && dataTable.Count > 0;
			}
		}

		#region IDataRepository

		public override void OnTheFly(TKey key)
		{
			// A key that is already cached returns without touching the store, so this path
			// localizes a record at most once.
			if (dataTable.ContainsKey(key) == true)
				return;

			var csv = Battle.SqliteStore.Instance.Find<TValue>(key);
			if (csv != null && csv.IsValid == true)
			{
				ApplyLocale(csv);
				// Stored under the record's own PrimaryKey rather than the key that was requested.
				dataTable.Add(csv.PrimaryKey, csv);
			}
		}

		public override void OnTheFly()
		{
			if (onTheFlyCompleted == true)
				return;

			var csvList = Battle.SqliteStore.Instance.Query<TValue>();
			if (csvList == null)
				return;

			foreach (var csv in csvList)
			{
				// Invalid rows are dropped, and rows cached earlier by OnTheFly(key) are kept as
				// they are and not localized again.
				if (csv == null || csv.IsValid == false)
					continue;

				if (dataTable.ContainsKey(csv.PrimaryKey) == true)
					continue;

				ApplyLocale(csv);
				dataTable.Add(csv.PrimaryKey, csv);
			}

			onTheFlyCompleted = true;
		}

		#endregion IDataRepository

		#region ILocaleCSVRepository

		public void SetLocaleInfo(string suffix, string localeFileName, IEnumerable<string> columns)
		{
			localeSuffix = suffix;
			// Only the bare file name is kept: "data/Item.csv" becomes "Item".
			localeTable = Path.GetFileNameWithoutExtension(localeFileName);
			// Copies the columns, so later changes to the caller's sequence do not reach this
			// repository.
			localeColumns = new List<string>(columns);
		}

		public virtual void ApplyLocale(TValue csv)
		{
			if (string.IsNullOrEmpty(localeTable) == true)
				return;

			if (string.IsNullOrEmpty(localeSuffix) == true)
				return;

			// A suffix of "KR" leaves the record's own text as it is.
			if (localeSuffix == "KR")
				return;

			var query = LocaleQuery(csv);
			if (string.IsNullOrEmpty(query) == true)
				return;

			// Only the first row that the locale query returns is used.
			var localeCSVList = Battle.SqliteStore.Instance.Query<TValue>(query);
			if (localeCSVList != null)
			{
				var localeCSV = localeCSVList.FirstOrDefault();
				if (localeCSV != null && localeCSV.IsValid == true)
				{
					foreach (var name in localeColumns)
					{
						var localizedValue = localeCSV.GetStringPropertyValue(name);
						// An empty cell in the locale row falls back to DefaultLocaleText for that
						// column alone.
						if (string.IsNullOrEmpty(localizedValue) == true)
						{
							localizedValue = DefaultLocaleText(csv, name);
						}

						csv.SetStringPropertyValue(name, localizedValue);
					}

					return;
				}
			}

			// Reached when the query returns null, no row, or an invalid first row; every locale
			// column then gets DefaultLocaleText.
			foreach (var name in localeColumns)
			{
				var defaultValue = DefaultLocaleText(csv, name);
				csv.SetStringPropertyValue(name, defaultValue);
			}
		}

		#endregion ILocaleCSVRepository
	}

	public abstract partial class LocaleCSVRepository<TKey, Tcsv, TValue> : KeyedRepository<TKey, TValue>, IDataRepository, ISQLiteRepository, ILocaleCSVRepository<Tcsv>
		where Tcsv : LocaleCSVData, ISQLiteData<TKey>, new()
	{
		protected bool onTheFlyCompleted;
		protected string localeTable;
		protected string localeSuffix;
		protected List<string> localeColumns;


		public abstract TValue Translate(Tcsv csv);

		#region constructors

		public LocaleCSVRepository()
		{
			onTheFlyCompleted = false;
			localeTable = string.Empty;
			localeSuffix = string.Empty;
			localeColumns = null;

			dataTable = new Dictionary<TKey, TValue>();
		}
		#endregion constructors

		public bool HasData
		{
			get
			{
				return dataTable != null && dataTable.Count > 0;
			}
		}

		#region IDataRepository

		public override void OnTheFly(TKey key)
		{
			if (dataTable.ContainsKey(key) == true)
				return;

			var csv = Battle.SqliteStore.Instance.Find<Tcsv>(key);
			if (csv != null && csv.IsValid == true)
			{
				ApplyLocale(csv);
				// Localization runs before Translate, so the translated value is built from the
				// localized text.
				var translated = Translate(csv);
				dataTable.Add(csv.PrimaryKey, translated);
			}
		}

		public override void OnTheFly()
		{
			if (onTheFlyCompleted == true)
				return;

			var csvList = Battle.SqliteStore.Instance.Query<Tcsv>();
			if (csvList == null)
				return;

			foreach (var csv in csvList)
			{
				if (csv == null || csv.IsValid == false)
					continue;

				// Entries cached earlier by OnTheFly(key) are skipped, so Translate is not run
				// twice for the same key.
				if (dataTable.ContainsKey(csv.PrimaryKey) == true)
					continue;

				ApplyLocale(csv);
				var translated = Translate(csv);
				dataTable.Add(csv.PrimaryKey, translated);
			}

			onTheFlyCompleted = true;
		}

		public void SetLocaleInfo(string suffix, string localeFileName, System.Collections.Generic.IEnumerable<string> columns)
		{
			localeSuffix = suffix;
			localeTable = Path.GetFileNameWithoutExtension(localeFileName);
			localeColumns = new List<string>(columns);
		}

		public virtual void ApplyLocale(Tcsv csv)
		{
			if (string.IsNullOrEmpty(localeTable) == true)
				return;

			if (string.IsNullOrEmpty(localeSuffix) == true)
				return;

			if (localeSuffix == "KR")
				return;

			var query = LocaleQuery(csv);
			if (string.IsNullOrEmpty(query) == true)
				return;

			var localeCSVList = Battle.SqliteStore.Instance.Query<Tcsv>(query);
			if (localeCSVList != null)
			{
				var localeCSV = localeCSVList.FirstOrDefault();
				if (localeCSV != null && localeCSV.IsValid == true)
				{
					foreach (var name in localeColumns)
					{
						var localizedValue = localeCSV.GetStringPropertyValue(name);
						if (string.IsNullOrEmpty(localizedValue) == true)
						{
							localizedValue = DefaultLocaleText(csv, name);
						}

						csv.SetStringPropertyValue(name, localizedValue);
					}

					return;
				}
			}

			foreach (var name in localeColumns)
			{
				var defaultValue = DefaultLocaleText(csv, name);
				csv.SetStringPropertyValue(name, defaultValue);
			}
		}

		#endregion ILocaleCSVRepository
	}
}
