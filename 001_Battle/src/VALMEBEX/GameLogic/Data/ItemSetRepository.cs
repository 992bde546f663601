/*
 * Caches item-set definitions keyed by set id, plus a reverse table from each nonzero member item
 * id to its set id. Both tables are filled either from a UTF-8 CSV file through Load or lazily
 * from SqliteStore rows. Translate turns one SetGroupCSV row into an ItemSetData, and SetValue
 * writes it into both tables together. Lookups by set id fetch only that row on demand, while
 * lookups by item id first force a full load, because the reverse table only knows sets already
 * cached. Equipped item ids are counted per set, and each set's data supplies the options for that
 * count; CheckValidity logs warnings for sets whose members are missing or sit in the wrong slot.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.IO;
using VALMEBEX.Core.IO;
using VALMEBEX.Core.Diagnostics;
using VALMEBEX.GameLogic.Items;
using Battle;

namespace VALMEBEX.GameLogic.Data
{
	public class ItemSetRepository : LocaleCSVRepository<int, SetGroupCSV, ItemSetData>
	{
		/// <summary>
		/// The single instance lives in a static field of this nested class and is reached only
		/// through Instance; the private constructor keeps other code from creating more.
		/// </summary>
		private class Nested
		{
			internal static readonly ItemSetRepository instance = new ItemSetRepository();
		}

		/// <summary>
		/// Holds only nonzero member ids; if an item id belongs to several sets, it maps to
		/// whichever set SetValue wrote last.
		/// </summary>
		private Dictionary<int /*setMemberItemId*/, int /*setId*/> itemSetIdMappingTable;

		private ItemSetRepository()
		{
			this.itemSetIdMappingTable = new Dictionary<int, int>();
		}

		public static ItemSetRepository Instance
		{
			get { return Nested.instance; }
		}

		/// <summary>
		/// Hands out the repository's own table, so entries added or removed through it do not
		/// update the item-to-set table.
		/// </summary>
		public IDictionary<int, ItemSetData> SetOptionTable
		{
			get { return this.dataTable; }
		}


		/// <summary>
		/// 세트옵션 파일을 직접 로드할 때 사용합니다.
		/// </summary>
		public void Load(string filePath)
		{
			// Both tables are cleared together so ids from an earlier load cannot map to sets that
			// are no longer present.
			this.dataTable.Clear();
			this.itemSetIdMappingTable.Clear();

			string source = TextFileHelper.Load(filePath, System.Text.Encoding.UTF8);

			// An empty file leaves both tables empty, but the load still counts as complete below.
			if (source.Length > 0)
			{
				var csvs = CsvParser.Parse<SetGroupCSV>(source);

				foreach (var csv in csvs)
				{
					if (csv == null || csv.IsValid == false)
						continue;

					var data = this.Translate(csv);

					this.SetValue(data.ItemSetId, data);
				}
			}

			// Setting the flag makes later OnTheFly() calls return at once, so SQLite rows are not
			// merged into file data; single-id lookups through OnTheFly(setId) can still fetch ids
			// the file lacked.
			this.onTheFlyCompleted = true;
		}

		/// <summary>
		/// Members are always added as five entries in slot order weapon, head, body, shoes,
		/// accessory, with 0 kept for an empty slot; CheckSetItemExists reads them back by those
		/// indexes. Option columns 2 to 5 are cast straight to ItemStatType, and casting an int to
		/// an enum does not check that the value is defined.
		/// </summary>
		public override ItemSetData Translate(SetGroupCSV csv)
		{
			if (csv == null)
				throw new ArgumentNullException("csv");

			ItemSetData data = new ItemSetData();

			data.ItemSetId = csv.ItemSetId;
			data.SetMembers.Add(csv.Weapon);
			data.SetMembers.Add(csv.Head);
			data.SetMembers.Add(csv.Body);
			data.SetMembers.Add(csv.Shoes);
			data.SetMembers.Add(csv.Accessory);

			data.AddOption((ItemStatType)csv.SetOptionType2, csv.SetOptionValue2);
			data.AddOption((ItemStatType)csv.SetOptionType3, csv.SetOptionValue3);
			data.AddOption((ItemStatType)csv.SetOptionType4, csv.SetOptionValue4);
			data.AddOption((ItemStatType)csv.SetOptionType5, csv.SetOptionValue5);

			data.SetName = csv.SetName;

			return data;
		}

		/// <summary>
		/// An existing entry under the same key is replaced. Example: set 7 with weapon 1001 and
		/// body 0 stores 7 in the set table and maps 1001 to 7, while 0 is skipped.
		/// </summary>
		public void SetValue(int setOptionId, ItemSetData data)
		{
			if (data == null)
				throw new ArgumentNullException("data");

			this.dataTable[setOptionId] = data;

			foreach (var itemId in data.SetMembers)
			{
				if (itemId == 0)
					continue;

				this.itemSetIdMappingTable[itemId] = setOptionId;
			}
		}

		/// <summary>
		/// Returns null when the set is neither cached nor found as a valid row in SQLite.
		/// </summary>
		public ItemSetData Find(int setId)
		{
			ItemSetData data;

			if (TryGetValue(setId, out data))
				return data;
			else
				return null;
		}

		public bool TryGetValue(int setId, out ItemSetData data)
		{
			this.OnTheFly(setId);

			return this.dataTable.TryGetValue(setId, out data);
		}

		/// <summary>
		/// A cached id never reaches SQLite. A missing or invalid row leaves both tables unchanged,
		/// so the next lookup of that id queries again. Locale is applied before Translate so that
		/// SetName carries the translated text.
		/// </summary>
		public override void OnTheFly(int setId)
		{
			if (this.dataTable.ContainsKey(setId) == true)
				return;

			var csv = SqliteStore.Instance.Find<SetGroupCSV>(setId);

			if (csv != null && csv.IsValid)
			{
				this.ApplyLocale(csv);

				var data = this.Translate(csv);

				this.SetValue(data.ItemSetId, data);
			}
		}

		public override void OnTheFly()
		{
			if (this.onTheFlyCompleted == true)
				return;

			// If the query yields null, the flag stays false and the next call tries again.
			var csvs = SqliteStore.Instance.Query<SetGroupCSV>();

			if (csvs == null)
				return;

			foreach (var csv in csvs)
			{
				if (csv == null || csv.IsValid == false)
					continue;

				this.ApplyLocale(csv);

				var data = this.Translate(csv);

				// Sets already cached by Load or by single-id lookups keep their entries, so
				// earlier data wins over the bulk query.
				if (this.dataTable.ContainsKey(data.ItemSetId) == true)
					continue;

				this.SetValue(data.ItemSetId, data);
			}

			this.onTheFlyCompleted = true;
		}

		/// <summary>
		/// Selects the translated row by set id from the locale table. For example, table T and set
		/// 12 give "select * from T where ItemSetId = 12". Any other row type gets an empty query,
		/// which makes ApplyLocale stop without changing anything.
		/// </summary>
		public override string LocaleQuery(LocaleCSVData csv)
		{
			SetGroupCSV castedCSV = csv as SetGroupCSV;

			if (castedCSV != null)
			{
				return string.Format("select * from {0} where ItemSetId = {1}", this.localeTable, castedCSV.ItemSetId);
			}

			return string.Empty;
		}

		public override string DefaultLocaleText(LocaleCSVData csv, string column)
		{
			SetGroupCSV castedCSV = csv as SetGroupCSV;

			if (castedCSV != null)
			{
				// Placeholder used when no translation exists; for set 12 and column SetName it
				// yields "<SetGroupCSV:SetName.12>".
				return string.Format("<{0}:{1}.{2}>", castedCSV.GetType().Name, column, castedCSV.ItemSetId);
			}

			return string.Empty;
		}

		/// <summary>
		/// itemId에 해당되는 세트 ID를 찾아 반환합니다.
		/// </summary>
		/// <returns>itemId에 해당되는 세트 Id. 세트아이템이 아니라면 0 리턴.</returns>
		public int FindSetId(int itemId)
		{
			// The full load comes first because the reverse table only contains members of sets
			// that are already cached.
			this.OnTheFly();

			int setId = 0;

			if (this.itemSetIdMappingTable.TryGetValue(itemId, out setId))
				return setId;
			else
				return 0;
		}


		/// <summary>
		/// itemIds중 세트 아이템인 것들을 찾아 세트 옵션을 반환합니다.
		/// </summary>
		/// <returns>itemIds중에 세트아이템들의 세트옵션. 만약 없다면 null</returns>
		public ItemOptionList FindSetOptions(IEnumerable<int> itemIds)
		{
			this.OnTheFly();

			var setEquippedTable = this.FindSetIdAndEquippedCount(itemIds);
			if (setEquippedTable == null)
				return null;

			var setOption = new ItemOptionList();

			ItemSetData data = null;

			// Example: equipped items 1001 and 1002 from set 7 and 2001 from set 9 give counts
			// {7:2, 9:1}; set 7 is then asked for its options at 2 pieces and set 9 at 1 piece.
			foreach (var equippedItem in setEquippedTable)
			{
				if (this.TryGetValue(equippedItem.Key, out data) == true)
				{
					var options = data.GetSetOptions(equippedItem.Value);

					if (options != null)
					{
						setOption.AddRange(options);
					}
				}
			}

			// Returns null instead of an empty list when no set yields any options.
			return setOption.Count <= 0 ? null : setOption;
		}


		/// <summary>
		/// itemIds중 세트 아이템인 것들을 찾아 setId, 착용갯수를 딕셔너리 형태로 반환합니다.
		/// </summary>
		/// <returns>itemIds중에 세트아이템들중 세트옵션 ID별 착용갯수.</returns>
		public IDictionary<int /*setId */, int /*equipped count */> FindSetIdAndEquippedCount(IEnumerable<int> equippedItemIds)
		{
			if (equippedItemIds == null)
				throw new ArgumentNullException("equippedItemIds");

			this.OnTheFly();

			Dictionary<int /*setId */, int /*equipped count */> setEquippedCounter = new Dictionary<int, int>();

			int setId;

			// Item ids outside every set are ignored, and each occurrence is counted, so passing
			// the same id twice adds 2 to its set.
			foreach (var itemId in equippedItemIds)
			{
				if (this.itemSetIdMappingTable.TryGetValue(itemId, out setId) == true)
				{
					if (setEquippedCounter.ContainsKey(setId) == true)
					{
						setEquippedCounter[setId]++;
					}
					else
					{
						setEquippedCounter.Add(setId, 1);
					}
				}
			}

			return setEquippedCounter;
		}

		/// <summary>
		/// The key is looked up in the set table. Only a cached set with a public string property
		/// of that name is changed; anything else is a silent no-op. This call does not trigger any
		/// loading.
		/// </summary>
		public void SetLocaleText(int itemId, string propName, string value)
		{
			if (this.dataTable.ContainsKey(itemId) &&
				this.dataTable[itemId].GetType().GetProperty(propName) != null &&
				this.dataTable[itemId].GetType().GetProperty(propName).PropertyType == typeof(string))
			{
				this.dataTable[itemId].GetType().GetProperty(propName).SetValue(this.dataTable[itemId], value, null);
			}
		}

		public void DumpToFile(string filePath)
		{
			List<string> outputLines = new List<string>();
			// The existing file is read only to keep its first line as the header before the file
			// is overwritten.
			string source = TextFileHelper.Load(filePath, System.Text.Encoding.UTF8);

			using (var sr = new StringReader(source))
			{
				outputLines.Add(sr.ReadLine());

				// Writes one row per cached set: set id, the five member ids, then a stat type and
				// value pair for each option, all formatted with the invariant culture. Rows
				// follow the dictionary's enumeration order.
				foreach (var key in this.dataTable.Keys)
				{
					List<string> columns = new List<string>();

					columns.Add(this.dataTable[key].ItemSetId.ToString(CultureInfo.InvariantCulture));

					foreach (var id in this.dataTable[key].SetMembers)
					{
						columns.Add(id.ToString(CultureInfo.InvariantCulture));
					}

					foreach (var itemOption in this.dataTable[key].ItemOptions)
					{
						columns.Add(((int)itemOption.StatType).ToString(CultureInfo.InvariantCulture));
						columns.Add(itemOption.Value.ToString(CultureInfo.InvariantCulture));
					}

					var row = string.Join(",", columns.ToArray());
					if (row.Length > 0)
					{
						outputLines.Add(row);
					}
				}

				File.WriteAllLines(filePath, outputLines.ToArray(), System.Text.Encoding.UTF8);
			}
		}

		// 유효성 검사
		public override void CheckValidity()
		{
			// Checks only sets already cached; no loading is triggered here.
			foreach (var data in this.dataTable)
			{
				this.CheckSetItemExists(data.Value);
				this.CheckSetOptionDataRange(data.Value);
			}
		}

		/// <summary>
		/// Reads ItemOptions entries 0 to 3 and checks each against the limits from
		/// ValidDataLimitRepository.
		/// </summary>
		private void CheckSetOptionDataRange(ItemSetData setData)
		{
			var limit = ValidDataLimitRepository.Instance.Data;

			InternalMarker.CheckSetOptionValue(this.GetType().Name, setData.ItemSetId, setData.ItemOptions[0], limit);
			InternalMarker.CheckSetOptionValue(this.GetType().Name, setData.ItemSetId, setData.ItemOptions[1], limit);
			InternalMarker.CheckSetOptionValue(this.GetType().Name, setData.ItemSetId, setData.ItemOptions[2], limit);
			InternalMarker.CheckSetOptionValue(this.GetType().Name, setData.ItemSetId, setData.ItemOptions[3], limit);
		}

		private void CheckSetItemExists(ItemSetData setData)
		{
			// Anything other than exactly five members logs a single warning and skips the
			// per-slot checks.
			if (setData.SetMembers.Count != 0x05)
			{
				FMLogger.Warning("[ItemSetRepository] Invalid SetGroup. ItemSet [{0}] member count is [{1}]", setData.ItemSetId, setData.SetMembers.Count);
				return;
			}

			// Check valid
			{
				// Each slot index is checked twice, in order: first that the item exists in
				// ItemDataRepository, then that its ItemSlot matches the slot expected at that
				// index.
				var member = ItemDataRepository.Instance.Find(setData.SetMembers[0]);

				if (member == null)
				{
					FMLogger.Warning("[ItemSetRepository] Invalid SetGroup. ItemSet [{0}] Weapon member [{1}] not exists", setData.ItemSetId, setData.SetMembers[0]);
				}
				else if (member.ItemSlot != ItemSlot.Weapon)
				{
					FMLogger.Warning("[ItemSetRepository] Invalid SetGroup. ItemSet [{0}] Weapon member [{1}] is not Weapon", setData.ItemSetId, setData.SetMembers[0]);
				}
			}

			// Check valid
			{
				var member = ItemDataRepository.Instance.Find(setData.SetMembers[1]);

				if (member == null)
				{
					FMLogger.Warning("[ItemSetRepository] Invalid SetGroup. ItemSet [{0}] helmet member [{1}] not exists", setData.ItemSetId, setData.SetMembers[1]);
				}
				else if (member.ItemSlot != ItemSlot.Helmet)
				{
					FMLogger.Warning("[ItemSetRepository] Invalid SetGroup. ItemSet [{0}] helmet member [{1}] is not helmet", setData.ItemSetId, setData.SetMembers[1]);
				}
			}

			// Check valid
			{
				var member = ItemDataRepository.Instance.Find(setData.SetMembers[2]);

				if (member == null)
				{
					FMLogger.Warning("[ItemSetRepository] Invalid SetGroup. ItemSet [{0}] armor member [{1}] not exists", setData.ItemSetId, setData.SetMembers[2]);
				}
				else if (member.ItemSlot != ItemSlot.Armor)
				{
					FMLogger.Warning("[ItemSetRepository] Invalid SetGroup. ItemSet [{0}] armor member [{1}] is not armor", setData.ItemSetId, setData.SetMembers[2]);
				}
			}

			// Check valid
			{
				var member = ItemDataRepository.Instance.Find(setData.SetMembers[3]);

				if (member == null)
				{
					FMLogger.Warning("[ItemSetRepository] Invalid SetGroup. ItemSet [{0}] shoes member [{1}] not exists", setData.ItemSetId, setData.SetMembers[3]);
				}
				else if (member.ItemSlot != ItemSlot.Shoes)
				{
					FMLogger.Warning("[ItemSetRepository] Invalid SetGroup. ItemSet [{0}] shoes member [{1}] is not shoes", setData.ItemSetId, setData.SetMembers[3]);
				}
			}

			// Check valid
			{
				var member = ItemDataRepository.Instance.Find(setData.SetMembers[4]);

				if (member == null)
				{
					FMLogger.Warning("[ItemSetRepository] Invalid SetGroup. ItemSet [{0}] accessory member [{1}] not exists", setData.ItemSetId, setData.SetMembers[4]);
				}
				else if (member.ItemSlot != ItemSlot.Accessory)
				{
					FMLogger.Warning("[ItemSetRepository] Invalid SetGroup. ItemSet [{0}] accessory member [{1}] is not accessory", setData.ItemSetId, setData.SetMembers[4]);
				}
			}
		}
	}
}
