/*
 * Keeps the equipment table as one shared repository. Load reads a UTF-8 CSV file and CsvParser
 * turns it into EquipmentCSV rows. Translate converts each row into an ItemData, which is stored
 * in the inherited dataTable under its ItemId. TryGetValue, Find(int), FindBaseItem,
 * FindByCollectionCategory and FindLocalName call the inherited OnTheFly before reading dataTable,
 * while the name lookup, slot id lists and setters use the table directly. LocaleQuery and
 * DefaultLocaleText are the per-row overrides for the locale base class, DumpToCSVFile writes the
 * table back over a CSV file, and CheckValidity logs warnings for playable items that break grade,
 * reference, range or elevation rules.
 */
using System;
using System.Collections.Generic;
using VALMEBEX.Core;
using VALMEBEX.Core.IO;
using System.Linq;
using System.IO;
using VALMEBEX.Core.Diagnostics;
using System.Text;
using VALMEBEX.GameLogic.Character;
using System.Globalization;
using VALMEBEX.GameLogic.Items;
using Battle;

namespace VALMEBEX.GameLogic.Data
{
    /// <summary>
    /// 아이템 데이터
    /// </summary>
    public class ItemDataRepository : LocaleCSVRepository<int, EquipmentCSV, ItemData>
    {
        /// <summary>
        /// private contstructor
        /// </summary>
        private ItemDataRepository()
        {
        }

        /// <summary>
        /// load item data from file path
        /// </summary>
        public void Load(string filePath)
        {
            // Reloading replaces the old rows rather than merging with them. The table is emptied
            // first so rows from an earlier load cannot collide with the new ones in Add below.
            if (HasData)
            {
                dataTable.Clear();
            }

            string content = TextFileHelper.Load(filePath, Encoding.UTF8);

            IList<EquipmentCSV> equipmentList = null;
            // An empty file skips parsing and leaves the table empty, but the flag at the end of
            // this method is still set.
            if (0 < content.Length)
            {
                // The using statement limits the profiled section to the Parse call alone;
                // translation and insertion run outside it.
                using (new VALMEBEX.Core.Diagnostics.SectionProfiler("ItemDataRepository.CsvConvert.Deserialize"))
                    equipmentList = CsvParser.Parse<EquipmentCSV>(content);
                foreach (var equipmentCsv in equipmentList)
                {
                    var data = Translate(equipmentCsv);
                    // Rows are keyed by their own EquipmentId. By the IDictionary contract, Add
                    // rejects a second row with the same id instead of overwriting it, unlike
                    // SetValue.
                    dataTable.Add(data.ItemId, data);
                }
            }
            // This runs after the loop, so the inherited flag is raised once every row has been
            // inserted, and also when the file had no content.
            onTheFlyCompleted = true;
        }

        /// <summary>
        /// CSV to Data Translator
        /// </summary>
        /// <exception cref="ArgumentNullException"></exception>
        public override ItemData Translate(EquipmentCSV equipmentCsv)
        {
            // Null rows are rejected up front because every later step dereferences equipmentCsv.
            if (equipmentCsv == null)
            {
                throw new ArgumentNullException("equipmentCsv");
            }

            // Most columns copy straight across, and numeric codes are cast to enums without range
            // checks. ItemOrigin is parsed by name with Enum.Parse, which throws on an unknown
            // name, and an empty origin maps to None. The two flags differ: any nonzero
            // Enchantable gives true, while LimitBreak is true only for exactly 1.
            var data = new ItemData
            {
                ItemId = equipmentCsv.EquipmentId,
                Name = equipmentCsv.EquipName,
                LocalEquipName = equipmentCsv.LocalEquipName,
                Grade = (ItemGrade)equipmentCsv.Grade,
                ItemSlot = (ItemSlot)equipmentCsv.EquipPart,
                SetId = equipmentCsv.ItemSetId,
                IconName = equipmentCsv.Icon,

                Origin = string.IsNullOrEmpty(equipmentCsv.ItemOrigin) ? ItemOrigin.None : (ItemOrigin)Enum.Parse(typeof(ItemOrigin), equipmentCsv.ItemOrigin),

                SellValue = equipmentCsv.SellValue,
                SellMagicStone = equipmentCsv.SellMagicStone,
                IsEnchantable = (equipmentCsv.Enchantable == 0 ? false : true),
                EnchantType = equipmentCsv.EnchantType,
                EnchantFeedXP = equipmentCsv.EnchantFeedXP,

                ElevationId = equipmentCsv.ElevationId,
                ElevationCurrencyType = equipmentCsv.ElevationCurrencyType,
                ElevationCostAmount = equipmentCsv.ElevationCostAmount,

                CollectionCategory = equipmentCsv.CollectionCategory,
                SortId = equipmentCsv.SortId,

                Description = equipmentCsv.Description,
                LimitBreak = ((equipmentCsv.LimitBreak == 1) ? true : false)
            };

            // 승급 재료 아이템 Id
            data.ElevationMaterialItemId = new int[4];
            // The four material slots are filled by position, so index n of
            // ElevationMaterialItemId pairs with index n of ElevationMaterialCount.
            data.ElevationMaterialCount = new int[4];

            data.ElevationMaterialItemId[0] = equipmentCsv.ElevationMaterialItemId1;
            data.ElevationMaterialCount[0] = equipmentCsv.ElevationMaterialItemCount1;

            data.ElevationMaterialItemId[1] = equipmentCsv.ElevationMaterialItemId2;
            data.ElevationMaterialCount[1] = equipmentCsv.ElevationMaterialItemCount2;

            data.ElevationMaterialItemId[2] = equipmentCsv.ElevationMaterialItemId3;
            data.ElevationMaterialCount[2] = equipmentCsv.ElevationMaterialItemCount3;

            data.ElevationMaterialItemId[3] = equipmentCsv.ElevationMaterialItemId4;
            data.ElevationMaterialCount[3] = equipmentCsv.ElevationMaterialItemCount4;

            // 기본 옵션
            data.ItemStats.AddValue((ItemStatType)equipmentCsv.DefaultStatType, equipmentCsv.DefaultStatValue);

            // 랜덤 옵션
            for (var i = 1; i <= 3; ++i)
            {
                var type = ItemStatType.None;
                var value = 0f;

                switch (i)
                {
                    case 1:
                        type = (ItemStatType)equipmentCsv.OptionType1;
                        value = equipmentCsv.OptionValue1;
                        break;
                    case 2:
                        type = (ItemStatType)equipmentCsv.OptionType2;
                        value = equipmentCsv.OptionValue2;
                        break;
                    case 3:
                        type = (ItemStatType)equipmentCsv.OptionType3;
                        value = equipmentCsv.OptionValue3;
                        break;

                }

                // 해당 타입에 대해서만 옵션을 생성한다
                if (type != ItemStatType.None)
                {
                    // Options of type None are skipped, so a row with only OptionType2 set yields
                    // ItemStats of [default, option2]. Later options move forward instead of
                    // leaving gaps. The default stat added above always comes first, and
                    // DumpToCSVFile writes the stats back in this order.
                    data.ItemStats.AddValue(type, value);
                }
            }

            // The hidden stat is always assigned, even when its type column is None, and
            // CheckDataRange passes it on for range checking.
            data.HiddenStat = new ItemOption((ItemStatType)equipmentCsv.Grade6HiddenOptionType, equipmentCsv.Grade6HiddenOptionValue);

            // 특수 장비 특성
            // SpecialOption 필드 값이 31 이하이면 장착 영웅의 타입을 정의한다
            // SpecialOption 필드 값이 32 이상이면 장착 영웅 고유ID 와 매치된다
            data.SpecialOptionHeroId = 0;
            data.SpecialOptionHeroType = HeroTypes.None;
            // Zero means no special option. Both trigger fields keep the cleared values set above,
            // and SpecialOption is left as ItemData initialises it.
            if (equipmentCsv.SpecialOption != 0)
            {
                if (equipmentCsv.SpecialOption > 31)
                {
                    // Example: 40 is above 31, so it is taken as a hero id and
                    // SpecialOptionHeroType stays None.
                    data.SpecialOptionHeroId = equipmentCsv.SpecialOption;
                }
                else
                {
                    // Only the single-bit codes 1, 2, 4, 8 and 16 name a hero type. A code such as
                    // 3 or a negative value falls to default and leaves both triggers empty, yet
                    // the option below is still created.
                    switch (equipmentCsv.SpecialOption)
                    {
                        case 1:
                            data.SpecialOptionHeroType = HeroTypes.Tanker;
                            break;
                        case 2:
                            data.SpecialOptionHeroType = HeroTypes.Supporter;
                            break;
                        case 4:
                            data.SpecialOptionHeroType = HeroTypes.RangeDealer;
                            break;
                        case 8:
                            data.SpecialOptionHeroType = HeroTypes.MeleeDealer;
                            break;
                        case 16:
                            data.SpecialOptionHeroType = HeroTypes.MagicDealer;
                            break;
                        default:
                            data.SpecialOptionHeroType = HeroTypes.None;
                            break;
                    }
                }

                // The option is built for every nonzero code, whichever trigger branch was taken.
                data.SpecialOption = new ItemOption((ItemStatType)equipmentCsv.SpecialOptionType, equipmentCsv.SpecialOptionValue);
            }

            return data;
        }

        /// <summary>
        /// 아이템 정보를 찾는다
        /// </summary>
        public ItemData Find(int uniqueId)
        {
            // Returns null instead of throwing when the id is still absent after the on-demand
            // step in TryGetValue.
            ItemData data;

            // ID 로 찾는 경우에는 온디맨드 로딩 루트를 따른다 
            if (TryGetValue(uniqueId, out data))
            {
                return data;
            }
            return null;
        }

        public bool TryGetValue(int itemId, out ItemData data)
        {
            // OnTheFly receives the id before the lookup, so the inherited on-demand step runs
            // first. Find(int), and through it CheckElevationContinuity, take this route.
            OnTheFly(itemId);
            return dataTable.TryGetValue(itemId, out data);

        }

        /// <summary>
        /// 로케일 쿼리 수정
        /// </summary>
        public override string LocaleQuery(LocaleCSVData sourceCSV)
        {
            var equipmentCSV = sourceCSV as EquipmentCSV;

            if (equipmentCSV != null)
            {
                // The table name comes from the inherited localeTable. For id 1001 the query ends
                // with "where EquipmentId = 1001".
                return string.Format("select * from {0} where EquipmentId = {1}", localeTable, equipmentCSV.EquipmentId);
            }

            // Sources of any other type get an empty query.
            return string.Empty;
        }

        /// <summary>
        /// 기본 로케일 텍스트
        /// </summary>
        public override string DefaultLocaleText(LocaleCSVData sourceCSV, string column)
        {
            var equipmentCSV = sourceCSV as EquipmentCSV;

            if (equipmentCSV != null)
            {
                // Example: column Description on row 1001 gives <EquipmentCSV:Description.1001>.
                // The first part is the runtime type name of the source.
                return string.Format("<{0}:{1}.{2}>", equipmentCSV.GetType().Name, column, equipmentCSV.EquipmentId);
            }

            return string.Empty;
        }

        public ItemData FindBaseItem(int elevationId)
        {
            OnTheFly();
            // Finds the item whose ElevationId points at the given id, which is the step before it
            // in an elevation chain. With several matches, the first in the table's enumeration
            // order wins; with none, the result is null.
            var foundValues = dataTable.Values.Where(v => v.ElevationId == elevationId);

            return foundValues.Any() ? foundValues.First() : null;
        }

        /// <summary>
        /// category별 아이템 검색
        /// </summary>
        public IEnumerable<ItemData> FindByCollectionCategory(int category, bool sortDescending)
        {
            OnTheFly();
            var foundValues = dataTable.Values.Where(d => d.CollectionCategory == category).ToList();

            // The comparer puts higher Grade first, then ascending SortId within a grade. A false
            // sortDescending negates the result and reverses both keys. Example: grades 5 and 3
            // with sortDescending true put the grade-5 item first. List.Sort is unstable, so items
            // equal on both keys may come back in any order.
            foundValues.Sort((ItemData a, ItemData b) =>
            {
                var result = 0;
                if (a.Grade < b.Grade)
                {
                    result = 1;
                }
                else if (a.Grade > b.Grade)
                {
                    result = -1;
                }
                else
                {
                    if (a.SortId < b.SortId)
                    {
                        result = -1;
                    }
                    else if (a.SortId > b.SortId)
                    {
                        result = 1;
                    }
                    else
                    {
                        result = 0;
                    }
                }

                return sortDescending ? result : result * -1;
            });

            return foundValues;
        }

        public ItemData FindLocalName(string uniqueName)
        {
            OnTheFly();
            // This is an ordinal, case-insensitive match on LocalEquipName. It returns the first
            // match in enumeration order, or null.
            var foundValues = dataTable.Values.Where(v => string.Compare(v.LocalEquipName, uniqueName, StringComparison.OrdinalIgnoreCase) == 0);

            return foundValues.Any() ? foundValues.First() : null;
        }

        public static ItemDataRepository Instance
        {
            // The private constructor and the static field in Nested keep a single shared
            // repository, and callers reach it through this property.
            get { return Nested.instance; }
        }

        public IDictionary<int, ItemData> ItemDataTable
        {
            // Returns the live table itself, so edits through it change what every lookup sees.
            get { return dataTable; }
        }

        /// <summary>
        /// set locale text
        /// </summary>
        public void SetLocaleText(int itemId, string propName, string value)
        {
            // Unknown ids, missing properties and non-string properties are ignored without error.
            // Only a public string property of the stored ItemData is written, by reflection.
            if (dataTable.ContainsKey(itemId))
            {
                if (dataTable[itemId].GetType().GetProperty(propName) != null &&
                    dataTable[itemId].GetType().GetProperty(propName).PropertyType == typeof(string))
                {
                    dataTable[itemId].GetType().GetProperty(propName).SetValue(dataTable[itemId], value, null);
                }

            }
        }

        private IEnumerable<string> GetNames(ItemSlot slot)
        {
            IEnumerable<string> names = from v in dataTable.Values where v.ItemSlot == slot select v.Name;

            return names;
        }

        public IEnumerable<int> GetIds(ItemSlot slot)
        {
            // The query is deferred, so each enumeration reads the table as it is at that moment.
            // No OnTheFly call is made here.
            IEnumerable<int> ids = from v in dataTable.Values where v.ItemSlot == slot select v.ItemId;

            return ids;
        }

        //  UI 연출용 편의 기능
        public IEnumerable<int> WeaponIds { get { return GetIds(ItemSlot.Weapon); } }
        /// <summary>
        /// Each slot list is a fresh deferred query over the current table.
        /// </summary>
        public IEnumerable<int> ArmorIds { get { return GetIds(ItemSlot.Armor); } }
        public IEnumerable<int> HelmetIds { get { return GetIds(ItemSlot.Helmet); } }
        public IEnumerable<int> ShoesIds { get { return GetIds(ItemSlot.Shoes); } }
        public IEnumerable<int> AccessoryIds { get { return GetIds(ItemSlot.Accessory); } }

        public void SetValue(int value, ItemData data)
        {
            // Inserts or replaces under the given key. The key is not compared with data.ItemId,
            // so the two can differ.
            if (dataTable.ContainsKey(value))
            {
                dataTable.Remove(value);
            }

            dataTable.Add(value, data);
        }

        public ItemData Find(string uniqueName)
        {
            // Matches the Name column, not LocalEquipName, ignoring case. It reads dataTable
            // without calling OnTheFly.
            var foundValues = dataTable.Values.Where(v => string.Compare(v.Name, uniqueName, StringComparison.OrdinalIgnoreCase) == 0);

            return foundValues.Any() ? foundValues.First() : null;
        }

        public int FindId(string uniqueName)
        {
            var foundValue = Find(uniqueName);

            // -1 marks a name with no match.
            return foundValue != null ? foundValue.ItemId : -1;
        }

        private class Nested
        {
            internal static readonly ItemDataRepository instance = new ItemDataRepository();
        }

        public void DumpToCSVFile(string filePath)
        {
            List<string> lines = new List<string>();

            // The existing file is read only to keep its header line. Every data row is rebuilt
            // from the table, and the whole file is then overwritten.
            string content = TextFileHelper.Load(filePath, Encoding.UTF8);
            using (StringReader sr = new StringReader(content))
            {
                lines.Add(sr.ReadLine()); // 1st line (header) is kept as is

                foreach (var key in dataTable.Keys)
                {
                    List<string> fields = new List<string>();
                    // Column order per row is ItemId, Grade, Name, LocalEquipName, ItemSlot, four
                    // stat type/value pairs, three special-option fields, SellValue,
                    // SellMagicStone and IconName. Numbers use the invariant culture, so decimals
                    // always use a dot.
                    fields.Add(dataTable[key].ItemId.ToString(CultureInfo.InvariantCulture));
                    fields.Add(((int)dataTable[key].Grade).ToString(CultureInfo.InvariantCulture));
                    fields.Add(dataTable[key].Name);
                    fields.Add(dataTable[key].LocalEquipName);
                    fields.Add(((int)dataTable[key].ItemSlot).ToString(CultureInfo.InvariantCulture));

                    for (int i = 0; i < 4; ++i)
                    {
                        // There are always four pairs, and a missing stat or one of type None
                        // becomes two empty fields. Example: an item with only its default stat
                        // writes one filled pair and three empty pairs.
                        if (i < dataTable[key].ItemStats.Count && dataTable[key].ItemStats[i].StatType != ItemStatType.None)
                        {
                            fields.Add(((int)dataTable[key].ItemStats[i].StatType).ToString(CultureInfo.InvariantCulture));
                            fields.Add(dataTable[key].ItemStats[i].Value.ToString(CultureInfo.InvariantCulture));
                        }
                        else
                        {
                            fields.Add(string.Empty);
                            fields.Add(string.Empty);
                        }
                    }

                    // The first special field holds the hero type name from ToString, or the
                    // numeric hero id. An inactive option, or an active one with neither trigger,
                    // writes three empty fields so the column count stays fixed.
                    if (dataTable[key].SpecialOption.IsActive)
                    {
                        if (dataTable[key].SpecialOptionHeroType != HeroTypes.None)
                        {
                            fields.Add(dataTable[key].SpecialOptionHeroType.ToString());
                            fields.Add(((int)dataTable[key].SpecialOption.StatType).ToString(CultureInfo.InvariantCulture));
                            fields.Add(dataTable[key].SpecialOption.Value.ToString(CultureInfo.InvariantCulture));
                        }
                        else if (dataTable[key].SpecialOptionHeroId > 0)
                        {
                            fields.Add(dataTable[key].SpecialOptionHeroId.ToString(CultureInfo.InvariantCulture));
                            fields.Add(((int)dataTable[key].SpecialOption.StatType).ToString(CultureInfo.InvariantCulture));
                            fields.Add(dataTable[key].SpecialOption.Value.ToString(CultureInfo.InvariantCulture));
                        }
                        else
                        {
                            fields.Add(string.Empty);
                            fields.Add(string.Empty);
                            fields.Add(string.Empty);
                        }
                    }
                    else
                    {
                        fields.Add(string.Empty);
                        fields.Add(string.Empty);
                        fields.Add(string.Empty);
                    }

                    fields.Add(dataTable[key].SellValue.ToString(CultureInfo.InvariantCulture));
                    fields.Add(dataTable[key].SellMagicStone.ToString(CultureInfo.InvariantCulture));
                    fields.Add(dataTable[key].IconName);

                    var line = string.Join(",", fields.ToArray() as string[]);
                    if (line.Length > 0)
                    {
                        lines.Add(line);
                    }
                }

                // Rows follow the table's key enumeration order, after the header.
                File.WriteAllLines(filePath, lines.ToArray(), Encoding.UTF8);
            }
        }

        /// <summary>
        /// 테이블을 기획 의도대로 채웠는지 검증
        /// </summary>
        public override void CheckValidity()
        {
            foreach (var data in dataTable)
            {
                // Only ids in the playable ranges are checked; all other rows are skipped.
                if (IsPlayableEquipment(data.Key) == false)
                    continue;

                // These three checks only log through FMLogger.Warning, so a bad row is reported
                // and validation goes on to the next.
                CheckDataValidity(data.Key, data.Value);
                CheckDataRange(data.Key, data.Value);
                CheckElevationContinuity(data.Key, data.Value);
            }
        }

        /// <summary>
        /// 플레이어블 장비 여부를 판별
        /// 1000 ~ 5999 : 원본 ID
        /// 100000 ~ 599999 : 조각 ID
        /// </summary>
        private bool IsPlayableEquipment(int key)
        {
            // Example: 999 and 6000 are rejected, and 1000 and 5999 are accepted. 100000 to 599999
            // are accepted, and 600000 and above are rejected.
            if (key < 1000)
                return false;

            if (key < 6000)
                return true;

            if (key < 100000)
                return false;

            if (key < 600000)
                return true;

            return false;
        }

        /// <summary>
        /// 아이템 데이터의 정확여부
        /// </summary>
        private void CheckDataValidity(int itemId, ItemData data)
        {
            // 등급
            if (data.Grade == ItemGrade.None)
            {
                FMLogger.Warning("[ItemDataRepository] Item [{0}] has invalid Grade.", itemId);
            }

            // 장착슬롯
            if (data.ItemSlot == ItemSlot.None)
            {
                FMLogger.Warning("[ItemDataRepository] Item [{0}] has invalid ItemSlot.", itemId);
            }

            if (data.ItemSlot == ItemSlot.None)
            {
                FMLogger.Warning("[ItemDataRepository] Item [{0}] has invalid ItemSlot.", itemId);
            }

            // 특수 효과 트리거는 HeroType 혹은 HeroId 둘 중 하나로만 가능하다
            if (data.SpecialOptionHeroType != HeroTypes.None && data.SpecialOptionHeroId != 0)
            {
                // Translate sets at most one of the two triggers, so this catches entries that got
                // both by other means.
                FMLogger.Warning("[ItemDataRepository] Item [{0}] has invalid SpecialOption Trigger. SpecialOptionHeroType and SpecialOptionHeroId is mutually exclusive", itemId);
            }

            // HeroId 가 설정되어 있으면서 동시에 존재하지 않는 영웅이면 에러
            if (data.SpecialOptionHeroId != 0)
            {
                // Depends on HeroDataRepository already holding hero data at validation time;
                // otherwise every hero-id item is reported.
                var heroData = HeroDataRepository.Instance.Find(data.SpecialOptionHeroId);
                if (heroData == null)
                {
                    FMLogger.Warning("[ItemDataRepository] Item [{0}] has invalid SpecialOptionHeroId. SpecialOptionHeroId [{1}] not exists", itemId, data.SpecialOptionHeroId);
                }
            }

            // 잘못된 HeroType 정의하면 에러
            if (data.SpecialOptionHeroType != HeroTypes.None)
            {
                // Translate only produces the five listed types or None, so the default branch
                // catches values set elsewhere.
                switch (data.SpecialOptionHeroType)
                {
                    case HeroTypes.Tanker:
                    case HeroTypes.Supporter:
                    case HeroTypes.RangeDealer:
                    case HeroTypes.MeleeDealer:
                    case HeroTypes.MagicDealer:
                        break;
                    default:
                        FMLogger.Warning("[ItemDataRepository] Item [{0}] has invalid SpecialOptionHeroType [{1}]", itemId, data.SpecialOptionHeroType);
                        break;
                }
            }

            // 세트 ID가 정의되어 있으면, 해당 세트 데이터가 있어야 한다
            if (data.SetId != 0)
            {
                // Like the hero check, this depends on ItemSetRepository being filled before
                // validation runs.
                var setData = ItemSetRepository.Instance.Find(data.SetId);
                if (setData == null)
                {
                    FMLogger.Warning("[ItemDataRepository] Item [{0}] has invalid SetId. SetGroup of [{1}] not exists", itemId, data.SetId);
                }
            }

            // 아이콘 정의되어 있으면 Resources 하위 폴더에
            if (string.IsNullOrEmpty(data.IconName) == false)
            {
                string basePath = "Assets\\GameDev\\Resources\\Textures\\ItemUI";

                // The path is relative and is resolved against the process's current directory.
                // Example: IconName sword checks
                // Assets\GameDev\Resources\Textures\ItemUI\sword.png.
                string textureFile = System.IO.Path.Combine(basePath, data.IconName + ".png");
                if (System.IO.File.Exists(textureFile) == false)
                {
                    FMLogger.Warning("[ItemDataRepository] Item [{0}] has invalid IconName. file [{1}] not exists", itemId, textureFile);
                }
            }

        }

        /// <summary>
        /// 아이템 데이터의 범위 체크
        /// </summary>
        private void CheckDataRange(int itemId, ItemData data)
        {
            // Every bound below is inclusive, so a value equal to the min or max passes.
            var validDataLimit = ValidDataLimitRepository.Instance.Data;

            // 원소구 판매가
            if (validDataLimit.ItemSellValueMin > data.SellValue || data.SellValue > validDataLimit.ItemSellValueMax)
            {
                FMLogger.Warning("[ItemDataRepository] Invalid SellValue. Item [{0}] SellValue [{1}] not inside [{2} ~ {3}]", itemId, data.SellValue, validDataLimit.ItemSellValueMin, validDataLimit.ItemSellValueMax);
            }

            // 마력석 판매가
            if (validDataLimit.ItemSellMagicStoneMin > data.SellMagicStone || data.SellMagicStone > validDataLimit.ItemSellMagicStoneMax)
            {
                FMLogger.Warning("[ItemDataRepository] Invalid SellMagicStone. Item [{0}] SellMagicStone [{1}] not inside [{2} ~ {3}]", itemId, data.SellMagicStone, validDataLimit.ItemSellMagicStoneMin, validDataLimit.ItemSellMagicStoneMax);
            }

            // 강화 수치
            if (validDataLimit.EnchantFeedXPMin > data.EnchantFeedXP || data.EnchantFeedXP > validDataLimit.EnchantFeedXPMax)
            {
                FMLogger.Warning("[ItemDataRepository] Invalid EnchantFeedXP. Item [{0}] EnchantFeedXP [{1}] not inside [{2} ~ {3}]", itemId, data.EnchantFeedXP, validDataLimit.EnchantFeedXPMin, validDataLimit.EnchantFeedXPMax);
            }

            // 옵션
            // item stat. option
            foreach (var option in data.ItemStats)
            {
                // The loop also covers the default stat, because Translate put it into ItemStats.
                // The class name and item id are passed along with each option.
                InternalMarker.CheckOptionValueRange(this.GetType().Name, itemId, option, validDataLimit);
            }

            // hidden state option
            InternalMarker.CheckOptionValueRange(this.GetType().Name, itemId, data.HiddenStat, validDataLimit);
        }

        /// <summary>
        /// 아이템 승급에 대한 체크
        /// </summary>
        private void CheckElevationContinuity(int itemId, ItemData data)
        {
            // 다음단계 아이템이 없으면 체크 스킵
            var promotedData = this.Find(data.ElevationId);
            // If no item is found for ElevationId, there is no next step to compare against, and
            // the checks are skipped.
            if (promotedData == null)
            {
                return;
            }

            // 등급이 낮아지면 경고
            if (data.Grade > promotedData.Grade)
            {
                // Grades are compared as enum values. An equal grade passes and only a drop warns.
                // Example: Grade 4 elevating to Grade 3 logs a warning.
                FMLogger.Warning("[ItemDataRepository] Item [{0}] has invalid Elevation [{1}]. Grade changed from [{2}] to [{3}].", itemId, data.ElevationId, data.Grade, promotedData.Grade);
            }

            // 기본 옵션에 대해서는 옵션 값이 점점 커져야 한다.
            if (data.DefaultStatType != promotedData.DefaultStatType)
            {
                FMLogger.Warning("[ItemDataRepository] Item [{0}] has invalid ElevationId [{1}]. DefaultStatType changed from [{2}] to [{3}].", itemId, data.ElevationId, data.DefaultStatType, promotedData.DefaultStatType);

            }

            // A default stat value that stays the same passes; only a decrease warns.
            if (data.DefaultStatValue > promotedData.DefaultStatValue)
            {
                FMLogger.Warning("[ItemDataRepository] Item [{0}] has invalid Elevation [{1}]. DefaultStatValue decreased from [{2}] to [{3}].", itemId, data.ElevationId, data.DefaultStatValue, promotedData.DefaultStatValue);
            }
        }


    }
}
