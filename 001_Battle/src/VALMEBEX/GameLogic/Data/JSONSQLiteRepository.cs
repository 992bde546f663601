using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using SQLite;
using System.Linq.Expressions;
using VALMEBEX.Core.Diagnostics;
using Battle;

namespace VALMEBEX.GameLogic.Data
{
	/// <summary>
	/// Row shape for a table holding one JSON document per primary key.
	/// </summary>
	public class JsonSQLiteData<TKey> : IJsonSQLiteData, IJsonSQLiteData<TKey>
	{
		[PrimaryKey]
		public TKey id { get; set; }
		public string data { get; set; }
	}

	/// <summary>
	/// Base repository that keeps whole objects as JSON text in SQLite and deserializes them into
	/// dataTable on demand.
	/// </summary>
	public abstract class JSONSQLiteRepository<TKey, Tjson, TValue> : KeyedRepository<TKey, TValue>, IDataRepository
		where Tjson : IJsonSQLiteData<TKey>, new()
	{
		protected bool onTheFlyCompleted;

		public JSONSQLiteRepository()
		{
			this.dataTable = new Dictionary<TKey, TValue>();
			this.onTheFlyCompleted = false;
		}

		public override void OnTheFly(TKey key)
		{
			// Entries already cached are never reloaded, even if the database row has changed.
			if (this.dataTable.ContainsKey(key) == true)
				return;

			var csv = SqliteStore.Instance.Find<Tjson>(key);
			if (csv == null)
				return;

			// A missing or empty JSON row leaves the key absent, so later lookups will query the
			// database again.
			if (string.IsNullOrEmpty(csv.data) == true)
				return;

			var value = JsonConvert.DeserializeObject<TValue>(csv.data, JsonSettings.AutoTypeSettings);
			// Add cannot throw a duplicate-key error here, because the ContainsKey check above
			// returns first.
			this.dataTable.Add(key, value);
		}

		/// <summary>
		/// 모든 데이터를 로드한다.
		/// </summary>
		public override void OnTheFly()
		{
			if (this.onTheFlyCompleted == true)
				return;

			var csvs = SqliteStore.Instance.Query<Tjson>();

			if (csvs != null)
			{
				foreach (var csv in csvs)
				{
					if (csv == null)
						continue;

					// Entries already loaded one by one are kept as they are and not deserialized
					// again.
					if (this.dataTable.ContainsKey(csv.id) == true)
						continue;

					// Unlike the single-key path, empty data is not skipped here, so the
					// deserialized result goes in as is and may be null.
					var value = JsonConvert.DeserializeObject<TValue>(csv.data, JsonSettings.AutoTypeSettings);
					this.dataTable.Add(csv.id, value);
				}
			}

			this.onTheFlyCompleted = true;
		}

		public bool HasData
		{
			get { return this.dataTable != null && this.dataTable.Count > 0; }
		}


		public virtual void CheckValidity()
		{
		}

		/* MARK: 의뢰서 내용 추가에 따른 테이블 구조 변경으로 인한 데이터 재정비
		 * 의뢰서 추가 이후로 모든 클래스가 의뢰서 내용 추가 항목에 대하여
		 * 신규 한번만 임규 형식이 변경된것이 아니라 계속적으로 변경됨.
		 * 그에 따라 기 존재한 데이터의 재정비 필요하여 아래와 같이 수행
		 * 연구원이 신규 데이터 추가시 Data.bin 내 JSON 데이터 정보를 한번 로드 후
		 * JSON 객체를 새롭게 변경된 JSON 포맷을 수정된 구조체 형식으로 불러온 이후
		 * JSON을 다시 저장.
		 */ 
		public virtual void Export()
		{
			List<Tjson> exportDatas = new List<Tjson>();

			foreach (var data in this.dataTable)
			{
				Tjson json = new Tjson();

				json.id = data.Key;
				// Serialized with AllTypeSettings, so type names are written into the JSON for the
				// AutoTypeSettings reader.
				json.data = JsonConvert.SerializeObject(data.Value, Formatting.None, JsonSettings.AllTypeSettings);

				exportDatas.Add(json);
			}

			SqliteStore.Instance.InsertAll(exportDatas);

			// The cache is cleared after export, but onTheFlyCompleted stays true, so a later full
			// OnTheFly() will not reload it.
			this.dataTable.Clear();
		}

		public virtual void DumpToFile(string filePath)
		{
			// Sorting by key keeps the dump order stable between runs; keys must be comparable or
			// Add throws.
			SortedDictionary<TKey, TValue> sortedDictionary = new SortedDictionary<TKey, TValue>();

			foreach (var kv in this.dataTable)
			{
				sortedDictionary.Add(kv.Key, kv.Value);
			}

			var json = JsonConvert.SerializeObject(sortedDictionary, Formatting.Indented, JsonSettings.AutoTypeSettings);

			VALMEBEX.Core.IO.TextFileHelper.Save(filePath, json);
		}
	}

	/// <summary>
	/// Variant whose in-memory key differs from the stored key; the two Translate methods must map
	/// keys to each other in both directions.
	/// </summary>
	public abstract class JSONSQLiteRepository<TjsonKey, Tjson, TValueKey, TValue> : KeyedRepository<TValueKey, TValue>, IDataRepository
		where Tjson : IJsonSQLiteData<TjsonKey>, new()
	{
		protected bool onTheFlyCompleted;

		public JSONSQLiteRepository()
		{
			this.dataTable = new Dictionary<TValueKey, TValue>();
			this.onTheFlyCompleted = false;
		}

		public override void OnTheFly(TValueKey key)
		{
			if (this.dataTable.ContainsKey(key) == true)
				return;

			var jsonKey = this.TranslateValueKeyToJsonKey(key);
			var csv = SqliteStore.Instance.Find<Tjson>(jsonKey);
			if (csv == null)
				return;

			if (string.IsNullOrEmpty(csv.data) == true)
				return;

			var value = JsonConvert.DeserializeObject<TValue>(csv.data, JsonSettings.AutoTypeSettings);
			this.dataTable.Add(key, value);
		}

		public abstract TjsonKey TranslateValueKeyToJsonKey(TValueKey key);

		/// <summary>
		/// 모든 데이터를 로드한다.
		/// </summary>
		public override void OnTheFly()
		{
			if (this.onTheFlyCompleted == true)
				return;

			var csvs = SqliteStore.Instance.Query<Tjson>();

			if (csvs != null)
			{
				foreach (var csv in csvs)
				{
					if (csv == null)
						continue;

					var valueKey = this.TranslateJsonKeyToTValueKey(csv.id);

					if (this.dataTable.ContainsKey(valueKey) == true)
						continue;

					var value = JsonConvert.DeserializeObject<TValue>(csv.data, JsonSettings.AutoTypeSettings);
					this.dataTable.Add(valueKey, value);
				}
			}

			this.onTheFlyCompleted = true;
		}

		public abstract TValueKey TranslateJsonKeyToTValueKey(TjsonKey key);

		public bool HasData
		{
			get { return this.dataTable != null && this.dataTable.Count > 0; }
		}


		public virtual void CheckValidity()
		{
		}

		/* MARK: 의뢰서 내용 추가에 따른 테이블 구조 변경으로 인한 데이터 재정비
		 * 의뢰서 추가 이후로 모든 클래스가 의뢰서 내용 추가 항목에 대하여
		 * 신규 한번만 임규 형식이 변경된것이 아니라 계속적으로 변경됨.
		 * 그에 따라 기 존재한 데이터의 재정비 필요하여 아래와 같이 수행
		 * 연구원이 신규 데이터 추가시 Data.bin 내 JSON 데이터 정보를 한번 로드 후
		 * JSON 객체를 새롭게 변경된 JSON 포맷을 수정된 구조체 형식으로 불러온 이후
		 * JSON을 다시 저장.
		 */ 
		public virtual void Export()
		{
			List<Tjson> exportDatas = new List<Tjson>();

			foreach (var data in this.dataTable)
			{
				Tjson json = new Tjson();
				// Rows are stored under the JSON key, so a later load rebuilds the value keys
				// through TranslateJsonKeyToTValueKey.
				TjsonKey key = this.TranslateValueKeyToJsonKey(data.Key);

				json.id = key;
				json.data = JsonConvert.SerializeObject(data.Value, Formatting.None, JsonSettings.AllTypeSettings);

				exportDatas.Add(json);
			}

			SqliteStore.Instance.InsertAll(exportDatas);
			this.dataTable.Clear();
		}

		public virtual void DumpToFile(string filePath)
		{
		}
	}
}
