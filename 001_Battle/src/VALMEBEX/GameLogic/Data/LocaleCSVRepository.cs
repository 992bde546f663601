/*
 * Base types for repositories whose rows come from SqliteStore and whose string columns can be
 * replaced with translated text. LocaleCSVData lets rows read and write their string properties by
 * name through reflection. Each repository keeps a locale table, suffix and column list set by
 * SetLocaleInfo. ApplyLocale uses those to fetch one translated row through LocaleQuery and copy
 * its columns, falling back to DefaultLocaleText. The list-based generic repository caches rows in
 * bulk or by predicate and skips rows already cached under the same key. Locale is applied only
 * while a row is being loaded, so rows cached before SetLocaleInfo keep their text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Battle;

namespace VALMEBEX.GameLogic.Data
{
	public class LocaleCSVData
	{
		/// <summary>
		/// Returns an empty string for a missing or non-string property, and null when the property
		/// exists but holds null.
		/// </summary>
		public string GetStringPropertyValue(string name)
		{
			var type = this.GetType();
			var prop = type.GetProperty(name);
			if (prop != null && prop.PropertyType == typeof(string))
			{
				return (string)prop.GetValue(this, null);
			}

			return string.Empty;
		}

		/// <summary>
		/// Missing or non-string properties are skipped silently, so a misspelled column name
		/// changes nothing.
		/// </summary>
		public void SetStringPropertyValue(string name, string value)
		{
			var type = this.GetType();
			var prop = type.GetProperty(name);
			if (prop != null && prop.PropertyType == typeof(string))
			{
				prop.SetValue(this, value, null);
			}
		}
	}

	public abstract class LocaleCSVRepository<TValue> : IDataRepository, ILocaleCSVRepository<TValue>
		where TValue : LocaleCSVData, ISQLiteData, new()
	{
		protected bool onTheFlyCompleted;

		protected string localeTable;
		/// <summary>
		/// 현재 로컬라이즈에 작업하는 국가가 있다면 값을 가집니다.
		/// </summary>
		protected string localeSuffix;
		/// <summary>
		/// 디비에 실제로 다운받아진 국가가 있다면 값을 가집니다.
		/// </summary>
		protected List<string> localeColumns;
		protected IList<TValue> dataList;

		public LocaleCSVRepository()
		{
			this.onTheFlyCompleted = false;
			this.localeTable = string.Empty;
			this.localeSuffix = string.Empty;
			// The column list stays null until SetLocaleInfo runs; ApplyLocale only reaches its
			// column loops once a locale table name has been set, which only SetLocaleInfo does.
			this.localeColumns = null;
			this.dataList = new List<TValue>();
		}

		public bool HasData
		{
			get { return this.dataList != null && this.dataList.Count > 0; }
		}

		public virtual void OnTheFly()
		{
			if (this.onTheFlyCompleted == true)
				return;

			var seqCSVs = SqliteStore.Instance.Query<TValue>();

			// A null query result leaves the flag false, so a later call retries.
			if (seqCSVs == null)
				return;

			foreach (var csv in seqCSVs)
			{
				if (csv == null || csv.IsValid == false)
					continue;

				// A query gives new objects, so rows already cached through the predicate overload
				// are found by their key columns.
				if (this.dataList.Any(row => SqliteStore.SameKey(row, csv)) == true)
					continue;

				this.ApplyLocale(csv);

				this.dataList.Add(csv);
			}

			this.onTheFlyCompleted = true;
		}

		public virtual void OnTheFly(System.Linq.Expressions.Expression<Func<TValue, bool>> predicate)
		{
			// No completion flag is set here. Invalid rows, and rows whose key is already cached,
			// are dropped.
			var csv = SqliteStore.Instance.FindFirst(predicate);

			if (csv != null && csv.IsValid)
			{
				if (this.dataList.Any(row => SqliteStore.SameKey(row, csv)) == false)
				{
					this.ApplyLocale(csv);

					this.dataList.Add(csv);
				}
			}
		}

		public void SetLocaleInfo(string suffix, string localeFileName, IEnumerable<string> columns)
		{
			this.localeSuffix = suffix;
			// Only the file name without its extension is used as the table name, e.g.
			// "Items_EN.csv" becomes "Items_EN".
			this.localeTable = System.IO.Path.GetFileNameWithoutExtension(localeFileName);
			// The columns are copied into a new list; a null sequence makes the List constructor
			// throw ArgumentNullException.
			this.localeColumns = new List<string>(columns);
		}

		public virtual void ApplyLocale(TValue csv)
		{
			if (string.IsNullOrEmpty(this.localeTable))
				return; // locale is not used

			if (string.IsNullOrEmpty(this.localeSuffix))
				return; // it is default language

			// "KR" counts as the base language, so rows keep their own text and no locale query
			// runs.
			if (this.localeSuffix == "KR")
				return; // it is default language

			string query = this.LocaleQuery(csv);
			if (string.IsNullOrEmpty(query))
				return;

			var localeCSVs = SqliteStore.Instance.Query<TValue>(query);
			if (localeCSVs != null)
			{
				// Only the first translated row is used.
				var localeCSV = localeCSVs.FirstOrDefault();

				if (localeCSV != null && localeCSV.IsValid == true)
				{
					// 있는 대로 출력
					foreach (string column in this.localeColumns)
					{
						string str = localeCSV.GetStringPropertyValue(column);

						// string empty이면 default를 출력
						if (string.IsNullOrEmpty(str) == true)
						{
							str = this.DefaultLocaleText(csv, column);
						}

						csv.SetStringPropertyValue(column, str);
					}
					// The return skips the fallback loop below, which runs only when no valid
					// translated row was found.
					return;
				}
			}

			//default로 출력
			foreach (string column in this.localeColumns)
			{
				// With no translated row, every locale column is overwritten with the placeholder
				// text, replacing the row's base-language text.
				string str = this.DefaultLocaleText(csv, column);
				csv.SetStringPropertyValue(column, str);
			}
		}

		public virtual string LocaleQuery(LocaleCSVData sourceCSV)
		{
			return string.Empty;
		}

		public virtual string DefaultLocaleText(LocaleCSVData sourceCSV, string column)
		{
			return string.Empty;
		}

		public virtual void CheckValidity()
		{
		}
	}

	/// <summary>
	/// Non-generic variant without a row cache; its ApplyLocale is generic over the row type and
	/// follows the same steps as the list-based class.
	/// </summary>
	public abstract class LocaleCSVRepository : ISQLiteRepository
	{
		protected bool onTheFlyCompleted;

		protected string localeTable;
		/// <summary>
		/// 현재 로컬라이즈에 작업하는 국가가 있다면 값을 가집니다.
		/// </summary>
		protected string localeSuffix;
		/// <summary>
		/// 디비에 실제로 다운받아진 국가가 있다면 값을 가집니다.
		/// </summary>
		protected List<string> localeColumns;

		public LocaleCSVRepository()
		{
			this.onTheFlyCompleted = false;
			this.localeTable = string.Empty;
			this.localeSuffix = string.Empty;
			this.localeColumns = null;
		}

		public void SetLocaleInfo(string suffix, string localeFileName, IEnumerable<string> columns)
		{
			this.localeSuffix = suffix;
			this.localeTable = System.IO.Path.GetFileNameWithoutExtension(localeFileName);
			this.localeColumns = new List<string>(columns);
		}

		protected virtual void ApplyLocale<T>(T csv) where T : LocaleCSVData, ISQLiteData, new()
		{
			if (string.IsNullOrEmpty(this.localeTable))
				return; // locale is not used

			if (string.IsNullOrEmpty(this.localeSuffix))
				return; // it is default language

			if (this.localeSuffix == "KR")
				return; // it is default language

			string query = this.LocaleQuery(csv);
			if (string.IsNullOrEmpty(query))
				return;

			var localeCSVs = SqliteStore.Instance.Query<T>(query);
			if (localeCSVs != null)
			{
				var localeCSV = localeCSVs.FirstOrDefault();

				if (localeCSV != null && localeCSV.IsValid == true)
				{
					// 있는 대로 출력
					foreach (string column in this.localeColumns)
					{
						string str = localeCSV.GetStringPropertyValue(column);

						// string empty이면 default를 출력
						if (string.IsNullOrEmpty(str) == true)
						{
							str = this.DefaultLocaleText(csv, column);
						}

						csv.SetStringPropertyValue(column, str);
					}
					return;
				}
			}

			//default로 출력
			foreach (string column in this.localeColumns)
			{
				string str = this.DefaultLocaleText(csv, column);
				csv.SetStringPropertyValue(column, str);
			}
		}

		protected virtual string LocaleQuery<T>(T sourceCSV) where T : LocaleCSVData
		{
			return string.Empty;
		}

		protected virtual string DefaultLocaleText<T>(T sourceCSV, string column) where T : LocaleCSVData
		{
			return string.Empty;
		}

		/// <summary>
		/// Does nothing unless a subclass overrides it.
		/// </summary>
		public virtual void OnTheFly() { }
	}

	/// <summary>
	/// The members of the keyed locale repositories (LocaleCSVRepository.Keyed.cs) that their
	/// subclasses override.
	/// </summary>
	public abstract partial class LocaleCSVRepository<TKey, TValue>
	{
		/// <summary>
		/// With these defaults the query is empty, so ApplyLocale stops before changing any column;
		/// ItemSetRepository overrides both methods.
		/// </summary>
		public virtual string LocaleQuery(LocaleCSVData sourceCSV)
		{
			return string.Empty;
		}

		public virtual string DefaultLocaleText(LocaleCSVData sourceCSV, string column)
		{
			return string.Empty;
		}

		public virtual void CheckValidity()
		{
		}
	}

	public abstract partial class LocaleCSVRepository<TKey, Tcsv, TValue>
	{
		public virtual string LocaleQuery(LocaleCSVData sourceCSV)
		{
			return string.Empty;
		}

		public virtual string DefaultLocaleText(LocaleCSVData sourceCSV, string column)
		{
			return string.Empty;
		}

		public virtual void CheckValidity()
		{
		}
	}
}
